/*
 * Tutorial step that leads the player through a sequence of goals, one per help bubble. Each goal
 * spawns below its bubble, rises toward it while tracking is on, and shows its distance to the
 * hook. When the goal object is gone, the next bubble and goal follow. After the last goal a
 * congratulations bubble appears, and the step completes once that bubble is no longer active.
 * Initialize saves each bubble's text so Uninitialize can restore what the distance display
 * overwrote.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerMovementTutorialObject : TutorialObjectBehaviour
{
    public GameObject hookGoalPrefab;
    public Vector3 hookGoalPosition;
    protected HookGoalBehaviour hookGoal;
    public HelpBubbleBehaviour congratsBubble;

    /// <summary>
    /// Index into hookGoalBubbles and captionText of the goal in play.
    /// </summary>
    protected int currentHookGoal;

    public List<HelpBubbleBehaviour> hookGoalBubbles = new List<HelpBubbleBehaviour>();
    /// <summary>
    /// Needs one entry per bubble plus one more, which is read after the last goal.
    /// </summary>
    public List<string> captionText = new List<string>();

    public float riseSpeed = 3.0f;

    protected bool congratsBubbleWasActive;

    protected List<string> bubbleTexts = new List<string>();

    public override void Initialize()
    {
        base.Initialize();

        gameObject.active = true;

        congratsBubbleWasActive = false;

        currentHookGoal = 0;
        SpawnHookGoal();

        bubbleTexts.Clear();

        for (int i = 0; i < hookGoalBubbles.Count; i++) {
            if (i == currentHookGoal) {
                hookGoalBubbles[i].TransitionIn();
            } else {
                hookGoalBubbles[i].TransitionOut();
            }

            bubbleTexts.Add(hookGoalBubbles[i].helpText);
        }

        congratsBubble.TransitionOut();
    }

    public override void Uninitialize()
    {
        base.Uninitialize();

        gameObject.active = false;

        if (hookGoal != null)
        {
            Destroy(hookGoal.gameObject);
        }

        for (int i = 0; i < hookGoalBubbles.Count; i++) {
            hookGoalBubbles[i].TransitionOut();
            hookGoalBubbles[i].SetText(bubbleTexts[i]);
        }

        congratsBubble.TransitionOut();
    }
	
    public void SpawnHookGoal()
    {
        Vector3 goalSpawnPos = hookGoalBubbles[currentHookGoal].transform.position;
        Vector3 hookPos = Registry.hook.transform.position;
        hookPos.y = goalSpawnPos.y;

        Debug.Log("toPos: " + goalSpawnPos + " hookPos: " + hookPos);

        // Heights were equalized above, so this compares horizontal distance. A spot within 4
        // units of the hook is replaced by a random one, with integer x in -5..4 and z in -7..6,
        // until it is far enough.
        while (Vector3.Distance(goalSpawnPos, hookPos) < 4)
        {
            goalSpawnPos = new Vector3(Random.Range(-5, 5), goalSpawnPos.y, Random.Range(-7, 7));
        }

        hookGoalBubbles[currentHookGoal].transform.position = goalSpawnPos;
        // The goal starts 4 units under its bubble and rises to it in Update.
        Vector3 spawnPosition = goalSpawnPos + Vector3.down * 4.0f;
        hookGoal = ((GameObject)Instantiate(hookGoalPrefab, spawnPosition, Quaternion.identity)).GetComponent<HookGoalBehaviour>();
        hookGoal.transform.parent = this.transform;

        tutorialStep.tutorialText = captionText[currentHookGoal];
    }

    void Update()
    {
        if (!isInitialized)
        {
            return;
        }

        if (hookGoal != null && Registry.isTracking)
        {
            hookGoal.Rise(hookGoal.transform.position, hookGoalBubbles[currentHookGoal].transform.position, riseSpeed);
            // Distance is rounded to a whole number, e.g. 6.4 shows as 6.
            hookGoalBubbles[currentHookGoal].SetText("Distance:\n" + ((hookGoal.transform.position - Registry.hook.transform.position).magnitude).ToString("0"));
            hookGoalBubbles[currentHookGoal].PositionDisplayOnScreen();
        }
        else 
        {
            // Advances only when the goal object has been destroyed; a live goal with tracking off
            // just waits.
            if (hookGoal == null && !congratsBubbleWasActive) {
                hookGoalBubbles[currentHookGoal].TransitionOut();
                currentHookGoal++;
            
                if (currentHookGoal >= hookGoalBubbles.Count) {
                    // Here currentHookGoal equals the bubble count, so this reads the extra
                    // caption entry.
                    tutorialStep.tutorialText = captionText[currentHookGoal];
                    //show congrats prompt
                    congratsBubble.transform.position = hookGoalBubbles[currentHookGoal - 1].transform.position;
                    congratsBubbleWasActive = true;
                    congratsBubble.TransitionIn();
                } else {
                    hookGoalBubbles[currentHookGoal].TransitionIn();
                    SpawnHookGoal();
                }
            }
        }

        // Completion waits for the congratulations bubble to become inactive after it was shown.
        if (congratsBubbleWasActive && !congratsBubble.isActive)
        {
            TriggerStepComplete();
        }
    }
}
