/*
 * Runs a game level inside a test host and checks how nerds react to lures, the hook, force
 * fields, hazards and desks. Play registers a level builder that adds a second nerd, a red-only
 * desk and two force-field attachables, then loads the game scene and runs it for 2.6 seconds,
 * leaving Registry filled with the nerds, goals, hook and line. The tests then act as physics and
 * as the player: Trigger and Hit deliver trigger and collision messages directly, and Press clicks
 * the centre of a button found in the recorded GUI calls. Nerd, Desk, Drawn and Press read
 * Registry or the GUI record, so each test calls Play before using them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Luring nerds: the lure buttons, the hook, force fields, the nerds and their goals.</summary>
public class LuringTests : GameTest
{
	/// <summary>
	/// Builds a named child with the given components through GameScene.Obj. It sets the local
	/// position before running the optional callback, so the callback sees the final position. A
	/// null parent makes a root object, as the camera, floor and wall use.
	/// </summary>
	static GameObject Child(Transform parent, string name, Vector3 local, Action<GameObject> set, params Type[] types)
	{
		return GameScene.Obj(name, parent, go => { go.transform.localPosition = local; if (set != null) set(go); }, types);
	}
	// a trigger field imparting force with its pulse, as attachables carry it
	static ForceImparterBehaviour Field(GameObject parent, bool attract, float force, EmoticonBehavior.EMO_STATE emo)
	{
		// The sphere is a trigger so that nerds reach it through trigger messages, and kinematic
		// so that physics does not move it away from its holder.
		GameObject f = Child(parent.transform, "field", Vector3.zero, go => {
			go.collider.isTrigger = true;
			go.rigidbody.isKinematic = true;
			ForceImparterBehaviour fi = go.GetComponent<ForceImparterBehaviour>();
			fi.attract = attract; fi.force = force; fi.emotion = emo;
		}, typeof(SphereCollider), typeof(Rigidbody), typeof(ForceImparterBehaviour));
		// The pulsor hangs under the field rather than under the attachable, so
		// GetComponentInChildren on the attachable still finds the ForceImparterBehaviour first.
		Child(f.transform, "pulsor", Vector3.zero, null, typeof(MeshRenderer), typeof(PulsorBehaviour));
		return f.GetComponent<ForceImparterBehaviour>();
	}
	static GlowBehaviour Glow(GameObject parent)
	{
		return Child(parent.transform, "glow", Vector3.zero, null, typeof(MeshRenderer), typeof(GlowBehaviour)).GetComponent<GlowBehaviour>();
	}
	static GameObject Attachable(Transform root, string name, Vector3 pos, Type type)
	{
		// The attachable tag is what lets the hook grab the paper stack but not a nerd. The glow
		// child is the one the hook test later expects to be switched off.
		GameObject go = Child(root, name, pos, g => g.tag = Registry.TAG_ATTACHABLE, typeof(Rigidbody), typeof(BoxCollider), type);
		Glow(go);
		return go;
	}

	// The game scene and level of the example, the level holding more as a level scene would: a second
	// nerd, a desk for red nerds only, a paper stack that repels and a game boy that attracts.
	static void Play(Action<LevelRootBehaviour> settings = null)
	{
		// Registration has to come first, because Levels[0] is read from what Register sets up.
		GameScene.Register();
		string level = GameScene.Levels[0];
		// The builder runs when the level scene loads and extends what BuildLevel made. The first
		// desk gets a glow box for the desk tests, which check that glow box.
		Host.RegisterScene(level, () => {
			GameObject root = GameScene.BuildLevel(level);
			Transform t = root.transform;
			SimpleGoalBehaviour desk = root.GetComponentInChildren<SimpleGoalBehaviour>();
			desk.glowBox = Glow(desk.gameObject);
			GameScene.BuildNerd(t, new Vector3(-3, 0, 4)).name = "Nerd2";
			// This second desk only takes red nerds, so DeskTakesOneNerdOfItsType can show a nerd
			// being refused by type.
			GameScene.BuildGoal(t, new Vector3(3, 0, 4)).allowedNerdType = NerdBehaviour.NERD_TYPE.RED;
			// The stack repels with 30 and the game boy attracts with 40.
			// StrongestForceRulesTheNerd depends on 40 being larger than 30.
			Field(Attachable(t, "PaperStack", new Vector3(0, 0, -4), typeof(AttachableBehaviour)), false, 30f, EmoticonBehavior.EMO_STATE.ANGRY);
			Field(Attachable(t, "GameBoy", new Vector3(0, 0, 4), typeof(GameBoyBehaviour)), true, 40f, EmoticonBehavior.EMO_STATE.GLAD);
			// Settings run last, so a test can override anything BuildLevel put on the level root.
			if (settings != null) settings(root.GetComponent<LevelRootBehaviour>());
		});
		// The level name has to be set before the game scene loads, because the game scene loads
		// whatever level is named here. The 2.6-second run is long enough for
		// LureButtonsSwitchTheLure to see loadComplete.
		Registry.levelSceneNameToBeLoaded = level;
		Application.LoadLevel(Registry.SCENE_GAME);
		Host.Run(2.6f, DT);
	}

	static GameObject Obj(string name) { return GameObject.Find(name); }
	static NerdBehaviour Nerd(int i) { return Registry.nerds[i]; }
	// the physics: a trigger message to a field or goal about the other's collider, or a collision both ways
	static void Trigger(Component at, Component other, string msg = "OnTriggerEnter")
	{
		// Sends the other object's collider, which is the argument a real trigger callback
		// receives. DontRequireReceiver lets the message reach objects that have no handler
		// without raising an error.
		at.gameObject.SendMessage(msg, other.collider, SendMessageOptions.DontRequireReceiver);
	}
	static void Hit(GameObject a, GameObject b)
	{
		// Delivers the collision to both bodies, as a real collision would. The Collision carries
		// only the other collider, so speed checks such as stunning read the bodies' own rigidbody
		// velocities.
		a.SendMessage("OnCollisionEnter", new Collision { collider = b.collider }, SendMessageOptions.DontRequireReceiver);
		b.SendMessage("OnCollisionEnter", new Collision { collider = a.collider }, SendMessageOptions.DontRequireReceiver);
	}
	static void Press(Rect r) { Host.Click(r.center.x, r.center.y, DT); }
	/// <summary>
	/// Takes the last record with that texture, so it finds the button where it was drawn most
	/// recently. Last throws if the texture was never drawn.
	/// </summary>
	static Rect Drawn(string texture) { return Host.GUIRecord.Last(g => g.text == texture).rect; }
	static bool Shown(string texture) { return Host.GUIRecord.Any(g => g.text == texture); }

	// The level hands on its button settings; the player switches lures with the buttons on screen
	[Fact]
	public void LureButtonsSwitchTheLure()
	{
		// Turning the paperwork button off here makes the paper button draw as "paperOff", and
		// pressing it must leave the lure unchanged.
		Play(root => root.paperWorkButtonEnabled = false);
		Assert.True(Registry.levelLoader.loadComplete);
		FishingLineBehaviour line = Registry.dangleController;
		Assert.True(Shown("donutOn") && Shown("hookOn") && Shown("paperOff") && !Shown("paperOn"));
		NerdBehaviour nerd = Nerd(0);
		int donutPresses = 0;
		// The counter shows that pressing the donut again while it is already the donut does not
		// raise the event a second time.
		line.onDonutButtonPressed += () => donutPresses++;
		Press(Drawn("donutOn"));
		Assert.Equal(FishingLineBehaviour.FORCE_STYLE.DONUT, line.forceStyle);
		Assert.True(line.donut.active && !line.hook.active && !line.paperwork.active);
		Assert.Equal(1, donutPresses);
		// The donut's field is a child of the donut object, so the test triggers that child with
		// the nerd.
		Trigger(line.donut.GetComponentInChildren<ForceImparterBehaviour>(), nerd);
		Assert.Equal(NerdBehaviour.NERD_STATE.RUNNING, nerd.currentstate);
		Press(Drawn("donutOn")); // already the donut: nothing
		Assert.Equal(1, donutPresses);
		Press(Drawn("paperOff")); // disabled: nothing
		Assert.Equal(FishingLineBehaviour.FORCE_STYLE.DONUT, line.forceStyle);
		Press(Drawn("hookOn"));
		Assert.Equal(FishingLineBehaviour.FORCE_STYLE.HOOK, line.forceStyle);
		Assert.True(line.hook.active && !line.donut.active);
		// Switching away from the donut must both remove its force from the nerd and return the
		// nerd to idle.
		Assert.Empty(nerd.forces); // the donut's pull stopped with it
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, nerd.currentstate);
	}

	[Fact]
	public void RodKeepsItsTipUpAndTheShadowFollowsTheDonut()
	{
		Play();
		// The camera sits at height 5 and the rod's tip 3 below it, at height 2. While tracking is
		// off, the rod stays at the camera's position.
		GameObject cam = Child(null, "ARCamera", new Vector3(0, 5, 0), null);
		GameObject rod = Child(cam.transform, "Rod", Vector3.zero, null, typeof(FishingRodBehaviour));
		rod.GetComponent<FishingRodBehaviour>().tip = Child(rod.transform, "tip", new Vector3(0, -3, 0), null).transform;
		Registry.isTracking = false;
		Frames(1);
		Assert.Equal(new Vector3(0, 5, 0), rod.transform.position);
		Registry.isTracking = true;
		// Two frames with tracking on move the rod back along the camera's forward by 1, which
		// lifts the tip.
		Frames(2);
		Assert.Equal(new Vector3(0, 5, -1), rod.transform.position); // tip 1 below minY: back along the camera's forward
		Press(Drawn("donutOn"));
		GameObject donut = Registry.dangleController.donut;
		Transform shadow = Child(donut.transform, "shadow", Vector3.zero, null, typeof(DonutShadowBehaviour)).transform;
		Frames(2);
		Assert.Equal(new Vector3(donut.transform.position.x, 0, donut.transform.position.z), shadow.position);
		// 5 + 500/99 is about 10.051, the shadow scale the test expects for the donut's height at
		// this point.
		Assert.Equal(5f + 100f * 5f / 99f, shadow.localScale.x, 3);
		shadow.GetComponent<DonutShadowBehaviour>().useRayCasting = true;
		// The floor is a unit box scaled to 0.1 high at y 2, so its top face is at 2.05. The
		// expected shadow height of 2.15 sits 0.1 above that face.
		Child(null, "floor", new Vector3(0, 2, 0), go => { go.layer = 12; go.transform.localScale = new Vector3(20, 0.1f, 20); }, typeof(BoxCollider));
		Frames(1);
		Assert.Equal(2.15f, shadow.position.y, 3);
	}

	// The hook grabs an attachable it hits and the drop button lets it go
	[Fact]
	public void HookCarriesDropsAndItsLoadStopsPushingWhenTheLureIsSwitched()
	{
		Play();
		HookBehaviour hook = Registry.hook;
		GameObject box = Obj("PaperStack");
		// An iTween component on the stack marks its idle motion. Grabbing must remove it, as
		// checked below.
		Assert.NotNull(box.GetComponent<iTween>()); // idling
		Assert.False(Shown("drop"));
		Hit(hook.gameObject, box);
		Frames(1);
		// The grabbed object is parented under the hook, which is why its parent carries the
		// HookBehaviour.
		Assert.Same(hook, hook.attachedObj.transform.parent.GetComponent<HookBehaviour>());
		Assert.True(box.rigidbody.isKinematic);
		Assert.Equal(14, box.layer);
		Assert.Null(box.GetComponent<iTween>());
		// The indicator colour follows the load: red for the repelling stack, green for the game
		// boy later and white when the hook is empty.
		Assert.Equal(Color.red, hook.influenceIndicator.renderer.material.color);
		// After 2.1 seconds the carried object's glow is off and the drop button has been drawn.
		// The button's bottom edge lies on the bottom of the screen.
		Host.Run(2.1f, DT);
		Assert.False(box.transform.Find("glow").gameObject.active);
		Rect drop = Drawn("drop");
		Assert.Equal(Screen.height, drop.yMax, 1);
		Press(drop);
		// Dropping puts the box back under the level root and makes it dynamic again.
		Assert.Same(Registry.levelLoader.levelRoot.transform, box.transform.parent);
		Assert.False(box.rigidbody.isKinematic);
		Assert.Equal(Color.white, hook.influenceIndicator.renderer.material.color);
		// A hit straight after dropping is ignored. After one more second the same hit grabs the
		// box again.
		Hit(hook.gameObject, box); // within the re-grab delay
		Assert.Null(hook.attachedObj);
		Host.Run(1f, DT);
		Hit(hook.gameObject, box);
		Assert.NotNull(hook.attachedObj);
		// The carried stack's field still pushes nerds. Switching to the donut then clears that
		// force.
		Trigger(box.GetComponentInChildren<ForceImparterBehaviour>(), Nerd(0));
		Assert.NotEmpty(Nerd(0).forces);
		Press(Drawn("donutOn"));
		Assert.Empty(Nerd(0).forces); // what the hook carries stops pushing as the hook is put away
	}

	[Fact]
	public void HookGrabsOnlyInPlayAndTakesTheGameBoyBack()
	{
		Play();
		HookBehaviour hook = Registry.hook;
		GameObject box = Obj("PaperStack"), boy = Obj("GameBoy");
		NerdBehaviour nerd = Nerd(0);
		// Each flag in turn must block grabbing. It is reset after each try, so every pass tests
		// only one flag.
		foreach (Action<bool> set in new Action<bool>[] { v => Registry.levelCompleted = v, v => Registry.inGameGui.displayMenu = v, v => Registry.inGameGui.displayLevelInfo = v })
		{
			set(true);
			Hit(hook.gameObject, box);
			Assert.Null(hook.attachedObj);
			set(false);
		}
		Hit(hook.gameObject, nerd.gameObject); // not attachable
		Assert.Null(hook.attachedObj);
		// When the game boy hits a nerd, the nerd starts gaming, the boy is parented to it and the
		// boy's field is disabled. A second nerd then cannot take it.
		Hit(boy, nerd.gameObject);
		Assert.Equal(NerdBehaviour.NERD_STATE.GAMING, nerd.currentstate);
		Assert.Equal("PlayingGame", nerd.animation.playing);
		Assert.Same(nerd.transform, boy.transform.parent);
		ForceImparterBehaviour field = boy.GetComponentInChildren<ForceImparterBehaviour>();
		Assert.True(field.disabled);
		Hit(boy, Nerd(1).gameObject); // already played with
		Assert.NotEqual(NerdBehaviour.NERD_STATE.GAMING, Nerd(1).currentstate);
		// The hook can take the game boy back. That re-enables its field, returns the nerd to idle
		// and makes the nerd dynamic again.
		Hit(hook.gameObject, boy);
		Assert.Same(hook.transform, boy.transform.parent);
		Assert.False(field.disabled);
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, nerd.currentstate);
		Assert.False(nerd.rigidbody.isKinematic);
		Assert.Equal(Color.green, hook.influenceIndicator.renderer.material.color);
	}

	/// <summary>
	/// Gives the horizontal unit direction from a to b, so height differences do not shrink the dot
	/// products. For example, from (0,0,0) to (3,2,4) it gives (0.6,0,0.8).
	/// </summary>
	static Vector3 Toward(Component a, Component b)
	{
		Vector3 d = b.transform.position - a.transform.position;
		d.y = 0;
		return d.normalized;
	}
	static void Stay(ForceImparterBehaviour field, NerdBehaviour nerd, int frames)
	{
		// Sends a stay message and then advances one frame, matching what physics reports on each
		// step while the nerd stays inside the field.
		for (int i = 0; i < frames; i++) { Trigger(field, nerd, "OnTriggerStay"); Frames(1); }
	}

	// The donut draws a nerd, the paperwork drives it off, each with its emotion, animation and sound
	[Fact]
	public void DonutDrawsAndPaperworkRepels()
	{
		Play();
		FishingLineBehaviour line = Registry.dangleController;
		NerdBehaviour nerd = Nerd(0);
		Press(Drawn("donutOn"));
		ForceImparterBehaviour donut = line.donut.GetComponent<ForceImparterBehaviour>();
		Trigger(donut, nerd);
		Assert.Equal(NerdBehaviour.NERD_STATE.RUNNING, nerd.currentstate);
		Assert.Equal(EmoticonBehavior.EMO_STATE.LOVE, nerd.GetComponentInChildren<EmoticonBehavior>().emoState);
		Assert.Equal("ReachingRunSmile", nerd.animation.playing);
		Assert.Equal("NerdAttracted", nerd.audio.clip.name);
		Stay(donut, nerd, 5);
		Vector3 v = nerd.rigidbody.velocity;
		// A component along the donut direction above 4.9 with a total speed under 5.01 means the
		// nerd moves almost straight at the donut at the attract cap of 5.
		Assert.True(Vector3.Dot(v, Toward(nerd, donut)) > 4.9f && v.magnitude < 5.01f, v.ToString()); // toward the donut, capped
		Press(Drawn("paperOn"));
		ForceImparterBehaviour paper = line.paperwork.GetComponent<ForceImparterBehaviour>();
		nerd.audio.Stop();
		Trigger(paper, nerd);
		Assert.Equal(EmoticonBehavior.EMO_STATE.ANGRY, nerd.GetComponentInChildren<EmoticonBehavior>().emoState);
		Assert.Equal("ReachingRunFrown", nerd.animation.playing);
		Assert.Equal("NerdRepelled", nerd.audio.clip.name);
		Stay(paper, nerd, 20);
		v = nerd.rigidbody.velocity;
		// The repel cap is √75, about 8.660, so the bounds 8.6 and 8.67 bracket it with the nerd
		// moving away from the paper.
		Assert.True(Vector3.Dot(v, Toward(nerd, paper)) < -8.6f && v.magnitude < 8.67f, v.ToString()); // away, under the repel cap
	}

	[Fact]
	public void StrongestForceRulesTheNerd()
	{
		Play();
		NerdBehaviour nerd = Nerd(1);
		EmoticonBehavior emo = nerd.GetComponentInChildren<EmoticonBehavior>();
		ForceImparterBehaviour boy = Obj("GameBoy").GetComponentInChildren<ForceImparterBehaviour>(), stack = Obj("PaperStack").GetComponentInChildren<ForceImparterBehaviour>();
		// With both fields active, GLAD and the smiling run show that the stronger attraction
		// decides the mood.
		Trigger(boy, nerd); // attracts with 40
		Trigger(stack, nerd); // repels with 30
		Assert.Equal(EmoticonBehavior.EMO_STATE.GLAD, emo.emoState);
		Assert.Equal("ReachingRunSmile", nerd.animation.playing);
		// A speed of 20 is clamped within one frame, to 5 under attraction and to √75 once only
		// the repelling stack is left.
		nerd.rigidbody.velocity = new Vector3(20, 0, 0);
		Frames(1);
		Assert.Equal(5f, nerd.rigidbody.velocity.magnitude, 2); // the attract cap
		Trigger(boy, nerd, "OnTriggerExit");
		Assert.Equal(EmoticonBehavior.EMO_STATE.ANGRY, emo.emoState);
		Assert.Equal("ReachingRunFrown", nerd.animation.playing);
		nerd.rigidbody.velocity = new Vector3(20, 0, 0);
		Frames(1);
		Assert.Equal(Mathf.Sqrt(75f), nerd.rigidbody.velocity.magnitude, 2); // the repel cap
		// Once no field holds the nerd, it returns to idle with no emotion and the Idle animation.
		Trigger(stack, nerd, "OnTriggerExit");
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, nerd.currentstate);
		Assert.Equal(EmoticonBehavior.EMO_STATE.NOTHING, emo.emoState);
		Assert.Equal("Idle", nerd.animation.playing);
	}

	[Fact]
	public void FastBodiesStunUntilStunTimePasses()
	{
		Play();
		NerdBehaviour nerd = Nerd(0);
		GameObject hook = Registry.hook.gameObject;
		// A hook speed of 15 does not stun the nerd, while 25 does.
		hook.rigidbody.velocity = new Vector3(15, 0, 0);
		Hit(hook, nerd.gameObject);
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, nerd.currentstate);
		hook.rigidbody.velocity = new Vector3(25, 0, 0);
		Hit(hook, nerd.gameObject);
		Assert.Equal(NerdBehaviour.NERD_STATE.STUNNED, nerd.currentstate);
		Assert.Equal("Stunned", nerd.animation.playing);
		Assert.Equal("NerdStunned", nerd.audio.clip.name);
		Assert.True(nerd.rigidbody.isKinematic);
		GameObject box = Obj("PaperStack");
		// The box is made dynamic to count as thrown, and a thrown body that fast stuns too.
		box.rigidbody.isKinematic = false; // thrown
		box.rigidbody.velocity = new Vector3(0, 0, 25);
		Hit(box, Nerd(1).gameObject);
		Assert.Equal(NerdBehaviour.NERD_STATE.STUNNED, Nerd(1).currentstate);
		// The nerd is still stunned after 2.4 seconds and idle and dynamic after 2.6, so the stun
		// ends in between.
		Host.Run(2.4f, DT);
		Assert.Equal(NerdBehaviour.NERD_STATE.STUNNED, nerd.currentstate);
		Host.Run(0.2f, DT);
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, nerd.currentstate);
		Assert.False(nerd.rigidbody.isKinematic);
	}

	[Fact]
	public void LocksAndLeversMakeTheNerdUnlock()
	{
		Play();
		// The lever needs a "Lever" clip in the sound manager's library.
		Registry.soundManager.audioLibrary["Lever"] = new AudioClip("Lever", 1f);
		Transform root = Registry.levelLoader.levelRoot.transform;
		LockBehaviour padlock = Child(root, "Lock", new Vector3(-3, 0, 2), go => go.collider.isTrigger = true, typeof(BoxCollider), typeof(LockBehaviour)).GetComponent<LockBehaviour>();
		LeverBehaviour lever = Child(root, "Lever", new Vector3(-3, 0, 6), go => {
			LeverBehaviour l = go.GetComponent<LeverBehaviour>();
			// The lever uses its own object as its renderer and its own animation, and it has an
			// empty circuit list.
			l.parentRenderer = go; l.pullanimation = go.animation; l.circuits = new CircuitryControllerBehaviour[0];
		}, typeof(BoxCollider), typeof(MeshRenderer), typeof(Animation), typeof(LeverBehaviour)).GetComponent<LeverBehaviour>();
		Frames(1);
		NerdBehaviour nerd = Nerd(0), other = Nerd(1);
		Trigger(padlock, nerd);
		Trigger(lever, other);
		Assert.Equal(NerdBehaviour.NERD_STATE.UNLOCKING, nerd.currentstate);
		Assert.Equal("PushingButtons", nerd.animation.playing);
		Assert.Equal(NerdBehaviour.NERD_STATE.UNLOCKING, other.currentstate);
		Assert.Equal("LeverPull", other.animation.playing);
		Assert.Equal(EmoticonBehavior.EMO_STATE.OPEN, other.GetComponentInChildren<EmoticonBehavior>().emoState);
		Assert.True(nerd.rigidbody.isKinematic && other.rigidbody.isKinematic);
		// After 1.3 seconds both nerds have finished unlocking, are idle and are dynamic again.
		Host.Run(1.3f, DT);
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, nerd.currentstate);
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, other.currentstate);
		Assert.False(nerd.rigidbody.isKinematic || other.rigidbody.isKinematic);
	}

	[Fact]
	public void FireMakesTheNerdRoamUntilWaterPutsItOut()
	{
		Play();
		FireBehaviour fire = Child(Registry.levelLoader.levelRoot.transform, "Fire", new Vector3(-3, 0, 0), go => {
			FireBehaviour f = go.GetComponent<FireBehaviour>();
			// All three emitter fields point at the one ParticleEmitter on the object.
			f.fireEmitter = f.smokeEmitter = f.steamEmitter = go.GetComponent<ParticleEmitter>();
		}, typeof(BoxCollider), typeof(ParticleEmitter), typeof(FireBehaviour)).GetComponent<FireBehaviour>();
		NerdBehaviour nerd = Nerd(0);
		Trigger(fire, nerd);
		Assert.Equal(NerdBehaviour.NERD_STATE.ONFIRE, nerd.currentstate);
		Assert.Equal("FireRun", nerd.animation.playing);
		Assert.True(nerd.flames[0].emit);
		Assert.Equal(EmoticonBehavior.EMO_STATE.ANGRY, nerd.GetComponentInChildren<EmoticonBehavior>().emoState);
		Frames(3);
		Vector3 heading = nerd.transform.forward;
		Assert.True(Vector3.Dot(nerd.rigidbody.velocity, heading) > 0); // roaming
		// a wall just ahead turns it back off the wall
		GameObject wall = Child(null, "Wall", nerd.transform.position + heading + Vector3.up * 0.25f, go => go.layer = Registry.wall_layer, typeof(BoxCollider));
		RaycastHit hit;
		Assert.True(Physics.Raycast(nerd.transform.position + Vector3.up * 0.25f, heading, out hit, 1.25f, 1 << Registry.wall_layer));
		Frames(2);
		// A positive dot product with the wall's normal means the nerd now faces away from the
		// wall.
		Assert.True(Vector3.Dot(nerd.transform.forward, hit.normal) > 0, nerd.transform.forward + " " + hit.normal);
		GameObject water = new GameObject("Sprinkler");
		// Four water hits leave the nerd burning. The fifth puts the flames out.
		for (int i = 0; i < 4; i++) nerd.gameObject.SendMessage("OnParticleCollision", water);
		Assert.Equal(NerdBehaviour.NERD_STATE.ONFIRE, nerd.currentstate);
		nerd.gameObject.SendMessage("OnParticleCollision", water);
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, nerd.currentstate);
		Assert.False(nerd.flames[0].emit);
		Assert.Equal("Idle", nerd.animation.playing);
		Trigger(fire, Nerd(1));
		Nerd(1).WaterEncountered(); // water puts the flames out too
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, Nerd(1).currentstate);
		Assert.False(Nerd(1).flames[0].emit);
	}

	[Fact]
	public void AnimationFollowsSpeed()
	{
		// The initial state is set on the first NerdAnimationController found under the root,
		// which the test later reads from Nerd(0).
		Play(root => root.GetComponentInChildren<NerdAnimationController>().initialState = NerdAnimationController.ANIM_STATE.REACH_HOP_FROWN);
		NerdBehaviour nerd = Nerd(1);
		NerdAnimationController anim = nerd.GetComponent<NerdAnimationController>();
		// With the run threshold at 3, speeds 1, 4, 2 and 0 give Walk, Run, Walk and Idle.
		anim.runThreshold = 3f;
		string[] seen = new string[4];
		float[] speeds = { 1f, 4f, 2f, 0f };
		for (int i = 0; i < 4; i++)
		{
			nerd.rigidbody.velocity = new Vector3(speeds[i], 0, 0);
			Frames(1);
			seen[i] = nerd.animation.playing;
		}
		Assert.Equal(new[] { "Walk", "Run", "Walk", "Idle" }, seen);
		nerd.rigidbody.velocity = new Vector3(2, 0, 0);
		Frames(2);
		// At a speed of 2 the walk animation's expected speed is 4/3 + 0.5, about 1.833.
		Assert.Equal(4f / 3f + 0.5f, nerd.animation["Walk"].speed, 3);
		Assert.Equal("ReachingHopFrown", Nerd(0).animation.playing); // an initial frowning hop waits for movement
		Nerd(0).rigidbody.velocity = new Vector3(2, 0, 0);
		Frames(1);
		Assert.Equal("ReachingRunFrown", Nerd(0).animation.playing);
	}

	[Fact]
	public void TheLineHidesAndShowsItsControlInTurnWhereverItHangs()
	{
		// This test builds a bare line without Play. The line, hook, donut, paper and rod are
		// plain objects.
		GameObject rod = new GameObject("rod");
		FishingLineBehaviour line = Child(new GameObject("anchor").transform, "line", Vector3.zero, go => {
			FishingLineBehaviour f = go.GetComponent<FishingLineBehaviour>();
			f.hook = new GameObject("hook"); f.donut = new GameObject("donut"); f.paperwork = new GameObject("paper"); f.fishingRod = rod;
		}, typeof(LineRenderer), typeof(FishingLineBehaviour)).GetComponent<FishingLineBehaviour>();
		Frames(1);
		// Each call flips visibility: the first call hides the rod and hook, the second shows them
		// again.
		line.ToggleControlActive();
		Assert.False(rod.active || line.hook.active);
		line.ToggleControlActive();
		Assert.True(rod.active && line.hook.active);
	}

	static SimpleGoalBehaviour Desk(int i) { return Registry.goals[i]; }

	// A nerd sits at its desk and works; the donut held on it pulls it out; leaving frees the desk
	[Fact]
	public void NerdWorksAtItsDeskUntilTheDonutPullsItOut()
	{
		Play();
		NerdBehaviour nerd = Nerd(0);
		SimpleGoalBehaviour desk = Desk(0);
		// Entering the desk seats the nerd, raises the collected count to 1 and lights the desk's
		// glow box.
		Trigger(desk, nerd);
		Assert.Equal(NerdBehaviour.NERD_STATE.GOAL, nerd.currentstate);
		Assert.Equal(1, Registry.GetNumberCollectedNerds());
		Assert.True(desk.glowBox.gameObject.active);
		Assert.Equal("HopInChairAndWork", nerd.animation.playing);
		Assert.True(nerd.rigidbody.isKinematic && nerd.collider.isTrigger);
		Host.Run(1.3f, DT);
		Assert.Equal("ChairWorking", nerd.animation.playing);
		Press(Drawn("donutOn"));
		ForceImparterBehaviour donut = Registry.dangleController.donut.GetComponent<ForceImparterBehaviour>();
		Trigger(donut, nerd);
		// 140 stay frames are not enough to pull the nerd out, and leaving the desk trigger while
		// seated keeps the desk. Twelve more frames, 152 in all, flip the nerd out.
		Stay(donut, nerd, 140);
		Assert.Equal(NerdBehaviour.NERD_STATE.GOAL, nerd.currentstate);
		Trigger(desk, nerd, "OnTriggerExit"); // still seated: keeps the desk
		Assert.Equal(1, Registry.GetNumberCollectedNerds());
		Stay(donut, nerd, 12);
		Assert.Equal(NerdBehaviour.NERD_STATE.OUTGOAL, nerd.currentstate);
		Assert.Equal("ChairFlipOut", nerd.animation.playing);
		Trigger(donut, nerd, "OnTriggerExit");
		// After flipping out, the nerd is idle again with physics restored. Only its exit from the
		// desk then lowers the count to 0, and the glow goes out 2.1 seconds later.
		Host.Run(1.3f, DT);
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, nerd.currentstate);
		Assert.False(nerd.rigidbody.isKinematic || nerd.collider.isTrigger);
		Trigger(desk, nerd, "OnTriggerExit");
		Assert.Equal(0, Registry.GetNumberCollectedNerds());
		Host.Run(2.1f, DT);
		Assert.False(desk.glowBox.gameObject.active);
	}

	[Fact]
	public void DeskTakesOneNerdOfItsType()
	{
		Play();
		NerdBehaviour nerd = Nerd(0), second = Nerd(1);
		// Desk 1 takes red nerds only, so Nerd(0) stays idle.
		Trigger(Desk(1), nerd); // red nerds only
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, nerd.currentstate);
		// Triggering with the paper stack checks that a collider without a nerd is ignored.
		Trigger(Desk(0), Obj("PaperStack").transform); // not a nerd
		Trigger(Desk(0), nerd);
		// The desk already holds a nerd, so the second nerd is refused and the count stays at 1.
		Trigger(Desk(0), second);
		Assert.Equal(NerdBehaviour.NERD_STATE.IDLE, second.currentstate);
		Assert.Equal(1, Registry.GetNumberCollectedNerds());
		Trigger(Desk(0), second, "OnTriggerExit"); // not its nerd
		Assert.Equal(1, Registry.GetNumberCollectedNerds());
		// a donut that leaves early lets the distraction drain; paperwork does not distract
		Press(Drawn("donutOn"));
		ForceImparterBehaviour donut = Registry.dangleController.donut.GetComponent<ForceImparterBehaviour>();
		// Sixty frames of distraction drain back to 0 during 5 seconds without the donut. After
		// that, 100 frames are not enough to pull the nerd out.
		Stay(donut, nerd, 60);
		Host.Run(5f, DT);
		Assert.Equal(0f, nerd.GetChairDistractionCounter());
		Stay(donut, nerd, 100);
		Assert.Equal(NerdBehaviour.NERD_STATE.GOAL, nerd.currentstate);
		Press(Drawn("paperOn"));
		// Paperwork does not distract a seated nerd, and once the level is completed the donut no
		// longer does either.
		Stay(Registry.dangleController.paperwork.GetComponent<ForceImparterBehaviour>(), nerd, 200);
		Assert.Equal(NerdBehaviour.NERD_STATE.GOAL, nerd.currentstate);
		Registry.levelCompleted = true;
		Stay(donut, nerd, 200);
		Assert.Equal(NerdBehaviour.NERD_STATE.GOAL, nerd.currentstate);
	}

	[Fact]
	public void ALureOfTheRestingMoodShowsItOverTheCountdownWhichEndsOnItsLastStep()
	{
		Play();
		NerdBehaviour nerd = Nerd(0);
		EmoticonBehavior emo = nerd.GetComponentInChildren<EmoticonBehavior>();
		Trigger(Desk(0), nerd);
		Press(Drawn("donutOn"));
		ForceImparterBehaviour donut = Registry.dangleController.donut.GetComponent<ForceImparterBehaviour>();
		// Giving the donut the DEFAULT emotion makes the nerd show the resting mood while it is
		// pulled out.
		donut.emotion = EmoticonBehavior.EMO_STATE.DEFAULT;
		Trigger(donut, nerd);
		Stay(donut, nerd, 160);
		Assert.Equal(NerdBehaviour.NERD_STATE.OUTGOAL, nerd.currentstate);
		Assert.Equal("emo13", emo.renderer.material.mainTexture.name);
		Assert.Equal(iTween.LoopType.pingPong, emo.GetComponent<iTween>().args["looptype"]); // the resting pulse
		// Passing the same value for both arguments of the countdown shows the countdown texture
		// the test expects for the countdown's last step.
		emo.countdownEmoState(nerd.chairDistractionTime, nerd.chairDistractionTime);
		Assert.Equal("countdown4", emo.renderer.material.mainTexture.name);
	}
}
