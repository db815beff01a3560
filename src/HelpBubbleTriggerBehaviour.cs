/*
 * Connects a trigger collider to help bubbles, so a hook or nerd entering, staying in or leaving
 * it opens or closes one bubble or closes all of them. The chosen triggerCondition picks which
 * contact counts, and action picks what Trigger does.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class HelpBubbleTriggerBehaviour : MonoBehaviour 
{
    public enum TRIGGER_ACTION
    {
        ACTIVATE_BUBBLE,
        DEACTIVATE_BUBBLE,
        DEACTIVATE_ALL_BUBBLES
    }

    public HelpBubbleBehaviour helpBubble;
    public GameObject conditionTarget;
    /// <summary>
    /// Only the four hook and nerd enter and exit conditions do anything here; any other value
    /// makes the trigger do nothing.
    /// </summary>
    public HelpBubbleBehaviour.CONDITION triggerCondition = HelpBubbleBehaviour.CONDITION.NERD_ENTER_TRIGGER;
    public TRIGGER_ACTION action = TRIGGER_ACTION.DEACTIVATE_BUBBLE;

    void OnTriggerEnter(Collider c)
    {
        DetectTriggerEnterCondition (c);
    }

    /// <summary>
    /// Stay reruns the enter check every physics step while inside, so the action repeats;
    /// TransitionIn and TransitionOut return early when the bubble is already in that state.
    /// </summary>
    void OnTriggerStay(Collider c)
    {
        DetectTriggerEnterCondition (c);
    }

    void OnTriggerExit(Collider c)
    {
        DetectTriggerExitCondition (c);
    }

    public void DetectTriggerEnterCondition(Collider c)
    {
        switch (triggerCondition)
        {
            case HelpBubbleBehaviour.CONDITION.HOOK_ENTER_TRIGGER:
                if (c.tag == Registry.TAG_HOOK)
                {
                    Trigger();
                }
                break;
            case HelpBubbleBehaviour.CONDITION.NERD_ENTER_TRIGGER:
                if (c.tag == Registry.TAG_NERD)
                {
                    Trigger();
                }
                break;
        }
    }

    public void DetectTriggerExitCondition(Collider c)
    {
        switch (triggerCondition)
        {
            case HelpBubbleBehaviour.CONDITION.HOOK_EXIT_TRIGGER:
                if (c.tag == Registry.TAG_HOOK)
                {
                    Trigger();
                }
                break;

            case HelpBubbleBehaviour.CONDITION.NERD_EXIT_TRIGGER:
                if (c.tag == Registry.TAG_NERD)
                {
                   Trigger();
                }
                break;
        }
    }

    public void Trigger()
    {
        switch (action)
        {
            case TRIGGER_ACTION.ACTIVATE_BUBBLE:
                ActivateBubble();
                break;
            case TRIGGER_ACTION.DEACTIVATE_BUBBLE:
                DeactivateBubble();
                break;
            case TRIGGER_ACTION.DEACTIVATE_ALL_BUBBLES:
                DeactivateAllBubbles();
                break;
        }
    }

    public void DeactivateBubble()
    {
        if (helpBubble == null)
            return;

        // TransitionOut keeps the bubble's minimum display time, so an early request only marks
        // the bubble to close later.
        helpBubble.TransitionOut();
    }

    public void ActivateBubble()
    {
        if (helpBubble == null)
            return;

        helpBubble.TransitionIn();
    }

    /// <summary>
    /// This goes through each bubble's TransitionOut with its animation and timer, unlike
    /// HelpBubbleBehaviour.DeactivateAllBubbles, which closes at once and turns off chaining.
    /// </summary>
    public void DeactivateAllBubbles()
    {
        foreach (HelpBubbleBehaviour bubble in HelpBubbleBehaviour.bubbles)
        {
            bubble.TransitionOut();
        }
    }
}
