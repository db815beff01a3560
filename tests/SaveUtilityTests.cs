/*
 * Checks SaveUtility's storage rules: saved records only ever improve, clearing keeps certain
 * flags, and volumes default to full.
 */
using UnityEngine;
using Xunit;

public class SaveUtilityTests : GameTest
{
	[Fact]
	public void BestTimeIsSavedOnlyWhenLowerOrNoneWasSaved()
	{
		// With no saved time the value reads -1. A save reports whether it was stored, and only a
		// strictly lower time is, so 55 and an equal 40 are both refused.
		Assert.Equal(-1f, SaveUtility.GetBestTime("lvl"));
		Assert.True(SaveUtility.SaveBestTime("lvl", 40f));
		Assert.False(SaveUtility.SaveBestTime("lvl", 55f));
		Assert.False(SaveUtility.SaveBestTime("lvl", 40f));
		Assert.Equal(40f, SaveUtility.GetBestTime("lvl"));
		Assert.True(SaveUtility.SaveBestTime("lvl", 30f));
		Assert.Equal(30f, SaveUtility.GetBestTime("lvl"));
	}

	[Fact]
	public void StarsAreSavedOnlyWhenMore()
	{
		// A lower star count never replaces a higher one.
		SaveUtility.SaveStarsCollected("lvl", 2);
		SaveUtility.SaveStarsCollected("lvl", 1);
		Assert.Equal(2, SaveUtility.GetStarsCollected("lvl"));
		SaveUtility.SaveStarsCollected("lvl", 3);
		Assert.Equal(3, SaveUtility.GetStarsCollected("lvl"));
	}

	[Fact]
	public void ClearSaveDataKeepsTheConsentReminderAndFirstTimeFlags()
	{
		SaveUtility.SaveAllowDataCollectionSetting(true);
		SaveUtility.SaveRemindAboutDataCollectionSetting(false);
		SaveUtility.SaveFirstTimePlaying(false);
		SaveUtility.SaveStarsCollected("lvl", 3);
		SaveUtility.SetWeekUnlocked(2);
		SaveUtility.SaveMusicVolume(0.2f);

		// Clearing resets progress and volumes to their defaults but keeps the consent, reminder
		// and first-time flags.
		SaveUtility.ClearSaveData();

		Assert.True(SaveUtility.GetAllowDataCollectionSetting());
		Assert.False(SaveUtility.GetRemindAboutDataCollectionSetting());
		Assert.False(SaveUtility.GetFirstTimePlaying());
		Assert.Equal(0, SaveUtility.GetStarsCollected("lvl"));
		Assert.Equal(0, SaveUtility.GetWeekUnlocked());
		Assert.Equal(1f, SaveUtility.GetMusicVolume());
	}

	[Fact]
	public void VolumesDefaultToFull()
	{
		Assert.Equal(1f, SaveUtility.GetMusicVolume());
		Assert.Equal(1f, SaveUtility.GetSFXVolume());
		SaveUtility.SaveSFXVolume(0.5f);
		Assert.Equal(0.5f, SaveUtility.GetSFXVolume());
	}
}
