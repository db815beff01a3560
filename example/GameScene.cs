/*
 * Builds the game's scenes in code as object graphs and opens them the way leaving the level
 * select would. Register gives Host one builder per scene name: BuildLevelLoader for the game
 * scene and BuildLevel for each entry of Levels. Open then fills Registry's level set and chosen
 * indices through SetLevelSet, loads the game scene and runs one frame. Every object goes through
 * Obj, which adds components and sets their fields while the object is inactive and only then
 * activates it. Textures are named 1x1 blanks, so the text of a GUI record is the name given to
 * Tex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The host's scenes: the game scene "levelLoader" as it holds its objects, two level scenes, and the
/// level set as the level-select screen leaves it. Blank textures and silent clips stand in for the art.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Levels and Titles are read by the same index in SetLevelSet (Titles[n] goes with Levels[n]),
	/// so they must stay the same length; a longer Levels would throw IndexOutOfRangeException
	/// there.
	/// </summary>
	public static readonly string[] Levels = { "week1Level1", "week1Level2" };
	public static readonly string[] Titles = { "First Day", "Coffee Break" };
	/// <summary>
	/// Each name becomes a one-second clip in BuildLevelLoader. The nerd's sound names set in
	/// BuildNerd (NerdVictory, NerdStunned, NerdHop, NerdFlip, NerdAttracted, NerdRepelled,
	/// NerdPanting) are all in this list.
	/// </summary>
	public static readonly string[] Sounds = { "ButtonPress", "LevelFlipping", "Timer", "stamp", "Bubble1", "Applause", "Winning", "Woosh",
		"NerdVictory", "NerdStunned", "NerdHop", "NerdFlip", "NerdAttracted", "NerdRepelled", "NerdPanting",
		"StarShip", "HookTiny", "HookDrop", "Gameboy2", "Lever", "PressureOn", "PressureOff", "SpaceDoor5" };
	/// <summary>
	/// Music clips are made sixty seconds long, unlike the one-second effects.
	/// </summary>
	public static readonly string[] Music = { "MainGameplay", "LevelSelect" };

	/// <summary>
	/// The name is what the GUI stub records for a drawn texture, so Program finds on-screen
	/// buttons by these strings, such as "next" and "feedback".
	/// </summary>
	public static Texture2D Tex(string name) { return new Texture2D(1, 1, name); }

	/// <summary>
	/// Names run from prefix0 to prefix(count-1); for example, Texs("clock", 10) gives clock0 to
	/// clock9, and a count of 0 gives an empty list.
	/// </summary>
	static List<Texture2D> Texs(string prefix, int count)
	{
		List<Texture2D> list = new List<Texture2D>();
		for (int i = 0; i < count; i++) list.Add(Tex(prefix + i));
		return list;
	}

	/// <summary>An object as a scene holds it: made asleep, its components' fields set as the inspector would, then woken.</summary>
	public static GameObject Obj(string name, Transform parent, Action<GameObject> set, params Type[] components)
	{
		GameObject go = new GameObject(name);
		// The object is deactivated before any component is added, so components are added and set
		// up while it is inactive.
		go.active = false;
		if (parent != null) go.transform.parent = parent;
		foreach (Type t in components) go.AddComponent(t);
		// The delegate runs after every component is added, so GetComponent inside it finds them;
		// a null delegate leaves the fields at their defaults.
		if (set != null) set(go);
		// Activation comes last, so the object is inactive for the whole of setup.
		go.active = true;
		return go;
	}

	public static GUISkin Skin()
	{
		GUISkin s = new GUISkin();
		// Eight styles, each a new GUIStyle, so any customStyles index from 0 to 7 gives a
		// non-null style.
		s.customStyles = new GUIStyle[8];
		for (int i = 0; i < s.customStyles.Length; i++) s.customStyles[i] = new GUIStyle();
		return s;
	}

	/// <summary>Registers the game scene and the two level scenes.</summary>
	public static void Register()
	{
		// The foreach variable is a new one on each pass, so each lambda builds its own level name
		// and not the last one.
		Host.RegisterScene(Registry.SCENE_GAME, BuildLevelLoader);
		foreach (string level in Levels)
			Host.RegisterScene(level, () => BuildLevel(level));
	}

	/// <summary>The level set as the level-select screen leaves it: its cards' data, the week and the level chosen.</summary>
	public static void SetLevelSet(int week, int level)
	{
		// A new list on every call replaces any earlier level set, so calling twice does not
		// double the cards.
		Registry.currentLevelSet = new List<LevelMenuItemData>();
		for (int i = 0; i < Levels.Length; i++)
		{
			int n = i;
			// Each card is a real LevelMenuItemBehaviour built through Obj. Only its levelData is
			// kept, read after activation; the card object is destroyed at once.
			GameObject card = Obj("Level" + (i + 1), null, go => {
				LevelMenuItemBehaviour c = go.GetComponent<LevelMenuItemBehaviour>();
				c.title = Titles[n]; c.description = "Lure the nerd to the desk."; c.levelSceneName = Levels[n];
				c.bgTexture = Tex("card"); c.emptyStarTexture = Tex("starEmpty"); c.filledStarTexture = Tex("starFull"); c.previewImageTexture = Tex("preview" + n);
			}, typeof(LevelMenuItemBehaviour));
			Registry.currentLevelSet.Add(card.GetComponent<LevelMenuItemBehaviour>().levelData);
			UnityEngine.Object.Destroy(card);
		}
		// The indices are stored as given with no range check; Open(0, 0) chooses week 0 and the
		// first entry of Levels.
		Registry.selectedWeekIndex = week;
		Registry.selectedLevelIndex = level;
	}

	/// <summary>Registers the scenes, sets the level set and opens the game scene, as leaving the level select does.</summary>
	public static void Open(int week, int level)
	{
		Register();
		SetLevelSet(week, level);
		// LoadLevel runs the builder that Register gave for SCENE_GAME. That is why Register and
		// SetLevelSet must come first.
		Application.LoadLevel(Registry.SCENE_GAME);
		Host.Frame(1f / 30f);
	}

	/// <summary>The game scene "levelLoader".</summary>
	public static void BuildLevelLoader()
	{
		// The MainCamera tag is what Camera.main looks for. The camera sits at (0, 10, -10) and is
		// turned toward the origin.
		GameObject cam = Obj("Main Camera", null, go => { go.tag = "MainCamera"; go.transform.position = new Vector3(0, 10, -10); go.transform.LookAt(Vector3.zero); }, typeof(Camera), typeof(AudioListener));

		Obj("ImageTarget", null, null, typeof(ImageTargetBehaviour), typeof(ImageTargetRegistrationBehaviour));

		Obj("SoundManager", null, go => {
			SoundManager s = go.GetComponent<SoundManager>();
			foreach (string n in Sounds) s.audioClips.Add(new AudioClip(n, 1f));
			foreach (string n in Music) s.musicClips.Add(new AudioClip(n, 60f));
		}, typeof(SoundManager));

		Obj("AnalyticsManager", null, null, typeof(AnalyticsManager));

		// underSide is activated by Obj and then turned off again, while pit is turned off with
		// all its children. underSideOccluder stays active. All three must exist before the
		// LevelLoader delegate reads them.
		GameObject underSide = Obj("underSide", null, null, typeof(MeshRenderer));
		underSide.active = false;
		GameObject occluder = Obj("underSideOccluder", null, null, typeof(MeshRenderer));
		GameObject pit = Obj("pit", null, null, typeof(MeshRenderer));
		pit.SetActiveRecursively(false);
		// The loader gets references to the three objects built just above through the closure.
		Obj("LevelLoader", null, go => {
			LevelLoaderBehaviour l = go.GetComponent<LevelLoaderBehaviour>();
			l.underSide = underSide; l.underSideOccluder = occluder; l.pit = pit;
		}, typeof(LevelLoaderBehaviour));

		Obj("InGameGUI", null, go => {
			InGameGUIBehaviour g = go.GetComponent<InGameGUIBehaviour>();
			g.skin = Skin();
			// Ten digit textures each for the clock and the counter, named clock0 to clock9 and
			// count0 to count9.
			g.numberTextures = Texs("clock", 10);
			g.counterNumbers = Texs("count", 10);
			g.clockBaseTexture = Tex("clockBase"); g.clockFrontTexture = Tex("clockFront");
			g.nerdCounterTexture = Tex("nerdCounter"); g.starCounterTexture = Tex("starCounter"); g.slashTexture = Tex("slash");
			g.workButtonTexture = Tex("work"); g.menuButtonTexture = Tex("menuButton");
			g.menuBGTexture = Tex("menuBG"); g.menuBoxTexture = Tex("menuBox"); g.menuFGTexture = Tex("menuFG");
			g.resumeButton = Tex("resume"); g.restartButton = Tex("restart"); g.levelSelectButton = Tex("levelSelect"); g.quitButton = Tex("quit"); g.skipLevelButton = Tex("skip");
			// "feedback" is the texture name Program waits on to tell that the win summary is up.
			g.bestTimeStampTexture = Tex("bestTimeStamp"); g.allStarsStampTexture = Tex("allStarsStamp"); g.feedbackButtonTexture = Tex("feedback");
			g.emptyStarTexture = Tex("starEmpty"); g.filledStarTexture = Tex("starFull");
			// "next" is the button Program clicks to go on to the second level.
			g.nextButtonTexture = Tex("next"); g.quitButtonTexture = Tex("infoQuit"); g.retryButtonTexture = Tex("retry");
			g.winTexture = Tex("win"); g.loseTexture = Tex("lose"); g.targetLostTexture = Tex("targetLost"); g.playButton = Tex("play");
			g.displayDebugGUI = false;
		}, typeof(InGameGUIBehaviour));

		// the rod with its line; the hook is the line's hook lure
		GameObject rod = Obj("FishingRod", null, go => go.transform.position = new Vector3(0, 6, 0), typeof(MeshRenderer));
		// The indicator is built before the hook so the hook can reference it. It is parented to
		// the hook only after the hook exists.
		GameObject indicator = Obj("InfluenceIndicator", null, go => {
			InfluenceAreaIndicatorBehaviour i = go.GetComponent<InfluenceAreaIndicatorBehaviour>();
			i.colorAttractor = Color.green; i.colorRepulsor = Color.red; i.colorNeutral = Color.white;
		}, typeof(MeshRenderer), typeof(InfluenceAreaIndicatorBehaviour));
		GameObject hook = Obj("Hook", null, go => {
			go.tag = Registry.TAG_HOOK; go.layer = 14;
			// A kinematic body: the Rigidbody stub ignores AddForce on it.
			go.GetComponent<Rigidbody>().isKinematic = true;
			HookBehaviour h = go.GetComponent<HookBehaviour>();
			h.hookButtonActiveTexture = Tex("drop");
			h.influenceIndicator = indicator.GetComponent<InfluenceAreaIndicatorBehaviour>();
		}, typeof(Rigidbody), typeof(SphereCollider), typeof(HookBehaviour));
		indicator.transform.parent = hook.transform;
		// The donut attracts and shows LOVE; the paperwork (attract false) shows ANGRY. Both are
		// built before the line that references them.
		GameObject donut = Lure("Donut", true, EmoticonBehavior.EMO_STATE.LOVE);
		GameObject paperwork = Lure("Paperwork", false, EmoticonBehavior.EMO_STATE.ANGRY);
		// The line is a child of the rod. Its delegate needs the hook, both lures and the rod, so
		// it must stay after them.
		Obj("FishingLine", rod.transform, go => {
			FishingLineBehaviour f = go.GetComponent<FishingLineBehaviour>();
			f.hook = hook; f.donut = donut; f.paperwork = paperwork; f.fishingRod = rod;
			f.donutButtonActiveTexture = Tex("donutOn"); f.donutButtonInactiveTexture = Tex("donutOff");
			f.hookButtonActiveTexture = Tex("hookOn"); f.hookButtonInactiveTexture = Tex("hookOff");
			f.paperWorkButtonActiveTexture = Tex("paperOn"); f.paperWorkButtonInactiveTexture = Tex("paperOff");
		}, typeof(LineRenderer), typeof(FishingLineBehaviour));

		// The occluder starts inactive and is only handed to TrackingLost.
		GameObject levelOccluder = Obj("LevelOccluder", null, null, typeof(MeshRenderer));
		levelOccluder.active = false;
		// A child of the camera, with its renderer disabled from the start.
		Obj("TrackingLost", cam.transform, go => {
			go.GetComponent<MeshRenderer>().enabled = false;
			TrackingLostBehaviour t = go.GetComponent<TrackingLostBehaviour>();
			t.staticMessageTexture = Tex("staticMessage");
			t.staticDirectionsTextures = Texs("directions", 2).ToArray();
			t.levelOccluder = levelOccluder;
		}, typeof(MeshRenderer), typeof(TrackingLostBehaviour));
	}

	/// <summary>
	/// A lure is a trigger sphere with a kinematic body, so it does not push the nerd by collision.
	/// attract and emotion are the only fields that differ between the two lures.
	/// </summary>
	static GameObject Lure(string name, bool attract, EmoticonBehavior.EMO_STATE emotion)
	{
		return Obj(name, null, go => {
			go.GetComponent<SphereCollider>().isTrigger = true;
			go.GetComponent<Rigidbody>().isKinematic = true;
			ForceImparterBehaviour f = go.GetComponent<ForceImparterBehaviour>();
			f.attract = attract; f.emotion = emotion;
		}, typeof(SphereCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(ForceImparterBehaviour));
	}

	/// <summary>A level scene: its root tagged LevelRoot with the "targetImage" child, one nerd and one goal.</summary>
	public static GameObject BuildLevel(string name)
	{
		// The children are built inside the delegate while the root is still inactive. The nerd
		// sits at local x -3 and the desk at x 3, six units apart.
		return Obj(name, null, go => {
			go.tag = Registry.TAG_LEVEL_ROOT;
			Obj("targetImage", go.transform, null, typeof(MeshRenderer));
			BuildNerd(go.transform, new Vector3(-3, 0, 0));
			BuildGoal(go.transform, new Vector3(3, 0, 0));
		}, typeof(LevelRootBehaviour));
	}

	static EmoticonBehavior Emoticon(Transform parent)
	{
		return Obj("emoticon", parent, go => {
			EmoticonBehavior e = go.GetComponent<EmoticonBehavior>();
			// Fourteen emotion textures and five countdown textures (emo0 to emo13 and countdown0
			// to countdown4).
			e.emoTextures = Texs("emo", 14).ToArray();
			e.countTextures = Texs("countdown", 5).ToArray();
		}, typeof(MeshRenderer), typeof(EmoticonBehavior)).GetComponent<EmoticonBehavior>();
	}

	public static NerdBehaviour BuildNerd(Transform parent, Vector3 position)
	{
		// The indicator and flames are built inside the delegate, under the still-inactive nerd.
		// The emoticon and blob shadow are added after the nerd is active.
		GameObject nerd = Obj("Nerd", parent, go => {
			go.tag = Registry.TAG_NERD; go.layer = 8;
			go.transform.localPosition = position;
			NerdBehaviour n = go.GetComponent<NerdBehaviour>();
			n.type = NerdBehaviour.NERD_TYPE.BLUE;
			n.indicatorObject = Obj("indicator", go.transform, null, typeof(MeshRenderer));
			// One flames emitter, created with emit off.
			n.flames = new[] { Obj("flames", go.transform, f => f.GetComponent<ParticleEmitter>().emit = false, typeof(ParticleEmitter)).GetComponent<ParticleEmitter>() };
			n.victorySoundName = "NerdVictory"; n.stunnedSoundName = "NerdStunned";
			n.hopInChairSoundName = "NerdHop"; n.flipOutOfChairSoundName = "NerdFlip";
			n.soundAttractedNames = new[] { "NerdAttracted" }; n.soundRepelledNames = new[] { "NerdRepelled" }; n.soundPantingNames = new[] { "NerdPanting" };
		}, typeof(Rigidbody), typeof(CapsuleCollider), typeof(AudioSource), typeof(Animation), typeof(NerdAnimationController), typeof(WanderBehaviour), typeof(NerdBehaviour));
		Emoticon(nerd.transform);
		Obj("blob shadow", nerd.transform, null, typeof(MeshRenderer));
		return nerd.GetComponent<NerdBehaviour>();
	}

	public static SimpleGoalBehaviour BuildGoal(Transform parent, Vector3 position)
	{
		GameObject goal = Obj("Desk", parent, go => {
			go.tag = Registry.TAG_GOAL;
			go.transform.localPosition = position;
			go.GetComponent<BoxCollider>().isTrigger = true;
		}, typeof(BoxCollider), typeof(SimpleGoalBehaviour));
		// emobehavior is assigned only after the desk has been activated, unlike the nerd's
		// fields, which are set before.
		goal.GetComponent<SimpleGoalBehaviour>().emobehavior = Emoticon(goal.transform);
		return goal.GetComponent<SimpleGoalBehaviour>();
	}
}
