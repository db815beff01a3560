/*
 * Drives one play-through frame by frame at a fixed 1/30 s step and prints checkpoints. Main opens
 * week 0, level 0 through GameScene.Open and waits with Until for the level info card and then the
 * level load. It puts the nerd in its goal by sending the goal OnTriggerEnter directly, waits for
 * the win summary, clicks the button recorded as "next" and waits for the next load. The exit code
 * is 0 only when the second level is the one loaded.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the host's part. Opens the game scene on the first level of week 1, brings the nerd
/// into its goal, waits for the win summary, taps Next and plays into the second level, printing what the
/// screen shows and what got saved.
/// </summary>
static class Program
{
	const float DT = 1f / 30f;

	public static int Main()
	{
		Debug.quiet = true;
		GameScene.Open(0, 0);
		Until(() => Registry.inGameGui != null && Registry.inGameGui.displayLevelInfo, 15f);
		Host.Run(1f, DT);
		Show("level info card");
		Until(() => Registry.levelLoader.loadComplete, 15f);
		Show("level 1 started");

		NerdBehaviour nerd = GameObject.FindWithTag(Registry.TAG_NERD).GetComponent<NerdBehaviour>();
		GameObject goal = GameObject.FindWithTag(Registry.TAG_GOAL);
		Host.Run(2f, DT);
		// The trigger message is sent by hand with the nerd's collider instead of moving the nerd.
		goal.SendMessage("OnTriggerEnter", nerd.collider);
		Host.Frame(DT);
		Show("nerd in its goal");

		// Waits until the last GUI call recorded with the text "feedback" sits at y 0.
		Until(() => Shown("feedback") != null && Shown("feedback").rect.y == 0f, 15f);
		Show("win summary");
		string level = Registry.levelLoader.loadedLevel;
		Console.WriteLine("saved: stars " + SaveUtility.GetStarsCollected(level) + ", best time " + SaveUtility.GetBestTime(level).ToString("0.0")
			+ " s, level unlocked " + SaveUtility.GetLevelUnlocked() + ", week unlocked " + SaveUtility.GetWeekUnlocked());

		GUIRecord next = Shown("next");
		Host.Click(next.rect.center.x, next.rect.center.y, DT);
		Until(() => Registry.levelLoader.loadComplete, 15f);
		Show("after Next");
		Console.WriteLine("analytics (" + (Playtomic.Log.Frozen ? "frozen: no consent saved" : "sent " + Playtomic.Log.Sent.Count) + "): "
			+ string.Join(", ", Playtomic.Log.Sent.Concat(Playtomic.Log.Queue).Where(e => e.kind == "LevelCounterMetric").Select(e => e.name + " " + e.group)));
		return Registry.levelLoader.loadedLevel == GameScene.Levels[1] ? 0 : 1;
	}

	/// <summary>
	/// The last record in the latest pass whose text matches, or null when there is none.
	/// </summary>
	static GUIRecord Shown(string text) { return Host.GUIRecord.LastOrDefault(r => r.text == text); }

	static void Until(Func<bool> done, float seconds)
	{
		// At most seconds / DT frames; for example, 15 s is 450 frames of 1/30 s. The condition is
		// checked again after the loop, so a timeout throws TimeoutException.
		for (float t = 0; t < seconds && !done(); t += DT) Host.Frame(DT);
		if (!done()) throw new TimeoutException("waited " + seconds + " s");
	}

	static void Show(string when)
	{
		Console.WriteLine("== " + when + " (" + Application.loadedLevelName + "/" + Registry.levelLoader.loadedLevel + ", play time "
			+ Registry.levelLoader.levelPlayTime.ToString("0.0") + " s, time scale " + Time.timeScale + ")");
		Console.WriteLine("   " + string.Join(" | ", Host.GUIRecord.Where(r => r.text != "").Select(r => r.kind + " " + r.text + " @" + (int)r.rect.x + "," + (int)r.rect.y)));
	}
}
