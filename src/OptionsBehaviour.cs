/*
 * Runs the options screen: volume sliders, a data-collection toggle, a survey link, clearing the
 * game record, and a back button. Start computes every rectangle once from the base class's screen
 * constants, and OnGUI draws and handles the controls each frame. Update starts the intro slide
 * and plays a sample sound for the effects slider. The displayConfirmation flag is shared by all
 * three: while it is set, the modal confirmation box is drawn and every control beneath it is
 * locked. The back button is locked until the intro tween has finished.
 */
using UnityEngine;
using System.Collections;

public class OptionsBehaviour : GUIBehaviour 
{
	public enum CONFIRMATION_TYPE
	{
		CLEAR_DATA,
		DISABLE_DATA_COLLECTION,
	}

	/// <summary>
	/// Full-screen background area, also used as the drawing rect for optionsBG.
	/// </summary>
	protected Rect bgRect;
	protected Rect backButtonRect;

	public string surveyURL = "http://";

	public Texture2D musicTexture;
	protected Rect musicLabelRect;
	protected Rect musicSliderRect;

	public Texture2D sfxTexture;
	protected Rect soundLabelRect;
	protected Rect soundSliderRect;

	protected bool playSound;

	protected Rect dataCollectionRect;
	protected Rect surveyButtonRect;
	protected Rect clearDataRect;

	public Texture2D confirmationBGTexture;
	public Texture2D confirmTexture;
	public Texture2D cancelTexture;

	protected Rect confirmationGroupRect;
	protected Rect confirmationBGRect;
	protected Rect confirmClearDataRect;
	protected Rect cancelClearDataRect;
	protected Rect clearConfirmationLabelRect;

	protected bool dataCleared;
	protected bool transitionedIn;
	public Texture2D optionsBG;
	public Texture2D backButton;
	/// <summary>
	/// Resting y of the back button after it slides in; set in Start.
	/// </summary>
	protected float backButtonIn;
	protected float transitionTime = 0.5f;
	protected float transitionStaggerTime = 0.25f;
	protected bool isTransitioning = true;
	protected iTween.EaseType easeIn = iTween.EaseType.spring;
	protected iTween.EaseType easeOut = iTween.EaseType.easeInExpo;

	protected bool dataCollectionAllowed;
	protected CONFIRMATION_TYPE confirmationType;
	protected bool displayConfirmation;
	protected GUIStyle boxStyle;

	private void Start()
	{
		bgRect = new Rect(0,0,WIDTH,HEIGHT);

		// The button is larger on wider screens: a ratio above 1.6 (for example 16:9 at 1.78)
		// gives a side of 3 tenths of the height, above 1.4 gives 2.5 tenths, and anything
		// narrower gives 2. It starts at y = HEIGHT, just below the screen.
		if (aspectRatio > 1.6f)
		{
			backButtonRect = new Rect(0,HEIGHT,TENTH_HEIGHT * 3.0f,TENTH_HEIGHT*3.0f);	
		}
		else if (aspectRatio > 1.4f)
		{
			backButtonRect = new Rect(0,HEIGHT,TENTH_HEIGHT * 2.5f,TENTH_HEIGHT*2.5f);
		}
		else
		{
			backButtonRect = new Rect(0,HEIGHT,TENTH_HEIGHT * 2.0f,TENTH_HEIGHT*2.0f);
		}

		float subLabelSize = HEIGHT * 0.25f;
		musicLabelRect = new Rect(WIDTH *0.275f, HEIGHT * 0.05f, subLabelSize, subLabelSize);
		musicSliderRect = new Rect(WIDTH * 0.45f, HEIGHT * 0.15f, QUARTER_WIDTH, TENTH_HEIGHT);

		soundLabelRect = new Rect(WIDTH *0.275f, HEIGHT * 0.25f, subLabelSize, subLabelSize);
		soundSliderRect = new Rect(WIDTH * 0.45f, HEIGHT * 0.35f, QUARTER_WIDTH, TENTH_HEIGHT);

		float buttonHeight = HEIGHT * 0.15f;
		surveyButtonRect = new Rect(QUARTER_WIDTH,HALF_HEIGHT,HALF_WIDTH, buttonHeight);
		// The survey, data-collection and clear-data buttons are stacked from half height down,
		// each one buttonHeight below the last.
		dataCollectionRect = new Rect(QUARTER_WIDTH,HALF_HEIGHT+buttonHeight*1,HALF_WIDTH, buttonHeight);
		clearDataRect = new Rect(QUARTER_WIDTH,HALF_HEIGHT+buttonHeight*2,HALF_WIDTH, buttonHeight);


		// The confirmation group starts one full screen above the view and slides down to y = 0.
		// Because it spans the whole screen at x = 0, the rects inside it use screen coordinates
		// once it has arrived.
		confirmationGroupRect = new Rect(0,-HEIGHT,WIDTH,HEIGHT);
		confirmationBGRect = new Rect(WIDTH*0.25f,HEIGHT*0.25f, WIDTH*0.5f, HEIGHT*0.5f);
		// Confirm and cancel are squares with a side of 30% of the box width, and their tops sit
		// at 45% of the box height. Confirm is placed 15% in from the box's left edge and cancel
		// 55% in, so each takes one half of the box.
		confirmClearDataRect = new Rect(confirmationBGRect.x+confirmationBGRect.width*0.15f, confirmationBGRect.y + confirmationBGRect.height *0.45f, confirmationBGRect.width*0.3f, confirmationBGRect.width*0.3f);
		cancelClearDataRect = new Rect (confirmClearDataRect);
		cancelClearDataRect.x = confirmationBGRect.x + confirmationBGRect.width*0.55f;

		clearConfirmationLabelRect = new Rect(clearDataRect);
		clearConfirmationLabelRect.y = clearDataRect.y + clearDataRect.height;
		// With resting y = HEIGHT - 0.65 * height, 65% of the button shows on screen and the rest
		// hangs below the bottom edge.
		backButtonIn = HEIGHT - backButtonRect.height * 0.65f;

		Registry.analyics.LogSceneViewed();

		dataCollectionAllowed = SaveUtility.GetAllowDataCollectionSetting();

		// Both branches take custom style 5; only the skin differs, and the large skin is chosen
		// on iPad3Gen devices.
		if (iPhoneSettings.generation == iPhoneGeneration.iPad3Gen)
		{
			boxStyle = largeSkin.customStyles[5];
		}
		else
		{
			boxStyle = skin.customStyles[5];
		}
	}

	public override void Update()
	{
		base.Update();

		// The first frame only starts the intro coroutine and skips input handling.
		if (!transitionedIn)
		{
			StartCoroutine(TransitionMenuIn());
			transitionedIn = true;

			return;
		}

		// While the confirmation box is shown, the sound preview is ignored.
		if (displayConfirmation)
		{
			return;
		}

		if (Application.isEditor)
		{
			Vector3 mousePos = Input.mousePosition;
			// Input coordinates run bottom-up while GUI rects run top-down, so y is flipped before
			// the hit test.
			mousePos.y = HEIGHT - mousePos.y;

			// A press that starts on the effects slider arms playSound, and the next release
			// anywhere plays one button sound. This lets the player hear the new effects volume.
			if (soundSliderRect.Contains(mousePos))
			{
				if(Input.GetMouseButtonDown(0))
				{
					playSound = true;
				}
			}

			if (Input.GetMouseButtonUp(0))
			{
				if(playSound)
				{
					playSound = false;

					Registry.soundManager.PlayButtonSound();
				}
			}
		}
		else if(Input.touchCount > 0)
		{
			// Only the first touch is considered.
			Touch touch = Input.GetTouch(0);
			Vector3 touchPos = touch.position;
			touchPos.y = HEIGHT - touchPos.y;

			if (soundSliderRect.Contains(touchPos))
			{
				if(touch.phase == TouchPhase.Began)
				{
					playSound = true;
				}
			}

			if (touch.phase == TouchPhase.Ended)
			{
				if(playSound)
				{
					playSound = false;

					Registry.soundManager.PlayButtonSound();
				}
			}
		}
	}

	public override void OnGUI()
	{
		base.OnGUI();

		GUI.DrawTexture(bgRect, optionsBG);

		float musicVolume = Registry.soundManager.musicVolume;
		// The slider is always drawn, but its value is written back only when no confirmation is
		// showing. Because the value is read back from the sound manager every frame, a drag
		// behind the modal box is discarded.
		musicVolume = GUI.HorizontalSlider(musicSliderRect, musicVolume, 0.0f, 1.0f);

		if (!displayConfirmation)
		{
			Registry.soundManager.SetMusicVolume(musicVolume);
		}

		GUI.DrawTexture(musicLabelRect,musicTexture);

		float soundVolume = Registry.soundManager.soundVolume;
		soundVolume = GUI.HorizontalSlider(soundSliderRect, soundVolume, 0.0f, 1.0f);

		if (!displayConfirmation)
		{
			Registry.soundManager.SetSoundVolume(soundVolume);
		}
		GUI.DrawTexture(soundLabelRect,sfxTexture);

		if (dataCollectionAllowed)
		{
			GUI.Box(dataCollectionRect, "Disable Data Collection", boxStyle);
		}
		else
		{
			GUI.Box(dataCollectionRect, "Enable Data Collection", boxStyle);
		}

		if (!displayConfirmation)
		{
			// An invisible, empty-text button laid over the box gives the box its click area. It
			// is skipped while the confirmation is up so that only the modal box reacts.
			if (GUI.Button(dataCollectionRect, string.Empty))
			{
				Registry.soundManager.PlayButtonSound();

				if (dataCollectionAllowed)
				{
					// Turning collection off asks for confirmation first. Turning it on leaves for
					// the consent form, with both its back and next scenes set to this screen so
					// the player returns here either way.
					confirmationType = CONFIRMATION_TYPE.DISABLE_DATA_COLLECTION;
					TransitionConfirmationBoxIn();
				}
				else
				{
					ConsentFormBehaviour.backScene = Registry.SCENE_OPTIONS;
					ConsentFormBehaviour.nextScene = Registry.SCENE_OPTIONS;
					StartCoroutine(TransitionMenuOut(Registry.SCENE_CONSENT_FORM));
				}
			}
		}

		GUI.Box(surveyButtonRect, "Take Online Survey", boxStyle);

		if (!displayConfirmation)
		{
			if (GUI.Button(surveyButtonRect, string.Empty))
			{
				Registry.soundManager.PlayButtonSound();
				Registry.analyics.LogSurveyLinkPressed();
				Application.OpenURL(surveyURL);
			}
		}

		// Once the record has been cleared, the button becomes a plain label and cannot be pressed
		// again while this scene is loaded.
		if (dataCleared)
		{
			GUI.Box(clearDataRect, "> Game Record Cleared <", boxStyle);
		}
		else
		{
			GUI.Box(clearDataRect, "Clear Game Record", boxStyle);
			
			if (!displayConfirmation)
			{
				if (GUI.Button(clearDataRect, string.Empty))
				{
					Registry.soundManager.PlayButtonSound();

					confirmationType = CONFIRMATION_TYPE.CLEAR_DATA;
					TransitionConfirmationBoxIn();
					dataCleared = false;
				}
			}
		}

		// The box is drawn after the other controls, so it appears on top of them.
		if (displayConfirmation)
		{
			DisplayConfirmationBox(confirmationType);
		}

		GUI.DrawTexture(backButtonRect, backButton);

		// Clicks are accepted only after the intro tween reports OnTransitionComplete. The exit
		// coroutine sets isTransitioning again, which blocks a second press.
		if (!isTransitioning)
		{
			if (GUI.Button(backButtonRect, string.Empty))
			{
				Registry.soundManager.PlayButtonSound();
				StartCoroutine(TransitionMenuOut(Registry.SCENE_MAIN_MENU));
			}
		}
		
	}

	public void TransitionConfirmationBoxIn()
	{
		// The flag is set before the slide starts, so the box draws while it moves in and the
		// controls beneath lock at once.
		displayConfirmation = true;
		TransitionUIElement(-HEIGHT, 0.0f, 0.5f, iTween.EaseType.spring, "UpdateConfirmationBoxPos");
	}

	public void TransitionConfirmationBoxOut()
	{
		// The flag is cleared only by the completion callback DisableConfirmationBox, so the
		// controls beneath stay locked until the box has left the screen.
		TransitionUIElement(0.0f, -HEIGHT, 0.5f, iTween.EaseType.easeInSine, "UpdateConfirmationBoxPos", "DisableConfirmationBox");
	}

	public void DisableConfirmationBox()
	{
		displayConfirmation = false;
	}

	public void UpdateConfirmationBoxPos(float pos)
	{
		confirmationGroupRect.y = pos;
	}

	public void DisplayConfirmationBox(CONFIRMATION_TYPE type)
	{
		// Rects inside the group are relative to confirmationGroupRect, so the whole box moves
		// with the y value written by UpdateConfirmationBoxPos.
		GUI.BeginGroup(confirmationGroupRect);
		GUI.DrawTexture(confirmationBGRect, confirmationBGTexture);

		GUI.DrawTexture(cancelClearDataRect, cancelTexture);
		
		if (GUI.Button(cancelClearDataRect, string.Empty))
		{
			Registry.soundManager.PlayButtonSound();

			TransitionConfirmationBoxOut();
		}

		GUI.DrawTexture(confirmClearDataRect, confirmTexture);
		
		if (GUI.Button(confirmClearDataRect, string.Empty))
		{
			Registry.soundManager.PlayButtonSound();

			// The box starts sliding out and the action for the pending type runs in the same
			// frame.
			TransitionConfirmationBoxOut();

			switch (type)
			{

				case CONFIRMATION_TYPE.CLEAR_DATA:
					dataCleared = true;
					SaveUtility.ClearSaveData();
				break;
				
				case CONFIRMATION_TYPE.DISABLE_DATA_COLLECTION:
					dataCollectionAllowed = false;
					SaveUtility.SaveAllowDataCollectionSetting(false);
					// Disabling also turns off the reminder setting and saves both choices.
					SaveUtility.SaveRemindAboutDataCollectionSetting(false);
					Registry.analyics.DisableDataCollection();
				break;
			}
		}

		GUI.EndGroup();
	}

	public void UpdateBackPos(float pos)
	{
		backButtonRect.y = pos;
	}

	private IEnumerator TransitionMenuIn()
	{
		isTransitioning = true;
		yield return new WaitForSeconds(transitionTime);
		// After a delay of transitionTime, the back button springs up from below the screen to its
		// resting y. OnTransitionComplete then unlocks it.
		TransitionUIElement(HEIGHT, backButtonIn, transitionTime, easeIn, "UpdateBackPos", "OnTransitionComplete");
	}
	
	
	private IEnumerator TransitionMenuOut(string toScene)
	{
		isTransitioning = true;
		// The button slides back down while the scene load waits the same transitionTime, so the
		// slide finishes before the load.
		TransitionUIElement(backButtonIn, HEIGHT, transitionTime, easeOut, "UpdateBackPos");
		yield return new WaitForSeconds(transitionTime);
		Application.LoadLevel(toScene);
	}
	
	public void OnTransitionComplete()
	{
		isTransitioning = false;
	}


}
