/*
 * Drives the game's menu scenes through simulated taps, drags and frames, then checks what they
 * draw, load and save. Each test registers a builder with Host.RegisterScene and loads it with
 * Application.LoadLevel, so objects are made the way a scene load makes them. Helpers such as
 * Menu, Weeks, Levels, Slides and Options fill the behaviours' fields, and Press, Tap and Drag
 * feed input one frame per phase. Assertions find drawings in Host.GUIRecord by their text or
 * texture name, and read state from Registry and SaveUtility, which carry values between scenes.
 * Launch runs first in every test so the sound manager and analytics the menus use already exist.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Textures come from GameScene by name, and GUIRecord entries report that name as their text,
	/// which is how the tests find a drawn image.
	/// </summary>
	static Texture2D Tex(string n) { return GameScene.Tex(n); }

	// An object as the example's scenes hold it, typed by its first component.
	static T Obj<T>(string name, Action<T> set, params Type[] more) where T : Component
	{
		// T goes first in the type list so that the setter and the returned value both reach that
		// component. Extra types, such as a menu's lock behaviour, are added after it.
		return GameScene.Obj(name, null, go => set(go.GetComponent<T>()), new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
	}

	// What launch keeps across scenes: the sound manager and the analytics.
	static void Launch()
	{
		// Two short effect clips and a one-minute music clip; LevelSelect is the clip the options
		// slider test plays.
		Obj<SoundManager>("SoundManager", s => {
			foreach (string n in new[] { "ButtonPress", "Woosh" }) s.audioClips.Add(new AudioClip(n, 0.2f));
			s.musicClips.Add(new AudioClip("LevelSelect", 60f));
		});
		Make("AnalyticsManager", typeof(AnalyticsManager));
	}

	// A draggable menu scene with its lock and items.
	static DraggableSelectionMenuBehaviour Menu(string back, Registry.STORED_VARIABLE_TYPE stored, Type lockType, params MenuItemBehaviour[] items)
	{
		// Every menu shares these layout values. The position checks below depend on menuXOffset
		// 0.2, which puts the active card's left edge at 204.8 on the 1024-wide screen. With no
		// lockType the menu gets no lock component, as the shop does.
		return Obj<DraggableSelectionMenuBehaviour>("Menu", m => {
			m.skin = GameScene.Skin();
			m.background = Tex("menuBg"); m.backButton = Tex("back"); m.sliderIconTexture = Tex("icon"); m.loadingTexture = Tex("loading");
			// storedIndexType picks which Registry index the menu reads and writes (week or
			// level), and backSceneName is where its back button leads.
			m.storedIndexType = stored; m.backSceneName = back;
			m.menuXOffset = 0.2f; m.menuYOffset = 0.1f; m.menuXSpacing = 0.05f;
			m.menuItems.AddRange(items);
		}, lockType == null ? new Type[0] : new[] { lockType });
	}

	static DraggableSelectionMenuBehaviour Weeks()
	{
		// Three week cards, Week1 to Week3, each opening a scene named weekNLevelSelect; the week
		// lock decides which of them can be selected.
		return Menu(Registry.SCENE_MAIN_MENU, Registry.STORED_VARIABLE_TYPE.WEEK_INDEX, typeof(WeekLockBehaviour), Enumerable.Range(1, 3).Select(w => (MenuItemBehaviour)Obj<WeekMenuItemBehaviour>("Week" + w, c => {
			c.folderTexture = Tex("week" + w); c.lockOverlay = Tex("lockOverlay"); c.lockTexture = Tex("lock");
			c.weekSceneName = "week" + w + "LevelSelect";
		})).ToArray());
	}

	static DraggableSelectionMenuBehaviour Levels(int week)
	{
		// Three level cards whose scene names take the form weekNLevelM, the same keys SaveUtility
		// and Registry.currentLevelSet use in the tests below.
		return Menu(Registry.SCENE_WEEK_SELECT, Registry.STORED_VARIABLE_TYPE.LEVEL_INDEX, typeof(LevelLockBehaviour), Enumerable.Range(1, 3).Select(l => (MenuItemBehaviour)Obj<LevelMenuItemBehaviour>("Level" + l, c => {
			c.bgTexture = Tex("card"); c.emptyStarTexture = Tex("starEmpty"); c.filledStarTexture = Tex("starFull"); c.previewImageTexture = Tex("preview" + l);
			c.lockOverlay = Tex("lockOverlay"); c.lockTexture = Tex("lock");
			c.title = "Level " + l; c.description = "About level " + l; c.levelSceneName = "week" + week + "Level" + l;
		})).ToArray());
	}

	static void Press(float x, float y, TouchPhase phase)
	{
		// In the editor the input is the GUI mouse, held down for every phase except Ended.
		// Elsewhere it is one touch whose y is flipped with Screen.height, because touch positions
		// count up from the bottom while GUI positions count down. Either way one frame of DT runs
		// per call, so a Tap takes two frames and a Drag three.
		if (Application.isEditor) Host.SetMouseGUI(x, y, phase != TouchPhase.Ended);
		else Host.SetTouches(new Touch(new Vector2(x, Screen.height - y), phase));
		Host.Frame(DT);
	}
	static void Tap(float x, float y) { Press(x, y, TouchPhase.Began); Press(x, y, TouchPhase.Ended); }
	static void Drag(float x0, float x1, float y) { Press(x0, y, TouchPhase.Began); Press(x1, y, TouchPhase.Moved); Press(x1, y, TouchPhase.Ended); }

	/// <summary>
	/// The latest record with that text is used; null means nothing with that text was drawn.
	/// </summary>
	static GUIRecord Shown(string text) { return Host.GUIRecord.LastOrDefault(r => r.text == text); }

	static TutorialSlidesBehaviour Slides()
	{
		return Obj<TutorialSlidesBehaviour>("Slides", t => {
			t.skin = GameScene.Skin();
			for (int i = 1; i <= 3; i++) t.tutorialSlides.Add(Tex("slide" + i));
			t.bgTexture = Tex("slidesBg"); t.backButton = Tex("back"); t.playButtonTexture = Tex("play"); t.startOverTexture = Tex("startOver");
		});
	}

	static OptionsBehaviour Options()
	{
		return Obj<OptionsBehaviour>("Options", o => {
			o.skin = GameScene.Skin(); o.largeSkin = GameScene.Skin(); o.surveyURL = "http://survey";
			o.musicTexture = Tex("music"); o.sfxTexture = Tex("sfx"); o.optionsBG = Tex("optionsBg"); o.backButton = Tex("back");
			o.confirmationBGTexture = Tex("confirmBg"); o.confirmTexture = Tex("confirm"); o.cancelTexture = Tex("cancel");
		});
	}

	/// <summary>
	/// Left edge of the named drawing; that text must have been drawn.
	/// </summary>
	static float X(string text) { return Shown(text).rect.x; }

	// Loads a scene as the game does and runs the frames until its transition in is over.
	static void Open(string scene, Action builder)
	{
		// The scene must be registered before it loads. The 45 frames cover the transition in,
		// which the tests below assume is over.
		Host.RegisterScene(scene, builder);
		Application.LoadLevel(scene);
		Frames(45);
	}

	[Fact]
	public void WeekSelectionSlidesInSwipesAndOpensTheWeekAtItsFirstLevel()
	{
		Launch();
		SaveUtility.SetWeekUnlocked(1);
		// This is a level index left over from earlier. Opening a week must not keep it, as
		// preview1 being the active card at the end shows.
		Registry.selectedLevelIndex = 2;
		// The week select is loaded by hand rather than through Open, so its transition in can be
		// checked after only two frames.
		Host.RegisterScene("week2LevelSelect", () => Levels(2));
		Host.RegisterScene(Registry.SCENE_WEEK_SELECT, () => Weeks());
		Application.LoadLevel(Registry.SCENE_WEEK_SELECT);
		Frames(2);
		// Two frames in, no card is drawn yet and the back button still sits at the bottom edge, y
		// 768.
		Assert.Null(Shown("week1"));
		Assert.Equal(768f, Shown("back").rect.y);
		Frames(43);
		// After 45 frames in all, the first card rests at 204.8 and the back button has risen into
		// view.
		Assert.Equal(204.8f, X("week1"), 1);
		Assert.Equal(668.16f, Shown("back").rect.y, 1);

		Press(950, 384, TouchPhase.Began); // the peeking card pulled in
		Press(650, 384, TouchPhase.Moved);
		// The card follows the finger: 204.8 minus the 300-pixel pull gives -95.2.
		Assert.Equal(-95.2f, X("week1"), 1);
		Press(650, 384, TouchPhase.Ended);
		Frames(20);
		// Releasing after a long enough pull snaps the next card, week2, into the active position.
		Assert.Equal(204.8f, X("week2"), 1);
		Assert.Null(Shown("loading")); // a swipe opens nothing
		// Tapping the active card loads its scene and stores its zero-based index, so week2 gives
		// 1.
		Tap(512, 384);
		Frames(45);
		Assert.Equal("week2LevelSelect", Application.loadedLevelName);
		Assert.Equal(1, Registry.selectedWeekIndex);
		Frames(45);
		// The level menu opens at its first level and places it at 204.8 plus 0.07 of 716.8. The
		// same spot marks the active level card in the tests below.
		Assert.Equal(204.8f + 716.8f * 0.07f, X("preview1"), 1);
	}

	[Fact]
	public void WeekSelectionDragsSnapOneCardOrBackIconsSnapAndLockedWeeksStayShut()
	{
		Launch();
		// In the editor, Press takes the mouse path.
		Application.isEditor = true;
		Open(Registry.SCENE_WEEK_SELECT, () => Weeks());
		Drag(600, 580, 640); // too short
		Frames(20);
		Assert.Equal(204.8f, X("week1"), 1);
		Drag(400, 700, 384); // no card before the first: a swipe from the active card snaps back and opens nothing
		Frames(20);
		Assert.Equal(204.8f, X("week1"), 1);
		Assert.Null(Shown("loading"));
		// A 300-pixel drag to the left moves on one card. Only the first week is open here, so
		// week2 is drawn with the lock.
		Drag(700, 400, 640);
		Frames(20);
		Assert.Equal(204.8f, X("week2"), 1);
		Assert.NotNull(Shown("lock"));

		// Tapping an icon on the slider jumps to that card. The icons start at 419.84 and are
		// 92.16 apart, so the third icon is two spacings along.
		Tap(419.84f + 92.16f * 2, 681.6f); // the third icon
		Frames(20);
		Assert.Equal(204.8f, X("week3"), 1);
		// week3 is locked, so tapping it leaves the week select loaded.
		Tap(512, 384);
		Frames(45);
		Assert.Equal(Registry.SCENE_WEEK_SELECT, Application.loadedLevelName);
	}

	[Fact]
	public void WeekSelectionAfterACompletedWeekMovesOnAndOpensTheNextWeek()
	{
		Launch();
		SaveUtility.SetWeekUnlocked(2);
		Registry.selectedWeekIndex = 1;
		// Weeks up to index 2 are unlocked and week index 1 has just been completed, so the menu
		// moves on by itself. After its transition it opens week3's levels, stores index 2 and
		// clears the completed flag.
		Registry.weekCompleted = true;
		Open(Registry.SCENE_WEEK_SELECT, () => Weeks());
		Frames(60);
		Assert.Equal("week3LevelSelect", Application.loadedLevelName);
		Assert.Equal(2, Registry.selectedWeekIndex);
		Assert.False(Registry.weekCompleted);
	}

	[Fact]
	public void LevelSelectionShowsStarsAndTimesAndATapOnTheActiveCardLoadsTheGame()
	{
		Launch();
		SaveUtility.SetWeekUnlocked(1);
		Registry.selectedWeekIndex = 1;
		SaveUtility.SetLevelUnlocked(2);
		SaveUtility.SaveStarsCollected("week2Level3", 2);
		// 125.4 seconds is shown as Best: 2:05, that is, minutes and whole seconds.
		SaveUtility.SaveBestTime("week2Level3", 125.4f);
		// Week index 1 is the week2 menu, and level index 2 is its third card, week2Level3.
		Registry.selectedLevelIndex = 2;
		Open("week2LevelSelect", () => Levels(2));
		Assert.Equal(204.8f + 716.8f * 0.07f, X("preview3"), 1);
		Assert.NotNull(Shown("Best: 2:05"));
		// The two filled stars match the two saved for week2Level3.
		Assert.Equal(2, Host.GUIRecord.Count(r => r.text == "starFull"));
		Assert.Equal(4, Host.GUIRecord.Count(r => r.text == "starEmpty"));
		// Opening the menu publishes the whole week's level list, in card order.
		Assert.Equal(new[] { "week2Level1", "week2Level2", "week2Level3" }, Registry.currentLevelSet.Select(d => d.levelSceneName));

		Drag(512, 212, 384); // a swipe from the active card, past the last one: it snaps back and loads nothing
		Frames(20);
		Assert.Null(Shown("loading"));
		Assert.Equal(204.8f + 716.8f * 0.07f, X("preview3"), 1);
		// Tapping the unlocked active card loads the game scene. It also records which level to
		// load and which menu to come back to.
		Tap(512, 384);
		Frames(45);
		Assert.Equal(Registry.SCENE_GAME, Application.loadedLevelName);
		Assert.Equal(2, Registry.selectedLevelIndex);
		Assert.Equal("week2Level3", Registry.levelSceneNameToBeLoaded);
		Assert.Equal("week2Level3", Registry.GetCurrentLevelName());
		Assert.Equal("week2LevelSelect", Registry.levelSelectionMenuSceneName);
	}

	[Fact]
	public void LevelSelectionLocksLevelsPastTheUnlockedOneInTheCurrentWeekOnlyAndBackLeaves()
	{
		Launch();
		SaveUtility.SetWeekUnlocked(1);
		// Week index 1 is the furthest unlocked week, and level index 1 is its furthest unlocked
		// level.
		SaveUtility.SetLevelUnlocked(1);
		DraggableSelectionMenuBehaviour m = null;
		// The builder reads selectedWeekIndex when the scene loads and keeps the menu in m, so one
		// registration serves both weeks.
		Host.RegisterScene("levels", () => m = Levels(Registry.selectedWeekIndex + 1));
		foreach (int week in new[] { 1, 0 })
		{
			Registry.selectedWeekIndex = week;
			Application.LoadLevel("levels");
			Frames(2);
			// In the furthest week the third card is locked; in the earlier week 0 every card can
			// be selected.
			Assert.Equal(new[] { true, true, week == 0 }, m.menuItems.Select(i => i.isSelectable));
		}
		// a locked card opens nothing
		Registry.selectedWeekIndex = 1;
		// The menu opens on the locked third card.
		Registry.selectedLevelIndex = 2;
		Application.LoadLevel("levels");
		Frames(45);
		Tap(512, 384);
		Frames(45);
		// The scene is unchanged after the tap.
		Assert.Equal("levels", Application.loadedLevelName);
		Tap(76.8f, 720); // back
		Frames(45);
		Assert.Equal(Registry.SCENE_WEEK_SELECT, Application.loadedLevelName);
	}

	[Fact]
	public void ShopCardsShowTheirItemAndATapShowsThePurchaseConfirmation()
	{
		Launch();
		// The shop uses no stored index and no lock, and has two item cards.
		Open(Registry.SCENE_SHOP, () => Menu(Registry.SCENE_MAIN_MENU, Registry.STORED_VARIABLE_TYPE.NONE, null, new[] { "Gloves", "Hat" }.Select(n => (MenuItemBehaviour)Obj<ShopMenuItemBehaviour>(n, c => {
			c.itemName = n; c.description = "Wear " + n; c.itemImageTexture = Tex(n + "Picture"); c.bgTexture = Tex("card");
			c.confirmationBg = Tex("confirmBg"); c.purchaseTexture = Tex("purchase"); c.cancelTexture = Tex("cancel");
		})).ToArray()));
		Assert.NotNull(Shown("Wear Gloves"));
		Assert.Equal(204.8f + 716.8f * 0.07f, X("GlovesPicture"), 1);
		Assert.Null(Shown("confirmBg"));
		// A tap on a card shows the confirmation in the same frame, with purchase and cancel drawn
		// as GUI buttons.
		Tap(400, 300);
		Assert.NotNull(Shown("confirmBg"));
		Assert.Equal("Button", Shown("purchase").kind);
		Assert.Equal("Button", Shown("cancel").kind);
		Frames(45);
		// The purchase is only offered, and the shop scene stays loaded.
		Assert.Equal(Registry.SCENE_SHOP, Application.loadedLevelName);
	}

	[Fact]
	public void TutorialSlidesFlyInPageOnAndPlayLoadsWeekSelection()
	{
		Launch();
		Host.RegisterScene(Registry.SCENE_TUTORIAL_SLIDES, () => Slides());
		// Loaded by hand so the fly-in can be seen: the first slide starts off the right edge at
		// 1024 and comes to rest at 0.
		Application.LoadLevel(Registry.SCENE_TUTORIAL_SLIDES);
		Frames(2);
		Assert.Equal(1024f, X("slide1"));
		Frames(43);
		Assert.Equal(0f, X("slide1"));
		Assert.Equal(668.16f, Shown("back").rect.y, 1);
		for (int i = 2; i <= 3; i++)
		{
			// Each 400-pixel drag to the left pages on to the next slide, which settles at 0.
			Drag(900, 500, 300);
			Frames(20);
			Assert.Equal(0f, X("slide" + i), 1);
		}
		// The play button loads the week select.
		Tap(512, 430);
		Frames(40);
		Assert.Equal(Registry.SCENE_WEEK_SELECT, Application.loadedLevelName);
	}

	[Fact]
	public void TutorialSlidesStopAtBothEndsShortDragsSpringBackStartOverAndBack()
	{
		Launch();
		Application.isEditor = true;
		Open(Registry.SCENE_TUTORIAL_SLIDES, () => Slides());
		// A drag to the right on the first slide has no slide to show and springs back.
		Drag(300, 700, 300);
		Frames(20);
		Assert.Equal(0f, X("slide1"), 1);
		// A 40-pixel drag is too short to page: one frame later the slide is still away from rest,
		// and within 20 frames it has returned.
		Drag(600, 560, 300);
		Frames(1);
		Assert.NotEqual(0f, X("slide1"));
		Frames(20);
		Assert.Equal(0f, X("slide1"), 1);
		// Three drags to the left from slide1 reach slide3 on the second drag, and the third
		// leaves it there.
		foreach (float to in new[] { 500f, 500f, 500f })
		{
			Drag(700, to, 300);
			Frames(20);
			Assert.NotNull(Shown("slide3"));
		}
		Assert.Equal(0f, X("slide3"), 1);
		// A drag to the right pages back to slide2.
		Drag(300, 700, 300);
		Frames(20);
		Assert.Equal(0f, X("slide2"), 1);
		Drag(700, 300, 300);
		Press(600, 300, TouchPhase.Began); // a new press while the slides still move, held past their stop
		Frames(20);
		Press(610, 300, TouchPhase.Moved);
		// The held press takes over from where the slides stopped, so 10 pixels of movement put
		// slide3 at 10.
		Assert.Equal(10f, X("slide3"), 1);
		Press(610, 300, TouchPhase.Ended);
		Frames(20);
		Assert.Equal(0f, X("slide3"), 1);
		Tap(512, 566); // start over
		Frames(20);
		Assert.Equal(0f, X("slide1"), 1);
		// Back from the slides leads to the main menu.
		Tap(76.8f, 720);
		Frames(40);
		Assert.Equal(Registry.SCENE_MAIN_MENU, Application.loadedLevelName);
	}

	[Fact]
	public void OptionsEnableDataCollectionGoesThroughTheConsentFormAndBack()
	{
		Launch();
		// The consent form is registered so that the options scene can load it.
		Host.RegisterScene(Registry.SCENE_CONSENT_FORM, () => Obj<ConsentFormBehaviour>("Consent", c => c.skin = GameScene.Skin()));
		Open(Registry.SCENE_OPTIONS, () => Options());
		// Without consent the analytics log is frozen, so events wait in its queue.
		Assert.True(Playtomic.Log.Frozen);
		Assert.NotNull(Shown("Enable Data Collection"));
		Tap(512, 550);
		Frames(20);
		Assert.Equal(Registry.SCENE_CONSENT_FORM, Application.loadedLevelName);
		Tap(380, 550); // Agree
		Frames(45);
		Assert.Equal(Registry.SCENE_OPTIONS, Application.loadedLevelName);
		// Agreeing saves consent, unfreezes the log and sends the queued View event. It then
		// returns to options, whose button now offers to disable collection.
		Assert.True(SaveUtility.GetAllowDataCollectionSetting());
		Assert.False(Playtomic.Log.Frozen);
		Assert.Contains(Playtomic.Log.Sent, e => e.kind == "View");
		Assert.NotNull(Shown("Disable Data Collection"));
	}

	[Fact]
	public void OptionsSlidersSaveTheVolumesAndTheEffectsSliderPlaysASampleOnRelease()
	{
		Launch();
		Application.isEditor = true;
		Open(Registry.SCENE_OPTIONS, () => Options());
		// Music is started first so the test can show the slider changing a live source as well as
		// the saved value.
		AudioSource music = Registry.soundManager.PlayMusic("LevelSelect");
		// A click on the music slider sets 0.247, which is saved and applied at once.
		Tap(524, 150);
		Assert.Equal(0.247f, SaveUtility.GetMusicVolume(), 3);
		Assert.Equal(0.247f, music.volume, 3);
		Assert.Empty(SFXBehaviour.sounds);
		// The effects slider plays no sample while it is dragged. The release saves 0.739 and
		// plays exactly one sample.
		Press(588, 300, TouchPhase.Began);
		Press(650, 300, TouchPhase.Moved);
		Assert.Empty(SFXBehaviour.sounds);
		Press(650, 300, TouchPhase.Ended);
		Assert.Equal(0.739f, SaveUtility.GetSFXVolume(), 3);
		Assert.Equal(0.739f, Registry.soundManager.soundVolume, 3);
		Assert.Single(SFXBehaviour.sounds);
	}

	[Fact]
	public void OptionsConfirmationsGuardClearingTheRecordAndDisablingCollection()
	{
		Launch();
		SaveUtility.SaveAllowDataCollectionSetting(true);
		SaveUtility.SaveFirstTimePlaying(false);
		SaveUtility.SaveStarsCollected("week1Level1", 3);
		Open(Registry.SCENE_OPTIONS, () => Options());
		// This tap on the effects slider sets 0.497 and plays one sample.
		Tap(588, 300);
		Assert.Single(SFXBehaviour.sounds);
		Frames(20);
		Tap(512, 670); // Clear Game Record
		Frames(20);
		Assert.NotNull(Shown("confirmBg"));
		// nothing else answers while it is up
		Tap(524, 150);
		Tap(588, 300);
		// None of these taps plays a sample or changes a volume. Music stays at its default of 1,
		// and effects stay at the 0.497 set above.
		Assert.Empty(SFXBehaviour.sounds);
		Tap(700, 600);
		Tap(512, 700);
		Frames(20);
		Assert.Equal(1f, SaveUtility.GetMusicVolume());
		Assert.Equal(0.497f, SaveUtility.GetSFXVolume(), 3);
		Assert.Equal(Registry.SCENE_OPTIONS, Application.loadedLevelName);
		Tap(614, 440); // cancel
		Frames(20);
		Assert.Null(Shown("confirmBg"));
		// Cancelling keeps the record.
		Assert.Equal(3, SaveUtility.GetStarsCollected("week1Level1"));

		Tap(512, 670);
		Frames(20);
		Tap(409, 440); // confirm
		Frames(20);
		// Confirming clears the stars but keeps the consent and first-time flags, and shows a
		// message.
		Assert.Equal(0, SaveUtility.GetStarsCollected("week1Level1"));
		Assert.True(SaveUtility.GetAllowDataCollectionSetting());
		Assert.False(SaveUtility.GetFirstTimePlaying());
		Assert.NotNull(Shown("> Game Record Cleared <"));

		Tap(512, 550); // Disable Data Collection
		Frames(20);
		// Disabling waits for its own confirmation. Only after it are consent and the reminder
		// turned off and the log frozen again.
		Assert.True(SaveUtility.GetAllowDataCollectionSetting());
		Tap(409, 440);
		Frames(20);
		Assert.False(SaveUtility.GetAllowDataCollectionSetting());
		Assert.False(SaveUtility.GetRemindAboutDataCollectionSetting());
		Assert.True(Playtomic.Log.Frozen);
		Assert.NotNull(Shown("Enable Data Collection"));

		Tap(512, 440); // survey
		Assert.Equal(new[] { "http://survey" }, Application.openedURLs);
		// The survey opens its URL and records a Survey event, which stays queued because the log
		// is frozen.
		Assert.Equal("Survey", Playtomic.Log.Queue.Last().group);
		Tap(76.8f, 720);
		Frames(20);
		Assert.Equal(Registry.SCENE_MAIN_MENU, Application.loadedLevelName);
	}
}
