/*
 * Exercises the sound manager and the Playtomic analytics, both inside a played game level and as
 * lone objects. Sounds and music that are playing show up as active child objects named "Sound:
 * name" and "Music: name", which Children reads, and SFXBehaviour.sounds lists the effects still
 * playing. Analytics events collect in Playtomic.Log.Queue while the log is frozen and move to
 * Sent once they are sent; Events flattens them to "kind name" strings for comparison. Each
 * manager is meant to exist once: a second copy is removed, and Registry keeps the first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The sound manager and the analytics, in the game scene of the example and on their own.</summary>
public class SoundAndAnalyticsTests : GameTest
{
	/// <summary>
	/// Three effect clips of the given length and two one-minute music clips.
	/// </summary>
	static SoundManager Sounds(float sfxLength)
	{
		return GameScene.Obj("SoundManager", null, go => {
			SoundManager s = go.GetComponent<SoundManager>();
			foreach (string n in new[] { "a", "b", "ButtonPress" }) s.audioClips.Add(new AudioClip(n, sfxLength));
			foreach (string n in new[] { "m1", "m2" }) s.musicClips.Add(new AudioClip(n, 60f));
		}, typeof(SoundManager)).GetComponent<SoundManager>();
	}
	static string[] Children(Component c) { return c.transform.Cast<Transform>().Where(t => t.gameObject.active).Select(t => t.name).ToArray(); }
	static string[] Events(System.Collections.Generic.List<Playtomic.Event> list) { return list.Select(e => e.kind + " " + e.name).ToArray(); }
	static void Play(int level)
	{
		GameScene.Open(0, level);
		// Runs 0.1-second frames until the level reports it has loaded, giving up after 200.
		for (int i = 0; i < 200 && !Registry.levelLoader.loadComplete; i++) Host.Frame(0.1f);
	}

	[Fact]
	public void GameSoundsPauseResumeAndCarryAcrossScenes()
	{
		Play(0);
		SoundManager s = Registry.soundManager;
		Host.Run(1f, 0.1f);
		AudioSource main = s.transform.Find("Music: MainGameplay").GetComponent<AudioSource>();
		// The main track's time before the pause; it must not advance while paused.
		float t = main.time;
		s.PauseMusic();
		// A second music layer plays while the first is paused.
		s.PlayMusic2("LevelSelect");
		Host.Run(1f, 0.1f);
		Assert.False(main.isPlaying);
		Assert.Equal(new[] { "Music: MainGameplay", "Music: LevelSelect" }, Children(s));
		s.StopMusic2();
		s.ResumeMusic();
		Host.Frame(0.1f);
		Assert.True(main.isPlaying);
		// Only the 0.1-second frame after resuming is added, which shows the paused second did not
		// count.
		Assert.Equal(t + 0.1f, main.time, 3);
		Assert.Equal(new[] { "Music: MainGameplay" }, Children(s));
		Application.LoadLevel(Registry.SCENE_GAME);
		Host.Frame(0.1f);
		// Reloading the game scene keeps the same manager instance.
		Assert.Same(s, Registry.soundManager);
		Assert.True(s != null);
	}

	[Fact]
	public void EffectsAreCappedStoppedAndKilled()
	{
		SoundManager s = Sounds(1f);
		SoundManager copy = Sounds(1f);
		Host.Frame(0.1f);
		// The duplicate manager is gone one frame later.
		Assert.True(copy == null);
		Assert.Same(s, Registry.soundManager);
		s.PlayMusic("m1");
		// Four effects can play at once. A fifth is refused with null, even when it is a different
		// clip.
		for (int i = 0; i < 4; i++) Assert.NotNull(s.Play("a"));
		Assert.Null(s.Play("b"));
		Host.Run(1f, 0.1f);
		// After a second the one-second clips have ended and their children are gone, while the
		// music stays.
		Assert.Equal(new[] { "Music: m1" }, Children(s));
		Assert.NotNull(s.Play("b", true));
		s.PlayButtonSound();
		s.StopSounds();
		Host.Frame(0.1f);
		Assert.Empty(SFXBehaviour.sounds);
		s.Play("a", true);
		s.PlayMusic2("m2");
		// KillAllSounds removes effects only, KillAllMusic removes music only, and
		// KillAllSoundAndMusic removes both.
		s.KillAllSounds();
		Host.Frame(0.1f);
		Assert.Equal(new[] { "Music: m1", "Music: m2" }, Children(s));
		s.Play("a", true);
		s.KillAllMusic();
		Host.Frame(0.1f);
		Assert.Equal(new[] { "Sound: a" }, Children(s));
		s.PlayMusic("m1");
		s.KillAllSoundAndMusic();
		Host.Frame(0.1f);
		Assert.Empty(Children(s));
	}

	[Fact]
	public void EditorSfxLimitMenuPlaysFourDropsTheFifthAndFreesTheSlots()
	{
		Application.isEditor = true;
		Play(0);
		SoundManager s = Registry.soundManager;
		Host.Run(2f, 0.1f);
		Assert.Empty(SFXBehaviour.sounds);
		EditorMenu(s, "TEST sfx limit");
		// The editor menu item tries five effects. Four play and the one past the cap is dropped,
		// and after two more seconds all of them have ended.
		Assert.Equal(new[] { "Sound: Woosh", "Sound: LevelFlipping", "Sound: Applause", "Sound: Winning" }, SFXBehaviour.sounds.Select(x => x.name).ToArray());
		Host.Run(2f, 0.1f);
		Assert.Empty(SFXBehaviour.sounds);
	}

	[Fact]
	public void VolumesAreSavedAndApplied()
	{
		SoundManager s = Sounds(1f);
		AudioSource m1 = s.PlayMusic("m1"), m2 = s.PlayMusic2("m2");
		// Both music layers and new effects take the volumes that are set, the volumes are saved,
		// and a new manager reads them back.
		s.SetMusicVolume(0.3f);
		s.SetSoundVolume(0.6f);
		Assert.Equal(0.3f, m1.volume);
		Assert.Equal(0.3f, m2.volume);
		Assert.Equal(0.6f, s.Play("a").volume);
		Assert.Equal(0.3f, SaveUtility.GetMusicVolume());
		Assert.Equal(0.6f, SaveUtility.GetSFXVolume());
		Object.DestroyImmediate(s.gameObject);
		SoundManager next = Sounds(1f);
		Assert.Equal(0.3f, next.PlayMusic("m1").volume);
		Assert.Equal(0.6f, next.soundVolume);
	}

	[Fact]
	public void GameAnalyticsAtLaunchFrozenWithoutConsent()
	{
		Play(0);
		// A first launch into a level queues the view, device, play and the level's view and play
		// counters. Without consent none of them is sent.
		Assert.Equal(new[] { "View ", "CustomMetric " + SystemInfo.deviceModel, "Play ", "LevelCounterMetric Views", "LevelCounterMetric Plays" }, Events(Playtomic.Log.Queue));
		Assert.True(Playtomic.Log.Frozen);
		Registry.levelLoader.ReloadLevel();
		Assert.Empty(Playtomic.Log.Sent);
		Assert.Contains("LevelAverageMetric PlayTime", Events(Playtomic.Log.Queue));
		// Turning collection off while the log is frozen sends nothing. Turning it on unfreezes
		// the log and sends all 11 queued events.
		Registry.analyics.EnableDataCollection(false);
		Assert.Empty(Playtomic.Log.Sent);
		Registry.analyics.EnableDataCollection(true);
		Assert.False(Playtomic.Log.Frozen);
		Assert.Equal(11, Playtomic.Log.Sent.Count);
		Assert.Empty(Playtomic.Log.Queue);
		// launched again: a returning player
		Object.Destroy(Registry.analyics.gameObject);
		Host.Frame(0.1f);
		Make("AnalyticsManager", typeof(AnalyticsManager));
		Assert.Equal(new[] { "View ", "CustomMetric " + SystemInfo.deviceModel, "Play ", "CustomMetric ReturnPlayers" }, Events(Playtomic.Log.Queue));
	}

	[Fact]
	public void AnalyticsWithConsentSendLevelMetricsAtOnce()
	{
		SaveUtility.SaveAllowDataCollectionSetting(true);
		SaveUtility.SaveFirstTimePlaying(false);
		Application.loadedLevelName = Registry.SCENE_MAIN_MENU;
		AnalyticsManager a = GameScene.Obj("Analytics", null, null, typeof(AnalyticsManager)).GetComponent<AnalyticsManager>();
		// A second analytics object is made but dropped within a frame, and Registry keeps the
		// first.
		Assert.True(GameScene.Obj("Analytics", null, null, typeof(AnalyticsManager)).GetComponent<AnalyticsManager>() != a);
		Host.Frame(0.1f);
		Assert.Same(a, Registry.analyics);
		Assert.Equal(new[] { "View ", "CustomMetric " + SystemInfo.deviceModel }, Events(Playtomic.Log.Queue));
		// With consent the log starts unfrozen, so each level metric below is sent at once and the
		// queue stays empty.
		Assert.False(Playtomic.Log.Frozen);
		a.LogLevelStart("lvl");
		Host.Run(3f, 0.5f);
		a.StartTrackingLostLog("lvl");
		Host.Run(1f, 0.5f);
		a.EndTrackingLostLog("lvl");
		a.LogLevelComplete("lvl", 1, 2);
		Assert.Empty(Playtomic.Log.Queue);
		// The 4 matches the 3 plus 1 seconds run since the level start, and the 1 matches the
		// second between starting and ending the tracking-lost log.
		Assert.Equal(new object[] { 4f, 1f, 2f, 1f, 1f }, Playtomic.Log.Sent.Skip(6).Select(e => e.value).ToArray());
	}

	[Fact]
	public void HeatmapPointEveryTwoSecondsAndPlaytomicInit()
	{
		Play(0);
		GameObject nerd = GameObject.FindWithTag(Registry.TAG_NERD);
		nerd.transform.position = new Vector3(0f, 0f, 0f);
		nerd.rigidbody.isKinematic = true;
		HeatmapBehaviour h = nerd.AddComponent<HeatmapBehaviour>();
		h.metric = "blue";
		h.bTrackOffMap = true;
		int before = Playtomic.Log.Queue.Count;
		// No point is queued after 1.75 seconds. By 4.25 seconds two have been queued, one every
		// two seconds.
		Host.Run(1.75f, 0.25f);
		Assert.Equal(before, Playtomic.Log.Queue.Count);
		Host.Run(2.5f, 0.25f);
		Playtomic.Event[] points = Playtomic.Log.Queue.Where(e => e.kind == "Heatmap").ToArray();
		Assert.Equal(2, points.Length);
		// While the nerd is tracked off the map, the metric name and the level group carry an Off
		// suffix.
		Assert.Equal("blue_week1Level1Off", points[0].name);
		Assert.Equal("week1Level1Off", points[0].group);
		Assert.Equal(new long[] { 197, 255 }, (long[])points[0].value);
		h.bTrackOffMap = false;
		Host.Run(2f, 0.25f);
		Playtomic.Event point = Playtomic.Log.Queue.Last(e => e.kind == "Heatmap");
		Assert.Equal(new object[] { "blue_week1Level1", "week1Level1", new long[] { 197, 256 } }, new[] { point.name, point.group, point.value });
		Playtomic.Log.Queue.Clear();
		// A PlaytomicInitBehaviour queues a view and a play of its own.
		Make("Init", typeof(PlaytomicInitBehaviour));
		Host.Frame(0.1f);
		Assert.Equal(new[] { "View ", "Play " }, Events(Playtomic.Log.Queue).Where(e => !e.StartsWith("Heatmap")).ToArray());
	}
}
