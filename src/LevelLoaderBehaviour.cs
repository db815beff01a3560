using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// * Module Summary *
// Loads levels ( depanding on registry.levelSceneName )
// manages the life cycle of any loaded level
//
// - Loads the nth level 
// - Finds this levels tagged root 
// - Destroys previous levels
// - handles the reloading of levels
// - handles paging between visible levels
// - handles loading new levels into pages
//
public class LevelLoaderBehaviour : MonoBehaviour 
{
	// Called by other scripts
	//   Displays the GUI for the page it is currently transitioning to.
	//   handles showing or hiding level completed GUI elements.
	//   handles showing or hiding pages
	//   handles showing or hiding level items

	// Load Another Level //
	// - raise the current page
	//   move level root into view
	
	// (wait)
	// (flip background)
	
	// + lower the current page
	//   move new level into view
	//
	// (wait)
	// - start level
	
	// Level selection gui
	// - raise the current page
	// - load the next page
	// + lower the new page
	
	// Reload Level //
	// Unload level
	//
	// (wait)
	//
	// Load Level
	//
	// (wait)
	// 
	// Start level
	
	public int currentLevel = 0;
	public string loadedLevel;
	public bool loadComplete = false;
	public GameObject underSide;
	public GameObject underSideOccluder;
	
	public float transitionOutTime = 2.0f;
	public float transitionInTime = 2.0f;

	public bool levelCompleted = false;
	protected bool justStarted = true;
	
	public float defaultLevelTime;
	public float levelPlayTime;
	protected bool levelTiming = false;
	protected bool lastMusicPlayed = false;
	
	public GameObject pit;
	
	public GameObject levelRoot;
	
	void Awake()
	{
		// Set in Awake so other scripts can reach the loader in their Start.
		Registry.levelLoader = this;
	}
	
	void Start()
	{
		if (Registry.currentLevelSet != null)
		{
			foreach(LevelMenuItemData item in Registry.currentLevelSet)
			{
				// Resets the level menu items to their hidden position: 15% from the left and just
				// below the screen.
				item.groupRect.x = Screen.width * 0.15f;
				item.groupRect.y = Screen.height;
			}
			
			LoadLevel(Registry.selectedLevelIndex);
		}
		else
		{
			LoadLevel(Registry.levelSceneNameToBeLoaded);
		}
		
		Registry.SetControlMode(Registry.CONTROL_MODE.DANGLE_DONUT);
	}
	
	public void stopLevelTiming()
	{
		levelTiming = false;
	}
	public void startLevelTiming()
	{
		levelTiming = true;
	}
	
	void Update()
	{
		if (levelTiming)
		{
			levelPlayTime += Time.deltaTime;
			
			// Clamped to 599 seconds, just under ten minutes.
			if (levelPlayTime > 599)
				levelPlayTime = 599;
		}
	}
	
	// this is pretty much a procedure event
	public void ReloadLevel()
	{
		// Ignored while a transition is running; loadComplete turns true only in StartLevel.
		if (loadComplete == true)
		{
			// when we RELOAD the level it should count as a retry, not a PLAY
			Registry.analyics.LogLevelRetry(loadedLevel, Registry.GetNumberCollectedNerds(), Registry.numStarsCollected);
			
			LoadLevel(currentLevel);
			return;
		}
	}

	public void LoadPrevLevel()
	{
		if (loadComplete == true)
		{
			LoadLevel(currentLevel-1);
		}
	}
	
	public void LoadNextLevel()
	{
		if (loadComplete == true)
		{
			LoadLevel(currentLevel+1);
		}
	}
	
	public void LoadLevel(int levelIndex)
	{
		// this loads the level selection menu
		if (Registry.currentLevelSet == null)
		{
			// goto level selection menu
			Registry.inGameGui.QuitToWeekSelection();
			
			return;
		}
		
		// this is reached when we try to go past the last level of the week
		if (levelIndex == Registry.currentLevelSet.Count)
		{
			Registry.weekCompleted = true;
			Registry.inGameGui.QuitToWeekSelection();
			return;
		}
		
		// this should never be true
		if (Registry.currentLevelSet.Count == 0)
		{
			Registry.inGameGui.QuitToLevelSelect();
			return;
		}
		
		// Out-of-range indices do nothing, so LoadPrevLevel on the first level is a no-op.
		if (levelIndex < 0 || levelIndex >= Registry.currentLevelSet.Count)
			return;	// stop loading an invalid level
		
		LoadLevel(Registry.currentLevelSet[levelIndex].levelSceneName);
		// Set after the transition starts; the coroutine reads currentLevel only after yields, so
		// it sees the new index.
		currentLevel = levelIndex;
		print("current level: " + currentLevel);
	}
	
    public void LoadLevel( string levelName )
    {
		if (Registry.OnLevelLoadBegin != null)
			Registry.OnLevelLoadBegin();
		
		StartCoroutine(HandleLevelTransition(levelName));
    }
	
	IEnumerator HandleLevelTransition(string levelName)
	{
		loadComplete = false;
		Registry.SetControlMode(Registry.CONTROL_MODE.NONE);
		
		Registry.hook.DetachObj();
		// Moves the hook to layer 22 during the transition; StartLevel moves it back to 14.
		Registry.hook.gameObject.layer = 22;
		
		// On the very first load there is no previous level to fade and rotate out.
		if (justStarted == false) // when the very first level is loaded (game start), this returns true
		{
			stopLevelTiming();
			
			yield return new WaitForSeconds(levelRoot.GetComponent<LevelRootBehaviour>().fadeGroundIn());
			
			pit.SetActiveRecursively(true);
			underSideOccluder.active = false;
			
			TransitionLevelOut();
			print("transitioning out");
			
			yield return new WaitForSeconds(transitionOutTime);
		}
		
		// transition old level out, show hidden level
		Registry.soundManager.KillAllSoundAndMusic();
		Registry.soundManager.Play("LevelFlipping");
		underSide.active = true;
		
		// load new level
		Load(levelName);
		
		// wait because we load in lines we need to give
		// some time for the new level to load and for its
		// transition info to ge loaded.
		yield return new WaitForSeconds(0.25f);
		
		// transition new level in
		Registry.levelCompleted = false; // we remain in goal mode until all nerds are collected
		
		// hide under side
		print("Transitioning in");
		underSide.active = false;
		
		TransitionLevelIn();
		
		yield return new WaitForSeconds(transitionInTime);
		
		// start level
		pit.SetActiveRecursively(false);
		underSideOccluder.active = true;
		levelPlayTime = 0;
		
		Registry.soundManager.PlayMusic2("LevelSelect");
		Registry.inGameGui.ShowLevelInfo(currentLevel);
		
		levelRoot.GetComponent<LevelRootBehaviour>().fadeGroundOut();
		
		print("Level transition complete");
	}
	
	/// <summary>
	/// Ends the transition: enables reloading, applies the level's music, control mode and timing
	/// settings, then notifies listeners.
	/// </summary>
	public void StartLevel()
	{
		loadComplete = true;
		justStarted = false;
		// reset hook position
		if(Registry.hook.transform.position.y < 0)
		{
			Registry.hook.transform.position = 
				new Vector3(Registry.hook.transform.position.x, 0, Registry.hook.transform.position.z);
		}
		Registry.hook.gameObject.layer = 14;
		
		Registry.soundManager.StopMusic2();
		
		LevelRootBehaviour settings = levelRoot.GetComponent<LevelRootBehaviour>();
		Registry.soundManager.PlayMusic(settings.levelMusic);
		Registry.SetControlMode(settings.playerControlMode);
		Registry.trackingLostEffectEnabled = settings.trackingLostEffectEnabled;
		Registry.dangleController.donutButtonEnabled = settings.donutButtonEnabled;
		Registry.dangleController.paperWorkButtonEnabled = settings.paperWorkButtonEnabled;
		// a lure the level disables is put away for the hook
		if((Registry.dangleController.forceStyle == FishingLineBehaviour.FORCE_STYLE.DONUT && !settings.donutButtonEnabled)
			|| (Registry.dangleController.forceStyle == FishingLineBehaviour.FORCE_STYLE.PAPER_WORK && !settings.paperWorkButtonEnabled))
			Registry.dangleController.SwitchForceStyle(FishingLineBehaviour.FORCE_STYLE.HOOK);
		if(settings.timeLevel)
			startLevelTiming();
		
		if (Registry.OnLevelLoadComplete != null)
			Registry.OnLevelLoadComplete();
		
		Registry.analyics.LogLevelPlay(loadedLevel);
	}
	
	public void Load(string levelName)
	{		
		// Clears before the new scene loads so its objects register into empty collections.
		Registry.ClearCollections();
		
		// find the previous level
		levelRoot = GameObject.FindWithTag(Registry.TAG_LEVEL_ROOT);
		
		// destroy previous level
		if (levelRoot != null)
		{
			// Destroy takes effect at the end of the frame, and the new scene arrives later, so
			// the tag search can't find the new root here.
			Destroy(levelRoot);
			levelRoot = null;
		}
		
		
		// load the level
		loadedLevel = levelName;
		Application.LoadLevelAdditive(loadedLevel);

		Registry.analyics.LogLevelStart(loadedLevel);
    }
	
	public void TransitionLevelOut()
	{
		// find the previous level again?
		levelRoot = GameObject.FindWithTag(Registry.TAG_LEVEL_ROOT);
		if (levelRoot != null)
		{
			// transition out
			iTween.RotateBy (levelRoot, iTween.Hash(
													"z", 0.5f, 
													"time", transitionOutTime, 
													"easetype", (iTween.EaseType.easeInOutExpo) 
													));
		}
	}
	public void TransitionLevelIn()
	{
		levelRoot = GameObject.FindWithTag(Registry.TAG_LEVEL_ROOT);
		if (levelRoot != null)
		{
			// no transition for tutorials
			if (levelRoot.GetComponent<LevelRootBehaviour>().skipTransition == true)
				return;
			
			// transition in
			iTween.RotateBy (levelRoot, iTween.Hash(
													"z", 0.5f, 
													"time", transitionInTime, 
													"easetype", (iTween.EaseType.easeInOutExpo) 
													));
		}
	}
}
