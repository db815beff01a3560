/*
 * Draws the in-level HUD with Unity's immediate-mode GUI: a clock built from digit textures, the
 * star and nerd counters, the pause menu, the end-of-level info box, the pre-level slide and the
 * level title card. Start computes every rect once from the WIDTH/HEIGHT fraction constants of
 * GUIBehaviour. OnGUI then redraws each panel on every GUI pass, choosing panels from this class's
 * flags and from shared state in Registry. Panels move by TransitionUIElement tweens that are
 * handed the names of small setter methods, which only rewrite a rect or value that the next OnGUI
 * pass reads. Update opens and closes the menu on Escape and recomputes Time.timeScale each frame,
 * and DisplayCounters calls HandleWin once all required nerds are collected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameGUIBehaviour : GUIBehaviour {
	
	/// <summary>
	/// Indexed directly by digit value in DisplayClock: seconds digits use entries 0–9, and the
	/// minutes digit uses the whole-minute count, so 125 seconds reads entry 2.
	/// </summary>
	public List<Texture2D> numberTextures = new List<Texture2D>();
	
	//diplay level title in the upper right corner
	protected Rect currentLevelNameLabelRect;
	
	/// <summary>
	/// Spans the whole screen so the clock parts below can be placed in screen coordinates;
	/// DisplayClock also receives infoBoxClockRect in its place, which shifts the same layout into
	/// the info box.
	/// </summary>
	protected Rect clockGroupRect;
	protected Rect clockBaseRect;
	protected Rect clockMinutesRect;
	protected Rect clockTensSecondsRect;
	protected Rect clockOnesSecondsRect;
	/// <summary>
	/// Same rect as the base, drawn last so the front art sits over the three digits.
	/// </summary>
	protected Rect clockFrontRect;
	public Texture2D clockBaseTexture;
	public Texture2D clockFrontTexture;
	
	protected Rect nerdCollectionRect;
	public Texture2D nerdCounterTexture;
	
	protected Rect starCounterRect;
	public Texture2D starCounterTexture;
	public Texture2D slashTexture;
	
	/// <summary>
	/// These positions are relative to whichever group rect DisplayCounter gets (starCounterRect or
	/// nerdCollectionRect), so one layout serves both counters.
	/// </summary>
	public Rect counterImageRect;
	public Rect counterCurrNumRect;
	public Rect counterSlashRect;
	public Rect counterTotalNumRect;
	/// <summary>
	/// Indexed by the count value itself, so a count of 4 draws entry 4.
	/// </summary>
	public List<Texture2D> counterNumbers = new List<Texture2D>();
	
	protected Rect viewingModeToggleRect;
	
	
	//--menu stuff
	public bool displayMenu = false;
	/// <summary>
	/// Set by TransitionMenuIn/Out and cleared by MenuTransitionComplete; while it is true, Escape
	/// and the menu button cannot toggle the menu.
	/// </summary>
	protected bool menuIsTransitioning = false;
	protected float menuTransitionTime = 0.3f;
	
	protected Rect menuButtonRect;
	
	/// <summary>
	/// These start at y = HEIGHT, just below the screen; OnGUI draws the menu whenever menuBGRect.y
	/// is above that, including while it slides out.
	/// </summary>
	protected Rect menuBGRect;
	protected Rect menuFGRect;
	protected Rect menuBoxRect;
	/// <summary>
	/// Target y values for menuBoxRect: the box rises from below the screen to half a TENTH_HEIGHT
	/// from the top.
	/// </summary>
	protected float menuInPos;
	protected float menuOutPos;
	
	
	
	protected Rect resumeButtonRect;
	protected Rect restartButtonRect;
	protected Rect levelSelectButtonRect;
	protected Rect quitButtonRect;
	protected Rect skipLevelButtonRect;

	
	public Texture workButtonTexture;
	public Texture menuButtonTexture;
	public Texture2D menuBGTexture;
	public Texture2D menuBoxTexture;
	public Texture2D menuFGTexture;
	public Texture2D resumeButton;
	public Texture2D restartButton;
	public Texture2D levelSelectButton;
	public Texture2D quitButton;
	public Texture2D skipLevelButton;
	
	
	//--win stuff
	public bool winAllowed = true;
	public bool displayWin = true;
	/// <summary>
	/// Result from the previous GUI pass, so HandleWin fires only on the change from not-all to all
	/// nerds collected.
	/// </summary>
	protected bool allNerdsWereCollected;
	
	protected Rect infoBoxGroup;
	protected Rect infoBoxRect;
	protected Rect infoBoxClockRect;
		
	/// <summary>
	/// Tweened from 0 up to the level play time during the win reveal and drawn as the info box
	/// clock.
	/// </summary>
	protected float infoBoxDisplayTime = 0;
	
	protected Rect infoRetryButtonRect;
	protected Rect infoQuitButtonRect;
	protected Rect infoNextBoxRect;
	/// <summary>
	/// Built in TransitionInfoIn with zero size at each star's center; infoBoxCurrentStar picks
	/// which entry UpdateInfoBoxStarSize grows, since the tween callback only passes a float.
	/// </summary>
	protected List<Rect> infoBoxStarRects = new List<Rect>();
	protected int infoBoxCurrentStar = 0;
	
	protected Rect infoBoxBestTimeStampRect;
	public Texture2D bestTimeStampTexture;
	protected float bestTimeStampSize;
	/// <summary>
	/// Set by HandleWin from the result of SaveUtility.SaveBestTime; the Display flag below is only
	/// turned on during the reveal if this is true.
	/// </summary>
	protected bool infoBoxShouldDisplayBestTimeStamp;
	protected bool infoBoxDisplayBestTimeStamp;
	protected Rect infoBoxAllStarsStampRect;
	public Texture2D allStarsStampTexture;
	protected bool infoBoxDisplayAllStarsStamp;
	
	
	public Texture2D feedbackButtonTexture;
	protected Rect feedbackButtonRect;
	/// <summary>
	/// Passed to Application.OpenURL when the feedback button is pressed.
	/// </summary>
	public string feedBackURL = "";
	
	protected float starSize;
	public Texture2D emptyStarTexture;
	public Texture2D filledStarTexture;
	public Texture2D nextButtonTexture;
	public Texture2D quitButtonTexture;
	public Texture2D retryButtonTexture;
	
	public Texture2D winTexture;
	public Texture2D loseTexture;
	
	
	
	//--debug and misc
	protected Rect debugToggleRect;
	public bool displayDebugGUI = true;
	
	protected Rect reloadLevelButtonRect;
	protected Rect prevLevelButtonRect;
	protected Rect nextLevelButtonRect;
	

	
	//--level info
	protected LevelMenuItemData currentLevelInfo;
	public bool displayLevelInfo = false;
	
	public bool displayTargetLost = false;
	public Texture2D targetLostTexture;
	protected Rect targetLostRect;
	
	/// <summary>
	/// Set by the quit methods so HandlePausing stops forcing a pause while the new scene loads.
	/// </summary>
	protected bool isQuitting = false;
	
	protected Rect containerRect;
	

	//pre-level slide
	protected Rect levelTitleRect;
	protected string levelTitleDisplayText;
	protected Texture2D preLevelSlide;
	public Texture2D playButton;
	protected Rect preLevelSlideGroup;
	protected Rect preLevelSlideRect;
	protected Rect preLevelSlidePlayButtonRect;
	/// <summary>
	/// Turned on by TransitionInPreLevelSlide and off by StartLevel.
	/// </summary>
	protected bool displayPreLevelSlide = false;
	
	//fps stuff
	protected string fps;
	protected int fpsCount = 0;
	protected float fpsTimer = 0.0f;
	
	
	/// <summary>
	/// Guards against starting a second exit tween when the card is touched before its timed exit.
	/// </summary>
	protected bool levelInfoIsTransitioningOut = false;
	
	

	/// <summary>
	/// Registers this instance in Registry.inGameGui and computes every rect once; layouts are not
	/// recomputed later, so only the y values changed by tweens move at runtime.
	/// </summary>
	void Start(){
		
		Registry.inGameGui = this;
		
		containerRect = new Rect(0f,0f,WIDTH,HEIGHT);
		
		currentLevelNameLabelRect = new Rect(0f,0f,WIDTH,TENTH_HEIGHT);
		
		//clock rects
		clockGroupRect = new Rect(0f, 0f, WIDTH, HEIGHT);
		// The clock sits TENTH_WIDTH*0.1 in from the top-left corner on both axes and is 1.25
		// tenths of the screen wide and tall.
		clockBaseRect = new Rect(TENTH_WIDTH*0.1f, TENTH_WIDTH*0.1f, TENTH_WIDTH*1.25f, TENTH_HEIGHT*1.25f);
		clockFrontRect = Helper.CopyRect(clockBaseRect);
		// Each digit is 18% of the clock's width and 60% of its height, starting 20% down; the
		// three digits sit at 14%, 46% and 68% across the clock.
		clockMinutesRect = new Rect(clockBaseRect.x+(clockBaseRect.width*0.14f), clockBaseRect.y+(clockBaseRect.height*0.2f), clockBaseRect.width*0.18f, clockBaseRect.height*0.6f);
		// Tens and ones copy the minutes rect's size and y and only change x.
		clockTensSecondsRect = new Rect(clockMinutesRect);
		clockTensSecondsRect.x = clockBaseRect.x+(clockBaseRect.width*0.46f);
		clockOnesSecondsRect = new Rect(clockMinutesRect);
		clockOnesSecondsRect.x = clockBaseRect.x+(clockBaseRect.width*0.68f);
		
		//viewing mode (still unused)
		viewingModeToggleRect = new Rect(WIDTH-TENTH_WIDTH, HEIGHT-TENTH_HEIGHT, TENTH_WIDTH, TENTH_HEIGHT);
		
		//menu rects
		menuButtonRect = new Rect(WIDTH-(TENTH_WIDTH*1.5f), 0, TENTH_WIDTH*1.5f, TENTH_WIDTH*1.5f);
		
		menuInPos = TENTH_HEIGHT/2;
		menuOutPos = HEIGHT+TENTH_HEIGHT;
		
		// Background, foreground and box all start one screen height down, off the bottom edge.
		menuBGRect = new Rect(0f, HEIGHT, WIDTH, HEIGHT);
		menuFGRect = new Rect(menuBGRect);
		
		menuBoxRect = new Rect(menuBGRect);
		
		// All five menu buttons share x = 33% of WIDTH, 40% width and TENTH_HEIGHT height; only
		// their y differs, set by UpdateMenuRects.
		resumeButtonRect = new Rect(menuBoxRect);
		resumeButtonRect.x = WIDTH*0.33f;
		resumeButtonRect.width = WIDTH*0.4f;
		resumeButtonRect.height = TENTH_HEIGHT;
		
		restartButtonRect = new Rect(resumeButtonRect);
		skipLevelButtonRect = new Rect(resumeButtonRect);
		levelSelectButtonRect = new Rect(resumeButtonRect);
		quitButtonRect = new Rect(resumeButtonRect);
		
		// Stacks the buttons under the box's starting y so they are in place before the first
		// tween callback.
		UpdateMenuRects();
		
		
		
		//--win info box rects
		infoBoxGroup = new Rect(0f, HEIGHT, WIDTH, HEIGHT);
		
		infoBoxRect = new Rect(QUARTER_WIDTH, menuInPos, HALF_WIDTH, HEIGHT-(TENTH_HEIGHT*2));
		
		// Used as a group rect by DisplayClock, so the clock's parts keep their own offsets
		// relative to this point, left of center at 40% height.
		infoBoxClockRect = new Rect(HALF_WIDTH-(clockBaseRect.width*0.6f), HEIGHT*0.4f, clockGroupRect.width, clockGroupRect.height);

		//best time stamp Rect
		bestTimeStampSize = infoBoxRect.width*0.25f;
		// Best-time and all-stars stamps are squares a quarter of the info box's width, side by
		// side at 40% height.
		infoBoxBestTimeStampRect = new Rect(WIDTH*0.31f, HEIGHT*0.4f, bestTimeStampSize, bestTimeStampSize);
		
		//all stars stamp Rect
		infoBoxAllStarsStampRect = new Rect(WIDTH*0.56f, HEIGHT*0.4f, bestTimeStampSize, bestTimeStampSize);
		
		//buttons
		infoRetryButtonRect = new Rect(infoBoxRect);
		infoRetryButtonRect.y = infoBoxRect.y+(infoBoxRect.height*0.825f);
		infoRetryButtonRect.x += TENTH_WIDTH/2;
		infoRetryButtonRect.width /= 4;
		infoRetryButtonRect.height = infoRetryButtonRect.width;
		
		infoQuitButtonRect = new Rect(infoRetryButtonRect);
		infoQuitButtonRect.x += infoRetryButtonRect.width;
		
		infoNextBoxRect = new Rect(infoQuitButtonRect);
		infoNextBoxRect.x += infoQuitButtonRect.width;
		
		// Starts above and to the right of the screen; UpdateFeedbackPos moves it diagonally into
		// the top right.
		feedbackButtonRect = new Rect((WIDTH*0.8f)+HEIGHT, -HEIGHT, WIDTH*0.2f, WIDTH*0.2f);
		
		// One fifteenth-percent unit of the info box width, reused for the info box stars and as
		// the height of the in-level counters.
		starSize = infoBoxRect.width*0.15f;
		
		
		//--in level counters rects
		nerdCollectionRect = new Rect(clockBaseRect.x, clockBaseRect.y+clockBaseRect.height, WIDTH*.25f, starSize);
		
		
		starCounterRect = new Rect(nerdCollectionRect);
		starCounterRect.y += starCounterRect.height;
		
		// With starSize 100: image 0–125 wide, current number at x 125 and 40 wide, slash at
		// 125+28 = 153, total at 153+28 = 181, so the glyphs overlap by 30% of their width.
		counterImageRect = new Rect(0, 0, starSize*1.25f, starSize);
		counterCurrNumRect = new Rect(0f, starSize*0.3f, starSize*0.4f, starSize*0.6f);
		counterCurrNumRect.x += counterImageRect.width;
		counterSlashRect = new Rect(counterCurrNumRect);
		counterSlashRect.x += counterCurrNumRect.width*0.7f;
		counterTotalNumRect = new Rect(counterSlashRect);
		counterTotalNumRect.x += counterSlashRect.width*0.7f;
		
		
		
		//--pre-level slide
		preLevelSlideGroup = new Rect(0f, -HEIGHT, WIDTH, HEIGHT);
		preLevelSlideRect = new Rect(WIDTH*0.05f, 0f, WIDTH*0.9f, HEIGHT*0.9f);
		// The play button is a square 15% of WIDTH tucked into the slide's bottom-right corner.
		float playButtonSize = WIDTH*0.15f;
		preLevelSlidePlayButtonRect = new Rect(preLevelSlideRect);
		preLevelSlidePlayButtonRect.x += preLevelSlideRect.width - playButtonSize;
		preLevelSlidePlayButtonRect.y += preLevelSlideRect.height - playButtonSize;
		preLevelSlidePlayButtonRect.width = playButtonSize;
		preLevelSlidePlayButtonRect.height = playButtonSize;
		
		
		//debug stuff
		debugToggleRect = new Rect(0f, HEIGHT-TENTH_HEIGHT, QUARTER_WIDTH, TENTH_HEIGHT);
		
		// Next, prev and reload are laid right to left from just right of center, each one
		// TENTH_WIDTH wide.
		nextLevelButtonRect = new Rect(HALF_WIDTH+(TENTH_WIDTH/2), 0f, TENTH_WIDTH, TENTH_HEIGHT);
		prevLevelButtonRect = new Rect(nextLevelButtonRect);
		prevLevelButtonRect.x -= TENTH_WIDTH;
		reloadLevelButtonRect = new Rect(prevLevelButtonRect);
		reloadLevelButtonRect.x -= TENTH_WIDTH;
		// Covers the bottom quarter of the screen.
		targetLostRect = new Rect(0f, HEIGHT-QUARTER_HEIGHT, WIDTH, QUARTER_HEIGHT);
		
		
	}

	public override void Update () {
		
		// Escape behaves like the menu button and is ignored once the level is completed or while
		// a menu tween runs; help bubbles are paused before the menu opens and resumed as it
		// closes.
		if(Input.GetKeyDown(KeyCode.Escape) && (!Registry.levelCompleted && !menuIsTransitioning)){
			Registry.soundManager.PlayButtonSound();
			if(displayMenu){
				TransitionMenuOut();
				HelpBubbleBehaviour.EndTemporaryDeactivation();
			}
			else{
				HelpBubbleBehaviour.StartTemporaryDeactivation();
				TransitionMenuIn();
			}
		}
		
		// Runs every frame, so Time.timeScale is recomputed from the menu and target-lost flags on
		// each Update.
		HandlePausing();
		
		// Counts frames until accumulated deltaTime passes one second, keeps the remainder and
		// publishes the count; Time.deltaTime is scaled by timeScale, so the count doesn't advance
		// while timeScale is 0.
		fpsCount++;
		fpsTimer += Time.deltaTime;
		if( fpsTimer > 1){
			fpsTimer--;
			fps = " - fps:"+fpsCount;
			fpsCount = 0;
		}
		
		
		
	}

	/// <summary>
	/// Draw order sets layering: later calls draw on top, so the menu covers the info box and the
	/// debug buttons cover everything.
	/// </summary>
	public override void OnGUI () {
		base.OnGUI();
			
			GUI.BeginGroup(containerRect);
			
			if(currentLevelInfo != null){
				GUI.Box (levelTitleRect, levelTitleDisplayText, Registry.skin.customStyles[6]);
			}
			
			//display control inferface
			if(Registry.levelLoader.loadComplete && !displayMenu && !Registry.levelCompleted){
				if(displayTargetLost){
					Registry.DisplayTrackingLostGUI();	
				}
				else{
					Registry.DisplayControlGUI();	
				}
			}
			
			//display help bubbles
			DisplayHelpBubbles();
			
			//inlevel gui elements
			if(Registry.levelLoader.loadComplete && Registry.currentTutorial == null){
				DisplayClock(clockGroupRect, (int)Registry.levelLoader.levelPlayTime);
				DisplayCounters();
			}
			
			//only display menu button if we haven't finished the level
			if(!Registry.levelCompleted){
				GUI.DrawTexture(menuButtonRect, menuButtonTexture);
				// The button has an empty label and only serves as the hit area over the drawn
				// texture.
				if(GUI.Button(menuButtonRect, "") && (!Registry.levelCompleted && !menuIsTransitioning)){
					Registry.soundManager.PlayButtonSound();
					if(displayMenu){
						TransitionMenuOut();
						HelpBubbleBehaviour.EndTemporaryDeactivation();
					}
					else{
						HelpBubbleBehaviour.StartTemporaryDeactivation();
						TransitionMenuIn();
					}
				}
			}
			
			//display overlay stuff
			if(!displayMenu){
				//pre-tutorial elements
				if(Registry.currentTutorial == null){
					if(displayPreLevelSlide){
						DisplayPreLevelSlide();
					}
					//level title/start too
					if(displayLevelInfo){
						DisplayLevelInfo();
					}
				}
				//tutorial overlay
				else{
					DisplayTutorialOverlay();
				}
			}
			
			if(Registry.levelCompleted){
				//if win or lose display appropriate stuff
				DisplayInfoBox();
			}
			
			//if in animation or in menu display
			if(menuBGRect.y < HEIGHT){
				DisplayMenu();
			}
			// Lets other code add GUI inside this container group after the built-in panels.
			if(Registry.OnDisplayGUI != null){
				Registry.OnDisplayGUI();
			}
			
			if(displayDebugGUI){
				DisplayDebugGUI();
			}
	
			GUI.EndGroup();
	}
	
	/// <summary>
	/// Bubbles are drawn only while the level is loaded and tracking is active.
	/// </summary>
	public void DisplayHelpBubbles(){
		if(!Registry.levelLoader.loadComplete || !Registry.isTracking){
			return;
		}
		foreach(HelpBubbleBehaviour bubble in HelpBubbleBehaviour.bubbles){
			bubble.Display();
		}
	}
	
	/// <summary>
	/// The star counter is skipped for levels without stars, and the nerd counter and win check for
	/// levels without required nerds.
	/// </summary>
	public void DisplayCounters(){
		//stars first
		if(Registry.numStars > 0){
			DisplayCounter(starCounterRect, starCounterTexture, Registry.numStarsCollected, Registry.numStars);
		}
		
		//then nerds
		int nerdsCollectedCount = Registry.GetNumberCollectedNerds();
		int totalNerds = Registry.GetNumRequiredNerds();
		if(totalNerds>0){
			DisplayCounter(nerdCollectionRect, nerdCounterTexture, nerdsCollectedCount, totalNerds);
			// levelCompleted is set inside HandleWin only when allowWin holds. Once it is set, or
			// while the nerds stay all collected, this check stops the win from firing again on
			// later GUI passes.
			if(nerdsCollectedCount >= totalNerds && !Registry.levelCompleted && !allNerdsWereCollected){
				//win stuff
				HandleWin();
			}
			// Stored after the check so the next pass compares against this pass's state.
			allNerdsWereCollected = nerdsCollectedCount >= totalNerds;
		}
	}
	
	/// <summary>
	/// Counts select textures directly: 3 of 5 draws counterNumbers[3], the slash, then
	/// counterNumbers[5].
	/// </summary>
	public void DisplayCounter(Rect counterGroupRect, Texture2D image, int currCount, int totalCount){
		GUI.BeginGroup(counterGroupRect);
			GUI.DrawTexture(counterImageRect, image);
			GUI.DrawTexture(counterCurrNumRect, counterNumbers[currCount]);
			GUI.DrawTexture(counterSlashRect, slashTexture);
			GUI.DrawTexture(counterTotalNumRect, counterNumbers[totalCount]);
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Splits whole seconds into M:SS digits; 135 gives minutes 2, tens (135%60)/10 = 1 and ones 5,
	/// showing 2:15.
	/// </summary>
	public void DisplayClock(Rect groupRect, int time){
		int minutes = time/60;
		int tensSeconds = (time%60)/10;
		int onesSeconds = time%10;
		
		GUI.BeginGroup(groupRect);
			GUI.DrawTexture(clockBaseRect, clockBaseTexture);
			GUI.DrawTexture(clockMinutesRect, numberTextures[minutes]);
			GUI.DrawTexture(clockTensSecondsRect, numberTextures[tensSeconds]);
			GUI.DrawTexture(clockOnesSecondsRect, numberTextures[onesSeconds]);
			GUI.DrawTexture(clockFrontRect, clockFrontTexture);
		GUI.EndGroup();
	}
	
	
	public void DisplayTutorialOverlay(){
		Registry.currentTutorial.DisplayGUI();
	}
	
	/// <summary>
	/// Level stepping and control-mode buttons, the latter at fixed pixel rects that do not scale
	/// with the screen.
	/// </summary>
	private void DisplayDebugGUI(){
		//level select
		if(GUI.Button(reloadLevelButtonRect, "Reload")){
			Registry.levelLoader.ReloadLevel();
		}
		if(GUI.Button(prevLevelButtonRect, "Prev")){
			Registry.levelLoader.LoadPrevLevel();
		}
		if(GUI.Button(nextLevelButtonRect, "Next")){
			Registry.levelLoader.LoadNextLevel();
		}
		
		if(GUI.Button(new Rect(0,100,100,100),"Dangle")){
			Registry.SetControlMode(Registry.CONTROL_MODE.DANGLE_DONUT);
		}
		
		if(GUI.Button(new Rect(0,200,100,100),"Hologram")){
			Registry.SetControlMode(Registry.CONTROL_MODE.HOLO_BOSS);
		}
		
		if(GUI.Button(new Rect(0,300,100,100),"PushPull")){
			Registry.SetControlMode(Registry.CONTROL_MODE.PUSH_PULL);
		}
	}
	
	//MENU STUFF
	private void UpdateMenuBoxPos(float pos){
		menuBoxRect.y = pos;
		UpdateMenuRects();
	}
	
	private void UpdateMenuRects(){
		// Resume sits one TENTH_HEIGHT below the box top; each next button sits below the previous
		// one's height plus a third of TENTH_HEIGHT.
		float offset = TENTH_HEIGHT/3;
		resumeButtonRect.y = menuBoxRect.y+TENTH_HEIGHT;
		restartButtonRect.y = resumeButtonRect.y+resumeButtonRect.height+offset;
		skipLevelButtonRect.y = restartButtonRect.y + restartButtonRect.height + offset;
		levelSelectButtonRect.y = skipLevelButtonRect.y+skipLevelButtonRect.height+offset;
		quitButtonRect.y = levelSelectButtonRect.y + levelSelectButtonRect.height + offset;
	}
	
	/// <summary>
	/// Background and foreground always share the same y.
	/// </summary>
	private void UpdateMenuBGFGPos(float pos){
		menuBGRect.y = pos;	
		menuFGRect.y = pos;	
	}
	
	/// <summary>
	/// Swaps the main music for the "LevelSelect" track, slides the background in over half the
	/// transition time, and after that half-time delay starts the box via Helper.DelayCall with
	/// TransitionMenuBox and true.
	/// </summary>
	private void TransitionMenuIn(){
		
		//game analytics - open menu (pause)
		Registry.analyics.LogMenuOpened(Registry.levelLoader.loadedLevel);
		
		Registry.soundManager.PauseMusic();
		Registry.soundManager.PlayMusic2("LevelSelect");
		displayMenu = true;
		menuIsTransitioning = true;
		TransitionMenuBG(true);
		Helper.DelayCall(gameObject, menuTransitionTime/2, "DoNothing", "TransitionMenuBox", true);
	}
	
	/// <summary>
	/// Reverse order of opening: the box leaves first and the background follows after half the
	/// transition time; displayMenu is cleared at once, which lets gameplay time resume on the next
	/// HandlePausing.
	/// </summary>
	private void TransitionMenuOut(){
		Registry.soundManager.StopMusic2();
		Registry.soundManager.ResumeMusic();
		menuIsTransitioning = true;
		displayMenu = false;
		TransitionMenuBox(false);
		Helper.DelayCall(gameObject, menuTransitionTime/2, "DoNothing", "TransitionMenuBG", false);
	}
	/// <summary>
	/// Empty method taking a float, named as the first method in the Helper.DelayCall calls above.
	/// </summary>
	public void DoNothing(float v){
	}
	
	/// <summary>
	/// Opening uses a spring ease and ends with MenuTransitionComplete; closing has no completion
	/// callback because the background tween ends that transition.
	/// </summary>
	public void TransitionMenuBox(bool transitionIn){
		if(transitionIn){
			TransitionUIElement(menuBoxRect.y, menuInPos, menuTransitionTime, iTween.EaseType.spring, "UpdateMenuBoxPos", "MenuTransitionComplete");
		}
		else{
			TransitionUIElement(menuBoxRect.y, menuOutPos, menuTransitionTime, iTween.EaseType.easeInSine, "UpdateMenuBoxPos");
		}
	}
	
	public void TransitionMenuBG(bool transitionIn){
		if(transitionIn){
			TransitionUIElement(menuBGRect.y, 0f, menuTransitionTime/2, iTween.EaseType.spring, "UpdateMenuBGFGPos");
		}
		else{
			TransitionUIElement(menuBGRect.y, HEIGHT, menuTransitionTime/2, iTween.EaseType.easeInSine, "UpdateMenuBGFGPos", "MenuTransitionComplete");
		}
	}
	
	/// <summary>
	/// Tween completion callback that reopens the menu toggle.
	/// </summary>
	public void MenuTransitionComplete(){
		menuIsTransitioning = false;
	}
	
	public void HandlePausing(){
		// Time stops while the menu or target-lost view is up, unless the level is completed or a
		// quit is underway; in every other case timeScale is set back to 1.
		if((displayMenu || displayTargetLost) && !Registry.levelCompleted && !isQuitting){
			StopTime();
		}
		else{
			StartTime();
		}
		
		//screen sleep stuff
		if(Time.timeScale > 0){
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
		
	}
	
	/// <summary>
	/// Never pauses while a tutorial is active, so tutorials keep running under the menu.
	/// </summary>
	public void StopTime(){
		if(Registry.currentTutorial == null){
			Time.timeScale = 0;
		}
	}
	
	public void StartTime(){
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// Draws background, box, then the unlabeled buttons, and the foreground art last so it lies
	/// over the buttons' area.
	/// </summary>
	private void DisplayMenu(){
		GUI.DrawTexture(menuBGRect, menuBGTexture);
		
		GUI.DrawTexture(menuBoxRect, menuBoxTexture);
		
		if(GUI.Button(resumeButtonRect, "")){
			Registry.soundManager.PlayButtonSound();
			
			Registry.soundManager.StopMusic2();
			Registry.soundManager.ResumeMusic();
			HelpBubbleBehaviour.EndTemporaryDeactivation();	
			TransitionMenuOut();
		}
		
		// Restart silences all sounds, reloads the level and closes the menu.
		if(GUI.Button(restartButtonRect, "")){
			Registry.soundManager.KillAllSounds();
			Registry.soundManager.PlayButtonSound();
			Registry.levelLoader.ReloadLevel();
			TransitionMenuOut();
		}
		
		// Skipping counts as progress: when the level has finished loading it is logged and
		// unlocks the next one through IncrementSavedLevelCompleted; the next level loads either
		// way.
		if(GUI.Button(skipLevelButtonRect, "")){
			
			Registry.soundManager.KillAllSounds();
			Registry.soundManager.PlayButtonSound();
			TransitionMenuOut();
			
			if (Registry.levelLoader.loadComplete) {
				Registry.analyics.LogLevelSkip(Registry.levelLoader.loadedLevel, Registry.GetNumberCollectedNerds(), Registry.numStarsCollected);
				IncrementSavedLevelCompleted();
			}
			Registry.levelLoader.LoadNextLevel();
		}
		
		if(GUI.Button(levelSelectButtonRect, "")){
			Registry.soundManager.PlayButtonSound();
			QuitToLevelSelect();
		}
		if(GUI.Button(quitButtonRect, "")){
			Registry.soundManager.PlayButtonSound();
			QuitToMainMenu();
		}

		GUI.DrawTexture(menuFGRect, menuFGTexture);
	}
	
	/// <summary>
	/// Resets timeScale to 1 before leaving, since the menu may have paused it, and sets isQuitting
	/// so HandlePausing does not pause again before the scene changes.
	/// </summary>
	public void QuitToMainMenu(){
		Time.timeScale=1;
		isQuitting = true;
		Registry.soundManager.KillAllSoundAndMusic();
		Registry.selectedLevelIndex = Registry.levelLoader.currentLevel;
		Registry.analyics.LogLevelQuit(Registry.levelLoader.loadedLevel, Registry.GetNumberCollectedNerds(), Registry.numStarsCollected);
		Application.LoadLevel(Registry.SCENE_MAIN_MENU);
	}
	
	/// <summary>
	/// Same steps as QuitToMainMenu but loads the level selection scene; used by the pause menu and
	/// the info box quit button.
	/// </summary>
	public void QuitToLevelSelect(){
		Time.timeScale=1;
		isQuitting = true;
		Registry.soundManager.KillAllSoundAndMusic();
		Registry.selectedLevelIndex = Registry.levelLoader.currentLevel;
		Registry.analyics.LogLevelQuit(Registry.levelLoader.loadedLevel, Registry.GetNumberCollectedNerds(), Registry.numStarsCollected);
		Application.LoadLevel(Registry.levelSelectionMenuSceneName);
	}
	
	/// <summary>
	/// Unlike the other quits, this records no level index and logs no quit.
	/// </summary>
	public void QuitToWeekSelection(){
		Time.timeScale=1;
		isQuitting = true;
		Registry.soundManager.KillAllSoundAndMusic();
		Application.LoadLevel(Registry.SCENE_WEEK_SELECT);
	}
	
	
	//win stuff
	
	public IEnumerator TransitionInfoIn(){
		
		//reset anim states
		
		infoBoxDisplayBestTimeStamp = false;
		infoBoxDisplayAllStarsStamp = false;
		infoBoxDisplayTime = 0;
		feedbackButtonRect.x = WIDTH*0.8f + HEIGHT;
		feedbackButtonRect.y = HEIGHT;
		infoBoxStarRects = new List<Rect>();
		
		// Centers the row of stars: with box x 250, width 500, starSize 75 and 3 stars, the first
		// center is 250+250-112.5+37.5 = 425, then 500 and 575.
		float starXPos = infoBoxRect.x+infoBoxRect.width*0.5f -starSize*Registry.numStars*0.5f + starSize*0.5f;
		float starYPos = infoBoxRect.y+infoBoxRect.height*0.65f+starSize*0.5f;
		
		//create the star rects we will pass for animation
		for(int i = 0; i<Registry.numStars; i++){
			// Zero-size rects placed at the star centers, which the size callback then grows
			// around.
			infoBoxStarRects.Add(new Rect(starXPos, starYPos, 0, 0));
			starXPos += starSize;
		}
		
		//Start win sequence reveal//
		
		//pause for impact...
		yield return new WaitForSeconds(2f);
		
		Registry.levelLoader.stopLevelTiming();
		
		//SLIDE WINBOX AND ALL ITS FOLLOWERS IN
		TransitionUIElement(infoBoxGroup.y, 0f, menuTransitionTime, iTween.EaseType.spring, "UpdatInfoBoxPos");
		
		//pause 
		yield return new WaitForSeconds(menuTransitionTime+0.5f);
		
		//animate clock time
		Registry.soundManager.Play("Timer");
		// The clock counts linearly from 0 to the level play time over half a second and is drawn
		// truncated to whole seconds.
		TransitionUIElement(0, Registry.levelLoader.levelPlayTime, 0.5f, iTween.EaseType.linear, "UpdateInfoBoxClockDisplayTime");
		
		//pause again
		yield return new WaitForSeconds(0.75f);
		
		//SLAM OUT BEST TIME STAMP (only if best time)
		if(infoBoxShouldDisplayBestTimeStamp){
			infoBoxDisplayBestTimeStamp = true;
			// The stamp shrinks from twice its size to its resting size around a fixed center.
			TransitionUIElement(bestTimeStampSize*2, bestTimeStampSize, 0.5f, iTween.EaseType.easeInExpo, "UpdateInfoBoxBestTimeStampSize");
			yield return new WaitForSeconds(0.5f);
			Registry.soundManager.Play("stamp");
			yield return new WaitForSeconds(0.75f);
		}
		
		//BUBBLE OUT THE STARS ONE BY ONE
		for(int i = 0; i < Registry.numStars; i++){
			//set which star we are playing (used in animation callback to identify which element of the list to update)
			infoBoxCurrentStar = i;
			Registry.soundManager.Play("Bubble1");
			TransitionUIElement(0, starSize, 0.5f, iTween.EaseType.easeOutElastic, "UpdateInfoBoxStarSize");
			yield return new WaitForSeconds(0.5f);
		}
		
		// Compares counts; a level with zero stars also meets this, since 0 equals 0.
		if(Registry.numStars == Registry.numStarsCollected){
			//SLAM OUT ALL STARS STAMP (only if all stars)
			infoBoxDisplayAllStarsStamp = true;
			TransitionUIElement(bestTimeStampSize*2, bestTimeStampSize, 0.5f, iTween.EaseType.easeInExpo, "UpdateInfoBoxAllStarsStampSize");
			yield return new WaitForSeconds(0.5f);
			Registry.soundManager.Play("stamp");
		}
		
		//WHOOSH IN FEEDBACK BUTTON
		TransitionUIElement(-HEIGHT, 0f, 1f, iTween.EaseType.easeInOutSine, "UpdateFeedbackPos");
		
		//level win info is now displayed
		
		//done
	}
	
	/// <summary>
	/// The feedback button leaves first and the info box drops below the screen a quarter second
	/// later.
	/// </summary>
	private IEnumerator TransitionInfoOut(){
		TransitionUIElement(0, -HEIGHT, menuTransitionTime, iTween.EaseType.easeInOutSine, "UpdateFeedbackPos");
		
		yield return new WaitForSeconds(0.25f);
		
		TransitionUIElement(infoBoxGroup.y, HEIGHT, menuTransitionTime, iTween.EaseType.easeInSine, "UpdatInfoBoxPos");
	}
	
	/// <summary>
	/// x = WIDTH*0.8 - pos and y = pos, so pos going from -HEIGHT to 0 moves the button from
	/// (WIDTH*0.8+HEIGHT, -HEIGHT) to (WIDTH*0.8, 0).
	/// </summary>
	public void UpdateFeedbackPos(float pos){
		feedbackButtonRect.x = WIDTH*0.8f-pos;
		feedbackButtonRect.y = pos;
		
	}
	
	private void UpdateInfoBoxClockDisplayTime(float time){
		infoBoxDisplayTime = time;
	}
	
	/// <summary>
	/// Resizes around the current center: size 200 with center (400, 300) gives rect (300, 200,
	/// 200, 200).
	/// </summary>
	private void UpdateInfoBoxBestTimeStampSize(float size){
		
		float offset = size*0.5f;
		Vector2 center = infoBoxBestTimeStampRect.center;
		infoBoxBestTimeStampRect = new Rect(center.x-offset, center.y-offset, size, size);
	}
	
	private void UpdateInfoBoxAllStarsStampSize(float size){
		float offset = size*0.5f;
		Vector2 center = infoBoxAllStarsStampRect.center;
		infoBoxAllStarsStampRect = new Rect(center.x-offset, center.y-offset, size, size);
	}
	
	
	/// <summary>
	/// Only the star chosen by infoBoxCurrentStar is resized; the others keep their current size.
	/// </summary>
	private void UpdateInfoBoxStarSize(float size){
		float offset = size*0.5f;
		Vector2 center = infoBoxStarRects[infoBoxCurrentStar].center;
		infoBoxStarRects[infoBoxCurrentStar] = new Rect(center.x-offset, center.y-offset, size, size);
	}
	
	private void UpdatInfoBoxPos(float pos){
		infoBoxGroup.y = pos;
	}
	
	/// <summary>
	/// Everything is drawn inside infoBoxGroup so one tween moves the whole box; a win adds clock,
	/// stamps, stars and next, while feedback, quit and retry show for win and lose.
	/// </summary>
	private void DisplayInfoBox(){
		GUI.BeginGroup(infoBoxGroup);
			//background box
			if(displayWin){
				
				GUI.DrawTexture(infoBoxRect, winTexture);
				
				//clock
				DisplayClock(infoBoxClockRect, (int)infoBoxDisplayTime);
				
				//best time stamp
				if(infoBoxDisplayBestTimeStamp)
					GUI.DrawTexture(infoBoxBestTimeStampRect, bestTimeStampTexture);
				
				if(infoBoxDisplayAllStarsStamp)
					GUI.DrawTexture(infoBoxAllStarsStampRect, allStarsStampTexture);
				
				//stars
				for(int i = 0; i < infoBoxStarRects.Count; i++){
					// The first numStarsCollected stars are filled: 2 of 3 draws filled, filled,
					// empty.
					GUI.DrawTexture(infoBoxStarRects[i], ((i<Registry.numStarsCollected)?filledStarTexture:emptyStarTexture) );
				}
				
				//next level button
				GUI.DrawTexture(infoNextBoxRect, nextButtonTexture);
				
				// The next level starts loading at once while the box slides away.
				if(GUI.Button(infoNextBoxRect,"")){
					Registry.soundManager.PlayButtonSound();
					Registry.levelLoader.LoadNextLevel();
					StartCoroutine(TransitionInfoOut());
				}
			}
			else{
				GUI.DrawTexture(infoBoxRect, loseTexture);
			}
			
			//feedback button
			GUI.DrawTexture(feedbackButtonRect, feedbackButtonTexture);
			if(GUI.Button(feedbackButtonRect, "")){
				Registry.soundManager.PlayButtonSound();
				Application.OpenURL(feedBackURL);	
			}
			
			//level quit
			GUI.DrawTexture(infoQuitButtonRect, quitButtonTexture);
			if(GUI.Button(infoQuitButtonRect, "")){
				Registry.soundManager.PlayButtonSound();
				QuitToLevelSelect();
			}
			
			//level retry
			GUI.DrawTexture(infoRetryButtonRect, retryButtonTexture);
			if(GUI.Button(infoRetryButtonRect, "")){
				Registry.soundManager.PlayButtonSound();
				Registry.levelLoader.ReloadLevel();
				StartCoroutine(TransitionInfoOut());
			}
			
		GUI.EndGroup();
	
	}
	
	/// <summary>
	/// Stops the work and deactivates help bubbles in every case, but completes the level only when
	/// the level root's LevelRootBehaviour allows a win; the "Winning" sound plays either way.
	/// </summary>
	public void HandleWin(){
		//stop it now! (if it's a work wind it up!)
		Registry.StartWorking();
		//deactive all help bubbles
		HelpBubbleBehaviour.DeactivateAllBubbles();
		if(Registry.levelLoader.levelRoot.GetComponent<LevelRootBehaviour>().allowWin){
			Registry.levelCompleted = true;
			displayWin = true;
			
			Registry.analyics.LogLevelComplete(Registry.levelLoader.loadedLevel, Registry.GetNumberCollectedNerds(), Registry.numStarsCollected);

			
			//save stars collected and best time
			SaveUtility.SaveStarsCollected(Registry.levelLoader.loadedLevel, Registry.numStarsCollected);
			// The return value of SaveBestTime decides whether the best-time stamp appears in the
			// reveal.
			infoBoxShouldDisplayBestTimeStamp = SaveUtility.SaveBestTime(Registry.levelLoader.loadedLevel, Registry.levelLoader.levelPlayTime);
			
			//level unlocks
			IncrementSavedLevelCompleted();
			
			//display info
			TransitionMenuOut();
			Registry.soundManager.StopMusic();
			Registry.soundManager.StopSounds();
			Registry.soundManager.Play("Applause");
			StartCoroutine(TransitionInfoIn());
		}
		
		Registry.soundManager.Play("Winning");
	}
	
	/// <summary>
	/// Unlock rule. Finishing the last level of a set raises the unlocked week to
	/// selectedWeekIndex+1 and resets the unlocked level to 0, but only if that week is higher than
	/// the saved one. Any other level of the latest unlocked week unlocks currentLevel+1 if that is
	/// higher than the saved value. For example, finishing level index 2 saves 3.
	/// </summary>
	protected void IncrementSavedLevelCompleted() {
		
		//is this the last level in the week?
		if (Registry.levelLoader.currentLevel == Registry.currentLevelSet.Count - 1) {
			
			int currentWeekUnlocked = SaveUtility.GetWeekUnlocked();
			Debug.Log("Week Unlocked: " + currentWeekUnlocked + " Try to: " +(Registry.selectedWeekIndex+1));
			
			//player finished the farthest week
			if(Registry.selectedWeekIndex+1 > currentWeekUnlocked){
				Debug.Log("Change Week Unlocked: " + (Registry.selectedWeekIndex+1));
				// The level counter restarts at 0 along with the newly unlocked week.
				SaveUtility.SetLevelUnlocked(0);
				SaveUtility.SetWeekUnlocked(Registry.selectedWeekIndex+1);
			}
		}
		//its not, so increments levels
		else {
			
			int nextLevel = Registry.levelLoader.currentLevel + 1;
			int savedLevel = SaveUtility.GetLevelUnlocked();
			if (Registry.selectedWeekIndex >= SaveUtility.GetWeekUnlocked() && nextLevel > savedLevel) {
				
				//Sets level unlocked to player progress
				SaveUtility.SetLevelUnlocked(nextLevel);
			}
		}
	}
	/// <summary>
	/// Marks the level completed, which hides the controls and menu button and stops HandlePausing
	/// from pausing, then runs the same reveal with displayWin false; nothing is saved or logged.
	/// </summary>
	public void HandleLose(){
		Registry.levelCompleted = true;
		displayWin=false;
		//display info
		TransitionMenuOut();
		StartCoroutine(TransitionInfoIn());
	}
	
	//level info stuff
	public void ShowLevelInfo(int currentLevelIndex){
		
		//first check if we have level infos at all
		if(Registry.currentLevelSet == null || Registry.currentTutorial != null){
			print("no level infos found");
			StartLevel();
			return;
		}
		currentLevelInfo = Registry.currentLevelSet[currentLevelIndex];
		
		// Week and level are shown 1-based: week index 0 and level index 2 give "1-3 " followed by
		// the title.
		levelTitleDisplayText = (Registry.selectedWeekIndex+1)+"-"+(currentLevelIndex+1)+" "+currentLevelInfo.title;
		levelTitleRect = new Rect(WIDTH*0.7f, HEIGHT*0.9f, WIDTH*0.3f, HEIGHT*0.1f);
		
		preLevelSlide = Registry.levelLoader.levelRoot.GetComponent<LevelRootBehaviour>().preLevelSlide;
		// A slide from the level root is shown instead of the title card when one is set.
		if(preLevelSlide != null){
			TransitionInPreLevelSlide();
		}
		else{
			StartCoroutine(TransitionLevelInfoIn());
		}
	}
	
	/// <summary>
	/// Tween completion callback for both the card and slide exits; clears both overlays before
	/// telling the loader to start.
	/// </summary>
	public void StartLevel(){
		displayLevelInfo = false;
		displayPreLevelSlide = false;
		Registry.levelLoader.StartLevel();
	}
	
	public void UpdateLevelInfoPos(float pos){
		currentLevelInfo.UpdatePosY(pos);
	}
	
	public IEnumerator TransitionLevelInfoIn(){
		displayLevelInfo = true;
		levelInfoIsTransitioningOut = false;
		// The card springs up from the bottom to 10% of the screen height and calls StopTime when
		// it arrives; it leaves on its own after 3 seconds unless an exit has already begun.
		TransitionUIElement(HEIGHT, HEIGHT*0.1f, menuTransitionTime, iTween.EaseType.spring, "UpdateLevelInfoPos", "StopTime");
		yield return new WaitForSeconds(3f);
		
		if(!levelInfoIsTransitioningOut){
			StartCoroutine(TransitionLevelInfoOut());
		}
	}
	
	public IEnumerator TransitionLevelInfoOut(){
		// Set first so the timed exit in TransitionLevelInfoIn sees it and does not start a second
		// one.
		levelInfoIsTransitioningOut = true;
		TransitionUIElement(HEIGHT*0.1f, HEIGHT, menuTransitionTime, iTween.EaseType.easeInSine, "UpdateLevelInfoPos", "StartLevel");
		yield return new WaitForSeconds(menuTransitionTime);
	}
	
	//pre level slide stuff
	public void UpdatePreLevelSlidePos(float pos){
		preLevelSlideGroup.y = pos;
	}
	
	public void TransitionInPreLevelSlide(){
		// Resetting to -HEIGHT makes the slide always enter from above, even if it was shown
		// before.
		preLevelSlideGroup.y = -HEIGHT; //reset group
		displayPreLevelSlide = true;
		TransitionUIElement(-HEIGHT, 0f, 0.5f, iTween.EaseType.easeInOutSine, "UpdatePreLevelSlidePos");
		
	}
	
	public void TransitionOutPreLevelSlide(){
		TransitionUIElement(0f, -HEIGHT, 0.5f, iTween.EaseType.easeInOutSine, "UpdatePreLevelSlidePos", "StartLevel");
	}
	
	public void DisplayPreLevelSlide(){
		
		GUI.BeginGroup(preLevelSlideGroup);
		
			GUI.DrawTexture(preLevelSlideRect, preLevelSlide);
			GUI.DrawTexture(preLevelSlidePlayButtonRect, playButton);
		
			// The whole slide acts as the button, so a tap anywhere on it dismisses the slide.
			if(GUI.Button(preLevelSlideRect,"")){
				Registry.soundManager.PlayButtonSound();
				TransitionOutPreLevelSlide();
			}
		
		GUI.EndGroup();
	}
	
	public void DisplayLevelInfo(){
		if(currentLevelInfo != null){
			currentLevelInfo.Display(true, true);
			// A touch on the card starts the exit tween that ends in StartLevel.
			if(currentLevelInfo.wasTouched){
				StartCoroutine(TransitionLevelInfoOut());
			}
		}
	}
	
	public void DisplayTargetLostImage(){
		
		// Draws across the bottom quarter of the screen only while displayTargetLost is set.
		if(displayTargetLost)
			GUI.DrawTexture(targetLostRect, targetLostTexture);
	}
}
