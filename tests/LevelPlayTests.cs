/*
 * Plays levels end to end through the scene GameScene.Open builds. The host is stepped in STEP
 * frames, and on-screen controls are clicked at the centres of the rectangles the GUI recorded,
 * covering loading and the level card, the HUD, pause menu, debug buttons, tracking loss, hologram
 * controls and the win and lose summaries. Results are read from the loader and GUI (L and G),
 * from SaveUtility's stars, times and unlocks, and from the LevelCounterMetric events Logged
 * gathers from the Playtomic log. Host.RegisterScene gives a level its own builder, so a test can
 * change its LevelRootBehaviour settings before it loads.
 */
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
		// The loop stops as soon as done is true or the time runs out; the assert after it fails
		// with the waited time if done never became true.
		for (float t = 0; t < seconds && !done(); t += STEP) Host.Frame(STEP);
		Assert.True(done(), "waited " + seconds + " s");
	}
	// Opens the game scene on a level of week 1 as the level select leaves it; plays until it has started.
	static void Play(int level) { GameScene.Open(0, level); Until(() => L.loadComplete); }
	/// <summary>
	/// The one frame after act lets the reload begin before Until checks loadComplete, which is
	/// otherwise still true from the level before.
	/// </summary>
	static void Reload(Action act) { act(); Host.Frame(STEP); Until(() => L.loadComplete); }
	/// <summary>
	/// The GUI records pile up, so the last record with that text is the latest drawing; null if it
	/// was never drawn.
	/// </summary>
	static GUIRecord Shown(string text) { return Host.GUIRecord.LastOrDefault(r => r.text == text); }
	static void Tap(GUIRecord r) { Host.Click(r.rect.center.x, r.rect.center.y, STEP); }
	// The pause menu's buttons: resume, restart, skip, level select, quit.
	static GUIRecord MenuButton(int i)
	{
		// Buttons are taken in drawing order from the menuBox record onward, so i counts only the
		// menu's own buttons.
		int box = Host.GUIRecord.FindIndex(r => r.text == "menuBox");
		return Host.GUIRecord.Skip(box).Where(r => r.kind == "Button").ElementAt(i);
	}
	/// <summary>
	/// Events both waiting and already sent are counted, each as its name and group, such as "Plays
	/// week1Level1".
	/// </summary>
	static string[] Logged() { return Playtomic.Log.Queue.Concat(Playtomic.Log.Sent).Where(e => e.kind == "LevelCounterMetric").Select(e => e.name + " " + e.group).ToArray(); }
	static bool Music(string name) { Transform t = Registry.soundManager.transform.Find("Music: " + name); return t != null && t.GetComponent<AudioSource>().isPlaying; }
	static void NerdIntoGoal()
	{
		GameObject.FindWithTag(Registry.TAG_GOAL).SendMessage("OnTriggerEnter", GameObject.FindWithTag(Registry.TAG_NERD).collider);
	}
	/// <summary>
	/// The summary has fully slid in once the feedback record is drawn at y 0.
	/// </summary>
	static void WinAndWaitForSummary() { NerdIntoGoal(); Until(() => Shown("feedback") != null && Shown("feedback").rect.y == 0f); }

	[Fact]
	public void LevelLoadsShowsItsCardAndStarts()
	{
		GameScene.Open(0, 0);
		Until(() => G != null && G.displayLevelInfo);
		Assert.False(L.loadComplete);
		Assert.NotNull(Shown("First Day"));
		Assert.Equal("1-1 First Day", Shown("1-1 First Day").text);
		// The nerd stays kinematic while the level card shows and is freed when the level starts.
		Rigidbody nerd = GameObject.FindWithTag(Registry.TAG_NERD).rigidbody;
		Assert.True(nerd.isKinematic);
		Until(() => L.loadComplete);
		Assert.False(G.displayLevelInfo);
		Assert.Equal(Registry.CONTROL_MODE.DANGLE_DONUT, Registry.currentControlMode);
		Assert.True(Music("MainGameplay"));
		Assert.False(nerd.isKinematic);
		Assert.Equal(new[] { "Views week1Level1", "Plays week1Level1" }, Logged());
		Assert.Equal(1f, GameObject.FindWithTag(Registry.TAG_LEVEL_ROOT).transform.up.y, 3);
		// After 11.5 s the clock records read clock0, clock1, clock1 and the count records count0,
		// count1.
		Host.Run(11.5f, STEP);
		Assert.Equal(new[] { "clock0", "clock1", "clock1" }, Host.GUIRecord.Where(r => r.text.StartsWith("clock") && r.text.Length == 6).Select(r => r.text).ToArray());
		Assert.Equal(new[] { "count0", "count1" }, Host.GUIRecord.Where(r => r.text.StartsWith("count")).Select(r => r.text).ToArray());
	}

	[Fact]
	public void DebugButtonsReloadPrevNextPastTheLastLevelAndSwitchTheControls()
	{
		Play(1);
		G.displayDebugGUI = true;
		Host.Frame(STEP);
		Tap(Shown("Reload"));
		// A Reload logs one retry straight away; a second tap while loading is ignored, and the
		// reload leaves one level root.
		Assert.Single(Logged(), "Retries week1Level2");
		Tap(Shown("Reload")); // ignored while loading
		Until(() => L.loadComplete);
		Assert.Equal(Registry.SCENE_GAME, Application.loadedLevelName);
		Assert.Equal("week1Level2", L.loadedLevel);
		Assert.Single(GameObject.FindGameObjectsWithTag(Registry.TAG_LEVEL_ROOT));
		Assert.Equal(1, Registry.nerds.Count + Registry.goals.Count - 1);
		Reload(() => Tap(Shown("Prev")));
		Assert.Equal("week1Level1", L.loadedLevel);
		// Prev on the first level loads nothing, so the loader stays complete.
		Tap(Shown("Prev"));
		Assert.True(L.loadComplete);
		Tap(Shown("PushPull"));
		Host.Frame(STEP);
		Assert.Equal(Registry.CONTROL_MODE.PUSH_PULL, Registry.currentControlMode);
		Assert.Null(Shown("donutOn"));
		Tap(Shown("Dangle"));
		Host.Frame(STEP);
		Assert.NotNull(Shown("donutOn"));
		Reload(() => Tap(Shown("Next")));
		Assert.Equal(1, L.currentLevel);
		Assert.False(Registry.weekCompleted);
		// Next past the week's last level, which is index 1, completes the week and opens week
		// select.
		Tap(Shown("Next"));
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
		// The menu stops time and swaps the gameplay music for the level select music.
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
		// About half a second passes after resuming, and play time is expected to grow by 0.3 to
		// 0.5 s of it.
		Assert.InRange(L.levelPlayTime, t + 0.3f, t + 0.5f);
		Host.SetKey(KeyCode.Escape, true);
		Host.Frame(STEP);
		Host.SetKey(KeyCode.Escape, false);
		Host.Run(0.5f, STEP);
		Assert.True(G.displayMenu);
		// Quit from the menu restores the time scale before leaving for the main menu.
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
		// Skipping before the level has loaded unlocks nothing and reloads the same level.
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
		// Skipping a loaded level unlocks the next one, logs a Skip and loads it.
		Tap(MenuButton(2));
		Assert.Equal(1, SaveUtility.GetLevelUnlocked());
		Assert.Contains("Skip week1Level1", Logged());
		Until(() => L.loadComplete);
		Assert.Equal("week1Level2", L.loadedLevel);
		Tap(Shown("menuButton"));
		Host.Run(0.5f, STEP);
		Tap(MenuButton(3));
		// Level select leaves with the index of the level being played.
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
			// No timing and no tracking-loss effect; the slide holds loading until it is tapped.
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
		// With the effect on, losing the target stops time and finding it again restarts it.
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
		Host.Frame(STEP);
		Assert.Equal(0f, Time.timeScale);
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
		Host.Frame(STEP);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AHologramLevelDrawsItsButtonsThatTeleportOrWalkTheHologramToTheAim()
	{
		HologramControllerBehaviour holo = null;
		GameScene.Open(0, 0);
		Host.RegisterScene(GameScene.Levels[0], () => {
			GameObject root = GameScene.BuildLevel(GameScene.Levels[0]);
			root.GetComponent<LevelRootBehaviour>().playerControlMode = Registry.CONTROL_MODE.HOLO_BOSS;
			// Layer 12 is given to the floor the hologram aims at.
			GameScene.Obj("floor", root.transform, go => { go.layer = 12; go.transform.localPosition = new Vector3(0, -0.5f, 0); go.transform.localScale = new Vector3(40, 1, 40); }, typeof(BoxCollider));
			holo = GameScene.Obj("HologramControl", root.transform, go => {
				go.transform.localPosition = new Vector3(0, 5, -10);
				HologramControllerBehaviour h = go.GetComponent<HologramControllerBehaviour>();
				h.hitIndicatorPrefab = Off("indicator", Vector3.zero, typeof(MeshRenderer));
				h.hologramPrefab = Off("hologram", Vector3.zero, typeof(Rigidbody));
				GameObject lure = Off("lure", Vector3.zero, typeof(ForceImparterBehaviour));
				lure.GetComponent<ForceImparterBehaviour>().force = 5f;
				lure.transform.parent = h.hologramPrefab.transform;
				// The lure is activated as part of the hologram prefab, so the clones carry it.
				lure.active = true; // a prefab's part
				h.appearEffect = Off("appear", Vector3.zero, typeof(ParticleEmitter));
				h.disappearEffect = Off("disappear", Vector3.zero, typeof(ParticleEmitter));
				h.teleportButtonTexture = GameScene.Tex("teleport"); h.walkButtonTexture = GameScene.Tex("walk");
				h.walkSpeed = 0.1f;
			}, typeof(HologramControllerBehaviour)).GetComponent<HologramControllerBehaviour>();
		});
		Until(() => L.loadComplete);
		GameObject hologram = GameObject.Find("hologram(Clone)"), indicator = GameObject.Find("indicator(Clone)");
		ForceImparterBehaviour force = hologram.GetComponentInChildren<ForceImparterBehaviour>();
		holo.transform.LookAt(Vector3.zero);
		Host.Frame(STEP);
		Assert.Equal(Vector3.zero, indicator.transform.position);
		Assert.Equal("floor", holo.hitObject.name);
		Assert.Null(Shown("donutOn"));
		Assert.NotNull(Shown("teleport"));
		Assert.NotNull(Shown("walk"));
		// The teleport button sits on the bottom edge, its y being 768 minus its height; the walk
		// button is 230.4, i.e. 1.5 × 153.6, further right.
		Assert.Equal(new Rect(320f, 768f - 153.6f, 153.6f, 153.6f), Shown("wee").rect);
		Assert.Equal(Shown("wee").rect.x + 230.4f, Shown("wee2").rect.x, 3);

		holo.transform.LookAt(new Vector3(4, 0, 0));
		Tap(Shown("wee"));
		// Teleporting moves both the hologram and the indicator to the aim, raises the lure's
		// force from 5 to 50 and plays the disappear and appear effects at the old and new spots,
		// which are gone within 1 s.
		Assert.Equal(new Vector3(4, 0, 0), hologram.transform.position);
		Assert.Equal(new Vector3(4, 0, 0), indicator.transform.position);
		Assert.Equal(50f, force.force);
		Assert.Equal(Vector3.zero, GameObject.Find("disappear(Clone)").transform.position);
		Assert.Equal(new Vector3(4, 0, 0), GameObject.Find("appear(Clone)").transform.position);
		Host.Run(1f, STEP);
		Assert.True(GameObject.Find("appear(Clone)") == null && GameObject.Find("disappear(Clone)") == null);

		holo.transform.LookAt(new Vector3(4, 0, 3));
		Tap(Shown("wee2"));
		Assert.Equal(new Vector3(4, 0, 3), holo.walkToPos);
		Host.Run(1f, STEP);
		Assert.Equal(4f, hologram.transform.position.x, 3);
		// At walkSpeed 0.1 the hologram moves one unit or so along z in a second, facing the way
		// it walks.
		Assert.InRange(hologram.transform.position.z, 0.9f, 1.3f);
		Assert.Equal(Vector3.forward, hologram.transform.forward);
		// Aiming off the floor leaves the last aim in place, and the hologram stops short of it at
		// z 2.68 to 2.8.
		holo.transform.LookAt(new Vector3(90, 0, 0)); // off the floor: the aim stays
		Host.Run(3f, STEP);
		Assert.Equal(new Vector3(4, 0, 3), holo.hitPos);
		Assert.InRange(hologram.transform.position.z, 2.68f, 2.8f); // stops once within sqrt(minDistance)
		holo.SetControlActive(false);
		// Turning control off hides the hologram, its lure and the indicator and disables the
		// controller; toggling turns it back on.
		Assert.False(hologram.active || force.gameObject.active || indicator.active || holo.enabled);
		holo.ToggleControlActive();
		Assert.True(hologram.active && holo.enabled);
	}

	[Fact]
	public void WinSavesUnlocksShowsTheSummaryAndNextLoadsWithoutALureItDisables()
	{
		Play(0);
		// Level 2 is built with its donut button disabled.
		Host.RegisterScene(GameScene.Levels[1], () => GameScene.BuildLevel(GameScene.Levels[1]).GetComponent<LevelRootBehaviour>().donutButtonEnabled = false);
		Tap(Shown("donutOn"));
		Host.Run(2.8f, STEP);
		NerdIntoGoal();
		Host.Frame(STEP);
		Assert.True(Registry.levelCompleted);
		Assert.Null(Shown("menuButton"));
		// No stars were collected; the best time is about 2.8 s of play plus the frames of the tap
		// and the goal.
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
		// A lure left on from the level before is put away when this level disables the donut
		// button, leaving the hook style.
		Assert.Equal(FishingLineBehaviour.FORCE_STYLE.HOOK, Registry.dangleController.forceStyle); // the donut this level disables is put away
		Assert.NotNull(Shown("donutOff"));
	}

	[Fact]
	public void WinRulesStarsStampsLastLevelAllowWinAndLose()
	{
		// A saved best time of 0.05 s is not beaten, so no best-time stamp is shown.
		SaveUtility.SaveBestTime("week1Level2", 0.05f);
		SaveUtility.SetLevelUnlocked(5);
		Play(1);
		Registry.numStars = 3;
		Registry.numStarsCollected = 2;
		WinAndWaitForSummary();
		Assert.Equal(2, SaveUtility.GetStarsCollected("week1Level2"));
		Assert.Equal(0.05f, SaveUtility.GetBestTime("week1Level2"));
		// Winning the week's last level unlocks week 2 and sets the level unlock back to 0.
		Assert.Equal(1, SaveUtility.GetWeekUnlocked());
		Assert.Equal(0, SaveUtility.GetLevelUnlocked());
		Assert.Null(Shown("bestTimeStamp"));
		Assert.Null(Shown("allStarsStamp"));
		// Two of three stars show two full stars and one empty.
		Assert.Equal(new[] { "starFull", "starFull", "starEmpty" }, Host.GUIRecord.Where(r => r.text.StartsWith("starE") || r.text == "starFull").Select(r => r.text).ToArray());
		Tap(Shown("retry"));
		Assert.Contains("Retries week1Level2", Logged());
		Until(() => L.loadComplete);
		Assert.Equal("week1Level2", L.loadedLevel);
		// With allowWin false, the goal does not complete the level.
		GameObject.FindWithTag(Registry.TAG_LEVEL_ROOT).GetComponent<LevelRootBehaviour>().allowWin = false;
		NerdIntoGoal();
		Host.Run(3f, STEP);
		Assert.False(Registry.levelCompleted);
		Assert.DoesNotContain(SFXBehaviour.sounds, s => s.name == "Sound: Winning"); // played once, not at every pass
		Assert.Single(Logged(), e => e.StartsWith("Completions"));
		// Losing shows the lose card with no next button, and infoQuit returns to level select.
		G.HandleLose();
		Host.Run(4f, STEP);
		Assert.NotNull(Shown("lose"));
		Assert.Null(Shown("next"));
		Tap(Shown("infoQuit"));
		Assert.Equal(Registry.levelSelectionMenuSceneName, Application.loadedLevelName);
		// week 2 is the latest now: a level of week 1 played again unlocks nothing in it
		Play(0);
		// Week 1 replayed once week 2 is unlocked leaves the level unlock at 0.
		NerdIntoGoal();
		Host.Frame(STEP);
		Assert.True(Registry.levelCompleted);
		Assert.Equal(0, SaveUtility.GetLevelUnlocked());
	}
}
