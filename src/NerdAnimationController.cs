/*
 * Drives a character's animation clips from its rigidbody's speed with a small state machine.
 * SetCurrentState cross-fades to the clip named for the new state and picks a handler delegate,
 * which Update invokes every frame. Handlers compare the squared velocity against squared
 * thresholds and call SetCurrentState again to move between idle, walking and running, within the
 * frowning or the smiling reaching states, or back to idle once a timed button or lever action
 * ends. Outside callers start the timed actions and the switch jumps through the public methods.
 */
using UnityEngine;

/// <summary>
/// Both components are read every frame by the handlers and by SetCurrentState, so Unity adds them
/// to the object if they are missing.
/// </summary>
[RequireComponent (typeof (Rigidbody))]
[RequireComponent (typeof (Animation))]
public class NerdAnimationController : MonoBehaviour {

	/// <summary>
	/// Each value's integer doubles as the index into animNames, so the two lists must keep the
	/// same order and length.
	/// </summary>
	public enum ANIM_STATE
	{
		IDLE,
		WALK,
		RUN,
		WALK_HAPPY,
		RUN_HAPPY,
		REACH_HOP_FROWN,
		REACH_RUN_FROWN,
		REACH_HOP_SMILE,
		REACH_RUN_SMILE,
		SLIDE_HOP,
		SLIDE_ROLL,
		SLIDE_SLIP,
		FIRE_RUN,
		CHAIR_FLIP_OUT,
		CHAIR_WORK,
		CHAIR_HOP,
		CHAIR_HOP_WORK,
		JUMP_OFF,
		JUMP_ON,
		COWER,
		LEVER_PULL,
		BUTTON_PUSH,
		REACH_RUN_MANIC,
		HAPPY_DANCE,
		STUNNED,
		GAMING
	}

	/// <summary>
	/// Clip names looked up by (int)ANIM_STATE; for example REACH_RUN_MANIC is 22 and picks
	/// "ReachingRunManic".
	/// </summary>
	static public string[] animNames = {
		"Idle",
		"Walk",
		"Run",
		"WalkHappy",
		"RunHappy",
		"ReachingHopFrown",
		"ReachingRunFrown",
		"ReachingHopSmile",
		"ReachingRunSmile",
		"SlideHop",
		"SlideRoll",
		"SlideSlip",
		"FireRun",
		"ChairFlipOut",
		"ChairWorking",
		"HopInChairAndSit",
		"HopInChairAndWork",
		"JumpOffSwitch",
		"JumpOnSwitch",
		"Cower",
		"LeverPull",
		"PushingButtons",
		"ReachingRunManic",
		"HappyDance",
		"Stunned",
		"PlayingGame"
	};

	public ANIM_STATE initialState = ANIM_STATE.IDLE;
	public ANIM_STATE currAnimState = ANIM_STATE.IDLE;
	protected delegate void StateHandlingDelegate();
	/// <summary>
	/// Assigned only by SetCurrentState, so it stays null until Start runs, and Update invokes it
	/// without a check.
	/// </summary>
	protected StateHandlingDelegate handleCurrentState;
	
	protected float pushButtonsTimer;
	protected float pullLeverTimer;
	
	/// <summary>
	/// Speeds in units per second; handlers square them to compare with velocity.sqrMagnitude, so
	/// runThreshold 100 means a squared speed above 10000 counts as running.
	/// </summary>
	public float walkThreshold = 0.1f;
	public float runThreshold = 100.0f;
	public float sprintThreshold = 150.0f;
	
	/// <summary>
	/// Seconds a button or lever action lasts before its handler returns to IDLE.
	/// </summary>
	protected float pushButtonsTime = 3.0f;
	protected float pullLeverTime = 3.0f;

	// Use this for initialization
	void Start() {
		SetCurrentState(initialState);
	}
	
	// Update is called once per frame
	void Update () {
		handleCurrentState();
	}
	public void startLooping() {
		animation.wrapMode = WrapMode.Loop;
	}
	public void setDefaultLooping() {
		animation.wrapMode = WrapMode.Default;
	}
	
	/// <summary>
	/// Cross-fades on every call, even when the state is unchanged. States without a case, such as
	/// IDLE, WALK_HAPPY or JUMP_ON, fall to HandleIdleState, so they last only while the speed
	/// stays at or below walkThreshold and then switch to WALK or RUN.
	/// </summary>
	public void SetCurrentState(ANIM_STATE state)
	{
		currAnimState = state;
		animation.CrossFade(animNames[(int) state]);

		switch (currAnimState)
		{
			case ANIM_STATE.LEVER_PULL:
				handleCurrentState = new StateHandlingDelegate(this.HandleLeverState);
				break;
			case ANIM_STATE.BUTTON_PUSH:
				handleCurrentState = new StateHandlingDelegate(this.HandleButtonsState);
				break;
			case ANIM_STATE.RUN:
				handleCurrentState = new StateHandlingDelegate(this.HandleRunningState);
				break;
			case ANIM_STATE.WALK:
				handleCurrentState = new StateHandlingDelegate(this.HandleWalkingState);
				break;
			case ANIM_STATE.CHAIR_HOP_WORK:
				handleCurrentState = new StateHandlingDelegate(this.HandleHopandWorkState);
				break;
			case ANIM_STATE.REACH_HOP_SMILE:
				handleCurrentState = new StateHandlingDelegate(this.HandleHopSmileState);
				break;
			case ANIM_STATE.REACH_RUN_SMILE:
				handleCurrentState = new StateHandlingDelegate(this.HandleRunSmileState);
				break;
			// Waits for movement as cowering does, the frowning twin of the smiling hop.
			case ANIM_STATE.REACH_HOP_FROWN:
				handleCurrentState = new StateHandlingDelegate(this.HandleCowerState);
				break;
			case ANIM_STATE.COWER:
				handleCurrentState = new StateHandlingDelegate(this.HandleCowerState);
				break;
			case ANIM_STATE.REACH_RUN_FROWN:
				handleCurrentState = new StateHandlingDelegate(this.HandleRunFrownState);
				break;
			case ANIM_STATE.CHAIR_WORK:
				handleCurrentState = new StateHandlingDelegate(this.HandleHopandWorkState);
				break;
			case ANIM_STATE.FIRE_RUN:
				handleCurrentState = new StateHandlingDelegate(this.HandleSprintFrownState);
				break;
			case ANIM_STATE.REACH_RUN_MANIC:
				handleCurrentState = new StateHandlingDelegate(this.HandleSprintSmileState);
				break;
			case ANIM_STATE.STUNNED:
				handleCurrentState = new StateHandlingDelegate(this.HandleStunnedState);
				break;
			case ANIM_STATE.GAMING:
				handleCurrentState = new StateHandlingDelegate(this.DoNothing);
				break;
			default:
				handleCurrentState = new StateHandlingDelegate(this.HandleIdleState);
				break;
		}
	}
	
	
	protected void HandleStunnedState()
	{
		
	}
	
	protected void HandleSprintFrownState()
	{
		if (rigidbody.velocity.sqrMagnitude < walkThreshold * walkThreshold)
		{
			SetCurrentState(ANIM_STATE.COWER);
		}
		else if (rigidbody.velocity.sqrMagnitude < runThreshold * runThreshold)
		{
			SetCurrentState(ANIM_STATE.REACH_RUN_FROWN);
		}
		
		// Runs after any state change above, so the speed is set on the new state's clip; at a
		// speed of 5 the squared magnitude is 25 and the clip plays at 25 / 25 + 0.5 = 1.5.
		animation[animNames[(int)currAnimState]].speed = rigidbody.velocity.sqrMagnitude / 25.0f + 0.5f;
	}
	
	protected void HandleRunFrownState()
	{
		if (rigidbody.velocity.sqrMagnitude < walkThreshold * walkThreshold)
		{
			SetCurrentState(ANIM_STATE.COWER);
		}
		else if (rigidbody.velocity.sqrMagnitude > runThreshold * runThreshold)
		{
			SetCurrentState(ANIM_STATE.FIRE_RUN);
		}

		animation[animNames[(int)currAnimState]].speed = rigidbody.velocity.sqrMagnitude / 25.0f + 0.5f;
	}

	/// <summary>
	/// The faster threshold is checked first, so a jump from rest to above runThreshold goes
	/// straight to FIRE_RUN instead of passing through REACH_RUN_FROWN.
	/// </summary>
	protected void HandleCowerState()
	{
		if (rigidbody.velocity.sqrMagnitude > runThreshold * runThreshold)
		{
			SetCurrentState(ANIM_STATE.FIRE_RUN);
		}
		else if (rigidbody.velocity.sqrMagnitude > walkThreshold * walkThreshold)
		{
			SetCurrentState(ANIM_STATE.REACH_RUN_FROWN);
		}
	}
	
	protected void HandleSprintSmileState()
	{
		if (rigidbody.velocity.sqrMagnitude < walkThreshold * walkThreshold)
		{
			SetCurrentState(ANIM_STATE.REACH_HOP_SMILE);
		}
		else if (rigidbody.velocity.sqrMagnitude < runThreshold * runThreshold)
		{
			SetCurrentState(ANIM_STATE.REACH_RUN_SMILE);
		}
		
		animation[animNames[(int)currAnimState]].speed = rigidbody.velocity.sqrMagnitude / 25.0f + 0.5f;
	}
	
	protected void HandleRunSmileState()
	{
		if (rigidbody.velocity.sqrMagnitude < walkThreshold * walkThreshold)
		{
			SetCurrentState(ANIM_STATE.REACH_HOP_SMILE);
		}
		else if (rigidbody.velocity.sqrMagnitude > runThreshold * runThreshold)
		{
			SetCurrentState(ANIM_STATE.REACH_RUN_MANIC);
		}

		animation[animNames[(int)currAnimState]].speed = rigidbody.velocity.sqrMagnitude / 25.0f + 0.5f;
	}

	protected void HandleHopSmileState()
	{
		if (rigidbody.velocity.sqrMagnitude > runThreshold * runThreshold)
		{
			SetCurrentState(ANIM_STATE.REACH_RUN_MANIC);
		}
		else if (rigidbody.velocity.sqrMagnitude > walkThreshold * walkThreshold)
		{
			SetCurrentState(ANIM_STATE.REACH_RUN_SMILE);
		}
	}
	
	public void HandleHopandWorkState()
	{
		
	}

	/// <summary>
	/// The timer is reset here because SetCurrentState leaves it alone; entering BUTTON_PUSH
	/// through SetCurrentState directly keeps whatever time had already accumulated.
	/// </summary>
	public void StartPushingButtons()
	{
		pushButtonsTimer = 0.0f;
		SetCurrentState(ANIM_STATE.BUTTON_PUSH);
	}

	public void StartPullingLever()
	{
		pullLeverTimer = 0.0f;
		SetCurrentState(ANIM_STATE.LEVER_PULL);
	}
	protected void HandleButtonsState()
	{
		pushButtonsTimer += Time.deltaTime;
		// Strict comparison: with the default 3 seconds the state ends on the first frame whose
		// accumulated time passes 3.0.
		if (pushButtonsTimer > pushButtonsTime)
		{
			SetCurrentState(ANIM_STATE.IDLE);
		}
	}

	protected void HandleLeverState()
	{
		pullLeverTimer += Time.deltaTime;
		if (pullLeverTimer > pullLeverTime)
		{
			SetCurrentState(ANIM_STATE.IDLE);
		}
	}

	protected void HandleOnFireState()
	{

	}

	protected void HandleIdleState()
	{
		if (rigidbody.velocity.sqrMagnitude > runThreshold * runThreshold)
		{
			SetCurrentState(ANIM_STATE.RUN);
		}
		else if (rigidbody.velocity.sqrMagnitude > walkThreshold * walkThreshold)
		{
			SetCurrentState(ANIM_STATE.WALK);
		}
	}

	protected void HandleWalkingState()
	{
		if (rigidbody.velocity.sqrMagnitude < walkThreshold * walkThreshold)
		{
			SetCurrentState(ANIM_STATE.IDLE);
		}
		else if (rigidbody.velocity.sqrMagnitude > runThreshold * runThreshold)
		{
			SetCurrentState(ANIM_STATE.RUN);
		}
		
		// Unlike the other speed updates this divides by runThreshold, so a squared speed of 50
		// with runThreshold 100 gives 50 / 100 + 0.5 = 1.0.
		animation[animNames[(int)currAnimState]].speed = rigidbody.velocity.sqrMagnitude / runThreshold + 0.5f;
	}
	
	protected void HandleRunningState()
	{
		if (rigidbody.velocity.sqrMagnitude < walkThreshold * walkThreshold)
		{
			SetCurrentState(ANIM_STATE.IDLE);
		}
		else if (rigidbody.velocity.sqrMagnitude < runThreshold * runThreshold)
		{
			SetCurrentState(ANIM_STATE.WALK);
		}

		animation[animNames[(int)currAnimState]].speed = rigidbody.velocity.sqrMagnitude / 25.0f + 0.5f;
	}

	/// <summary>
	/// Handler for GAMING, so that state never leaves by itself and must be replaced by another
	/// SetCurrentState call.
	/// </summary>
	protected void DoNothing()
	{
		
	}
	
	/// <summary>
	/// JUMP_ON has no handler case, so it gets HandleIdleState and gives way to WALK or RUN as soon
	/// as the rigidbody moves faster than walkThreshold.
	/// </summary>
	public void JumpOnToSwitch()
	{
		Debug.Log("++++I am in the jumping code");
		SetCurrentState(ANIM_STATE.JUMP_ON);
	}
	
	public void JumpOffSwitch()
	{
		SetCurrentState(ANIM_STATE.JUMP_OFF);
	}
}
