/*
 * Runs one nerd character as a state machine that reacts to attracting and repelling forces, taps,
 * collisions, fire, water, locks, levers, goal chairs and a handheld game. State changes in this
 * class go through ChangeState, which stores the state and points handleCurrentState at a
 * per-frame handler. Update calls that handler, then clamps velocity, then plays panting sounds.
 * Event methods enter states through TryState, which refuses a state of lower priority than the
 * current one. Timer callbacks and the chair and extinguish paths call ChangeState directly.
 * ForceStart and ForceStop keep a list of forces whose last entry picks the emotion, animation,
 * sound and speed cap.
 */
using UnityEngine;
using System.Collections.ObjectModel;
using System.Collections.Generic;

public class NerdBehaviour : ForceListener
{
    public enum NERD_TYPE
    {
        RED,
        BLUE,
        GREEN,
        YELLOW,
        ALL
    }

	/// <summary>
	/// Signature of the per-frame handler. ChangeState reassigns it and Update calls it without a
	/// null check, so Start must set it by entering IDLE before the first Update runs.
	/// </summary>
	protected delegate void StateHandlingDelegate();
	protected StateHandlingDelegate handleCurrentState;

    /// <summary>
    /// Speed of a tagged attachable or hook body above which a collision stuns the nerd. It is
    /// compared with the plain magnitude, not the squared one.
    /// </summary>
    static float knockOutVel = 20f;

	public enum NERD_STATE
	{
		NOTHING,
		IDLE,
		WANDERING,
		RUNNING,
		GOAL,
		STUNNED,
		UNLOCKING,
        ONFIRE,
        OUTGOAL,
        GAMING
	}
	
	public NerdBehaviour.NERD_TYPE type;
	public NerdBehaviour.NERD_STATE currentstate;
	private EmoticonBehavior emoticon;
	private WanderBehaviour wander;
	private NerdAnimationController animator;
    protected Vector3 startEmoScale;
	/// <summary>
	/// The stun, unlocking and chair timers advance only when their matching state handler calls
	/// Update on them.
	/// </summary>
	protected SimpleTimer stunTimer = new SimpleTimer();
	protected float stunTime = 2.5f;
	protected SimpleTimer unlockingTimer = new SimpleTimer();
	protected float unlockingTime = 1.25f;
	protected Vector3 startPos;
    protected Quaternion startRotation;
    protected int touchMask;
    protected float idleToWanderCounter = 0f;
    public float idleToWanderTime = 3f;
    /// <summary>
    /// Attracting forces fill this counter in ForceImpart while the nerd is in GOAL, and
    /// HandleGoalState drains it. Reaching chairDistractionTime makes the nerd leave the chair.
    /// </summary>
    protected float chairDistractionCounter = 0.0f;
    protected SimpleTimer jumpInChairTimer = new SimpleTimer();
    protected float jumpInChairTime = 1.25f;
    protected SimpleTimer jumpOutOfChairTimer = new SimpleTimer();
    protected float jumpOutOfChairTime = 1.25f;
    public float chairDistractionTime = 5.0f;
    protected float chairDistractionRateMultiplier = 2.0f;
    /// <summary>
    /// The caps are squared so they can be compared with sqrMagnitude. A cap of 25 allows speed 5
    /// normally, and 75 allows about 8.66 when the top force repels.
    /// </summary>
    public float speedLimitSq = 25.0f;
    public float repelSpeedLimitSq = 75.0f;
    /// <summary>
    /// Panting starts above this value minus one, so 49, which is speed 7 with the defaults. The
    /// normal cap of 25 never reaches it, so with default values only repel-capped motion pants.
    /// </summary>
    public float pantingSpeedSq = 50.0f;
    
	public int wallForce = 5;
    public float hitRange = 1.25f;
   
	private static Vector3 rayoffset = new Vector3(0.0f, 0.25f, 0.0f);

    private Transform blobTransform;

    public GameObject indicatorObject;
    public Material indicatorAttractMaterial;
    public Material indicatorRepelMaterial;
    /// <summary>
    /// Priority of each NERD_STATE in enum order: NOTHING, IDLE, WANDERING and RUNNING are 0,
    /// STUNNED is 1, ONFIRE 2, GAMING 3, UNLOCKING 4, OUTGOAL 5 and GOAL 6. TryState indexes this
    /// array by the state's integer value, so its length must match the enum.
    /// </summary>
    private int[] state_priorities = {0,0,0,0,6,1,4,2,5,3};

    private float firehealth = 0f;
    public float maxfirehealth = 5f;

	public ParticleEmitter[] flames;

    public string victorySoundName;
    public string stunnedSoundName;
    public string[] soundAttractedNames;
    public string[] soundRepelledNames;
    public string[] soundPantingNames;
    public string hopInChairSoundName;
    public string flipOutOfChairSoundName;
    /// <summary>
    /// Index of the last clip played from each bank, or -1 for none, so PlayRandomSound can avoid
    /// playing the same clip twice in a row.
    /// </summary>
    private int lastAttractedSound = -1;
    private int lastRepelledSound = -1;
    private int lastPantingSound = -1;
    private AudioSource audioSource;
   
	/// <summary>
	/// The last entry is treated as the dominant force. It picks the emotion, animation and sound
	/// in SetEmoAnimState and the speed cap in ConstrainVelocity.
	/// </summary>
	public Collection<ForceImparterBehaviour> forces = new Collection<ForceImparterBehaviour>();

    private void Awake()
    {
        // Spawn pose that Respawn restores.
        startPos = transform.position;
        startRotation = transform.rotation;
		// The timers report completion through these callbacks, which move the nerd out of timed
		// states.
		unlockingTimer.onComplete = OnUnlockComplete;
		stunTimer.onComplete = OnStunComplete;
        jumpInChairTimer.onComplete = OnJumpInChairComplete;
        jumpOutOfChairTimer.onComplete = OnJumpOutOfChairComplete;
        // The tap raycast in DetectTouch hits only layer 8.
        touchMask = 1 << 8;
        Registry.nerds.Add(this);
        // Physics stays off until the level finishes loading; InitNerd turns it back on and
        // unsubscribes itself. A respawn runs this again, so any earlier subscription goes first.
        rigidbody.isKinematic = true;
        Registry.OnLevelLoadComplete -= InitNerd;
        Registry.OnLevelLoadComplete += InitNerd;
    }

	/// <summary>
	/// Caches components, enters IDLE so handleCurrentState is set, and hides the indicator.
	/// </summary>
	void Start () 
	{
		emoticon = GetComponentInChildren<EmoticonBehavior>();
		wander = GetComponent<WanderBehaviour>();
		animator = GetComponent<NerdAnimationController>();
        ChangeState(NERD_STATE.IDLE);
        blobTransform = transform.Find("blob shadow");
        indicatorObject.renderer.enabled = false;
        // The indicator is unparented so it does not rotate with the nerd. setIndicatorDir and
        // ConstrainIndicator position it by hand.
        indicatorObject.transform.parent = null;
        // ForceImpart restores this scale when a chair distraction completes.
        startEmoScale = emoticon.transform.localScale;
        audioSource = GetComponent<AudioSource>();
        if (Registry.soundManager != null)
        {
            
            audioSource.volume = Registry.soundManager.soundVolume;
        }
	}

    /// <summary>
    /// Level-load handler that enables physics and unsubscribes itself, so it runs once per
    /// subscription.
    /// </summary>
    public void InitNerd()
    {
		print("INIT THE NERD");
		rigidbody.isKinematic = false;
		Registry.OnLevelLoadComplete -= InitNerd;
    }

    /// <summary>
    /// Unsubscribes from the static event so it stops calling into a destroyed nerd.
    /// </summary>
    void OnDestroy()
    {
        Registry.OnLevelLoadComplete -= InitNerd;
    }

    public void setIndicatorDir(Vector3 sourcePos)
    {
        // Puts the detached indicator on the nerd, raised 0.002 units, and turns it toward
        // sourcePos.
        indicatorObject.transform.position = transform.position + Vector3.up * 0.002f;
        indicatorObject.transform.LookAt(sourcePos);
    }

	public NerdBehaviour.NERD_STATE getCurrentState()
	{
		return this.currentstate;
	}

    /// <summary>
    /// Refuses a state only when its priority is strictly lower than the current one, so equal
    /// priority is accepted. Asking for the current state returns true while ChangeState does
    /// nothing. Example: STUNNED (1) succeeds over RUNNING (0), but RUNNING returns false while
    /// UNLOCKING (4) is active.
    /// </summary>
    private bool TryState(NERD_STATE newstate)
    {
        if (state_priorities[(int)newstate] < state_priorities[(int)currentstate])
        {
            return false;
        }
        ChangeState(newstate);
        return true;
    }

    // Change StateMachine state
    private void ChangeState(NERD_STATE newstate)
    {
        // Re-entering the same state does nothing, so the setup below, such as counter resets and
        // emoticon changes, runs only on a real change.
        if (newstate == currentstate)
        {
            return;
        }
        switch (newstate)
        {
            case NERD_STATE.GOAL:
                handleCurrentState = HandleGoalState;
                break;
            case NERD_STATE.OUTGOAL:
                handleCurrentState = HandleOutGoalState;
                break;
            case NERD_STATE.IDLE:
                idleToWanderCounter = 0f;
                handleCurrentState = HandleIdleState;
                break;
            case NERD_STATE.WANDERING:
                handleCurrentState = HandleWanderState;
                emoticon.changeEmoState(EmoticonBehavior.EMO_STATE.BORED);
                break;
            case NERD_STATE.STUNNED:
                handleCurrentState = HandleStunState;
                break;
            case NERD_STATE.UNLOCKING:
                handleCurrentState = HandleUnlockingState;
                break;
            case NERD_STATE.RUNNING:
                idleToWanderCounter = 0f;
                handleCurrentState = DoNothing; // setEmoAnimState already handled
                break;
            // A burning nerd reuses the wander handler, so it keeps moving around on its own.
            case NERD_STATE.ONFIRE:
                handleCurrentState = HandleWanderState;
                emoticon.changeEmoState(EmoticonBehavior.EMO_STATE.ANGRY);
                break;
            case NERD_STATE.GAMING:
                handleCurrentState = DoNothing;
                break;
            default:
                handleCurrentState = DoNothing;
                break;
        }
        currentstate = newstate;
    }

    protected void DoNothing()
    {
    }
    protected void HandleUnlockingState()
    {
        // unlocking state - transitions handled in LockEncountered()
        unlockingTimer.Update(Time.deltaTime);
    }

    protected void HandleStunState()
    {
        // stun state - transitions handled in OnTouch()
        stunTimer.Update(Time.deltaTime);
    }

    protected void HandleGoalState()
    {
        // goal state : do chair work animation and constrain position
        jumpInChairTimer.Update(Time.deltaTime); // update this so that it knows to stop jumping
        // The counter drains at real-time rate every frame, so a distraction has to be kept up or
        // it decays back to zero.
        if (chairDistractionCounter > 0f)
        {
            chairDistractionCounter -= Time.deltaTime;
            emoticon.countdownEmoState(chairDistractionCounter, chairDistractionTime);
        }
        else
        {
            chairDistractionCounter = 0f;
        }
    }
    protected void HandleOutGoalState()
    {
        jumpOutOfChairTimer.Update(Time.deltaTime);
    }

    protected void HandleWanderState()
    {
        //wander state : call the wander behavior
        wander.HandleWander();
    }

    protected void HandleButtonsState()
    {
    }

    protected void HandleIdleState()
    {
        if (forces.Count > 0)
        {
            ChangeState(NERD_STATE.RUNNING);
        }
    }

	void Update () 
	{
		handleCurrentState();
        ConstrainVelocity();
        DoPanting();
	}
	
    public void SetRotation()
    {
        transform.LookAt(transform.position + rigidbody.velocity);
    }

	public void DetectWalls()
	{
		Vector3 d = transform.TransformDirection(Vector3.forward);
        d.y = 0f;
		RaycastHit hit;
		if(Physics.Raycast(transform.position + rayoffset , d, out hit, hitRange, 1 << Registry.wall_layer))
		{
            rigidbody.AddForce(hit.normal * wallForce);
		}
	}

    public void ConstrainIndicator()
    {
        indicatorObject.transform.position = transform.position + Vector3.up * 0.002f;
    }

    public void DoPanting()
    {
        if(Registry.soundManager != null && !audioSource.isPlaying)
        {
            if (rigidbody.velocity.sqrMagnitude > ( pantingSpeedSq - 1 ))
            {
                PlayRandomSound(soundPantingNames, ref lastPantingSound);
            }
        }
    }

    public void ConstrainVelocity()
    {
        if (rigidbody.isKinematic == true)
        {
            return;
        }
        if ( forces.Count > 0 && !(forces[forces.Count-1].attract) )
        {
            if (rigidbody.velocity.sqrMagnitude > repelSpeedLimitSq)
            {
                rigidbody.velocity = rigidbody.velocity.normalized * Mathf.Sqrt(repelSpeedLimitSq);
            }
        }
        else
        {
            if (rigidbody.velocity.sqrMagnitude > speedLimitSq)
            {
                rigidbody.velocity = rigidbody.velocity.normalized * Mathf.Sqrt(speedLimitSq);
            }
        }
    }

	/// <summary>
	/// In GOAL, an attracting force adds 2 × deltaTime per call while HandleGoalState removes
	/// deltaTime per frame. With one call per frame the net gain is deltaTime, so the default
	/// 5-second threshold needs about 5 seconds of steady attraction. Repelling forces do nothing
	/// in the chair. STUNNED, UNLOCKING, ONFIRE and OUTGOAL ignore forces entirely, and every other
	/// state passes the force to the base class.
	/// </summary>
	public override void ForceImpart(ForceImparterBehaviour force)
	{ // doesn't impart force if nerd is in goal state
        switch (getCurrentState())
        {
            case NERD_STATE.GOAL:
                // increment chairDistracted counter and set emotion
                if (!Registry.levelCompleted && force.attract == true)
                {
                    chairDistractionCounter += Time.deltaTime * chairDistractionRateMultiplier;
                    if (chairDistractionCounter >= chairDistractionTime)
                    {
                        chairDistractionCounter = 0f;
                        StopWorking();
                        // Restores the scale captured in Start before showing the attracting
                        // force's emotion.
                        emoticon.transform.localScale = startEmoScale;
                        emoticon.changeEmoState(force.emotion);
                    }
                    else
                    {
                        emoticon.countdownEmoState(chairDistractionCounter, chairDistractionTime);
                    }
                }
                break;
            case NERD_STATE.STUNNED:
            case NERD_STATE.UNLOCKING:
            case NERD_STATE.ONFIRE:
            case NERD_STATE.OUTGOAL:
                break;
            default:
                base.ForceImpart(force);
                break;
        }
	}

    public float GetChairDistractionCounter()
    {
        return chairDistractionCounter;
    }

	/// <summary>
	/// A force already in the list is ignored, so this path never adds it twice.
	/// </summary>
	public override void ForceStart(ForceImparterBehaviour force)
	{
		if(!(forces.Contains(force)))
		{
            AddSortForce(force);
            SetEmoAnimState();
		}
	}

    /// <summary>
    /// Random.value can be exactly 1, which gives an index equal to the length. That case and a
    /// repeat of lastPlayed both step forward one slot with wraparound. Example: with 3 clips and
    /// last played 1, a draw of 1 becomes 2 and a draw of 3 becomes 0. A one-clip bank always plays
    /// index 0.
    /// </summary>
    public void PlayRandomSound(string[] soundBank, ref int lastPlayed)
    {
        int randomInRange = (int)(Random.value * soundBank.Length);
        if ( randomInRange == lastPlayed || randomInRange >= soundBank.Length )
        {
            randomInRange = (randomInRange + 1) % soundBank.Length;
        }
        // Assumes the sound manager exists and the name is in its library; its callers check for a
        // null manager.
        audioSource.clip = Registry.soundManager.audioLibrary[soundBank[randomInRange]];
        audioSource.Play();
        lastPlayed = randomInRange;
    }

    public void PlaySound(string soundName)
    {
        audioSource.clip = Registry.soundManager.audioLibrary[soundName];
        audioSource.Play();
    }

    /// <summary>
    /// Rebuilds the emotion, animation and sound from the force list. TryState returns true when
    /// the nerd is already RUNNING, so every force start or stop re-applies the current top force.
    /// A sound starts only if nothing is playing. With no forces, the nerd falls to IDLE only from
    /// priority-0 states.
    /// </summary>
    public void SetEmoAnimState()
    {
        if (forces.Count > 0) 
		{
            if(TryState(NERD_STATE.RUNNING))
            {
                ForceImparterBehaviour force = forces[forces.Count - 1];
                if (emoticon != null)
                {
                    emoticon.changeEmoState(force.emotion);
                }
                if (force.attract == true)
                {
                    animator.SetCurrentState(NerdAnimationController.ANIM_STATE.REACH_RUN_SMILE);
                    if (Registry.soundManager != null && !audioSource.isPlaying )
                    {
                        PlayRandomSound(soundAttractedNames, ref lastAttractedSound);
                    }
                }
                else // force.attract == false
                {
                    animator.SetCurrentState(NerdAnimationController.ANIM_STATE.REACH_RUN_FROWN);
                    if (Registry.soundManager != null && !audioSource.isPlaying )
                    {
                        PlayRandomSound(soundRepelledNames, ref lastRepelledSound);
                    }
                }
            }
		}
		else // no forces
		{
            if (TryState(NERD_STATE.IDLE))
            {
                // IDLE ANIMATION HERE ONLY IF NOT PREVIOUSLY IN IDLE STATE
                if (emoticon != null)
                {
                    emoticon.changeEmoState(EmoticonBehavior.EMO_STATE.NOTHING);
                }
                animator.SetCurrentState(NerdAnimationController.ANIM_STATE.IDLE);
            }
		}
	}

    /// <summary>
    /// Inserts the new force before the first existing force for which force.Compare(existing) is
    /// false, or appends it when there is none. The position therefore depends only on Compare, and
    /// the tail is the force treated as dominant.
    /// </summary>
    public void AddSortForce(ForceImparterBehaviour force)
    {
        for(var i = 0 ; i < forces.Count ; i++)
        {
            if( !(force.Compare(forces[i])) )
            {
                forces.Insert(i, force);
                return;
            }
        }
        forces.Add(force);
    }

	/// <summary>
	/// Removing a force that is not in the list changes nothing, but the state is still refreshed.
	/// </summary>
	public override void ForceStop(ForceImparterBehaviour force)
	{
		forces.Remove(force);
        SetEmoAnimState();
	}

	/// <summary>
	/// Uses a left click in the editor and the first touch in its Began phase elsewhere. Either way
	/// it casts from the main camera against touchMask, and it reacts only when the hit collider is
	/// on this nerd's own object.
	/// </summary>
	public void DetectTouch()
	{
        if ( Application.isEditor )
        {
	    	if(Input.GetMouseButtonDown(0))
		    {
		    	Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		    	RaycastHit hit;
		    	if (Physics.Raycast(ray, out hit, Mathf.Infinity, touchMask) && (hit.collider.gameObject == gameObject))
		    	{
		    		OnTouch();
		    	}		    	
		    }
        }
		else if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch (0);
			Ray ray = Camera.main.ScreenPointToRay (touch.position);
			RaycastHit hit;
			if (touch.phase == TouchPhase.Began) {
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, touchMask) && (hit.collider.gameObject == gameObject))
			        {
			            OnTouch();
			        }
			}
		}
	}

	/// <summary>
	/// Stun by tap: freezes physics, punches the scale and starts stunTimer, and OnStunComplete
	/// ends it. Unlike the collision stun, it sets no animation and plays no sound.
	/// </summary>
	public void OnTouch()
	{
		// going to state stunned
        if (TryState(NERD_STATE.STUNNED))
        {
            emoticon.changeEmoState(EmoticonBehavior.EMO_STATE.STUNNED);
            rigidbody.isKinematic = true;
            iTween.PunchScale(gameObject, new Vector3(10, 10, 10), 0.8f);
            stunTimer.Start(stunTime);
        }
	}
   
	
    /// <summary>
    /// Runs when jumpInChairTimer ends and switches from the hop animation to the working loop.
    /// </summary>
    public void OnJumpInChairComplete(SimpleTimer timer)
    {
		print ("Jump In Start");
        
		animator.SetCurrentState(NerdAnimationController.ANIM_STATE.CHAIR_WORK);

		print ("Jump In End");
    }

    /// <summary>
    /// Runs after the flip-out timer. It restores physics, the solid collider and the shadow,
    /// releases the emotion kept by StartWorking, and then sets IDLE. SetEmoAnimState may move the
    /// nerd straight to RUNNING if forces are still active.
    /// </summary>
    public void OnJumpOutOfChairComplete(SimpleTimer timer)
    {
		print ("Jump Out Start");
        rigidbody.isKinematic = false;
        collider.isTrigger = false;
        if (blobTransform != null)
        {
            blobTransform.renderer.enabled = true;
        }
        emoticon.unlockEmotion();
        ChangeState(NERD_STATE.IDLE);
        SetEmoAnimState();
		print ("Jump Out End");

    }	

	/// <summary>
	/// Shared exit for both LockEncountered and LeverEncountered.
	/// </summary>
	public void OnUnlockComplete(SimpleTimer timer)
	{
        rigidbody.isKinematic = false;
        ChangeState(NERD_STATE.IDLE);
        SetEmoAnimState();
	}

	public void OnStunComplete(SimpleTimer timer)
	{
        emoticon.changeEmoState(EmoticonBehavior.EMO_STATE.NOTHING);
        rigidbody.isKinematic = false;
        ChangeState(NERD_STATE.IDLE);
        SetEmoAnimState();
	}

	/// <summary>
	/// UNLOCKING has priority 4, so it can interrupt a stun, a fire or gaming, but not the chair
	/// states.
	/// </summary>
	public void LockEncountered()
	{
        if (TryState(NERD_STATE.UNLOCKING))
        {
            animator.StartPushingButtons();
            rigidbody.isKinematic = true;
            unlockingTimer.Start(unlockingTime);
        }
	}

    public void LeverEncountered()
    {
        if (TryState(NERD_STATE.UNLOCKING))
        {
            animator.StartPullingLever();
            rigidbody.isKinematic = true;
            unlockingTimer.Start(unlockingTime);
            emoticon.changeEmoState(EmoticonBehavior.EMO_STATE.OPEN);

        }
    }

	/// <summary>
	/// The fire meter is refilled even when TryState fails, so a nerd that is already burning gets
	/// a full meter again. Fire can start only from states of priority 2 or lower.
	/// </summary>
	public void FireEncountered()
	{
        firehealth = maxfirehealth;
        if (TryState(NERD_STATE.ONFIRE))
        {
            animator.SetCurrentState(NerdAnimationController.ANIM_STATE.FIRE_RUN);
            StartFlames();
        }
	}

	public void StartFlames()
	{

		foreach (ParticleEmitter emitter in flames)
			emitter.emit = true;
	}

	public void StopFlames()
	{
		foreach (ParticleEmitter emitter in flames) 
			emitter.emit = false;
	}

	/// <summary>
	/// Water puts the fire out at once, whatever firehealth is left.
	/// </summary>
	public void WaterEncountered()
	{
		if (currentstate == NERD_STATE.ONFIRE)
        {
            animator.SetCurrentState(NerdAnimationController.ANIM_STATE.IDLE);
            ChangeState(NERD_STATE.IDLE);
            StopFlames();
		}
	}
    /// <summary>
    /// Returns whether the nerd accepted the game. GAMING keeps it kinematic until
    /// OnGameBoySnatched runs or a higher-priority state takes over.
    /// </summary>
    public bool OnGameBoyEncountered()
    {
		print ("On Game Boy Encountered");
        if (TryState(NERD_STATE.GAMING))
        {
			print ("Game away my pretties");
            emoticon.keepEmotion();
            emoticon.changeEmoState(EmoticonBehavior.EMO_STATE.GLAD);
            animator.SetCurrentState(NerdAnimationController.ANIM_STATE.GAMING);
            rigidbody.isKinematic = true;
            if (Registry.soundManager != null)
            {
                Registry.soundManager.Play("Gameboy2");
            }
            return true;
        }
        return false;
    }

    public void OnGameBoySnatched()
    {
        emoticon.unlockEmotion();
        rigidbody.isKinematic = false;
        ChangeState(NERD_STATE.IDLE);
        SetEmoAnimState();
    }

    /// <summary>
    /// A stun needs an attachable- or hook-tagged collider with a rigidbody moving faster than
    /// knockOutVel. Any current sound is stopped so the stunned sound plays at once.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {

        if (collision.collider.CompareTag(Registry.TAG_ATTACHABLE) || collision.collider.CompareTag(Registry.TAG_HOOK))
        {
            if (collision.collider.rigidbody != null)
			{
				if(collision.collider.rigidbody.velocity.magnitude > knockOutVel) 
				{
					print("Current State: " + currentstate);
                    if (TryState(NERD_STATE.STUNNED))
                    {
                        print("Stunned");
                        emoticon.changeEmoState(EmoticonBehavior.EMO_STATE.STUNNED);

                        audioSource.Stop();
                        PlaySound(stunnedSoundName);

                        rigidbody.isKinematic = true;
                        iTween.PunchScale(gameObject, new Vector3(10, 10, 10), 0.8f);
                        stunTimer.Start(stunTime);
                        animator.SetCurrentState(NerdAnimationController.ANIM_STATE.STUNNED);
                    }
				}
            }
        }
    }

	/// <summary>
	/// Each particle collision while burning removes one point, so with the default maxfirehealth
	/// five hits put the fire out.
	/// </summary>
	public void OnParticleCollision()
	{
        if (currentstate == NERD_STATE.ONFIRE)
		{
            firehealth--;
            if (firehealth <= 0f)
            {
                animator.SetCurrentState(NerdAnimationController.ANIM_STATE.IDLE);
                ChangeState(NERD_STATE.IDLE);
                StopFlames();
            }
        }
	}
   
	public void GoalEncountered(SimpleGoalBehaviour goal)
	{
	}

	public void GoalExited()
	{
	}

    /// <summary>
    /// True only while seated in GOAL, not while flipping out in OUTGOAL.
    /// </summary>
    public bool isWorking()
    {
        return currentstate == NERD_STATE.GOAL;
    }

	/// <summary>
	/// ForceImpart calls this when a distraction completes. ChangeState bypasses priorities, and
	/// OUTGOAL's priority 5 then blocks every state except GOAL until OnJumpOutOfChairComplete
	/// runs.
	/// </summary>
	public void StopWorking()
    {
        audioSource.Stop();
        PlaySound(flipOutOfChairSoundName);
		animator.SetCurrentState(NerdAnimationController.ANIM_STATE.CHAIR_FLIP_OUT);
        jumpOutOfChairTimer.Start(jumpOutOfChairTime);
        ChangeState(NERD_STATE.OUTGOAL);
	}
    public void OnWin()
    {
        audioSource.Stop();
        PlaySound(victorySoundName);
    }
    /// <summary>
    /// Enters GOAL through ChangeState, bypassing priorities, so it overrides any current state.
    /// The kinematic body and trigger collider hold the nerd in the chair. keepEmotion here is
    /// paired with unlockEmotion on leaving.
    /// </summary>
    public void StartWorking()
    {
        emoticon.keepEmotion();
        emoticon.changeEmoState(EmoticonBehavior.EMO_STATE.WORK);
        animator.SetCurrentState(NerdAnimationController.ANIM_STATE.CHAIR_HOP_WORK);
        audioSource.Stop();
        PlaySound(hopInChairSoundName);
        rigidbody.isKinematic = true;
        collider.isTrigger = true;
        if (blobTransform != null)
        {
            blobTransform.renderer.enabled = false;
        }
        ChangeState(NERD_STATE.GOAL);
        jumpInChairTimer.Start(jumpInChairTime);
    }

    public void Respawn()
    {
		transform.position = startPos;
		transform.rotation = startRotation;
        // Re-running Awake adds this nerd to Registry.nerds again and subscribes InitNerd once,
        // and sets kinematic, which the lines below clear.
        this.Awake();
        this.Start();
        // Start has already asked for IDLE, so this call does nothing if that change happened.
        ChangeState(NERD_STATE.IDLE);
        collider.enabled = true;
        rigidbody.isKinematic = false;
        if (blobTransform != null)
        {
            blobTransform.renderer.enabled = true;
        }
        // Start hid the indicator, so it is shown again here.
        indicatorObject.renderer.enabled = true;
		animator.SetCurrentState(NerdAnimationController.ANIM_STATE.IDLE);
    }
    
}
