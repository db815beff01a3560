using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Playing a level through the game scene of the example: loading, HUD and pause menu, winning and losing.</summary>
public class LevelPlayTests : GameTest
{
	const float STEP = 0.1f;
	static LevelLoaderBehaviour L { get { return Registry.levelLoader; } }
	static InGameGUIBehaviour G { get { return Registry.inGameGui; } }

	static void Until(Func<bool> done, float seconds = 15f)
	{
		for (float t = 0; t < seconds && !done(); t += STEP) Host.Frame(STEP);
		Assert.True(done(), "waited " + seconds + " s");
	}
	// Opens the game scene on a level of week 1 as the level select leaves it; plays until it has started.
	static void Play(int level) { GameScene.Open(0, level); Until(() => L.loadComplete); }
	static void Reload(Action act) { act(); Host.Frame(STEP); Until(() => L.loadComplete); }
	static GUIRecord Shown(string text) { return Host.GUIRecord.LastOrDefault(r => r.text == text); }
	static void Tap(GUIRecord r) { Host.Click(r.rect.center.x, r.rect.center.y, STEP); }
	// The pause menu's buttons: resume, restart, skip, level select, quit.
	static GUIRecord MenuButton(int i)
	{
		int box = Host.GUIRecord.FindIndex(r => r.text == "menuBox");
		return Host.GUIRecord.Skip(box).Where(r => r.kind == "Button").ElementAt(i);
	}
	static string[] Logged() { return Playtomic.Log.Queue.Concat(Playtomic.Log.Sent).Where(e => e.kind == "LevelCounterMetric").Select(e => e.name + " " + e.group).ToArray(); }
	static bool Music(string name) { Transform t = Registry.soundManager.transform.Find("Music: " + name); return t != null && t.GetComponent<AudioSource>().isPlaying; }
	static void NerdIntoGoal()
	{
		GameObject.FindWithTag(Registry.TAG_GOAL).SendMessage("OnTriggerEnter", GameObject.FindWithTag(Registry.TAG_NERD).collider);
	}
	static void WinAndWaitForSummary() { NerdIntoGoal(); Until(() => Shown("feedback") != null && Shown("feedback").rect.y == 0f); }

	[Fact]
	public void LevelLoadsShowsItsCardAndStarts()
	{
		GameScene.Open(0, 0);
		Until(() => G != null && G.displayLevelInfo);
		Assert.False(L.loadComplete);
		Assert.NotNull(Shown("First Day"));
		Assert.Equal("1-1 First Day", Shown("1-1 First Day").text);
		Rigidbody nerd = GameObject.FindWithTag(Registry.TAG_NERD).rigidbody;
		Assert.True(nerd.isKinematic);
		Until(() => L.loadComplete);
		Assert.False(G.displayLevelInfo);
		Assert.Equal(Registry.CONTROL_MODE.DANGLE_DONUT, Registry.currentControlMode);
		Assert.True(Music("MainGameplay"));
		Assert.False(nerd.isKinematic);
		Assert.Equal(new[] { "Views week1Level1", "Plays week1Level1" }, Logged());
		Assert.Equal(1f, GameObject.FindWithTag(Registry.TAG_LEVEL_ROOT).transform.up.y, 3);
		Host.Run(11.5f, STEP);
		Assert.Equal(new[] { "clock0", "clock1", "clock1" }, Host.GUIRecord.Where(r => r.text.StartsWith("clock") && r.text.Length == 6).Select(r => r.text).ToArray());
		Assert.Equal(new[] { "count0", "count1" }, Host.GUIRecord.Where(r => r.text.StartsWith("count")).Select(r => r.text).ToArray());
	}

	[Fact]
	public void ReloadPrevNextAndPastTheLastLevel()
	{
		Play(1);
		L.ReloadLevel();
		Assert.Single(Logged(), "Retries week1Level2");
		Host.Frame(STEP);
		L.ReloadLevel(); // ignored while loading
		Until(() => L.loadComplete);
		Assert.Equal(Registry.SCENE_GAME, Application.loadedLevelName);
		Assert.Equal("week1Level2", L.loadedLevel);
		Assert.Single(GameObject.FindGameObjectsWithTag(Registry.TAG_LEVEL_ROOT));
		Assert.Equal(1, Registry.nerds.Count + Registry.goals.Count - 1);
		Reload(L.LoadPrevLevel);
		Assert.Equal("week1Level1", L.loadedLevel);
		L.LoadPrevLevel();
		Host.Frame(STEP);
		Assert.True(L.loadComplete);
		Reload(L.LoadNextLevel);
		Assert.Equal(1, L.currentLevel);
		Assert.False(Registry.weekCompleted);
		L.LoadNextLevel();
		Host.Frame(STEP);
		Assert.True(Registry.weekCompleted);
		Assert.Equal(Registry.SCENE_WEEK_SELECT, Application.loadedLevelName);
	}

	[Fact]
	public void PauseMenuStopsTimeAndItsButtonsWork()
	{
		Play(0);
		Tap(Shown("menuButton"));
		Host.Run(0.5f, STEP);
		Assert.True(G.displayMenu);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Music("LevelSelect"));
		Assert.False(Music("MainGameplay"));
		Assert.Contains("MenuOpened week1Level1", Logged());
		float t = L.levelPlayTime;
		Tap(MenuButton(0));
		Host.Run(0.5f, STEP);
		Assert.False(G.displayMenu);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Music("MainGameplay"));
		Assert.False(Music("LevelSelect"));
		Assert.InRange(L.levelPlayTime, t + 0.3f, t + 0.5f);
		Host.SetKey(KeyCode.Escape, true);
		Host.Frame(STEP);
		Host.SetKey(KeyCode.Escape, false);
		Host.Run(0.5f, STEP);
		Assert.True(G.displayMenu);
		Tap(MenuButton(4));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Registry.SCENE_MAIN_MENU, Application.loadedLevelName);
		Assert.Contains("Quits week1Level1", Logged());
	}

	[Fact]
	public void MenuRestartSkipAndLevelSelect()
	{
		GameScene.Open(0, 0);
		Host.Frame(STEP);
		Tap(Shown("menuButton"));
		Host.Run(0.5f, STEP);
		Tap(MenuButton(2)); // skip while loading: no unlock
		Until(() => L.loadComplete);
		Assert.Equal(0, SaveUtility.GetLevelUnlocked());
		Assert.Equal("week1Level1", L.loadedLevel);
		Tap(Shown("menuButton"));
		Host.Run(0.5f, STEP);
		Tap(MenuButton(1));
		Assert.Contains("Retries week1Level1", Logged());
		Until(() => L.loadComplete);
		Tap(Shown("menuButton"));
		Host.Run(0.5f, STEP);
		Tap(MenuButton(2));
		Assert.Equal(1, SaveUtility.GetLevelUnlocked());
		Assert.Contains("Skip week1Level1", Logged());
		Until(() => L.loadComplete);
		Assert.Equal("week1Level2", L.loadedLevel);
		Tap(Shown("menuButton"));
		Host.Run(0.5f, STEP);
		Tap(MenuButton(3));
		Assert.Equal(Registry.levelSelectionMenuSceneName, Application.loadedLevelName);
		Assert.Equal(1, Registry.selectedLevelIndex);
	}

	[Fact]
	public void LostTrackingStopsTimeAndASlideWaitsForATap()
	{
		GameScene.Open(0, 0);
		Host.RegisterScene(GameScene.Levels[0], () => {
			LevelRootBehaviour root = GameScene.BuildLevel(GameScene.Levels[0]).GetComponent<LevelRootBehaviour>();
			root.preLevelSlide = GameScene.Tex("slide");
			root.levelMusic = "LevelSelect";
			root.timeLevel = root.trackingLostEffectEnabled = false;
		});
		Host.Run(20f, STEP);
		Assert.False(L.loadComplete);
		Assert.NotNull(Shown("slide"));
		Tap(Shown("slide"));
		Host.Run(0.6f, STEP);
		Assert.True(L.loadComplete);
		Assert.Null(Shown("slide"));
		Assert.True(Music("LevelSelect"));
		Assert.False(Registry.trackingLostEffectEnabled);
		Assert.Equal(0f, L.levelPlayTime);
		Registry.trackingLostEffectEnabled = true;
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
		Host.Frame(STEP);
		Assert.Equal(0f, Time.timeScale);
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
		Host.Frame(STEP);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void WinSavesUnlocksShowsTheSummaryAndNextLoads()
	{
		Play(0);
		Host.Run(3f, STEP);
		NerdIntoGoal();
		Host.Frame(STEP);
		Assert.True(Registry.levelCompleted);
		Assert.Null(Shown("menuButton"));
		Assert.Equal(0, SaveUtility.GetStarsCollected("week1Level1"));
		Assert.InRange(SaveUtility.GetBestTime("week1Level1"), 3f, 3.2f);
		Assert.Equal(1, SaveUtility.GetLevelUnlocked());
		Assert.Contains("Completions week1Level1", Logged());
		Until(() => Shown("feedback") != null && Shown("feedback").rect.y == 0f);
		Assert.InRange(Shown("win").rect.y, 0f, 50f);
		Assert.NotNull(Shown("bestTimeStamp"));
		Assert.NotNull(Shown("allStarsStamp"));
		Tap(Shown("next"));
		Until(() => L.loadComplete);
		Assert.Equal("week1Level2", L.loadedLevel);
		Assert.False(Registry.levelCompleted);
	}

	[Fact]
	public void WinRulesStarsStampsLastLevelAllowWinAndLose()
	{
		SaveUtility.SaveBestTime("week1Level2", 0.05f);
		SaveUtility.SetLevelUnlocked(5);
		Play(1);
		Registry.numStars = 3;
		Registry.numStarsCollected = 2;
		WinAndWaitForSummary();
		Assert.Equal(2, SaveUtility.GetStarsCollected("week1Level2"));
		Assert.Equal(0.05f, SaveUtility.GetBestTime("week1Level2"));
		Assert.Equal(1, SaveUtility.GetWeekUnlocked());
		Assert.Equal(0, SaveUtility.GetLevelUnlocked());
		Assert.Null(Shown("bestTimeStamp"));
		Assert.Null(Shown("allStarsStamp"));
		Assert.Equal(new[] { "starFull", "starFull", "starEmpty" }, Host.GUIRecord.Where(r => r.text.StartsWith("starE") || r.text == "starFull").Select(r => r.text).ToArray());
		Tap(Shown("retry"));
		Assert.Contains("Retries week1Level2", Logged());
		Until(() => L.loadComplete);
		Assert.Equal("week1Level2", L.loadedLevel);
		GameObject.FindWithTag(Registry.TAG_LEVEL_ROOT).GetComponent<LevelRootBehaviour>().allowWin = false;
		NerdIntoGoal();
		Host.Run(3f, STEP);
		Assert.False(Registry.levelCompleted);
		Assert.Single(Logged(), e => e.StartsWith("Completions"));
		G.HandleLose();
		Host.Run(4f, STEP);
		Assert.NotNull(Shown("lose"));
		Assert.Null(Shown("next"));
		Tap(Shown("infoQuit"));
		Assert.Equal(Registry.levelSelectionMenuSceneName, Application.loadedLevelName);
	}
}
