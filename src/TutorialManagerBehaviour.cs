/*
 * Runs a tutorial as an ordered array of steps, one active at a time. Start hands each step a
 * reference to this manager, shows the first step and begins it a frame later. Steps report back
 * through HandleStepCompletion, which either advances or ends the tutorial. Moves between steps
 * wait TRANSITION_TIME in a coroutine while isTransitioning blocks further moves. Consecutive
 * steps of the same type skip the out/in animation unless the target is a top caption. Finishing
 * logs an analytics metric and asks the level loader for the next level.
 */
using UnityEngine;
using System.Collections;

public class TutorialManagerBehaviour : MonoBehaviour
{
    public enum COMPLETION_ACTION {
        GO_TO_NEXT,
        END_TUTORIAL
    }

    public TutorialStepBehaviour[] steps;
    protected TutorialStepBehaviour currentStep;
    /// <summary>
    /// Index of currentStep in steps; starts at 0.
    /// </summary>
    protected int currentIndex;

    public TutorialStepBehaviour CurrentStep
    {
        get
        {
            return currentStep;
        }
    }

    public Texture2D skipButtonTexture;
    protected Rect skipButtonRect;

    protected Rect progressLabelRect;

    protected bool tutorialCompleted;
    protected bool isTransitioning;
    
    void Start()
    {
        

        float skipButtonSize = Screen.width * .15f;
        // Centred strip across the bottom tenth; e.g. on 1024x768 it sits at x 409.6, y 691.2 and
        // is 204.8 wide and 76.8 high.
        progressLabelRect = new Rect(Screen.width * .4f, Screen.height * .9f, Screen.width * .2f, Screen.height * .1f);
        foreach (TutorialStepBehaviour s in steps)
        {
            s.SetTutorial(this);
        }

        if (steps.Length > 0)
        {
            currentStep = steps[currentIndex];
        }

        currentStep.TransitionTutorialIn(false);
        StartCoroutine(BeginFirstStep());

        Registry.currentTutorial = this;

        if (Registry.analyics != null) {
            Registry.analyics.LogCustomMetric("Tutorial Viewed", "Tutorial");
        }


        // Time scale is reset to normal speed when the tutorial starts.
        Time.timeScale = 1.0f;
    }

    // The first step begins as the later ones do, a frame on, once the steps' own Start has hidden
    // their objects.
    IEnumerator BeginFirstStep()
    {
        yield return null;
        currentStep.OnStepBegin();
    }

    public void HandleStepCompletion(COMPLETION_ACTION action)
    {
        switch (action)
        {
            default:
                break;
            case COMPLETION_ACTION.END_TUTORIAL:
                TutorialDone();
                break;
            case COMPLETION_ACTION.GO_TO_NEXT:
                NextStep();
                break;
        }
    }

    public void PrevStep() {
        if (isTransitioning) {
            return;
        }

        if (currentIndex > 0) {
            StartCoroutine(HandleStepTransitionToPrev());
        }
    }

    public void NextStep()
    {
        Debug.Log("the slide is on " + currentIndex + " \tof " + steps.Length);

        if (isTransitioning) {
            return;
        }

        // On the last step this does nothing; the tutorial ends only through END_TUTORIAL.
        if (currentIndex + 1 < steps.Length)
        {
            StartCoroutine(HandleStepTransitionToNext());
        }
        else
        {
            
        }
    }

    IEnumerator HandleStepTransitionToPrev()
    {
        bool doTransition = true;

        isTransitioning = true;

        if (currentIndex > 0) {
            // Example: moving between two steps of the same non-caption type skips the animation,
            // while a move onto a TOP_CAPTION step always animates.
            doTransition = currentStep.type != steps[currentIndex - 1].type || steps[currentIndex - 1].type == TutorialStepBehaviour.STEP_TYPE.TOP_CAPTION;
        }

        currentStep.OnStepEnd();

        if (doTransition) {
            currentStep.TransitionTutorialOut(true);
        }

        yield return new WaitForSeconds(TutorialStepBehaviour.TRANSITION_TIME);

        // The flag clears before the new step begins, so a NextStep or PrevStep made from its
        // OnStepBegin is accepted.
        isTransitioning = false;

        currentIndex--;

        currentStep = steps[currentIndex];

        currentStep.OnStepBegin();

        if (doTransition) {
            currentStep.TransitionTutorialIn(true);
        } else {
            currentStep.skipTransition();
        }
    }

    IEnumerator HandleStepTransitionToNext()
    {
        bool doTransition = true;

        isTransitioning = true;

        if (currentIndex < steps.Length - 1) {
            doTransition = currentStep.type != steps[currentIndex + 1].type || steps[currentIndex + 1].type == TutorialStepBehaviour.STEP_TYPE.TOP_CAPTION;
        }

        currentStep.OnStepEnd();

        if (doTransition) {
            currentStep.TransitionTutorialOut(false);
            isTransitioning = true;
        }

        yield return new WaitForSeconds(TutorialStepBehaviour.TRANSITION_TIME);

        isTransitioning = false;

        currentIndex++;

        currentStep = steps[currentIndex];

        currentStep.OnStepBegin();

        if (doTransition) {
            currentStep.TransitionTutorialIn(false);
        } else {
            currentStep.skipTransition();
        }
    }

    void TutorialDone()
    {
        // The guard keeps a repeated END_TUTORIAL from logging or loading twice.
        if (tutorialCompleted)
        {
            return;
        }

        tutorialCompleted = true;

        Debug.Log("*******tutorial complete");

        if (Registry.analyics != null) {
            Registry.analyics.LogCustomMetric("Tutorial Complete", "Tutorial");
        }

        currentStep.OnStepEnd();

        currentStep.TransitionTutorialOut(false);

        Registry.levelLoader.LoadNextLevel();
    }

    void OnDestroy() {
        // Clears the registry reference set in Start.
        Registry.currentTutorial = null;
    }

    public virtual void DisplayGUI()
    {
        steps[currentIndex].DisplayGUI();

        // Shows one-based progress, e.g. the third of seven steps reads 3/7.
        GUI.Box(progressLabelRect, (currentIndex + 1) + "/" + steps.Length, Registry.skin.box);
    }
}
