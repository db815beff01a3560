/*
 * Runs tutorial help bubbles that appear over a target in world space and disappear when set
 * conditions are met. Each bubble checks its activation and deactivation conditions every frame,
 * and also from trigger callbacks for hook and nerd contact. TransitionIn and TransitionOut
 * animate the icon and box sizes through UpdateRect, then Activate and Deactivate set the flags,
 * the tail line and any chained next bubble. A minimum display time makes early requests to hide
 * wait for it. The static bubbles list lets all bubbles be paused, restored or closed together.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpBubbleBehaviour : MonoBehaviour 
{
    public enum CONDITION
    {
        HOOK_ATTACH_TARGET,
        HOOK_DETACH_TARGET,
        HOOK_ENTER_TRIGGER,
        HOOK_EXIT_TRIGGER,
        NERD_ENTER_TRIGGER,
        NERD_EXIT_TRIGGER,
        TIMER_COMPLETE,
        LEVEL_LOAD,
        NONE
    }

    public CONDITION activationCondition = CONDITION.NONE;
    public CONDITION deactivationCondition = CONDITION.NONE;
    public GameObject conditionTarget;
    public bool requireObjectOnHook;
    public bool requireEmptyHook;
    public bool requireSpecificNerd;
    public bool allowReactivation;
    protected bool wasDeactivated;
    protected bool isDeactivating;
    public bool triggersNextBubble;
    public HelpBubbleBehaviour nextBubble;
    public bool isActive;
    public bool storedActiveState;
    protected bool isTransitioning;


    /// <summary>
    /// Bubbles add themselves in Start, and only in the game scene, and leave the list in
    /// OnDestroy.
    /// </summary>
    public static List<HelpBubbleBehaviour> bubbles = new List<HelpBubbleBehaviour>();
    public static bool isTemporaryDeactivated = false;

    public static void StartTemporaryDeactivation()
    {
        Debug.Log("deactivating bubbles - count: " + bubbles.Count);
        foreach (HelpBubbleBehaviour bubble in bubbles)
        {
            // The current state is saved before hiding so EndTemporaryDeactivation can put back
            // exactly the bubbles that were showing.
            bubble.storedActiveState = bubble.isActive;
            bubble.isActive = false;
            bubble.line.enabled = false;
        }
        isTemporaryDeactivated = true;
    }

    public static void EndTemporaryDeactivation()
    {
        Debug.Log("reactivating bubbles - count: " + bubbles.Count);
        foreach (HelpBubbleBehaviour bubble in bubbles)
        {
            bubble.isActive = bubble.storedActiveState;
            bubble.line.enabled = bubble.storedActiveState;
        }
        isTemporaryDeactivated = false;
    }

    public static void DeactivateAllBubbles()
    {
        foreach (HelpBubbleBehaviour bubble in bubbles)
        {
            // Chaining is turned off first so that closing every bubble opens none of the next
            // ones; Deactivate skips the animation and the minimum display time.
            bubble.triggersNextBubble = false;
            bubble.Deactivate();
        }
    }

    public Transform target;
    protected Rect boxRect;
    protected float boxMidW;
    protected float boxMidH;
    protected Rect finalRect;
    protected Rect closeIconRect;
    public Texture2D closeIconTexture;
    /// <summary>
    /// w and h hold the screen size in pixels, read once in Start.
    /// </summary>
    protected float w = 0;
    protected float h = 0;
    public string helpText = "Help";
    public float yScreenOffset = 0.15f;
    protected float margin = 10;
    protected LineRenderer line;
    protected float cameraNearPlane;
    protected Rect iconRect;
    protected Rect finalIconRect;
    protected float iconMidW;
    protected float iconMidH;
    protected bool isOffScreen = true;
    public float tailYOffset = 0.5f;
    public Texture2D icon;
    /// <summary>
    /// The box rectangles and icon rectangles are in GUI pixel space, which has y growing down from
    /// the top of the screen.
    /// </summary>
    public bool iconOnly;                       // if set, always render icon instead of text box
    public bool offScreenOnly;                  // if set, only render icons when the bubble is offscreen
    public Color tailColor = Color.cyan;
    public float minDisplayTime = 2.0f;
    protected float displayTimer;
    protected bool shouldDeactivate;

    protected GUIStyle boxStyle;
    protected GUIStyle iconStyle;

    void Start()
    {
        // Outside the game scene none of the setup runs and the bubble is never added to bubbles.
        if (Application.loadedLevelName != Registry.SCENE_GAME)
            return;

        w = Screen.width;
        h = Screen.height;
        // The offset is turned from a fraction of screen height into pixels and made negative so
        // the bubble sits above the target; with h = 1000 the default 0.15 becomes -150 and margin
        // becomes 50.
        yScreenOffset = -h * yScreenOffset;
        margin = h * 0.05f;

        bubbles.Add(this);

        SetText(helpText);

        line = GetComponent<LineRenderer>();
        line.material.SetColor("_Color", tailColor);
        line.enabled = false;

        // The tail end near the icon is placed one unit beyond the near clip plane so it is in
        // front of the camera.
        cameraNearPlane = Camera.main.nearClipPlane + 1;

        iconRect = new Rect(0, 0, h * 0.15f, h * 0.15f);
        finalIconRect = new Rect(iconRect);
        iconMidW = iconRect.width * 0.5f;   
        iconMidH = iconRect.height * 0.5f;  

        boxStyle = Registry.skin.customStyles[2];
        iconStyle = Registry.skin.customStyles[4];
    }

    public void SetText(string text)
    {
        helpText = text;
        // The box is 20% of the screen wide, and its height is what the box style needs to wrap
        // helpText at that width.
        boxRect = new Rect(0, 0, w * 0.2f, Registry.skin.customStyles[2].CalcHeight(new GUIContent(helpText), w * 0.2f));
        boxMidW = boxRect.width * 0.5f;
        boxMidH = boxRect.height * 0.5f;
        finalRect = new Rect(boxRect);

        float closeIconSize = w * 0.03f;
        // The close icon is square, 3% of the screen width, in the box's top-right corner, 5% of
        // the box height down from the top.
        closeIconRect = new Rect(boxRect.width - closeIconSize, boxRect.height * 0.05f, closeIconSize, closeIconSize);
    }

    protected void DetectActivationCondition()
    {
        // Once a bubble has been closed, it only comes back if allowReactivation is set.
        if (isActive || (!allowReactivation && wasDeactivated) || Registry.levelLoader == null)
            return;

        switch (activationCondition)
        {
            case CONDITION.LEVEL_LOAD:
                if (Registry.levelLoader.loadComplete)
                {
                    TransitionIn();
                }
                break;
            case CONDITION.HOOK_ATTACH_TARGET:
                // The target counts as attached while its parent is the hook's transform.
                if (conditionTarget.transform.parent == Registry.hook.transform)
                {
                    TransitionIn();
                }
                break;
        }
    }

    protected void DetectDeactivationCondition()
    {
        if ((!isActive && isDeactivating) || Registry.levelLoader  == null) 
            return;

        switch (deactivationCondition)
        {
            case CONDITION.HOOK_ATTACH_TARGET:
                if (conditionTarget.transform.parent == Registry.hook.transform)
                {
                    TransitionOut();
                }
                break;
            case CONDITION.HOOK_DETACH_TARGET:
                if (conditionTarget.transform.parent != Registry.hook.transform)
                {
                    TransitionOut();
                }
                break;
            case CONDITION.TIMER_COMPLETE:
                // For a timer the flag is set every frame, so once displayTimer has run out Update
                // closes the bubble; TransitionIn clears the flag, and this sets it again on the
                // next frame.
                shouldDeactivate = true;
                break;
        }   
    }

    protected void DetectTriggerEnterConditions(Collider c)
    {
        if (isActive && !isDeactivating)
        {
            switch (deactivationCondition)
            {
                case CONDITION.HOOK_ENTER_TRIGGER:
                    if (c.tag == Registry.TAG_HOOK)
                    {
                        // For hook triggers, requireObjectOnHook needs conditionTarget on the
                        // hook, requireEmptyHook needs nothing on it, and with neither flag any
                        // hook contact counts.
                        if (requireObjectOnHook && Registry.hook.attachedObj != null && Registry.hook.attachedObj.gameObject == conditionTarget)
                        {
                            TransitionOut();
                        }
                        else if (requireEmptyHook && Registry.hook.attachedObj == null)
                        {
                            TransitionOut();
                        }
                        else if (!requireObjectOnHook && !requireEmptyHook)
                        {
                            TransitionOut();
                        }
                    }
                    break;
                case CONDITION.NERD_ENTER_TRIGGER:
                    if (c.tag == Registry.TAG_NERD)
                    {
                        // With requireSpecificNerd only the nerd that is conditionTarget counts,
                        // and without it any collider tagged as a nerd does.
                        if (requireSpecificNerd && conditionTarget == c.gameObject)
                        {
                            TransitionOut();
                        }
                        else if (!requireSpecificNerd)
                        {
                            TransitionOut();
                        }
                    }
                    break;
            }
        }

        if (!isActive && (allowReactivation || !wasDeactivated))
        {
            switch (activationCondition)
            {
                case CONDITION.HOOK_ENTER_TRIGGER:
                    if (c.tag == Registry.TAG_HOOK)
                    {
                        // An empty hook activates when emptiness is required or no held object is
                        // required; a hook holding something activates only if it holds
                        // conditionTarget when required, or when neither flag is set.
                        if (Registry.hook.attachedObj == null)
                        {
                            if (requireEmptyHook || !requireObjectOnHook)
                            {
                                TransitionIn();
                            }
                        }
                        else if (requireObjectOnHook && Registry.hook.attachedObj.gameObject == conditionTarget)
                        {
                            TransitionIn();
                        }
                        else if (!requireObjectOnHook && !requireEmptyHook)
                        {
                            TransitionIn();
                        }
                    }
                    break;
                case CONDITION.NERD_ENTER_TRIGGER:
                    if (c.tag == Registry.TAG_NERD)
                    {
                        if (requireSpecificNerd && conditionTarget == c.gameObject)
                        {
                            TransitionIn();
                        }
                        else if (!requireSpecificNerd)
                        {
                            TransitionIn();
                        }
                    }
                    break;
            }
        }
    }

    protected void DetectTriggerExitConditions(Collider c)
    {
        if (isActive && !isDeactivating)
        {
            switch (deactivationCondition)
            {
                case CONDITION.HOOK_EXIT_TRIGGER:
                    if (c.tag == Registry.TAG_HOOK)
                    {
                        if (requireObjectOnHook && Registry.hook.attachedObj != null && Registry.hook.attachedObj.gameObject == conditionTarget)
                        {
                            TransitionOut();
                        }
                        else if (requireEmptyHook && Registry.hook.attachedObj == null)
                        {
                            TransitionOut();
                        }
                        else if (!requireObjectOnHook && !requireEmptyHook)
                        {
                            TransitionOut();
                        }
                    }
                    break;

                case CONDITION.NERD_EXIT_TRIGGER:
                    if (c.tag == Registry.TAG_NERD)
                    {
                        if (requireSpecificNerd  && conditionTarget == c.gameObject)
                        {
                            TransitionOut();
                        }
                        else if (!requireSpecificNerd)
                        {
                            TransitionOut();
                        }
                    }
                    break;
            }
        }

        if (!isActive && (allowReactivation || !wasDeactivated))
        {
            switch (activationCondition)
            {
                case CONDITION.HOOK_EXIT_TRIGGER:
                    if (c.tag == Registry.TAG_HOOK)
                    {
                        if (requireObjectOnHook && Registry.hook.attachedObj != null && Registry.hook.attachedObj.gameObject == conditionTarget)
                        {
                            TransitionIn();
                        }
                        else if (requireEmptyHook && Registry.hook.attachedObj == null)
                        {
                            TransitionIn();
                        }
                        else if (!requireObjectOnHook && !requireEmptyHook)
                        {
                            TransitionIn();
                        }                   
                    }
                    break;

                case CONDITION.NERD_EXIT_TRIGGER:
                    if (c.tag == Registry.TAG_NERD)
                    {
                        if (requireSpecificNerd && conditionTarget == c.gameObject)
                        {
                            TransitionIn();
                        }
                        else if (!requireSpecificNerd)
                        {
                            TransitionIn();
                        }
                    }
                    break;
            }
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (!isTemporaryDeactivated)
            DetectTriggerEnterConditions(c);
    }

    /// <summary>
    /// Stay reruns the enter checks each physics step, so a change while inside the trigger, such
    /// as picking up the target, still activates or closes the bubble.
    /// </summary>
    void OnTriggerStay(Collider c)
    {
        if (!isTemporaryDeactivated)
            DetectTriggerEnterConditions(c);
    }

    void OnTriggerExit(Collider c)
    {
        if (!isTemporaryDeactivated)
            DetectTriggerExitConditions(c);
    }

    void Update()
    {
        // A target that has been destroyed compares equal to null, and the bubble then destroys
        // itself.
        if (target == null)
        {
            Destroy(this.gameObject);
            return;
        }

        if (isTemporaryDeactivated)
            return;

        DetectActivationCondition();
        DetectDeactivationCondition();

        if (isActive && Application.loadedLevelName == Registry.SCENE_GAME && Registry.levelLoader.loadComplete)
        {
            // The minimum display time only counts down while the bubble is active and the level
            // has loaded.
            if (displayTimer > 0)
            {
                displayTimer -= Time.deltaTime;
            }
            else
            {
                if (shouldDeactivate)
                {
                    TransitionOut();
                }
            }

            PositionDisplayOnScreen();
        }
    }

    void OnDestroy()
    {
        bubbles.Remove(this);
    }

    public void PositionDisplayOnScreen()
    {
        isOffScreen = false;

        //position box
        Vector3 pos = Camera.main.WorldToScreenPoint(target.position);

        // The icon is centred on the target's screen x; pos.y from WorldToScreenPoint runs up from
        // the bottom of the screen, so it is flipped below.
        iconRect.x = pos.x - iconMidW;

        Vector3 lineTargetPos = new Vector3(pos.x, pos.y, cameraNearPlane);

        // If the icon centre goes past a side margin, the icon is pinned inside it and the tail
        // points to that screen edge.
        if (iconRect.x + iconMidW < margin)
        {
            iconRect.x = margin;
            lineTargetPos.x = 0;
            isOffScreen = true;
        }
        else if (iconRect.x + iconMidW > w - margin)
        {
            iconRect.x = w - margin - iconRect.width;
            lineTargetPos.x = w;
            isOffScreen = true;
        }

        iconRect.y = h - pos.y - iconMidH + (isOffScreen ? 0 : yScreenOffset);
        bool onDownSide = false;

        // Example with h = 1000, offset -150 and icon height 150: a target at pos.y = 900 gives
        // 1000 - 900 - 75 - 150 = -125, above the margin, so the icon flips below the target to
        // 1000 - 900 - 75 + 150 = 175.
        if (iconRect.y < margin)    //try flipping to down side of target
        {
            onDownSide = true;
            iconRect.y = h - pos.y - iconMidH - yScreenOffset;
        }

        // If even the flipped place leaves the screen, the icon is clamped to the top or bottom
        // margin and the tail aims at that edge.
        if (iconRect.y < margin)
        {
            iconRect.y = margin;
            lineTargetPos.y = h;
            isOffScreen = true;
        }
        else if (iconRect.y + iconRect.height > h - margin)
        {
            iconRect.y = h - margin - iconRect.height;
            lineTargetPos.y = 0;
            isOffScreen = true;
        }

        //position box at icon
        boxRect.x = iconRect.x - boxMidW + iconMidW;
        boxRect.y = iconRect.y - boxMidH + iconMidH;

        if (offScreenOnly)
        {
            // In icon-only-offscreen mode the tail is shown just while the target is off screen
            // and no transition is running.
            if (!isOffScreen || isTransitioning)
            {
                line.enabled = false;
            }
            else
            {
                line.enabled = true;
            }
        }

        if (line.enabled)
        {
            // The tail starts at the icon's centre, changed back to world space at the near-plane
            // depth.
            line.SetPosition(0, Camera.main.ScreenToWorldPoint(new Vector3(iconRect.x + iconMidW, h - iconRect.y - iconMidH, cameraNearPlane)));

            if (isOffScreen)
            {
                line.SetPosition(1, Camera.main.ScreenToWorldPoint(lineTargetPos));
            }
            else
            {
                // On screen the tail ends at the target, tailYOffset above it or below it when the
                // bubble was flipped to the down side.
                line.SetPosition(1, target.position + (Vector3.up * tailYOffset * (onDownSide ? -1 : 1)));
            }
        }
    }

    /// <summary>
    /// Display uses immediate-mode GUI calls, so it has to run during a GUI pass; during a
    /// transition it draws a plain box or icon, which cannot be clicked.
    /// </summary>
    public void Display()
    {
        if (!isActive)
            return;

        if (isTransitioning)
        {
            // The icon is used when the target is off screen or when iconOnly is set without
            // offScreenOnly; offScreenOnly bubbles show nothing on screen.
            if (isOffScreen || (!offScreenOnly && iconOnly))
            {
                GUI.Box(iconRect, icon, iconStyle);
            }
            else if (!offScreenOnly)
            {
                GUI.Box(boxRect, string.Empty, boxStyle);
            }
        }
        else
        {
            if (isOffScreen || (!offScreenOnly && iconOnly)) //render icon
            {
                if (GUI.Button(iconRect, icon, iconStyle))
                {
                    // Closing by click turns off chaining so that the next bubble does not open.
                    triggersNextBubble = false;
                    TransitionOut();
                }
            }
            else if (!offScreenOnly)
            {   
                if (GUI.Button(boxRect, helpText, boxStyle))
                {   
                    triggersNextBubble = false;
                    TransitionOut();
                }

                GUI.BeginGroup(boxRect);
                    GUI.DrawTexture(closeIconRect, closeIconTexture);
                GUI.EndGroup();
            }
        }
    }

    public void Activate()
    {
        Debug.Log("xxxxActivate Timerxxxx");
        isActive = true;
        line.enabled = true;
        isDeactivating = false;
    }

    public void Deactivate()
    {
        isActive = false;
        line.enabled = false;
        wasDeactivated = true;
        // Deactivate is the completion callback of TransitionOut and also the direct close used by
        // DeactivateAllBubbles, so it clears the transition flag itself.
        OnTransitionComplete();

        if (triggersNextBubble && nextBubble != null)
        {
            nextBubble.TransitionIn();
        }
    }

    public void OnTransitionComplete()
    {
        isTransitioning = false;
    }

    public void UpdateRect(float t)
    {
        // Mathf.Lerp clamps t to 0..1, so elastic and spring easing cannot make the rectangles
        // larger than their final size or negative.
        iconRect.width = Mathf.Lerp(0, finalIconRect.width, t);
        iconRect.height = Mathf.Lerp(0, finalIconRect.height, t);

        boxRect.width = Mathf.Lerp (0, finalRect.width, t);
        boxRect.height = Mathf.Lerp (0, finalRect.height, t);
    }

    [ContextMenu("Transition In")]
    public void TransitionIn()
    {
        if (isActive)
            return;

        // Setting the timer before Activate means a TransitionOut in the next minDisplayTime
        // seconds is only recorded in shouldDeactivate.
        displayTimer = minDisplayTime;
        shouldDeactivate = false;
        isTransitioning = true;
        Activate();
        Helper.TransitionValue(this.gameObject, 0, 1, 0.5f, iTween.EaseType.easeOutElastic, "UpdateRect", "OnTransitionComplete");
    }

    [ContextMenu("Transition Out")]
    public void TransitionOut()
    {
        if (!isActive || isDeactivating)
            return;

        // A close asked for too early is put off; Update closes the bubble once displayTimer
        // reaches zero.
        if (displayTimer > 0)
        {
            shouldDeactivate = true;
            return;
        }

        isTransitioning = true;
        isDeactivating = true;
        // wasDeactivated is set at the start of the animation, so activation checks during the
        // fade cannot reopen the bubble unless reactivation is allowed.
        wasDeactivated = true;
        line.enabled = false;
        Helper.TransitionValue(this.gameObject, 1, 0, 0.5f, iTween.EaseType.spring, "UpdateRect", "Deactivate");
    }
}
