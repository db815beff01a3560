/*
 * Plays levels in the game scene and checks what losing the tracked target, help bubbles and the
 * in-level tutorial steps do. Scenes are built from objects that Obj makes inactive and Wake
 * switches on together, so every behaviour wakes with its fields already set, as in a loaded
 * scene. Play wires the pieces together: it stores the level filler in fill, registers the game
 * and level scenes, loads the game, reports the target as tracked and waits for the level loader.
 * The static fields carry the scene's parts from Game to the tests, and
 * Registry.trackable.OnTrackerUpdate stands in for the camera tracker throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tracking lost, help bubbles and the in-level tutorial, in the levelLoader game scene.</summary>
public class TrackingAndTutorialTests : GameTest
{
	/// <summary>
	/// Objects made since the last Wake, waiting to be switched on.
	/// </summary>
	static readonly List<GameObject> built = new List<GameObject>();
	/// <summary>
	/// The filler that adds a test's objects to level1 before it wakes; null gives an empty level.
	/// </summary>
	static Action<GameObject> fill;
	static TrackingLostBehaviour lost;
	static GameObject hook;
	static EditorTestBehaviour editorTest;

	// a scene object, woken with the rest of its scene once the fields are set, as a scene loads
	static GameObject Obj(string name, GameObject parent, params Type[] types)
	{
		// Made inactive so that no component starts before the caller has set its fields.
		GameObject go = new GameObject(name);
		go.active = false;
		if (parent != null) go.transform.parent = parent.transform;
		foreach (Type t in types) go.AddComponent(t);
		built.Add(go);
		return go;
	}
	static void Wake()
	{
		// The list is copied and cleared first, so objects built while these wake, such as a level
		// scene's, start a fresh list instead of changing the one being walked.
		List<GameObject> all = built.ToList();
		built.Clear();
		foreach (GameObject go in all) go.active = true;
	}

	// the example's game scene, with the editor test object on the rod
	static void Game()
	{
		GameScene.BuildLevelLoader();
		lost = Registry.trackingLostBehaviour;
		hook = Registry.hook.gameObject;
		// The editor test object sits under the rod. Outside the editor it is gone once the scene
		// runs; in the editor it moves to the top level.
		editorTest = Obj("EditorTest", Registry.dangleController.transform.parent.gameObject, typeof(EditorTestBehaviour)).GetComponent<EditorTestBehaviour>();
		Wake();
	}

	static LevelRootBehaviour root;
	static void Level()
	{
		root = Obj("LevelRoot", null, typeof(LevelRootBehaviour)).GetComponent<LevelRootBehaviour>();
		// Tagged as the level root and given a targetImage mesh child, before the filler adds the
		// test's own objects.
		root.tag = Registry.TAG_LEVEL_ROOT;
		Obj("targetImage", root.gameObject, typeof(MeshRenderer));
		if (fill != null) fill(root.gameObject);
		Wake();
	}

	/// <summary>Opens the game scene as the game does, loading a level (built by the given filler) and running until it has started.</summary>
	static void Play(Action<GameObject> filler, params string[] levels)
	{
		fill = filler;
		Host.RegisterScene(Registry.SCENE_GAME, Game);
		Host.RegisterScene("level1", Level);
		// level2 clears the filler, so the next level holds only the root and the target image.
		Host.RegisterScene("level2", () => { fill = null; Level(); });
		Registry.levelSceneNameToBeLoaded = "level1";
		// Any level names given become the current level set, which the end of a tutorial uses to
		// load the next level.
		if (levels.Length > 0) Registry.currentLevelSet = levels.Select(n => new LevelMenuItemData { levelSceneName = n, numStars = 0 }).ToList();
		Application.LoadLevel(Registry.SCENE_GAME);
		Frames(2);
		// Reports the target as tracked, then waits up to 200 frames for the load and fails if it
		// has not finished.
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
		for (int i = 0; i < 200 && !Registry.levelLoader.loadComplete; i++) Frames(1);
		Assert.True(Registry.levelLoader.loadComplete);
	}

	static bool Shows(string text) { return Host.GUIRecord.Any(r => r.text == text); }
	static GUIRecord Drawn(string text) { return Host.GUIRecord.First(r => r.text == text); }
	static IEnumerable<Playtomic.Event> Logged(string name)
	{
		return Playtomic.Log.Queue.Concat(Playtomic.Log.Sent).Where(e => e.name == name);
	}

	[Fact]
	public void LosingTheTargetShowsStaticThenMessageThenDirectionsAndFindingItClearsThem()
	{
		Play(null);
		Frames(2);
		Assert.True(Shows("donutOn"));
		// While the target is tracked, donutOn is drawn and the occluder is hidden.
		Assert.False(lost.levelOccluder.active);
		Assert.True(editorTest == null);

		// Losing the target shows the occluder with its static renderer, hides donutOn, stops time
		// and logs one loss; the message is not up yet.
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
		Frames(2);
		Assert.True(lost.levelOccluder.active && lost.renderer.enabled);
		Assert.False(Shows("donutOn"));
		Assert.False(Shows("staticMessage"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Single(Logged("TrackingLost"));

		// After 135 frames the message has arrived at a tenth of the screen height. 179 frames
		// later it gives way to the first directions picture, and the second follows 10 frames
		// after that.
		Frames(135);
		Assert.Equal(Screen.height * 0.1f, Drawn("staticMessage").rect.y, 1);
		Frames(179);
		Assert.False(Shows("staticMessage"));
		Assert.True(Shows("directions0"));
		Frames(10);
		Assert.True(Shows("directions1"));

		// Finding the target again undoes all of this, restores time and logs the time lost, which
		// is over two seconds here.
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
		Frames(2);
		Assert.False(lost.levelOccluder.active || lost.renderer.enabled);
		Assert.False(Shows("directions1") || Shows("directions0"));
		Assert.True(Shows("donutOn"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains(Logged("TrackingLostTime"), e => (float)e.value > 2f);
	}

	[Fact]
	public void WithTheEffectOffOnlyTheOccluderShowsAndOnlyLeavingTrackingCountsAsALoss()
	{
		// The level root turns the tracking-lost effect off.
		Play(r => r.GetComponent<LevelRootBehaviour>().trackingLostEffectEnabled = false);
		// Going from tracked to detected already counts as leaving tracking. The NOT_FOUND that
		// follows is not a second loss, as the single log entry shows.
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.DETECTED);
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
		Frames(40);
		Assert.True(lost.levelOccluder.active);
		// Only the occluder shows: there is no static, no lost-target GUI and no message, and time
		// keeps running.
		Assert.False(lost.renderer.enabled || Registry.inGameGui.displayTargetLost || Shows("staticMessage"));
		Assert.True(Shows("donutOn"));
		Assert.Equal(1f, Time.timeScale);
		// UNDEFINED does not count as found, so the occluder stays up until TRACKED.
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.UNDEFINED);
		Assert.True(lost.levelOccluder.active);
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
		Frames(1);
		Assert.False(lost.levelOccluder.active);
		Assert.True(Registry.isTracking);
		Assert.Single(Logged("TrackingLost"));
	}

	[Fact]
	public void InTheEditorTheTestObjectStaysAndSimulatesLossAndGain()
	{
		Application.isEditor = true;
		Play(null);
		// In the editor the test object survives and is detached from the rod.
		Assert.True(editorTest != null && editorTest.transform.parent == null);
		// Its menu items stand in for losing and finding the target, with the same effects the
		// tracker would have.
		EditorMenu(editorTest, "Simulate Tracking Lost");
		Frames(1);
		Assert.True(lost.levelOccluder.active && lost.renderer.enabled && !Registry.isTracking);
		Assert.Equal(0f, Time.timeScale);
		EditorMenu(editorTest, "Simulate Tracking Gained");
		Frames(1);
		Assert.False(lost.levelOccluder.active || lost.renderer.enabled);
		Assert.Equal(1f, Time.timeScale);
	}

	static HelpBubbleBehaviour Bubble(GameObject root, string text, float x, HelpBubbleBehaviour.CONDITION open, HelpBubbleBehaviour.CONDITION close)
	{
		// A bubble targets its own transform, so its x decides where on screen it points. Its icon
		// texture is named after its text.
		HelpBubbleBehaviour b = Obj(text, root, typeof(LineRenderer), typeof(HelpBubbleBehaviour)).GetComponent<HelpBubbleBehaviour>();
		b.transform.position = new Vector3(x, 0, 0);
		b.target = b.transform;
		b.helpText = text;
		b.icon = GameScene.Tex(text + "Icon");
		b.activationCondition = open;
		b.deactivationCondition = close;
		return b;
	}
	static GameObject Thing(GameObject root, string name, string tag)
	{
		// Tagged box colliders stand in for attachable things and nerds.
		GameObject go = Obj(name, root, typeof(BoxCollider));
		go.tag = tag;
		return go;
	}

	[Fact]
	public void BubblesOpenAtTheirTargetChainHideUnderThePauseMenuAndCloseWhenTapped()
	{
		HelpBubbleBehaviour a = null, b = null;
		Play(r => {
			// a opens at load, closes once its one-second timer is done and then opens b, which
			// points far to the side.
			a = Bubble(r, "Drag", 0, HelpBubbleBehaviour.CONDITION.LEVEL_LOAD, HelpBubbleBehaviour.CONDITION.TIMER_COMPLETE);
			b = Bubble(r, "Far", 100, HelpBubbleBehaviour.CONDITION.NONE, HelpBubbleBehaviour.CONDITION.NONE);
			a.minDisplayTime = 1;
			a.triggersNextBubble = true;
			a.nextBubble = b;
		});
		Frames(20);
		Rect box = Drawn("Drag").rect;
		// At x 0 the bubble's box is centred across the 1024 width and raised 0.15 of the 768
		// height above the middle.
		Assert.Equal(512f, box.center.x, 1);
		Assert.Equal(384f - 0.15f * 768, box.center.y, 1);
		Assert.False(Shows("FarIcon"));
		Frames(30);
		Assert.False(Shows("Drag"));
		Frames(20);
		Rect icon = Drawn("FarIcon").rect;
		// b's target is off screen, so only its icon is drawn, at the edge and 0.2 of the height
		// in from the right.
		Assert.Equal(1024 - 0.2f * 768, icon.x, 1);
		Assert.Equal(384 - 0.075f * 768, icon.y, 1);

		// The first click at the top right brings up the pause menu, which hides the icon; a
		// second click brings the icon back.
		Host.Click(1000, 40, DT);
		Frames(20);
		Assert.False(Shows("FarIcon"));
		Host.Click(1000, 40, DT);
		Frames(20);
		Assert.True(Shows("FarIcon"));

		// Tapping the icon closes the bubble, but only after its closing transition: it is still
		// drawn after 10 frames and gone after 50 more.
		Host.Click(icon.center.x, icon.center.y, DT);
		Frames(10);
		Assert.True(Shows("FarIcon"));
		Frames(50);
		Assert.False(Shows("FarIcon") || b.isActive);
		Assert.False(a.isActive);
	}

	[Fact]
	public void BubblesFollowTheHookTheNerdsAndTheReactivationRule()
	{
		HelpBubbleBehaviour attach = null, enter = null, nerd = null;
		GameObject thing = null, n1 = null, n2 = null;
		Play(r => {
			thing = Thing(r, "Thing", Registry.TAG_ATTACHABLE);
			n1 = Thing(r, "N1", Registry.TAG_NERD);
			n2 = Thing(r, "N2", Registry.TAG_NERD);
			attach = Bubble(r, "Grab", 0, HelpBubbleBehaviour.CONDITION.HOOK_ATTACH_TARGET, HelpBubbleBehaviour.CONDITION.HOOK_DETACH_TARGET);
			attach.conditionTarget = thing;
			enter = Bubble(r, "Enter", 0, HelpBubbleBehaviour.CONDITION.HOOK_ENTER_TRIGGER, HelpBubbleBehaviour.CONDITION.NONE);
			nerd = Bubble(r, "Nerd", 0, HelpBubbleBehaviour.CONDITION.NERD_ENTER_TRIGGER, HelpBubbleBehaviour.CONDITION.NERD_EXIT_TRIGGER);
			nerd.requireSpecificNerd = true;
			nerd.conditionTarget = n1;
			// A zero display time lets these bubbles' close conditions act at once.
			attach.minDisplayTime = nerd.minDisplayTime = 0;
		});
		Frames(2);
		Assert.False(attach.isActive || enter.isActive || nerd.isActive);
		// Parenting the thing to the hook counts as attaching it, and moving it back counts as
		// detaching.
		thing.transform.parent = hook.transform;
		Frames(1);
		Assert.True(attach.isActive);
		thing.transform.parent = root.transform;
		Frames(20);
		Assert.False(attach.isActive);
		thing.transform.parent = hook.transform;
		Frames(2);
		// A closed bubble does not reopen on a second attach until allowReactivation is set.
		Assert.False(attach.isActive);
		attach.allowReactivation = true;
		Frames(1);
		Assert.True(attach.isActive);

		// A nerd entering does not count as the hook entering.
		enter.SendMessage("OnTriggerEnter", n1.collider);
		Assert.False(enter.isActive);
		enter.SendMessage("OnTriggerEnter", hook.collider);
		Assert.True(enter.isActive);

		// requireSpecificNerd limits both triggers to n1: n2 entering does not open the bubble,
		// and n2 leaving does not close it.
		nerd.SendMessage("OnTriggerEnter", n2.collider);
		Assert.False(nerd.isActive);
		nerd.SendMessage("OnTriggerEnter", n1.collider);
		Frames(20);
		nerd.SendMessage("OnTriggerExit", n2.collider);
		Frames(20);
		Assert.True(nerd.isActive);
		nerd.SendMessage("OnTriggerExit", n1.collider);
		Frames(20);
		Assert.False(nerd.isActive);
	}

	[Fact]
	public void TriggerVolumesOpenOneBubbleCloseOneOrCloseAll()
	{
		HelpBubbleBehaviour x = null, y = null;
		GameObject open = null, close = null, all = null, n = null;
		Func<GameObject, string, HelpBubbleBehaviour.CONDITION, HelpBubbleTriggerBehaviour.TRIGGER_ACTION, GameObject> volume = (r, name, c, a) => {
			HelpBubbleTriggerBehaviour v = Obj(name, r, typeof(HelpBubbleTriggerBehaviour)).GetComponent<HelpBubbleTriggerBehaviour>();
			// Each volume drives bubble x, which is already built when the filler calls this.
			v.helpBubble = x;
			v.triggerCondition = c;
			v.action = a;
			return v.gameObject;
		};
		Play(r => {
			n = Thing(r, "Nerd", Registry.TAG_NERD);
			x = Bubble(r, "X", 0, HelpBubbleBehaviour.CONDITION.NONE, HelpBubbleBehaviour.CONDITION.NONE);
			y = Bubble(r, "Y", 0, HelpBubbleBehaviour.CONDITION.NONE, HelpBubbleBehaviour.CONDITION.NONE);
			x.minDisplayTime = y.minDisplayTime = 0;
			open = volume(r, "Open", HelpBubbleBehaviour.CONDITION.HOOK_ENTER_TRIGGER, HelpBubbleTriggerBehaviour.TRIGGER_ACTION.ACTIVATE_BUBBLE);
			close = volume(r, "Close", HelpBubbleBehaviour.CONDITION.NERD_EXIT_TRIGGER, HelpBubbleTriggerBehaviour.TRIGGER_ACTION.DEACTIVATE_BUBBLE);
			all = volume(r, "All", HelpBubbleBehaviour.CONDITION.HOOK_EXIT_TRIGGER, HelpBubbleTriggerBehaviour.TRIGGER_ACTION.DEACTIVATE_ALL_BUBBLES);
		});
		Frames(2);
		// Only the hook entering the open volume opens x; y is opened by hand.
		open.SendMessage("OnTriggerEnter", n.collider);
		Assert.False(x.isActive);
		open.SendMessage("OnTriggerEnter", hook.collider);
		y.TransitionIn();
		Frames(20);
		// Entering the volumes with exit conditions does nothing; only leaving them counts.
		close.SendMessage("OnTriggerEnter", n.collider);
		all.SendMessage("OnTriggerEnter", hook.collider);
		Frames(20);
		Assert.True(x.isActive && y.isActive);
		// The nerd leaving closes only x, while the hook leaving the third volume closes every
		// bubble.
		close.SendMessage("OnTriggerExit", n.collider);
		Frames(20);
		Assert.False(x.isActive);
		Assert.True(y.isActive);
		x.TransitionIn();
		Frames(20);
		all.SendMessage("OnTriggerExit", hook.collider);
		Frames(20);
		Assert.False(x.isActive || y.isActive);
	}

	static TutorialStepBehaviour Step(GameObject r, string name, TutorialStepBehaviour.STEP_TYPE type, params TutorialObjectBehaviour[] objects)
	{
		TutorialStepBehaviour s = Obj(name, r, typeof(TutorialStepBehaviour)).GetComponent<TutorialStepBehaviour>();
		s.type = type;
		s.tutorialText = name;
		s.tutorialTexture = GameScene.Tex(name);
		s.nextButtonTexture = GameScene.Tex(name + "Next");
		s.prevButtonTexture = GameScene.Tex(name + "Prev");
		s.tutorialObjects = objects;
		// Each tutorial object is told which step it belongs to.
		foreach (TutorialObjectBehaviour o in objects) o.tutorialStep = s;
		return s;
	}
	static void Tutorial(GameObject r, params TutorialStepBehaviour[] steps)
	{
		// The level root's skipTransition is set for tutorial levels, and only the last step ends
		// the tutorial.
		r.GetComponent<LevelRootBehaviour>().skipTransition = true;
		steps[steps.Length - 1].completionAction = TutorialManagerBehaviour.COMPLETION_ACTION.END_TUTORIAL;
		Obj("Tutorial", r, typeof(TutorialManagerBehaviour)).GetComponent<TutorialManagerBehaviour>().steps = steps;
	}
	static void Tap(string texture)
	{
		// Clicks the centre of the first drawing with that texture, and fails if the texture was
		// not drawn.
		Rect r = Drawn(texture).rect;
		Host.Click(r.center.x, r.center.y, DT);
	}

	[Fact]
	public void TheTutorialShowsItsStepsInOrderAndItsEndLoadsTheNextLevel()
	{
		PlayerLosesTrackingTutorialObject lose = null;
		Play(r => {
			lose = Obj("Lose", r, typeof(PlayerLosesTrackingTutorialObject)).GetComponent<PlayerLosesTrackingTutorialObject>();
			Tutorial(r, Step(r, "Welcome", TutorialStepBehaviour.STEP_TYPE.STANDARD),
				Step(r, "Lose the target", TutorialStepBehaviour.STEP_TYPE.TOP_CAPTION, lose),
				Step(r, "Done", TutorialStepBehaviour.STEP_TYPE.STANDARD));
		}, "level1", "level2");
		// A standard step shows at the top with its page count.
		Assert.Equal(0f, Drawn("Welcome").rect.y, 1);
		Assert.True(Shows("1/3"));
		// The lose-tracking object stays inactive until its step comes.
		Assert.False(Shows("clockBase") || lose.gameObject.active);

		Tap("WelcomeNext");
		Frames(40);
		Assert.True(Shows("2/3") && lose.gameObject.active);
		Assert.False(Shows("Welcome"));
		// A top-caption step starts 0.4 of the height down and slides up to the top.
		Assert.Equal(768 * 0.4f, Drawn("Lose the target").rect.y, 1);
		Frames(70);
		Assert.Equal(0f, Drawn("Lose the target").rect.y, 1);

		// On this step, losing the target completes it instead of stopping time. The next step
		// begins and turns the object off.
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
		Frames(20);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Shows("3/3") && Shows("Done"));
		Assert.False(lose.gameObject.active);
		Registry.trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
		Frames(20);
		Assert.False(Shows("clockBase"));

		// The last step's Next logs the completion. 130 frames later the next level of the set,
		// level2, is loaded, with no tutorial.
		Tap("DoneNext");
		Assert.Contains(Logged("Tutorial Complete"), e => true);
		Frames(130);
		Assert.Equal("level2", Registry.levelLoader.loadedLevel);
		Assert.Null(Registry.currentTutorial);
	}

	[Fact]
	public void AMovementStepFirstBeginsAtLoadRaisesGoalsOneAtATimeAndEndsWithTheCongratulationBubble()
	{
		PlayerMovementTutorialObject move = null;
		HelpBubbleBehaviour g1 = null, g2 = null, well = null;
		Play(r => {
			GameObject prefab = Obj("HookGoal", null, typeof(BoxCollider), typeof(HookGoalBehaviour));
			// Taken out of built so the prefab stays inactive as a template; the goals the step
			// raises appear under the movement object.
			built.Remove(prefab);
			prefab.GetComponent<HookGoalBehaviour>().model = Obj("Model", prefab);
			move = Obj("Move", r, typeof(PlayerMovementTutorialObject)).GetComponent<PlayerMovementTutorialObject>();
			move.hookGoalPrefab = prefab;
			move.riseSpeed = 1;
			g1 = Bubble(r, "Goal1", 6, HelpBubbleBehaviour.CONDITION.NONE, HelpBubbleBehaviour.CONDITION.NONE);
			g2 = Bubble(r, "Goal2", -6, HelpBubbleBehaviour.CONDITION.NONE, HelpBubbleBehaviour.CONDITION.NONE);
			well = Bubble(r, "Well", 0, HelpBubbleBehaviour.CONDITION.NONE, HelpBubbleBehaviour.CONDITION.TIMER_COMPLETE);
			well.minDisplayTime = 1;
			move.hookGoalBubbles = new List<HelpBubbleBehaviour> { g1, g2 };
			move.captionText = new List<string> { "Reach 1", "Reach 2", "Well done" };
			move.congratsBubble = well;
			Tutorial(r, Step(r, "Move", TutorialStepBehaviour.STEP_TYPE.TOP_CAPTION, move));
		});
		HookGoalBehaviour goal = move.GetComponentInChildren<HookGoalBehaviour>();
		Frames(20);
		Assert.True(g1.isActive && !g2.isActive && !well.isActive);
		Assert.True(Shows("Reach 1"));
		// The first goal appears near g1's target, and the caption shows the distance from g1 to
		// the hook, rounded to whole units.
		Assert.True(Vector3.Distance(g1.transform.position, goal.transform.position) < 0.6f);
		Assert.True(Shows("Distance:\n" + Vector3.Distance(g1.transform.position, hook.transform.position).ToString("0")));
		// Collecting a goal destroys it and raises the next one at g2, starting below and rising
		// at riseSpeed.
		goal.SendMessage("OnTriggerEnter", hook.collider);
		Frames(40);
		Assert.True(goal == null);
		Assert.True(g2.isActive && Shows("Reach 2"));
		goal = move.GetComponentInChildren<HookGoalBehaviour>();
		Assert.True(goal.transform.position.y < -1);
		// While the goal is still below, an entering hook does not collect it; once it has risen,
		// the hook staying inside does.
		goal.SendMessage("OnTriggerEnter", hook.collider);
		Assert.False(goal.isCollected);
		Frames(30);
		Assert.False(g1.isActive);
		goal.SendMessage("OnTriggerStay", hook.collider);
		Frames(35);
		Assert.True(well.isActive);
		// The congratulation bubble is moved to the last goal's bubble. The step only completes
		// after that bubble closes on its one-second timer.
		Assert.True(g2.transform.position == well.transform.position);
		Assert.True(Shows("Well done"));
		Assert.Empty(Logged("Tutorial Complete"));
		Frames(45);
		Assert.False(well.isActive || g2.isActive);
		Assert.Single(Logged("Tutorial Complete"));
	}

	[Fact]
	public void PictureStepsGoBackAndForthARodButtonStepWaitsForItsButtonARodGoalStepForItsNerdAndTheNextLevelStarts()
	{
		RodButtonTutorialObject button = null;
		RodGoalTutorialObject seat = null;
		Play(r => {
			NerdBehaviour n = GameScene.BuildNerd(r.transform, new Vector3(-3, 0, 0));
			SimpleGoalBehaviour desk = GameScene.BuildGoal(r.transform, new Vector3(3, 0, 0));
			button = Obj("Button", r, typeof(RodButtonTutorialObject)).GetComponent<RodButtonTutorialObject>();
			seat = Obj("Seat", r, typeof(RodGoalTutorialObject)).GetComponent<RodGoalTutorialObject>();
			button.nerd = seat.nerd = n;
			button.goal = seat.goal = desk;
			Tutorial(r, Step(r, "One", TutorialStepBehaviour.STEP_TYPE.STANDARD), Step(r, "Two", TutorialStepBehaviour.STEP_TYPE.STANDARD),
				Step(r, "Button", TutorialStepBehaviour.STEP_TYPE.TOP_CAPTION, button), Step(r, "Seat", TutorialStepBehaviour.STEP_TYPE.TOP_CAPTION, seat));
		}, "level1", "level2");
		// Re-registered after Play so the next level gets a nerd, whose respawn is checked at the
		// end.
		Host.RegisterScene("level2", () => { fill = r => GameScene.BuildNerd(r.transform, Vector3.zero); Level(); });
		Tap("OneNext");
		Frames(16);
		Assert.True(Shows("2/4"));
		Assert.Equal(0f, Drawn("Two").rect.y, 1);
		// Standard steps page both ways with their next and previous buttons.
		Tap("TwoPrev");
		Frames(16);
		Assert.True(Shows("1/4") && Shows("One"));
		Tap("OneNext");
		Frames(16);
		Tap("TwoNext");
		Frames(16);
		Assert.True(Shows("3/4") && button.gameObject.active);
		// The rod-button step shows paperOff and sets the rod's force style to HOOK; tapping
		// donutOn finishes the step.
		Assert.True(Shows("paperOff"));
		Assert.Equal(FishingLineBehaviour.FORCE_STYLE.HOOK, Registry.dangleController.forceStyle);
		Tap("donutOn");
		Frames(16);
		Assert.True(Shows("4/4") && seat.gameObject.active);
		Assert.False(button.gameObject.active);

		// The nerd entering the desk puts it in the GOAL state, and the tutorial completes between
		// 50 and 70 frames later.
		seat.goal.SendMessage("OnTriggerEnter", seat.nerd.collider);
		Assert.Equal(NerdBehaviour.NERD_STATE.GOAL, seat.nerd.getCurrentState());
		Frames(50);
		Assert.Empty(Logged("Tutorial Complete"));
		Frames(20);
		Assert.Single(Logged("Tutorial Complete"));
		// Then waits up to 600 frames for level2 to load.
		for (int i = 0; i < 600 && !Registry.levelLoader.loadComplete; i++) Frames(1);
		Assert.True(Registry.levelLoader.loadComplete && Registry.levelLoader.loadedLevel == "level2");
		Assert.False(GameObject.FindWithTag(Registry.TAG_NERD).rigidbody.isKinematic); // the respawned nerd left no subscription behind
		Assert.Contains(Logged("Plays"), e => e.group == "level2");
	}
}
