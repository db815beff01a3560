using UnityEngine;
using System.Collections.ObjectModel;

// Global registered things
public class Registry 
{
	// tags are applied to loaded levels
	public static string TAG_LEVEL_ROOT = "LevelRoot";
	
	/// <summary>
	/// Tag strings must match tags set up in the editor; FindWithTag returns null on a mismatch.
	/// </summary>
	public static string TAG_NERD = "Nerd";
	public static string TAG_GOAL = "Goal";
	public static string TAG_DANGLE_DONUT = "DangleDonut";
	public static string TAG_HOOK = "Hook";
	public static string TAG_ATTACHABLE = "Attachable";
	public static string TAG_BREAKABLE = "Breakable";
	
	// physics layers, apart from 8, 12, 14 and 22, which the scripts use for other things
	public static int wall_layer = 9;
	public static int obstacle_layer = 10;
	
	// scene registry
	public static string SCENE_MAIN_MENU 		= "mainMenu";
	public static string SCENE_OPTIONS			= "options";
	public static string SCENE_CREDITS			= "credits";
	public static string SCENE_WEEK_SELECT 		= "weekSelect";
	/// <summary>
	/// The game scene's name is the level loader scene, into which each level is loaded additively.
	/// </summary>
	public static string SCENE_GAME 			= "levelLoader";
	public static string SCENE_TUTORIAL_SLIDES 	= "tutorialSlides";	
	public static string SCENE_CONSENT_FORM		= "consentForm";	
	public static string SCENE_CONSENT_FORM_LONG_VERSION	= "consentFormLongVersion";	
	public static string SCENE_SHOP				= "shopSelect";
	
	// level select
	public static int selectedWeekIndex = 0; // the currently selected week
	public static int selectedLevelIndex = 0; // the currently selected level
	public static int selectedItemIndex = 0; // the currently selected level item?
	public static bool weekCompleted = false; // have we completed this week?
	
	// for storing the level selection menu scene name
	//   set this every time the level selection gui is built,
	//   use this name to go back to level selection menus from
	//   within a level
	public static string levelSelectionMenuSceneName = "week1LevelSelect";
	
	public static string levelSceneNameToBeLoaded = "week1IntroDonut";
	
	// shows or hides padlocks on levels when displaying
	//   level selection GUI
	public static bool lockLevels = true;
	
	// when the level has been completed reveal the next level
	public static bool levelCompleted = false;
	
	public static int numStars = 0;
	public static int numStarsCollected = 0;
	
	/// <summary>
	/// Filled as a level loads and emptied by ClearCollections before the next level loads, so
	/// counts cover only one level.
	/// </summary>
	public static Collection<SimpleGoalBehaviour> goals = new Collection<SimpleGoalBehaviour>();
	public static Collection<NerdBehaviour> nerds = new Collection<NerdBehaviour>();

	
	// I use this delegate and instance as a hook to the level loader singleton.
	//   It lets me tell the level loader that a goal has been collected and
	//   load a new level.
	public delegate void OnEventHandler();
	public static OnEventHandler OnLevelLoadBegin;
	public static OnEventHandler OnLevelLoadComplete;
	
	// Fires when its time to display GUI elements
	public static OnEventHandler OnDisplayGUI;
	
	/// <summary>
	/// NONE and any unlisted type return fallBack.
	/// </summary>
	public static int GetStoredVariable(STORED_VARIABLE_TYPE type, int fallBack)
	{
		switch(type)
		{
		case STORED_VARIABLE_TYPE.WEEK_INDEX:
			return selectedWeekIndex;
		case STORED_VARIABLE_TYPE.LEVEL_INDEX:
			return selectedLevelIndex;
		case STORED_VARIABLE_TYPE.ITEM_INDEX:
			return selectedItemIndex;
		}
		
		return fallBack;
	}
	
	/// <summary>
	/// True when every nerd is in GOAL state; also true when there are no nerds.
	/// </summary>
	public static bool NerdsAreWorking()
	{
		foreach(NerdBehaviour nerd in nerds)
		{
			if (nerd.getCurrentState() != NerdBehaviour.NERD_STATE.GOAL)
			{
				return false;
			}
		}
		
		return true;
	}
	
	// A trackable has gained or lost focus (tracking)
	public static TrackingLostBehaviour trackingLostBehaviour;
	public delegate void OnTrackingStateChange(bool tracking);
	public static OnTrackingStateChange onTrackingStateChange;
	public static bool trackingLostEffectEnabled = true;
	public static bool isTracking = true;
	/// <summary>
	/// Stores the state before notifying, so listeners reading isTracking see the new value.
	/// </summary>
	public static void HandleTrackingStateChange(bool tracking)
	{
		isTracking = tracking;
		
		if (onTrackingStateChange != null)
			onTrackingStateChange(tracking);
	}
	
	// The currently active trackable with scripts
	public static TutorialManagerBehaviour currentTutorial;
	public static TrackableBehaviour trackable;
	public static System.Collections.Generic.List<LevelMenuItemData> currentLevelSet;
	
	public enum CONTROL_MODE
	{
		// where the game starts
		NONE,
		
		// for now the game starts with the dangle donut control mode
		DANGLE_DONUT,
		
		PUSH_PULL,
		HOLO_BOSS
	}
	
	// The current control mode / method, eg: dangle donut
	public static CONTROL_MODE currentControlMode;
	
	// effectively the player / current control method
	public static FishingLineBehaviour dangleController;
	public static HookBehaviour hook;
	public static HologramControllerBehaviour hologramController;
	public static AnalyticsManager analyics;
	public static SoundManager soundManager;
	public static LevelLoaderBehaviour levelLoader;
	public static GUISkin skin;

	public static InGameGUIBehaviour inGameGui;
	
	/// <summary>
	/// Only DANGLE_DONUT turns a control on here, and it requires hook to be set; the other modes
	/// just record the mode.
	/// </summary>
	public static void SetControlMode(CONTROL_MODE cmode)
	{
		switch(cmode)
		{
			case CONTROL_MODE.PUSH_PULL:
				break;
			case CONTROL_MODE.DANGLE_DONUT:
			hook.SetControlActive(true);
				break;
			case CONTROL_MODE.HOLO_BOSS:
				break;
			case CONTROL_MODE.NONE:
				break;
		}
		
		currentControlMode = cmode;
	}
	
	public static void DisplayTrackingLostGUI()
	{
		if (trackingLostBehaviour != null)
			trackingLostBehaviour.DisplayGUI();
	}
	
	public static void DisplayControlGUI()
	{
		switch(currentControlMode)
		{
			case CONTROL_MODE.PUSH_PULL:
				break;
			case CONTROL_MODE.DANGLE_DONUT:
				hook.DisplayGUI();
				dangleController.DisplayGUI();
				break;
			case CONTROL_MODE.HOLO_BOSS:
				hologramController.DisplayGUI();
				break;
			case CONTROL_MODE.NONE:
				break;
		}
	}
	
	public static string GetCurrentLevelName()
	{
		return currentLevelSet[selectedLevelIndex].levelSceneName;
	}
	
	/// <summary>
	/// Called on every load so stars, goals, nerds and help bubbles of the level being destroyed
	/// are not counted in the next one.
	/// </summary>
	public static void ClearCollections()
	{
		// recount stars
		numStars = 0;
		numStarsCollected = 0;
		
		// recount collected nerds
		goals.Clear();
		nerds.Clear();
		
		// Remove bubble texts
		HelpBubbleBehaviour.bubbles.Clear();
		HelpBubbleBehaviour.isTemporaryDeactivated = false;		
	}
	
	// used to test things
	public static void StartWorking()
	{
		foreach (SimpleGoalBehaviour goal in goals)
		{
			goal.OnWin();
		}
	}
	
	// Used by display gui to get the total number of goals that must be collected
	public static int GetNumRequiredNerds() 
	{
		// -1 means no goals are registered, letting the GUI tell that apart from zero.
		if (goals.Count > 0)
			return goals.Count;
		
		return -1;
    }
	
	// Used by display gui to get the total number of goals collected
	public static int GetNumberCollectedNerds()
	{
		// Count how many goals have been collected
		if (goals.Count > 0)
		{
			int count = 0;
			foreach(SimpleGoalBehaviour goal in goals)
			{
				if(goal.GoalCompleted())
					++count;
			}
			
			return count;
		}
		
		return 0;
	}
	
	public enum STORED_VARIABLE_TYPE
	{
		WEEK_INDEX,
		LEVEL_INDEX,
		ITEM_INDEX,
		NONE
	}
}
