/*
 * One tutorial step that lays out and draws its IMGUI panel, slides that panel on and off the
 * screen, and passes Prev and Next presses to a TutorialManagerBehaviour. STEP_TYPE picks both the
 * layout rects and the doDisplay delegate in InitializeRects, which Start calls. DisplayGUI then
 * runs doDisplay inside tutorialGroupRect, and the tweens move that rect through
 * UpdateDisplayPosY. The buttons do nothing until SetTutorial is called. Subclasses fill in the
 * custom layout and transition hooks.
 */
using UnityEngine;

/// <summary>
/// This is the basic building block of the tutorial.  A step represent a single step in the tutorial.
/// This step contains all the relevant information for that step(ie, the tutorial screen, what to tell the 
/// tutorial object to do, etc...)  
/// </summary>
public class TutorialStepBehaviour : MonoBehaviour {
	/// <summary>
	/// NO_DISPLAY reaches the default branch of InitializeRects and draws nothing, and both
	/// transition switches ignore it.
	/// </summary>
	public enum STEP_TYPE{STANDARD, TOP_CAPTION, CUSTOM, NO_DISPLAY};
	/// <summary>
	/// The length of the slide tweens. The caption hold in the workaround uses its own fixed 2.
	/// </summary>
	public const float TRANSITION_TIME = 0.5f;
	
	public STEP_TYPE type = STEP_TYPE.STANDARD;
	public Texture2D prevButtonTexture;
	public Texture2D nextButtonTexture;
	public Texture2D tutorialTexture;
	public string tutorialText;
	public TutorialManagerBehaviour.COMPLETION_ACTION completionAction;
	public TutorialObjectBehaviour[] tutorialObjects;
	
	public bool hasPreviousStep = true;
	public bool hasNextStep = true;
	
	/// <summary>
	/// Null until SetTutorial is called, and GoToPrevStep and StepComplete do nothing while it is
	/// null.
	/// </summary>
	protected TutorialManagerBehaviour tutorial;
	
	protected Rect prevButtonRect;
	protected Rect nextButtonRect;
	protected Rect textRect;
	protected Rect textureRect;
	protected Rect textureButtonRect;
	/// <summary>
	/// The other rects are drawn inside this group, so they are relative to its origin. It starts
	/// one screen height above the screen.
	/// </summary>
	protected Rect tutorialGroupRect;
	
	protected delegate void DisplayDelegate();
	/// <summary>
	/// DisplayGUI calls this without a null check, so InitializeRects must run before the first
	/// DisplayGUI.
	/// </summary>
	protected DisplayDelegate doDisplay;
	
	/// <summary>
	/// Copied into the global Registry flag each time the step begins.
	/// </summary>
	public bool trackingLostEffectEnabled = false;
	
	// Use this for initialization
	void Start () {
		InitializeRects();
		foreach(TutorialObjectBehaviour obj in tutorialObjects)
		{
			// Deactivates each tutorial object and its children when the step starts up.
			obj.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void InitializeRects()
	{
		switch(type)
		{
		case STEP_TYPE.STANDARD:
			InitializeStandardRects();
			break;
		case STEP_TYPE.TOP_CAPTION:
			InitializeTopCaptionRects();
			break;
		case STEP_TYPE.CUSTOM:
			InitializeCustomRects();
			// Custom steps set the delegate here because InitializeCustomRects is an empty
			// virtual. The standard and caption initializers set it themselves.
			doDisplay = DisplayCustom;
			break;
		default:
			doDisplay = DisplayNothing;
			break;
		}
	}
	
	public void InitializeStandardRects()
	{
		float screenHeight = Screen.height;
		float screenWidth = Screen.width;
		float buttonSize = screenWidth * 0.15f;
		
		tutorialGroupRect = new Rect(0, -screenHeight, screenWidth, screenHeight);
		textureRect = new Rect(screenWidth * 0.05f, 0, screenWidth * 0.9f, screenHeight * 0.9f);
		// Covers the middle of the picture, so tapping the picture also advances the step.
		textureButtonRect = new Rect(screenWidth * 0.15f, 0, screenWidth * 0.7f, screenHeight * 0.8f);
		
		// Example on a 1000x600 screen: the button is 150, textureRect is (50,0,900,540), Next
		// sits at (800,390) and Prev at x = 50 - 22.5 = 27.5, the same size.
		nextButtonRect = Helper.CopyRect(textureRect);
		nextButtonRect.x += textureRect.width - buttonSize;
		nextButtonRect.y += textureRect.height - buttonSize;
		nextButtonRect.width = buttonSize;
		nextButtonRect.height = buttonSize;
		
		prevButtonRect = Helper.CopyRect(nextButtonRect);
		prevButtonRect.x = textureRect.x - prevButtonRect.width * 0.15f;
		
		doDisplay = DisplayStandard;
	}
	
	public void InitializeTopCaptionRects()
	{
		float screenHeight = Screen.height;
		float screenWidth = Screen.width;
		float buttonSize = screenWidth * 0.15f;
		
		tutorialGroupRect = new Rect(0, -screenHeight, screenWidth, screenHeight);
		
		// Example at width 1000: the text is (150,0,700,112.5), Next is at x=850 and Prev at x=0,
		// and both buttons are 150 square.
		textRect = new Rect(screenWidth * 0.15f, 0, screenWidth * 0.7f, buttonSize * 0.75f);
		
		nextButtonRect = Helper.CopyRect(textRect);
		nextButtonRect.x += textRect.width;
		nextButtonRect.y = textRect.y;
		nextButtonRect.height = buttonSize;
		nextButtonRect.width = buttonSize;
		
		prevButtonRect = Helper.CopyRect(nextButtonRect);
		prevButtonRect.x = textRect.x - prevButtonRect.width;
		
		doDisplay = DisplayTopCaption;
	}
	
	public virtual void InitializeCustomRects() {}
	
	public void SetTutorial(TutorialManagerBehaviour tutorial)
	{
		this.tutorial = tutorial;
	}
	
	public virtual void OnStepBegin()
	{
		Debug.Log("Step Begin");
		
		Registry.trackingLostEffectEnabled = trackingLostEffectEnabled;
		
		foreach(TutorialObjectBehaviour o in tutorialObjects)
		{
			print("Initializing: " + o.name);
			// Each object is initialized in array order when the step begins, and OnStepEnd later
			// uninitializes it.
			o.Initialize();
		}
	}
	
	public virtual void OnStepEnd()
	{	
		foreach(TutorialObjectBehaviour o in tutorialObjects)
		{
			print("Uninitializing: " + o.name);
			o.Uninitialize();
		}
	}
	
	public void GoToPrevStep()
	{
		if(tutorial != null)
		{
			tutorial.PrevStep();
		}
	}
	
	public void StepComplete()
	{
		if(tutorial != null)
		{
			tutorial.HandleStepCompletion(completionAction);
		}
	}
	
	public virtual void DisplayGUI()
	{
		GUI.BeginGroup(tutorialGroupRect);
		doDisplay();
		GUI.EndGroup();
	}
	
	public void DisplayTopCaption()
	{
		GUI.Box(textRect, tutorialText, Registry.skin.box);
		
		if(hasPreviousStep)
		{
			GUI.DrawTexture(prevButtonRect, prevButtonTexture);
			// An empty-labelled button placed over the drawn texture catches the press.
			if(GUI.Button(prevButtonRect, string.Empty))
			{
				GoToPrevStep();
			}
		}
		if(hasNextStep)
		{
			GUI.DrawTexture(nextButtonRect, nextButtonTexture);
			if(GUI.Button(nextButtonRect, string.Empty))
			{
				StepComplete();
			}
		}
	}
	
	public void DisplayStandard()
	{
		if(tutorialTexture == null)
		{
			GUI.Box(textureRect, tutorialText, Registry.skin.box);
		}
		else
		{
			GUI.DrawTexture(textureRect, tutorialTexture);
		}
		
		if(hasPreviousStep)
		{
			GUI.DrawTexture(prevButtonRect, prevButtonTexture);
			if(GUI.Button(prevButtonRect, string.Empty))
			{
				GoToPrevStep();
				// Only the standard layout plays a button sound; the caption layout does not.
				Registry.soundManager.PlayButtonSound();
			}
		}
		if(hasNextStep)
		{
			GUI.DrawTexture(nextButtonRect, nextButtonTexture);
			// The || short-circuits, so on a frame when Next is pressed the texture button is not
			// drawn.
			if(GUI.Button(nextButtonRect, string.Empty) ||
				GUI.Button(textureButtonRect, string.Empty))
			{
				StepComplete();
				Registry.soundManager.PlayButtonSound();
			}
		}
	}
	
	public void DisplayCustom() {}
	public void DisplayNothing() {}
	
	/// <summary>
	/// The tweens refer to this method by its string name, so renaming it means changing those
	/// TransitionValue calls too.
	/// </summary>
	public void UpdateDisplayPosY(float pos)
	{
		tutorialGroupRect.y = pos;
	}
	
	public void UpdateDisplayPosX(float pos)
	{
		tutorialGroupRect.x = pos;
	}
	
	public void TransitionTutorialIn(bool toPrev)
	{
		switch(type)
		{
		case STEP_TYPE.STANDARD:
			// The y position is reset first, so the panel does not flash at its old position
			// before the tween starts.
			tutorialGroupRect.y = -Screen.height; //start tutorial off screen.
			Helper.TransitionValue(this.gameObject, -Screen.height, 0, TRANSITION_TIME, iTween.EaseType.easeInOutSine, "UpdateDisplayPosY");
			break;
		case STEP_TYPE.TOP_CAPTION:
			// Slides from above the screen to 40% of its height, holds there through the
			// workaround tween, then OnTransitionInComplete slides it to 0. On a 600-high screen
			// that is -600 to 240, a hold, then 0.
			Helper.TransitionValue(this.gameObject, -Screen.height, Screen.height * 0.4f, TRANSITION_TIME, iTween.EaseType.easeInOutSine, "UpdateDisplayPosY", "OnCaptionTransitionInCompleteDelayWorkAround");
			break;
		case STEP_TYPE.CUSTOM:
			doCustomTransitionIn(toPrev);
			break;
		}
		
	}
	
	//need this for a workaround for a unity limitation with transition complete delegates.
	public void OnCaptionTransitionInCompleteDelayWorkAround()
	{
		// display for a bit longer.
		Helper.TransitionValue(this.gameObject, Screen.height * 0.4f, Screen.height * 0.4f, 2f, iTween.EaseType.easeInOutSine, "UpdateDisplayPosY", "OnTransitionInComplete");
		
	}
	
	/// <summary>
	/// The last leg of the caption sequence, which settles the panel at the top.
	/// </summary>
	public void OnTransitionInComplete()
	{
		Helper.TransitionValue(this.gameObject, Screen.height * 0.4f, 0, TRANSITION_TIME, iTween.EaseType.easeInOutSine, "UpdateDisplayPosY");
	}
	
	/// <summary>
	/// Override point for CUSTOM steps. By default it does nothing.
	/// </summary>
	public virtual void doCustomTransitionIn(bool toPrev) {}
	
	public void TransitionTutorialOut(bool toPrev)
	{
		switch(type)
		{
		case STEP_TYPE.STANDARD:
			// Always starts from 0, whatever the panel's current position, and slides it up off
			// the screen.
			Helper.TransitionValue(this.gameObject, 0, -Screen.height, TRANSITION_TIME, iTween.EaseType.easeInOutSine, "UpdateDisplayPosY");
			break;
		case STEP_TYPE.TOP_CAPTION:
			Helper.TransitionValue(this.gameObject, 0, -Screen.height, TRANSITION_TIME, iTween.EaseType.easeInOutSine, "UpdateDisplayPosY");
			break;
		case STEP_TYPE.CUSTOM:
			doCustomTransitionOut(toPrev);
			break;
		}
	}
	
	public virtual void skipTransition()
	{
		// Snaps the panel to its resting origin on both axes and skips any tween.
		tutorialGroupRect.x = tutorialGroupRect.y = 0;
	}
	
	/// <summary>
	/// Override point for CUSTOM steps when they leave. By default it does nothing.
	/// </summary>
	public virtual void doCustomTransitionOut(bool toPrev) {}
}
