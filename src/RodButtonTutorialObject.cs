/*
 * Tutorial step that completes when the player presses the one rod button named by requiredButton.
 * Initialize switches the controls to the dangle mode and enables only that button. It also
 * subscribes to that button's press event and resets the nerd and goal. The handler completes the
 * step and unsubscribes; Uninitialize unsubscribes again while completed is false.
 */
using UnityEngine;

public class RodButtonTutorialObject : TutorialObjectBehaviour
{
    protected bool completed;

    public SimpleGoalBehaviour goal;
    public NerdBehaviour nerd;

    public FishingLineBehaviour.FORCE_STYLE requiredButton = FishingLineBehaviour.FORCE_STYLE.DONUT;
    
    // Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public override void Initialize()
    {
        base.Initialize();

        gameObject.SetActiveRecursively(true);

        Registry.SetControlMode(Registry.CONTROL_MODE.DANGLE_DONUT);
        Registry.dangleController.SwitchForceStyle(FishingLineBehaviour.FORCE_STYLE.HOOK);
        completed = false;

        // Only DONUT and PAPER_WORK are handled; any other style subscribes to nothing and leaves
        // both button flags as they were.
        switch (requiredButton)
        {
            case FishingLineBehaviour.FORCE_STYLE.DONUT:
                Registry.dangleController.onDonutButtonPressed += OnButtonPressed;
                Registry.dangleController.donutButtonEnabled = true;
                Registry.dangleController.paperWorkButtonEnabled = false;
                break;
            case FishingLineBehaviour.FORCE_STYLE.PAPER_WORK:
                Registry.dangleController.onPaperWorkButtonPressed += OnButtonPressed;
                Registry.dangleController.donutButtonEnabled = false;
                Registry.dangleController.paperWorkButtonEnabled = true;
                break;
        }
        
        nerd.Respawn();

        goal.Reset();
    }

    public void OnButtonPressed() {
        if (!completed) {
            TriggerStepComplete();
            removeOnButtonPress();
        }
    }

    public void removeOnButtonPress() {
        switch (requiredButton) {
            case FishingLineBehaviour.FORCE_STYLE.DONUT:
                Registry.dangleController.onDonutButtonPressed -= OnButtonPressed;
                break;
            case FishingLineBehaviour.FORCE_STYLE.PAPER_WORK:
                Registry.dangleController.onPaperWorkButtonPressed -= OnButtonPressed;
                break;
        }
    }
	
    public override void Uninitialize()
    {
        base.Uninitialize();

        // Removing a handler that is no longer subscribed leaves a C# event unchanged, so this has
        // no effect after a press.
        if (!completed) {
            removeOnButtonPress();
        }

        gameObject.SetActiveRecursively(false);
    }
}
