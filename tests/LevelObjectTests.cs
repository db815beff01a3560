/*
 * Drives level objects (switches, doors, belts, circuits, fire, water, stars, hold switches, path
 * followers and the object tools) through scripted scenes. Each test builds objects with the
 * factories below, sets their fields, activates them with On, steps frames or seconds through
 * Host, and delivers trigger, collision and particle messages itself with Send. GameScene builds
 * the sound manager, camera, loader and skin. LoadComplete then marks the load finished and raises
 * Registry.OnLevelLoadComplete, which several behaviours here only act on once raised. Assertions
 * read component state, transforms and material names to follow one switch through to the doors,
 * belts and circuits that list it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using DS = DoorBehaviour.DOOR_STATE;
using NS = NerdBehaviour.NERD_STATE;
using PE = UnityEngine.ParticleEmitter;

/// <summary>Level objects as a level holds them; the test sends the physics messages as the host.</summary>
public class LevelObjectTests : GameTest
{
	/// <summary>
	/// Setting transform.parent keeps the world position, so at is where the child ends up in the
	/// world, not an offset from the parent.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 at, params Type[] types)
	{
		var go = Off(name, at, types);
		go.transform.parent = parent.transform;
		return go;
	}
	static readonly Vector3 V0 = Vector3.zero;
	static readonly Type Box = typeof(BoxCollider), Mr = typeof(MeshRenderer);
	static void True(bool b, string why = null) { Assert.True(b, why); }
	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }
	static void Eq<T>(T a, T b) { Assert.Equal(a, b); }
	static void Eq(float a, float b, int digits) { Assert.Equal(a, b, digits); }
	static T C<T>(GameObject go) where T : class { return go.GetComponent<T>(); }
	/// <summary>
	/// SetActiveRecursively also activates children such as handles, models and emitters built with
	/// Child.
	/// </summary>
	static void On(params GameObject[] gos) { foreach (GameObject g in gos) g.SetActiveRecursively(true); }
	/// <summary>
	/// DontRequireReceiver makes a message to an object with no matching handler a silent no-op
	/// rather than an error; the fire test relies on this.
	/// </summary>
	static void Send(GameObject to, string message, object arg) { to.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver); }
	/// <summary>
	/// The textures are named t0 to t(n−1), so a test can tell from an icon's name which one is
	/// shown.
	/// </summary>
	static Texture2D[] Tex(int n) { return Enumerable.Range(0, n).Select(i => new Texture2D(1, 1, "t" + i)).ToArray(); }
	static Material Mat(string name) { return new Material { name = name }; }

	// the game scene around a level: sound manager, camera, skin, the loader (LoadComplete: as StartLevel ends)
	static void GameScene()
	{
		// Behaviours that check which scene is loaded see the game scene.
		Application.loadedLevelName = Registry.SCENE_GAME;
		var sm = Off("sound", V0, typeof(SoundManager));
		// These are the clip names the level objects play; a cap of 99 keeps the sound limit out
		// of the way of any one test.
		C<SoundManager>(sm).audioClips = "Lever PressureOn PressureOff SpaceDoor5 StarShip".Split(' ').Select(n => new AudioClip(n, 0.5f)).ToList();
		C<SoundManager>(sm).maxNumSFXs = 99;
		var cam = Off("camera", V(0, 20, -20), typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.LookAt(V0);
		var loader = Off("loader", V0, typeof(LevelLoaderBehaviour));
		// The loader stays disabled, and completion is set by hand in LoadComplete.
		C<LevelLoaderBehaviour>(loader).enabled = false;
		Registry.skin = new GUISkin { customStyles = new GUIStyle[8].Select(s => new GUIStyle()).ToArray() };
		On(sm, cam, loader);
	}
	static void LoadComplete()
	{
		// The flag is set before the event is raised, so handlers that read loadComplete already
		// see it true.
		Registry.levelLoader.loadComplete = true;
		if (Registry.OnLevelLoadComplete != null) Registry.OnLevelLoadComplete();
	}

	static NerdBehaviour Nerd(Vector3 at)
	{
		// Besides the NerdBehaviour itself, the nerd carries the rigidbody, collider, animation,
		// audio, animation controller and wander components it is used with.
		var n = Off("nerd", at, typeof(Rigidbody), Box, typeof(Animation), typeof(AudioSource), typeof(NerdAnimationController), typeof(WanderBehaviour), typeof(NerdBehaviour));
		n.tag = Registry.TAG_NERD;
		n.layer = 8;
		// The emoticon child gets 14 one-pixel textures.
		C<EmoticonBehavior>(Child(n, "emoticon", at + Vector3.up, Mr, typeof(EmoticonBehavior))).emoTextures = Tex(14);
		NerdBehaviour nerd = C<NerdBehaviour>(n);
		nerd.indicatorObject = Off("indicator", at, Mr);
		// An empty flames array lets burning run with no emitters attached.
		nerd.flames = new PE[0];
		On(n, nerd.indicatorObject);
		return nerd;
	}

	/// <summary>
	/// Generic so the same factory also builds a TimedLeverBehaviour, which the timed test casts
	/// back; circuits lists the controllers the lever runs.
	/// </summary>
	static LeverBehaviour Lever<T>(Vector3 at, params CircuitryControllerBehaviour[] circuits) where T : LeverBehaviour
	{
		var go = Off("lever", at, Box, typeof(Animation), typeof(T));
		LeverBehaviour lever = C<LeverBehaviour>(go);
		// The handle child is the renderer whose material switches between the materials named
		// "on" and "off", which is what the assertions compare.
		lever.parentRenderer = Child(go, "handle", at, Mr);
		lever.pullanimation = C<Animation>(go);
		lever.onMaterial = Mat("on");
		lever.offMaterial = Mat("off");
		lever.circuits = circuits;
		return lever;
	}
	static PressurePadBehaviour Pad(Vector3 at)
	{
		var go = Off("pad", at, Box, typeof(PressurePadBehaviour));
		// The child is named SwitchModel, a name the pad is given by hand; its circuits start
		// empty so pressing it runs nothing unless a test adds one.
		Child(go, "SwitchModel", at, Mr);
		PressurePadBehaviour pad = C<PressurePadBehaviour>(go);
		pad.onMaterial = Mat("on");
		pad.offMaterial = Mat("off");
		pad.circuits = new CircuitryControllerBehaviour[0];
		return pad;
	}
	// a door or belt with the switches it listens to
	static T Driven<T>(Vector3 at, LeverBehaviour[] levers = null, LockBehaviour[] locks = null, PressurePadBehaviour[] pads = null) where T : MonoBehaviour
	{
		// Doors, multi-switch doors, revolving doors and belts share no base type here, so their
		// switch lists are set by field name through reflection. T must declare public fields
		// attachedlevers, attachedlocks and attachedpads, or GetField returns null and SetValue
		// throws; a null argument becomes an empty array.
		T t = C<T>(Off(typeof(T).Name, at, Mr, typeof(T)));
		t.GetType().GetField("attachedlevers").SetValue(t, levers ?? new LeverBehaviour[0]);
		t.GetType().GetField("attachedlocks").SetValue(t, locks ?? new LockBehaviour[0]);
		t.GetType().GetField("attachedpads").SetValue(t, pads ?? new PressurePadBehaviour[0]);
		return t;
	}

	[Fact]
	public void NerdPullsLeverThatOpensDoorAndRunsCircuitAndPadReversesBelt()
	{
		GameScene();
		// A circuit of three nodes at the origin, (1,0,0) and (1,0,1), typed START, NORMAL and END
		// in that order.
		var circuit = Off("circuit", V0, typeof(CircuitryControllerBehaviour));
		var controller = C<CircuitryControllerBehaviour>(circuit);
		Vector3[] at = { V0, V(1, 0, 0), V(1, 0, 1) };
		for (int i = 0; i < 3; i++)
		{
			var node = Child(circuit, "node" + i, at[i], Mr, typeof(CircuitNodeBehaviour));
			C<CircuitNodeBehaviour>(node).type = i == 0 ? CircuitNodeBehaviour.NODE_TYPE.START : i == 1 ? CircuitNodeBehaviour.NODE_TYPE.NORMAL : CircuitNodeBehaviour.NODE_TYPE.END;
			controller.nodes.Add(C<CircuitNodeBehaviour>(node));
		}
		controller.pulsePrefab = Off("pulse", V0, Mr, typeof(CircuitPulseBehaviour));
		controller.pulseMovementSpeed = 10f;
		controller.pulseTime = 5f;
		// The lever runs the circuit, and the door lists the lever, so one pull must reach both.
		LeverBehaviour lever = Lever<LeverBehaviour>(V(5, 0, 0), controller);
		DoorBehaviour door = Driven<DoorBehaviour>(V(8, 0, 0), new[] { lever });
		PressurePadBehaviour pad = Pad(V(-5, 0, 0));
		// With requiresPressure the pad stays on only while something is on it; the lock test
		// leaves it off to show the other case.
		pad.requiresPressure = true;
		ConveyorBeltBehaviour belt = Driven<ConveyorBeltBehaviour>(V(0, 0, 5), pads: new[] { pad });
		// A belt 300 units long along z keeps the crate on it through both runs of fifteen frames.
		belt.transform.localScale = V(1, 1, 300);
		var crate = Off("crate", V(0, 0, 5), Box, typeof(Rigidbody));
		On(circuit, lever.gameObject, door.gameObject, pad.gameObject, belt.gameObject, crate);
		C<Rigidbody>(belt.gameObject).isKinematic = true;
		NerdBehaviour nerd = Nerd(V(5, 0, 3));
		// Two frames let the objects start before the level counts as loaded.
		Frames(2);
		LoadComplete();
		Eq("off", lever.parentRenderer.renderer.material.name);

		Send(lever.gameObject, "OnTriggerEnter", nerd.collider);
		True(lever.isOn);
		Eq("on", lever.parentRenderer.renderer.material.name);
		// The nerd started at (5,0,3) and is expected to be placed at z 1.5, i.e. 1.5 units from
		// the lever at (5,0,0) on the side it came from.
		Eq(V(5, 0, 1.5f), nerd.transform.position);
		Eq(NS.UNLOCKING, nerd.currentstate);
		Eq(DS.OPENING, door.currentState);
		True(controller.isActivated);
		var pulse = circuit.GetComponentInChildren<CircuitPulseBehaviour>().gameObject;
		// Child 1 is the NORMAL node, which is expected to turn green once the circuit is
		// activated.
		Eq(Color.green, circuit.transform.GetChild(1).renderer.material.color);
		// The path START to NORMAL to END is two units long; at pulseMovementSpeed 10 that is 0.2
		// s of travel, which the frame counts around it bracket.
		Frames(4);
		True(pulse != null);
		Frames(6);
		True(pulse == null); // reached the END node
		Frames(30);
		Eq(DS.OPENED, door.currentState);
		// An opened door is expected to have its x scale shrunk to zero.
		Eq(0f, door.transform.localScale.x);
		Eq(NS.IDLE, nerd.currentstate);
		// The nerd's rigidbody is expected to be kinematic while it unlocks and free again once it
		// is idle.
		Assert.False(nerd.rigidbody.isKinematic);

		// Each OnTriggerStay pushes the crate once; after fifteen pushes it must have gone from z
		// 5 to beyond 7.
		for (int i = 0; i < 15; i++) { Send(belt.gameObject, "OnTriggerStay", crate.collider); Frames(1); }
		float z = crate.transform.position.z;
		True(z > 7f, "belt moves the crate forward: " + z);
		Send(pad.gameObject, "OnTriggerEnter", crate.collider);
		True(pad.isOn);
		// The pressed pad is expected to sink to half its height.
		Eq(0.5f, pad.transform.localScale.y);
		for (int i = 0; i < 15; i++) { Send(belt.gameObject, "OnTriggerStay", crate.collider); Frames(1); }
		// The pressed pad reverses the belt, so the same fifteen pushes must bring the crate back
		// at least 2 units behind where it was.
		True(crate.transform.position.z < z - 2f, "reversed belt moves it back");
		Send(pad.gameObject, "OnTriggerExit", crate.collider);
		Assert.False(pad.isOn);
		// Once the pad is released, the belt's texture scale along y is expected to be back at 1.
		Eq(1f, belt.renderer.material.GetTextureScale("_MainTex").y);
	}

	[Fact]
	public void TimedLeverCountsDownThenTurnsOffAndMultiSwitchToggleDoorFollows()
	{
		GameScene();
		// onTime 3 with three textures: the bubble shows one texture per remaining second, t2 with
		// 3 s left and t1 after 1.5 s.
		TimedLeverBehaviour lever = (TimedLeverBehaviour)Lever<TimedLeverBehaviour>(V0);
		lever.onTime = 3f;
		lever.incrementTextures = Tex(3);
		var bubble = Off("bubble", V0, typeof(LineRenderer), typeof(HelpBubbleBehaviour));
		lever.incrementBubble = C<HelpBubbleBehaviour>(bubble);
		lever.incrementBubble.target = lever.transform;
		DoorMultiSwitchBehaviour door = Driven<DoorMultiSwitchBehaviour>(V(3, 0, 0), new[] { lever });
		door.lockAction = DoorBehaviour.LOCK_ACTION.TOGGLE;
		On(lever.gameObject, bubble, door.gameObject);
		Frames(2);
		LoadComplete();
		var crate = Off("crate", V0, Box, typeof(Rigidbody));
		On(crate);
		Send(lever.gameObject, "OnTriggerEnter", crate.collider);
		True(lever.isOn);
		True(lever.incrementBubble.isActive);
		Eq("t2", lever.incrementBubble.icon.name);
		// DoorMultiSwitchBehaviour with TOGGLE opens when its one lever turns on.
		Eq(DS.OPENING, door.currentState);
		Host.Run(1.5f, DT);
		Eq("t1", lever.incrementBubble.icon.name);
		// After 1.5 + 1.6 = 3.1 s the 3 s timer has run out: the lever turns off, hides its bubble
		// and plays its pull animation backwards at speed −1.
		Host.Run(1.6f, DT);
		Assert.False(lever.isOn);
		Assert.False(lever.incrementBubble.isActive);
		Eq(-1f, lever.pullanimation["Pulled"].speed);
		Eq(DS.CLOSING, door.currentState);
		// A door is expected to finish closing within 1.1 s; the next test uses the same wait for
		// opening.
		Host.Run(1.1f, DT);
		Eq(DS.CLOSED, door.currentState);
	}

	[Fact]
	public void DoorsActOnTheirNumberOfSwitches()
	{
		GameScene();
		PressurePadBehaviour a = Pad(V0), b = Pad(Vector3.right);
		DoorBehaviour open = Driven<DoorBehaviour>(V0, pads: new[] { a, b });
		// The door opens only when both pads are on, and onOpenStopInteraction makes it ignore its
		// pads once it has opened.
		open.numberofSwitchesToActivate = 2;
		open.onOpenStopInteraction = true;
		LeverBehaviour lever = Lever<LeverBehaviour>(V0);
		DoorBehaviour toggle = Driven<DoorBehaviour>(V0, new[] { lever });
		toggle.lockAction = DoorBehaviour.LOCK_ACTION.TOGGLE;
		PressurePadBehaviour c = Pad(V0);
		DoorMultiSwitchBehaviour multi = Driven<DoorMultiSwitchBehaviour>(V0, pads: new[] { c, Pad(V0) });
		multi.lockAction = DoorBehaviour.LOCK_ACTION.TOGGLE;
		multi.numberofSwitchesToActivate = 2;
		foreach (var g in new MonoBehaviour[] { a, b, open, lever, toggle, c, multi, multi.attachedpads[1] }) On(g.gameObject);
		Frames(2);

		a.PressureOn();
		Eq(DS.CLOSED, open.currentState);
		b.PressureOn();
		Eq(DS.OPENING, open.currentState);
		// Releasing pad a after the door opened is ignored, so a reads as still on.
		a.PressureOff(); // pads stopped once it opened
		True(a.isOn);

		// With TOGGLE, turning the lever on opens the door and turning it off closes it.
		lever.TurnOn();
		Eq(DS.OPENING, toggle.currentState);
		Host.Run(1.1f, DT);
		Eq(DS.OPENED, open.currentState);
		lever.TurnOff();
		Eq(DS.CLOSING, toggle.currentState);

		// The multi-switch door needs two presses to open; after that every press or release
		// changes its direction. Traced: c on (closed), second pad on (opening), a third press
		// (closing), c off (still closing), second pad off (opening).
		c.PressureOn();
		Eq(DS.CLOSED, multi.currentState);
		multi.attachedpads[1].PressureOn();
		Eq(DS.OPENING, multi.currentState);
		multi.OnPressure(); // a third switch: every press past the number toggles
		Eq(DS.CLOSING, multi.currentState);
		c.PressureOff();
		Eq(DS.CLOSING, multi.currentState);
		multi.attachedpads[1].PressureOff();
		Eq(DS.OPENING, multi.currentState);
	}

	[Fact]
	public void NerdOpensLockThatReversesRevolvingDoorAndStopsBeltAndPadTogglesThem()
	{
		GameScene();
		var go = Off("lock", V(0, 0, 4), Box, typeof(LockBehaviour));
		Child(go, "model", go.transform.position, Mr);
		LockBehaviour lck = C<LockBehaviour>(go);
		lck.onMaterial = Mat("on");
		lck.offMaterial = Mat("off");
		// The lock faces the origin, the direction along which the nerd is placed in front of it.
		go.transform.LookAt(V0);
		PressurePadBehaviour pad = Pad(V0);
		var circuit = Off("circuit", V0, typeof(CircuitryControllerBehaviour));
		var controller = C<CircuitryControllerBehaviour>(circuit);
		// A circuit with a single START node, run by the pad.
		controller.nodes.Add(C<CircuitNodeBehaviour>(Child(circuit, "start", V0, Mr, typeof(CircuitNodeBehaviour))));
		controller.pulsePrefab = Off("pulse", V0, Mr, typeof(CircuitPulseBehaviour));
		pad.circuits = new[] { controller };
		// Lock and pad both drive the revolving door and the belt: the lock reverses the door and
		// disables the belt, while the pad toggles whether each is disabled.
		RevolvingDoorBehaviour door = Driven<RevolvingDoorBehaviour>(V0, null, new[] { lck }, new[] { pad });
		door.lockAction = RevolvingDoorBehaviour.LOCK_ACTION.SET_REVERSED;
		door.ppAction = RevolvingDoorBehaviour.PRESSURE_PAD_ACTION.TOGGLE_DISABLED;
		door.revolvingSpeed = 30f;
		ConveyorBeltBehaviour belt = Driven<ConveyorBeltBehaviour>(V0, null, new[] { lck }, new[] { pad });
		belt.lockAction = ConveyorBeltBehaviour.LOCK_ACTION.SET_DISABLED;
		belt.ppAction = ConveyorBeltBehaviour.PRESSURE_PAD_ACTION.TOGGLE_DISABLED;
		On(go, pad.gameObject, circuit, door.gameObject, belt.gameObject);
		NerdBehaviour nerd = Nerd(V(3, 0, 4));
		Frames(1);
		LoadComplete();
		float y = door.transform.eulerAngles.y;
		Host.Run(1f, DT);
		// At revolvingSpeed 30, one second turns the door 30 degrees; the comparison is to one
		// digit.
		Eq(y + 30f, door.transform.eulerAngles.y, 1);

		Send(go, "OnTriggerEnter", nerd.collider);
		True(lck.isOn);
		Eq("on", go.transform.GetChild(0).renderer.material.name);
		// The nerd came from (3,0,4) and is expected to stand at (0,0,2.5), 1.5 units from the
		// lock at (0,0,4) toward the origin it faces.
		Eq(V(0, 0, 2.5f), nerd.transform.position);
		Eq(NS.UNLOCKING, nerd.currentstate);
		True(belt.disabled);
		Host.Run(1f, DT);
		// Reversed, the door turns back the 30 degrees it gained.
		Eq(y, door.transform.eulerAngles.y, 1);
		// A disabled belt is expected not to move the body it is given.
		belt.impartForce(nerd.rigidbody);
		Eq(V(0, 0, 2.5f), nerd.transform.position);
		Send(go, "OnTriggerEnter", pad.collider); // a second body only counts
		Send(go, "OnTriggerExit", nerd.collider);
		// Two entries and one exit leave one contact; TurnOff then switches the lock's model back
		// to the off material.
		Eq(1, lck.contactCount);
		lck.TurnOff();
		Eq("off", go.transform.GetChild(0).renderer.material.name);

		// The pad disables the door and re-enables the belt the lock had disabled; it also
		// activates its one-node circuit, which is expected to launch exactly one pulse.
		Send(pad.gameObject, "OnTriggerEnter", nerd.collider);
		True(door.disabled);
		Assert.False(belt.disabled);
		True(controller.isActivated);
		Assert.Single(circuit.GetComponentsInChildren<CircuitPulseBehaviour>());
		Host.Run(1f, DT);
		Eq(y, door.transform.eulerAngles.y, 1);
		// Without requiresPressure, leaving the pad does not turn it off, so the door stays
		// disabled.
		Send(pad.gameObject, "OnTriggerExit", nerd.collider); // released but kept pressed: no requiresPressure
		True(door.disabled);
		// PressureOff toggles both again: the door turns back on and the belt goes back to
		// disabled.
		pad.PressureOff();
		Assert.False(door.disabled);
		True(belt.disabled);
		Frames(1);
		// One frame after the pad goes off, the pulse is gone and the START node is expected to be
		// gray.
		Assert.Empty(circuit.GetComponentsInChildren<CircuitPulseBehaviour>());
		Eq(Color.gray, circuit.transform.GetChild(0).renderer.material.color);
	}

	static FireBehaviour Fire(Vector3 at)
	{
		var go = Off("fire", at, Box, typeof(FireBehaviour));
		FireBehaviour fire = C<FireBehaviour>(go);
		// Fire, smoke and steam are three separate emitters; the tests read their emission, size
		// and particle counts.
		fire.fireEmitter = C<PE>(Child(go, "flames", at, typeof(PE)));
		fire.smokeEmitter = C<PE>(Child(go, "smoke", at, typeof(PE)));
		fire.steamEmitter = C<PE>(Child(go, "steam", at, typeof(PE)));
		return fire;
	}
	static GameObject Breakable(Vector3 at)
	{
		var go = Off("crate", at, Box, typeof(BreakableBehaviour));
		// Chunk copies are found later by the "Chunk" tag given to the prefab here.
		go.tag = Registry.TAG_BREAKABLE;
		var chunk = Off("chunk", at, Box, typeof(Rigidbody), Mr);
		chunk.tag = "Chunk";
		C<BreakableBehaviour>(go).ChunkPrefabs = new[] { chunk }.ToList();
		return go;
	}
	static Collision Hit(GameObject other, Vector3 point, Vector3 normal)
	{
		// A collision with a single contact at point, with normal.
		return new Collision { collider = other.collider, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
	}

	[Fact]
	public void NerdBurnsAtFireThatWaterPutsOutAndCollectsStarAndWreckingBallBreaksCrate()
	{
		GameScene();
		// An in-game GUI must be registered for the star to be counted.
		Registry.inGameGui = C<InGameGUIBehaviour>(Off("gui", V0, typeof(InGameGUIBehaviour)));
		FireBehaviour fire = Fire(V(2, 0, 0));
		// With maxhealth 4, the four rain hits below put the fire out.
		fire.maxhealth = 4f;
		var rain = Off("sprinkler", V(2, 3, 0), typeof(PE), typeof(RainBehaviour));
		var splash = C<RainBehaviour>(rain).splashEmitter = C<PE>(Child(rain, "splash", V0, typeof(PE)));
		var puddle = Off("puddle", V(0, 0, 2), Box, typeof(PuddleBehaviour));
		var mop = Off("mop", V(0, 0, 2), Box, typeof(Rigidbody), typeof(MopBehaviour));
		var star = Off("star", V(0, 0, -2), Box, typeof(CollectableBehaviour));
		C<CollectableBehaviour>(star).model = Child(star, "model", star.transform.position, Mr);
		var chain = Off("chain", V(5, 5, 0), typeof(Rigidbody));
		var ball = Child(chain, "ball", V(5, 0, 0), typeof(SphereCollider), typeof(Rigidbody), typeof(WreckingBallBehaviour));
		var crate = Breakable(V(6, 0, 0));
		On(fire.gameObject, rain, puddle, mop, star, chain, crate);
		NerdBehaviour nerd = Nerd(V0);
		Frames(1);
		LoadComplete();
		// The star was counted once the load completed.
		Eq(1, Registry.numStars);

		Send(fire.gameObject, "OnTriggerEnter", nerd.collider);
		Eq(NS.ONFIRE, nerd.currentstate);
		// Two drops: one at the fire's position and one falling onto it from above.
		rain.particleEmitter.Emit(V(2, 0, 0), V0, 1f, 1f, Color.white);
		rain.particleEmitter.Emit(V(2, 2, 0), Vector3.down, 1f, 1f, Color.white);
		for (int i = 0; i < 4; i++)
		{
			Send(rain, "OnParticleCollision", fire.gameObject);
			Send(fire.gameObject, "OnParticleCollision", rain);
		}
		// A splash appears at the fire's position for every rain hit, so four hits make four
		// splashes.
		Eq(V(2, 0, 0), splash.particles[0].position);
		Eq(4, splash.particleCount);
		Frames(1);
		// The fire component goes one frame after it is put out, and its object lingers for about
		// 3 s; steam is expected to have 5 particles.
		True(fire == null);
		Eq(5, fire.steamEmitter.particleCount);
		Host.Run(3f, DT);
		True(fire.gameObject == null);

		Send(puddle, "OnTriggerEnter", nerd.collider);
		// The puddle drops the nerd's drag to 0 while it is in the puddle and restores 1 when it
		// leaves; a mop entering the puddle removes it.
		Eq(0f, nerd.rigidbody.drag); // slides
		Send(puddle, "OnTriggerExit", nerd.collider);
		Eq(1f, nerd.rigidbody.drag);
		Send(puddle, "OnTriggerEnter", mop.collider);
		Frames(1);
		True(puddle == null);

		Send(star, "OnTriggerEnter", nerd.collider);
		Eq(1, Registry.numStarsCollected);
		True(C<CollectableBehaviour>(star).isCollected);
		// A collected star is gone within 0.6 s.
		Host.Run(0.6f, DT);
		True(star == null);

		// Ball and chain are kinematic, so the chain's set velocity is what the hit reads.
		chain.rigidbody.velocity = V(6, 0, 0);
		chain.rigidbody.isKinematic = true;
		ball.rigidbody.isKinematic = true;
		Send(ball, "OnCollisionEnter", Hit(crate, V(5.5f, 0, 0), Vector3.left));
		Frames(1);
		True(crate == null);
		GameObject[] chunks = GameObject.FindGameObjectsWithTag("Chunk");
		// Breaking spawns between five and nine chunks, all moving toward +x, the ball's
		// direction.
		Assert.InRange(chunks.Length, 5, 9);
		Assert.All(chunks, c => True(c.rigidbody.velocity.x > 0f));
		Host.Run(0.55f, DT);
		// After 0.55 s the chunks are fading, and by 1.05 s all of them are gone.
		Assert.All(chunks.Where(c => c != null), c => True(c.renderer.material.color.a < 1f));
		Host.Run(0.5f, DT);
		Assert.All(chunks, c => True(c == null));
	}

	[Fact]
	public void FireScalesItsEmittersWithHealthAndRegrows()
	{
		// This test runs without GameScene; the fire needs no level loading.
		FireBehaviour fire = Fire(V0);
		fire.fireEmitter.minEmission = 10f;
		fire.fireEmitter.maxEmission = 20f;
		fire.fireEmitter.maxSize = 2f;
		fire.smokeEmitter.maxEmission = 4f;
		fire.healthvel = 1f;
		var box = Off("box", V0, Box);
		On(fire.gameObject, box);
		Frames(1);
		// The trigger handler does nothing for a body that is not a nerd.
		Send(fire.gameObject, "OnTriggerStay", box.collider); // no nerd: nothing
		for (int i = 0; i < 5; i++) Send(fire.gameObject, "OnParticleCollision", box);
		Frames(1);
		// The expected values assume health falls by one per hit from 10 and regrows by healthvel
		// × DT each frame, with maximum values scaled by health/10. Five hits leave 5 + DT, so max
		// emission is 20 × (5 + DT)/10, just over 10.
		Eq(20f * (5f + DT) / 10f, fire.fireEmitter.maxEmission, 3);
		Eq(2f * (5f + DT) / 10f, fire.fireEmitter.maxSize, 3);
		Eq(4f * (5f + DT) / 10f, fire.smokeEmitter.maxEmission, 3);
		for (int i = 0; i < 5; i++) Send(fire.gameObject, "OnParticleCollision", box);
		Frames(1);
		// Ten hits in all, but the frame of regrowth in between keeps health above zero; the
		// minimum emission and size are then expected at fixed floor values of 0.5 and 0.1.
		True(fire != null); // regrown a little: not yet out
		Eq(0.5f, fire.fireEmitter.minEmission);
		Eq(0.1f, fire.fireEmitter.maxSize);
		// Ten seconds at healthvel 1 regrows the fire to full, and its emitters return to their
		// set values.
		Host.Run(10f, DT);
		Eq(20f, fire.fireEmitter.maxEmission, 0);
		Eq(10f, fire.fireEmitter.minEmission, 0);
	}

	[Fact]
	public void WreckingBallBreaksOnlyBreakablesHitFastEnough()
	{
		var ball = Off("ball", V0, typeof(SphereCollider), typeof(Rigidbody), typeof(WreckingBallBehaviour));
		ball.transform.parent = new GameObject("chain").transform;
		GameObject crate = Breakable(Vector3.right), wall = Off("wall", Vector3.left, Box);
		On(ball, crate, wall);
		ball.rigidbody.isKinematic = true;
		ball.rigidbody.velocity = V(4.9f, 0, 0);
		// At speed 4.9 the crate holds, and a wall without BreakableBehaviour never breaks; at 5
		// the crate breaks, so speed 5 is the least that breaks.
		Send(ball, "OnCollisionEnter", Hit(crate, Vector3.right, Vector3.left));
		ball.rigidbody.velocity = V(-5f, 0, 0);
		Send(ball, "OnCollisionEnter", Hit(wall, Vector3.left, Vector3.right));
		Frames(1);
		True(crate != null && wall != null);
		ball.rigidbody.velocity = V(5f, 0, 0);
		Send(ball, "OnCollisionEnter", Hit(crate, Vector3.right, Vector3.left));
		Frames(1);
		True(crate == null);
		Host.Run(1f, DT); // its chunks gone
		// a ball on a swinging body of its own parent's: that body's velocity breaks and carries the chunks
		var chain = Off("chain", V0, typeof(Rigidbody));
		// This ball has no rigidbody of its own, so the hit is judged by its parent's velocity of
		// 30, and chunks are expected to leave faster than 15 along x.
		var bare = Child(chain, "ball", V0, typeof(SphereCollider), typeof(WreckingBallBehaviour));
		crate = Breakable(Vector3.right);
		On(chain, crate);
		chain.rigidbody.isKinematic = true;
		chain.rigidbody.velocity = V(30f, 0, 0);
		Send(bare, "OnCollisionEnter", Hit(crate, Vector3.right, Vector3.up));
		Frames(1);
		True(crate == null);
		Assert.All(GameObject.FindGameObjectsWithTag("Chunk"), c => True(c.rigidbody.velocity.x > 15f, c.rigidbody.velocity.ToString()));
	}

	[Fact]
	public void GoalsStarsAndAttachablesSpinOneTurnALoop()
	{
		GameScene();
		var goal = Off("goal", V0, Box, typeof(HookGoalBehaviour));
		C<HookGoalBehaviour>(goal).model = Child(goal, "model", V0, Mr);
		var star = Off("star", V0, Box, typeof(CollectableBehaviour));
		C<CollectableBehaviour>(star).model = Child(star, "model", V0, Mr);
		var box = Off("box", V0, Box, typeof(Rigidbody), typeof(AttachableBehaviour));
		Child(box, "glow", V0, Mr, typeof(GlowBehaviour));
		var hook = Off("hook", V0, Box);
		hook.tag = Registry.TAG_HOOK;
		On(goal, star, box, hook);
		Frames(1);
		LoadComplete();
		Frames(2);
		float starY = star.transform.eulerAngles.y, boxY = box.transform.eulerAngles.y;
		// A quarter of the 30 s loop is 90 degrees of spin, allowed as 88 to 92 after wrapping
		// into 0 to 360.
		Host.Run(7.5f, DT); // a quarter of the 30 s idle loop
		Assert.InRange((star.transform.eulerAngles.y - starY + 360f) % 360f, 88f, 92f);
		Assert.InRange((box.transform.eulerAngles.y - boxY + 360f) % 360f, 88f, 92f);
		// A hook entering the goal collects it, which switches it to a 1 s turn.
		Send(goal, "OnTriggerEnter", hook.collider);
		Frames(15); // half the collected goal's 1 s loop
		Eq(180f, goal.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void StarCountsWithTheGameGuiAndOnlyNerdsCollectItOnce()
	{
		GameScene();
		// The early star wakes before any GUI is registered; only the star activated afterwards is
		// counted.
		GameObject early = Off("star", V0, typeof(CollectableBehaviour)), star = Off("star", V0, typeof(CollectableBehaviour));
		GameObject box = Off("box", V0, Box), nerd = Off("nerd", V0, Box);
		nerd.tag = Registry.TAG_NERD;
		C<CollectableBehaviour>(star).model = new GameObject("model");
		On(early, box, nerd);
		Frames(1);
		Registry.inGameGui = C<InGameGUIBehaviour>(Off("gui", V0, typeof(InGameGUIBehaviour)));
		On(star);
		Frames(1);
		Eq(1, Registry.numStars);
		// A box is not a nerd, so nothing is collected; the nerd's second entry adds nothing.
		Send(star, "OnTriggerEnter", box.collider);
		Assert.False(C<CollectableBehaviour>(star).isCollected);
		Send(star, "OnTriggerEnter", nerd.collider);
		Send(star, "OnTriggerEnter", nerd.collider);
		Eq(1, Registry.numStarsCollected);
	}

	[Fact]
	public void NerdSteppingOnTheHoldSwitchJumpsOnIsHeldForItsDurationThenSetBeside()
	{
		var holder = Off("switch", V(1, 0, -2), Box, typeof(HoldBehaviour));
		C<HoldBehaviour>(holder).duration = 1f;
		var body = Off("nerd", V(1, 2, 1), typeof(Rigidbody), Box, typeof(Animation), typeof(NerdAnimationController));
		var second = Off("nerd2", V(3, 0, 0), typeof(Rigidbody), Box, typeof(Animation), typeof(NerdAnimationController));
		body.tag = second.tag = Registry.TAG_NERD;
		var crate = Off("crate", V0, Box, typeof(Rigidbody));
		On(holder, body, second, crate);
		Frames(1);
		// The hold switch ignores a body that is not a nerd.
		Send(holder, "OnTriggerEnter", crate.collider);
		Assert.False(crate.rigidbody.isKinematic);
		// A nerd is held kinematic on the switch and plays JumpOnSwitch; a second nerd is refused
		// while the switch is taken.
		Send(holder, "OnTriggerEnter", body.collider);
		True(body.rigidbody.isKinematic);
		Eq("JumpOnSwitch", body.animation.playing);
		Send(holder, "OnTriggerEnter", second.collider); // one at a time
		Assert.False(second.rigidbody.isKinematic);
		// With duration 1, the hold lasts past 0.9 s and has ended by 1.1 s; the nerd is then
		// released at (1,0,1.4) and plays JumpOffSwitch.
		Host.Run(0.9f, DT);
		True(body.rigidbody.isKinematic);
		Host.Run(0.2f, DT);
		Assert.False(body.rigidbody.isKinematic);
		Eq(V(1, 0, 1.4f), body.transform.position);
		Eq("JumpOffSwitch", body.animation.playing);
	}

	[Fact]
	public void PathFollowerStartsOnceTheLevelHasLoadedAndStopsWhileOneLoads()
	{
		var path = Off("path", V0, typeof(iTweenPath));
		C<iTweenPath>(path).pathName = "loop";
		// A straight path 10 units long along x, followed at speed 10.
		C<iTweenPath>(path).nodes = new[] { V0, V(10, 0, 0) }.ToList();
		var mover = Off("bot", V0, typeof(FollowPathBehaviour));
		C<FollowPathBehaviour>(mover).pathName = "loop";
		C<FollowPathBehaviour>(mover).speed = 10f;
		On(path, mover);
		Frames(3);
		// Without a loader the follower never starts.
		Eq(V0, mover.transform.position); // no loader
		GameScene();
		Frames(3);
		Eq(V0, mover.transform.position); // loading
		Registry.levelLoader.loadComplete = true;
		// Half a second at speed 10 brings it about halfway, x near 5, facing +x (yaw 90).
		Host.Run(0.5f, DT);
		float x = mover.transform.position.x;
		Assert.InRange(x, 4f, 6f);
		Eq(90f, mover.transform.eulerAngles.y, 1);
		// While a level is loading the follower holds still; when loading completes it starts
		// again from the path's start.
		Registry.levelLoader.loadComplete = false;
		Frames(5);
		Eq(x, mover.transform.position.x, 1);
		Registry.levelLoader.loadComplete = true;
		Frames(3);
		True(mover.transform.position.x < x - 0.5f); // started again: back to the path's start
	}

	[Fact]
	public void VisualForcePushesWhatItHitsAndGroundStopsBounces()
	{
		var arm = new GameObject("arm");
		// The arm tilts down and forward, yet the pusher is expected to face level along +z after
		// a frame.
		arm.transform.LookAt(V(0, -1, 1));
		var pusher = Child(arm, "pusher", V0, Box, typeof(Rigidbody), typeof(VisualForceObjectBevhaviour));
		var ground = Off("ground", V0, Box, typeof(GroundBehaviour));
		GameObject a = Off("a", Vector3.forward, Box, typeof(Rigidbody)), b = Off("b", Vector3.up, Box, typeof(Rigidbody));
		On(pusher, ground, a, b);
		pusher.rigidbody.isKinematic = true;
		Frames(1);
		Eq(Vector3.forward, pusher.transform.forward);
		arm.transform.position = V(0, 0, 0.5f);
		Frames(1);
		Send(pusher, "OnCollisionEnter", Hit(a, Vector3.forward, V(0, 0.5f, -1)));
		// Only z speed is expected from the push, 5.5 in all.
		Eq(V(0, 0, 3f + 2.5f), a.rigidbody.velocity);
		a.rigidbody.velocity = V(1, 5, 1);
		b.rigidbody.velocity = V(1, 5, 1);
		b.rigidbody.isKinematic = true;
		// Ground contact zeroes the y velocity of a moving body but leaves a kinematic one
		// untouched.
		Send(ground, "OnCollisionEnter", Hit(a, V0, Vector3.up));
		Send(ground, "OnCollisionEnter", Hit(b, V0, Vector3.up));
		Eq(V(1, 0, 1), a.rigidbody.velocity);
		Eq(V(1, 5, 1), b.rigidbody.velocity);
	}

	static Mesh Quad()
	{
		// A single triangle, despite the name.
		return new Mesh { vertices = new[] { V0, Vector3.right, Vector3.forward }, triangles = new[] { 0, 1, 2 } };
	}
	static GameObject Part(GameObject parent, string name, Vector3 at)
	{
		// With no parent, the part is built at the top level.
		var go = parent == null ? Off(name, at, typeof(MeshFilter), Mr) : Child(parent, name, at, typeof(MeshFilter), Mr);
		C<MeshFilter>(go).sharedMesh = Quad();
		return go;
	}

	[Fact]
	public void ObjectToolsPrepareTheLevelOnLoad()
	{
		var walls = Off("walls", V(10, 0, 0), typeof(CombineMeshesBehaviour));
		Part(walls, "a", V(10, 0, 0));
		Part(walls, "b", V(12, 0, 0));
		var model = Off("nerdModel", V(3, 0, 0));
		model.transform.parent = new GameObject("level").transform;
		C<SkinnedMeshRenderer>(Child(model, "body", V0, typeof(SkinnedMeshRenderer))).sharedMesh = Quad();
		model.AddComponent<GenerateMeshBehaviour>();
		var plane = Off("ground", V0, typeof(MeshFilter), typeof(SimplifyPlaneMeshBehaviour));
		C<SimplifyPlaneMeshBehaviour>(plane).size = 2f;
		var line = Off("wire", V0, typeof(LineRendererBehaviour));
		GameObject from = Off("from", V(1, 2, 3)), to = Off("to", V(4, 5, 6));
		C<LineRendererBehaviour>(line).points = new[] { from.transform, to.transform }.ToList();
		var room = Off("room", V0);
		room.transform.localScale = V(2, 1, 3);
		var panel = Child(room, "panel", V0, Mr, typeof(WallPanelBehaviour));
		panel.transform.localScale = V(1.5f, 1, 0.6f);
		C<WallPanelBehaviour>(panel).scaleTop = true;
		var wire = Off("wireframe", V0, typeof(KillOnAwakeBehaviour));
		var log = Off("log", V0, typeof(LogButtonsBehaviour));
		On(walls, model, plane, line, from, to, room, wire, log);
		// Console output is captured here so the log buttons' lines can be checked, and standard
		// output is restored afterwards.
		var output = new System.IO.StringWriter();
		Console.SetOut(output);
		Debug.quiet = false;
		Frames(1);
		Send(log, "OnApplicationPause", true);
		Send(log, "OnApplicationFocus", false);
		Send(log, "OnApplicationQuit", null);
		Debug.quiet = true;
		Console.SetOut(new System.IO.StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

		Mesh combined = C<MeshFilter>(walls).mesh;
		// Part b sits 2 units right of the walls object, so its vertices come shifted by (2,0,0),
		// and its triangle indices follow on from part a's.
		Eq(new[] { V0, Vector3.right, Vector3.forward, V(2, 0, 0), V(3, 0, 0), V(2, 0, 1) }, combined.vertices);
		Eq(new[] { 0, 1, 2, 3, 4, 5 }, combined.triangles);
		True(walls.renderer.enabled);
		// The children are destroyed once combined, and the walls object renders the result
		// itself.
		Eq(0, walls.transform.childCount);

		// The outline is expected to be named after the model plus "outline", placed at the
		// model's position under the same parent, with a child named after each part plus
		// "Outline" that shares the skinned mesh and casts no shadows.
		var outline = GameObject.Find("nerdModeloutline");
		Eq(model.transform.parent, outline.transform.parent);
		Eq(V(3, 0, 0), outline.transform.position);
		var copy = outline.transform.GetChild(0).gameObject;
		Eq("bodyOutline", copy.name);
		Assert.Same(C<SkinnedMeshRenderer>(model.transform.GetChild(0).gameObject).sharedMesh, C<MeshFilter>(copy).mesh);
		Assert.False(copy.renderer.castShadows);

		Mesh quad = C<MeshFilter>(plane).mesh;
		// With size 2 the plane becomes a square with corners at ±2, two triangles, and every
		// normal pointing up.
		Eq(new[] { V(-2, 0, 2), V(2, 0, 2), V(-2, 0, -2), V(2, 0, -2) }, quad.vertices);
		Eq(new[] { 0, 1, 2, 1, 3, 2 }, quad.triangles);
		Assert.All(quad.normals, n => Eq(Vector3.up, n));

		Eq(new[] { V(1, 2, 3), V(4, 5, 6) }, C<LineRenderer>(line).positions);
		// The line's points follow their transforms every frame.
		to.transform.position = Vector3.one;
		Frames(1);
		Eq(Vector3.one, C<LineRenderer>(line).positions[1]);

		// The room is scaled (2,1,3) and the panel (1.5,1,0.6); with scaleTop the texture scale is
		// expected to be (6,4).
		Eq(new Vector2(6, 4), panel.renderer.material.GetTextureScale("_MainTex"));
		True(wire == null);
		foreach (string w in new[] { "GOOOOOO!", "PAUSE", "FOCUS", "QUIT" }) Assert.Contains("LOG_BUTTONS " + w, output.ToString());
	}

	[Fact]
	public void ObjectToolsFollowTheirSettings()
	{
		var outside = Part(null, "outside", V(0, 1, 0));
		var list = Off("list", V0, typeof(CombineMeshesBehaviour));
		var kept = Part(list, "kept", V0);
		var combine = C<CombineMeshesBehaviour>(list);
		// COMBINE_OBJECT_LIST combines only the listed outside part, at its world height of 1, and
		// hides that part's renderer. The unlisted child stays visible, and destoryChildren false
		// keeps both objects.
		combine.method = CombineMeshesBehaviour.COMBINE_METHOD.COMBINE_OBJECT_LIST;
		combine.objectList = new[] { C<MeshFilter>(outside) }.ToList();
		combine.destoryChildren = false;
		// combineOnAwake combines on activation, before any frame runs.
		combine.combineOnAwake = true;
		Application.isEditor = true;
		GameObject editorOnly = Off("e", V0, typeof(KillOnAwakeBehaviour)), off = Off("d", V0, typeof(KillOnAwakeBehaviour));
		C<KillOnAwakeBehaviour>(editorOnly).onlyInEditor = true;
		C<KillOnAwakeBehaviour>(off).disabled = true;
		var room = Off("room", V0);
		room.transform.localScale = V(2, 1, 3);
		string[] flags = { "parentTileX", "parentTileZ", "localTileX", "localTileZ" };
		// Each pair gives the indices into flags that are set true on one panel, e.g. {2,0} sets
		// localTileX and parentTileX.
		int[][] pairs = { new[] { 2, 0 }, new[] { 2, 1 }, new[] { 3, 0 }, new[] { 3, 1 }, new[] { 0, 1 } };
		GameObject[] panels = pairs.Select(pair =>
		{
			var p = Child(room, "panel", V0, Mr, typeof(WallPanelBehaviour));
			p.transform.localScale = V(1.2f, 1, 0.7f);
			foreach (int f in pair) typeof(WallPanelBehaviour).GetField(flags[f]).SetValue(C<WallPanelBehaviour>(p), true);
			return p;
		}).ToArray();
		On(outside, list, editorOnly, off, room);
		Eq(new[] { V(0, 1, 0), V(1, 1, 0), V(0, 1, 1) }, C<MeshFilter>(list).mesh.vertices);
		Assert.False(outside.renderer.enabled);
		True(kept.renderer.enabled);
		Frames(1);
		True(outside != null && kept != null);
		// onlyInEditor kills the object only when Application.isEditor is true; disabled keeps it
		// from killing itself at all.
		True(editorOnly == null);
		True(off != null);
		Eq(new[] { 5f, 8f, 3f, 5f, 1f }, panels.Select(p => p.renderer.material.GetTextureScale("_MainTex").x));
		Application.isEditor = false;
		var player = Off("e", V0, typeof(KillOnAwakeBehaviour));
		C<KillOnAwakeBehaviour>(player).onlyInEditor = true;
		On(player);
		Frames(1);
		True(player != null);
	}
}
