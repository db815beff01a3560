/*
 * Tutorial step that completes a fixed time after the nerd reaches its goal state. Update ticks
 * the timer each frame. The first time the nerd is in GOAL, it starts the timer for endTime
 * seconds, whose completion callback triggers the step and stops the timer.
 */
using UnityEngine;

public class RodGoalTutorialObject : TutorialObjectBehaviour
{
    protected bool completed;

    public SimpleGoalBehaviour goal;
    public NerdBehaviour nerd;

    public SimpleTimer endTimer;
    public float endTime = 2.0f;
    
    // Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        endTimer.Update(Time.deltaTime);

        // completed keeps the timer from restarting on later frames while the nerd stays in GOAL.
        if (!completed && nerd.getCurrentState() == NerdBehaviour.NERD_STATE.GOAL)
        {
            completed = true;
            endTimer.onComplete = OnEndTimerComplete;
            endTimer.Start(endTime);
        }
	}

    public override void Initialize()
    {
        base.Initialize();

        gameObject.SetActiveRecursively(true);

        completed = false;

        // A fresh timer on each Initialize drops any countdown left from an earlier run.
        endTimer = new SimpleTimer();
        endTimer.onComplete = OnEndTimerComplete;

        nerd.Respawn();

        goal.Reset();
    }

    public void OnEndTimerComplete(SimpleTimer timer)
    {
        print("Finished");
        TriggerStepComplete();
        endTimer.Stop();
    }
	
    public override void Uninitialize()
    {
        base.Uninitialize();
        
        endTimer.Stop();

        gameObject.SetActiveRecursively(false);
    }
}
