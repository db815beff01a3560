/*
 * Drives a physical conveyor. While it is enabled, every rigidbody inside the trigger is shifted
 * along the object's forward axis and pushed on each physics step, and the main texture scrolls to
 * show the motion. The physics direction comes from the bReverse flag, while the visual direction
 * comes from the sign of the texture's y tiling, so toggleReversed and setReversed change both
 * together. Start subscribes the belt to its attached locks, levers and pressure pads, and their
 * events map onto the configured actions.
 */
using UnityEngine;

/*
 * Conveyor Belt Behaviour:
 * Moves any rigidbodies that stay in its collider along the belt's forward direction
 * (at moveRate) and pushes them with a force along it.
 */

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class ConveyorBeltBehaviour : MonoBehaviour, ILeverListener, ILockListener, IPressurePadListener {
	public enum LOCK_ACTION { TOGGLE_REVERSED, TOGGLE_DISABLED, SET_REVERSED, SET_FORWARD, SET_DISABLED, SET_ENABLED };
	public enum PRESSURE_PAD_ACTION { TOGGLE_REVERSED, TOGGLE_DISABLED };
	
	private float originalScale = 100.0f;
	private float tilingFactor = 3.0f;
	private float scaleFactor;
	
	public bool disabled;
	
	public float force = 1.0f;
	public static float force_multiplier = 0.25f;
	
	public float moveRate = 5.0f;
	private float textureScale;
	private bool bReverse;
	private float moveCounter;
	
	public LOCK_ACTION lockAction;
	public PRESSURE_PAD_ACTION ppAction;
	public LockBehaviour[] attachedlocks;
	public LeverBehaviour[] attachedlevers;
	public PressurePadBehaviour[] attachedpads;
	
	private float scaledMoveRate;
	
	// Use this for initialization
	void Start () {
		Debug.Log("Scale: "+transform.localScale.z);
		
		// Tiling grows with belt length so stripes keep the same world size: a z scale of 600
		// gives 600/(100*3) = 2 texture repeats.
		scaleFactor = transform.localScale.z/(originalScale*tilingFactor);
		
        renderer.material.SetTextureScale("_MainTex", new Vector2(1, scaleFactor)); 
        
        // Holds the positive tiling read back from the material; setReversed uses it to set an
        // absolute sign, whereas toggleReversed negates whatever the current value is.
        textureScale = renderer.material.GetTextureScale("_MainTex").y;
		
		// A moveRate of 5 scrolls the texture by one full offset unit per second.
		scaledMoveRate = moveRate/5.0f;
		
		Debug.Log("Scaled Move: "+scaledMoveRate);
        
        RegisterWithSwitches();
	}
	
    /// <summary>
    /// Each array and each of its elements must be non-null, since foreach and AddListener run on
    /// all of them.
    /// </summary>
    void RegisterWithSwitches()
    {
    	foreach(LockBehaviour l in attachedlocks)
        {
    		l.AddListener(this);
		}
        
    	foreach(LeverBehaviour l in attachedlevers)
        {
    		l.AddListener(this);
		}
        
        foreach(PressurePadBehaviour p in attachedpads)
        {
            p.AddListener(this);
        }
    }
	
	void Update () {
		
        if(disabled)
        {
            return;
        }
        
		//adjust texture offset
		if(bReverse)
		{
			// Wrapping the counter back by a whole unit keeps it small; on a repeating texture an
			// offset shifted by exactly 1 looks the same, so no jump shows.
			if(moveCounter > 1.0f)
			{
				moveCounter -= 1.0f;
			}
			
			moveCounter += Time.deltaTime*(scaledMoveRate);
		    renderer.material.SetTextureOffset ("_MainTex", new Vector2(0, moveCounter));
		}
		else
		{
			if(moveCounter > 1.0f)
			{
				moveCounter -= 1.0f;
			}
			
			// Both directions advance the offset the same way: reversal flips the sign of the y
			// tiling, which makes the same offset growth scroll the pattern the other way.
			moveCounter += Time.deltaTime*(scaledMoveRate);
		    renderer.material.SetTextureOffset ("_MainTex", new Vector2(0, moveCounter));
		}
		
	}
	
	void OnTriggerStay(Collider other)
	{
        if(disabled)
        {
            return;
        }
        
		// attachedRigidbody is null for colliders with no rigidbody, and impartForce returns on
		// that.
		impartForce(other.attachedRigidbody);	
	}
	
	public void toggleReversed()
	{
		bReverse = !bReverse;
		// Negating the current y tiling flips the scroll direction; two calls restore the original
		// sign.
		renderer.material.SetTextureScale("_MainTex", new Vector2(1.0f,-renderer.material.GetTextureScale("_MainTex").y));
	}
	
	public void setReversed(bool bReverse)
	{
		this.bReverse = bReverse;
		if(bReverse)
        {
		    renderer.material.SetTextureScale("_MainTex", new Vector2(1.0f,-textureScale));
        }
        else
        {
		    renderer.material.SetTextureScale("_MainTex", new Vector2(1.0f,textureScale));
        }
	}
	
	/// <summary>
	/// Called from OnTriggerStay, where Time.deltaTime is the fixed physics step. At moveRate 5 and
	/// a 0.02 s step, the body moves 0.1 units per step and also gets a push of size force along
	/// the belt axis.
	/// </summary>
	public void impartForce(Rigidbody body)
	{
		if(!body || disabled)
		{
			return;
		}
		
		if(bReverse)
		{
            body.MovePosition(body.position - Time.deltaTime*transform.forward*moveRate);
            body.AddForce(-force*transform.forward);
		}
		else
		{
            body.MovePosition(body.position + Time.deltaTime*transform.forward*moveRate);
            body.AddForce(force*transform.forward);
		}
	}
	
	/// <summary>
	/// Only opening acts, because OnLockClosed does nothing, so a lock-driven change persists after
	/// the lock closes again.
	/// </summary>
	public void OnLockOpened()
	{
		print ("Lock Opened");
		switch(lockAction)
		{
			case LOCK_ACTION.TOGGLE_DISABLED:
			disabled = !disabled;
			break;
			
			case LOCK_ACTION.TOGGLE_REVERSED:
			toggleReversed();
			break;
            
			case LOCK_ACTION.SET_DISABLED:
			disabled = true;
			break;
            
			case LOCK_ACTION.SET_ENABLED:
			disabled = false;
			break;
            
			case LOCK_ACTION.SET_REVERSED:
			setReversed(true);
			break;
            
			case LOCK_ACTION.SET_FORWARD:
			setReversed(false);
			break;
			
			default:
			break;
		}
	}
	
	public void OnLockClosed()
	{
	}
	
	public void OnLeverPulled()
	{
		print ("Lever Pulled");
		// Levers reuse lockAction, so a belt wired to both locks and levers reacts the same way to
		// either.
		switch(lockAction)
		{
			case LOCK_ACTION.TOGGLE_DISABLED:
			disabled = !disabled;
			break;
			
			case LOCK_ACTION.TOGGLE_REVERSED:
			toggleReversed();
			break;
            
			case LOCK_ACTION.SET_DISABLED:
			disabled = true;
			break;
            
			case LOCK_ACTION.SET_ENABLED:
			disabled = false;
			break;
            
			case LOCK_ACTION.SET_REVERSED:
			setReversed(true);
			break;
            
			case LOCK_ACTION.SET_FORWARD:
			setReversed(false);
			break;
			
			default:
			break;
		}
	}
	
	public void OnLeverReset()
	{
	}
	
	public void OnPressure()
	{
		print ("Switch Pressure");
		switch(ppAction)
		{
			case PRESSURE_PAD_ACTION.TOGGLE_DISABLED:
			disabled = !disabled;
			break;
			
			case PRESSURE_PAD_ACTION.TOGGLE_REVERSED:
			toggleReversed();
			break;
            
			default:
			break;
		}
	}
	
	/// <summary>
	/// Release applies the same toggle as press: a held pad keeps the belt flipped or stopped, and
	/// releasing it restores the previous state.
	/// </summary>
	public void OnRelease()
	{
		print ("Switch Release");
		switch(ppAction)
		{
			case PRESSURE_PAD_ACTION.TOGGLE_DISABLED:
			disabled = !disabled;
			break;
			
			case PRESSURE_PAD_ACTION.TOGGLE_REVERSED:
			toggleReversed();
			break;
            
			default:
			break;
		}
	}
}
