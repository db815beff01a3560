using UnityEngine;

public class SaveUtility 
{
	public static string musicVolumeKey = "musicVol";
	public static string sfxVolumeKey = "sfxVol";
	/// <summary>
	/// Suffixes appended to a level's scene name, giving one stored key per level.
	/// </summary>
	public const string starsCollectedKey = "_s";
	public const string bestTimeKey = "_t";
	
	protected const string weekUnlockedKey = "weekUnlocked";
	protected const string levelUnlockedKey = "levelUnlocked";
	protected const string allowDatCollectionKey = "allowDataCollection";
	protected const string remindAboutDataCollectionKey = "remindAboutDataCollect";
	protected const string firstTimePlayingKey = "firstTimePlaying";
	protected const string allowedPreviouslyKey = "enabledBefore";
	protected const string viewedPreviouslyKey = "viewedBefore";
	
	public static int GetWeekUnlocked()
	{
		return PlayerPrefs.GetInt(weekUnlockedKey, 0);
	}
	public static int GetLevelUnlocked()
	{
		return PlayerPrefs.GetInt(levelUnlockedKey, 0);
	}
	
	public static void SetWeekUnlocked(int week)
	{
		PlayerPrefs.SetInt(weekUnlockedKey, week);
	}
	public static void SetLevelUnlocked(int level)
	{
		PlayerPrefs.SetInt(levelUnlockedKey, level);
	}
	
	public static int GetStarsCollected(string levelSceneName)
	{
		return PlayerPrefs.GetInt(levelSceneName + starsCollectedKey, 0);
	}
	
	// we save only if the previously collected stars are less
	public static void SaveStarsCollected(string levelSceneName, int numStarsCollected)
	{
		// Keeps the highest star count; an equal or lower count never overwrites it.
		if (GetStarsCollected(levelSceneName) < numStarsCollected)
			PlayerPrefs.SetInt(levelSceneName + starsCollectedKey, numStarsCollected);
	}
	
	public static float GetBestTime(string levelSceneName)
	{
		// -1 means no time was ever saved.
		return PlayerPrefs.GetFloat(levelSceneName + bestTimeKey, -1);
	}
	
	// we save if time is lower or if prev time was -1
	public static bool SaveBestTime(string levelSceneName, float time)
	{
		float prevTime = GetBestTime(levelSceneName);
		
		// Any negative stored time counts as unset, so the first result is always saved; equal
		// times are not saved again. Returns whether a new best was written.
		if (prevTime > time || prevTime < 0)
		{
			PlayerPrefs.SetFloat(levelSceneName + bestTimeKey, time);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// DeleteAll wipes every key, so the consent, reminder and first-time flags are read first and
	/// written back afterwards.
	/// </summary>
	public static void ClearSaveData()
	{
		// so that this setting is not reset on clearing other data
		bool allowDataCollection = GetAllowDataCollectionSetting();
		bool remindAboutDataCollection = GetRemindAboutDataCollectionSetting();
		bool firstTimePlaying = GetFirstTimePlaying();
		
		PlayerPrefs.DeleteAll();
		
		SaveAllowDataCollectionSetting(allowDataCollection);
		SaveRemindAboutDataCollectionSetting(remindAboutDataCollection);
		SaveFirstTimePlaying(firstTimePlaying);
	}
	
	// we need to know if we've seen these options before,
	// if not then show the consent button pressed
	public static bool GetViewedPreviouslySetting()
	{
		if (PlayerPrefs.GetInt(viewedPreviouslyKey, 0) > 0)
			return true;
		
		return false;
	}
	
	public static void SaveViewedPreviouslySetting(bool viewedDataCollection)
	{
		PlayerPrefs.SetInt(viewedPreviouslyKey, (viewedDataCollection) ? 1 : 0);
	}
	
	// we need to store these seperately to protect the consent button being pressed before save,
	// so, only when Agree / Disagree are pressed we save the actual variable
	public static bool GetAllowedPreviouslySetting()
	{
		if (PlayerPrefs.GetInt(allowedPreviouslyKey, 0) > 0)
			return true;
		
		return false;
	}
	
	public static void SaveAllowedPreviouslySetting(bool allowedDataCollection)
	{
		PlayerPrefs.SetInt(allowedPreviouslyKey, (allowedDataCollection) ? 1 : 0);
	}
	
	// this is the actual variable that decides whether we collect data / post on facebook or not
	public static bool GetAllowDataCollectionSetting()
	{
		if (PlayerPrefs.GetInt(allowDatCollectionKey, 0) > 0)
			return true;
		
		return false;
	}
	
	public static void SaveAllowDataCollectionSetting(bool allowDataCollection)
	{
		PlayerPrefs.SetInt(allowDatCollectionKey, (allowDataCollection) ? 1 : 0);
	}
	
	public static bool GetRemindAboutDataCollectionSetting()
	{
		// Defaults to 1, so a fresh install reminds about data collection and counts as a first
		// play.
		if (PlayerPrefs.GetInt(remindAboutDataCollectionKey, 1) > 0)
			return true;
		
		return false;
	}
	
	public static void SaveRemindAboutDataCollectionSetting(bool shouldRemindAboutDataCollection)
	{
		PlayerPrefs.SetInt(remindAboutDataCollectionKey, (shouldRemindAboutDataCollection) ? 1 : 0);
	}
	
	public static bool GetFirstTimePlaying()
	{
		if (PlayerPrefs.GetInt(firstTimePlayingKey, 1) > 0)
			return true;
		
		return false;
	}
	
	public static void SaveFirstTimePlaying(bool isFirstTime)
	{
		PlayerPrefs.SetInt(firstTimePlayingKey, (isFirstTime) ? 1 : 0);
	}
	
	/// <summary>
	/// Volumes default to full, 1.0, when never saved.
	/// </summary>
	public static float GetMusicVolume()
	{
		return PlayerPrefs.GetFloat(musicVolumeKey, 1.0f);
	}
	
	public static void SaveMusicVolume(float vol)
	{
		PlayerPrefs.SetFloat(musicVolumeKey, vol);
	}
	
	public static float GetSFXVolume()
	{
		return PlayerPrefs.GetFloat(sfxVolumeKey, 1.0f);
	}
	
	public static void SaveSFXVolume(float vol)
	{
		PlayerPrefs.SetFloat(sfxVolumeKey, vol);
	}
}
