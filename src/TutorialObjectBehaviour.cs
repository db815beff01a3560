using UnityEngine;

/// <summary>
/// Base of the objects a tutorial step drives: the step initializes them when it begins and
/// uninitializes them when it ends, and they tell the step when it is complete.
/// </summary>
public class TutorialObjectBehaviour : MonoBehaviour
{
	public TutorialStepBehaviour tutorialStep;

	protected bool isInitialized;

	public virtual void Initialize()
	{
		isInitialized = true;
	}

	public virtual void Uninitialize()
	{
		isInitialized = false;
	}

	public void TriggerStepComplete()
	{
		tutorialStep.StepComplete();
	}
}
