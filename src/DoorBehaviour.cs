/*
 * Opens and closes a door by tweening its x scale to 0 and back, driven by the locks, levers and
 * pressure pads it subscribes to in Start. Each activation event raises numberOfSwitchesActivated,
 * and each deactivation lowers it. The configured action runs when an activation brings the count
 * to numberofSwitchesToActivate, and a deactivation from that count toggles back only for TOGGLE
 * doors. currentState becomes OPENING or CLOSING at once, and OPENED or CLOSED when iTween calls
 * the named oncomplete method.
 */
using UnityEngine;

public class DoorBehaviour : MonoBehaviour, ILeverListener, ILockListener, IPressurePadListener{
	
	public enum DOOR_STATE { OPENED, OPENING, CLOSED, CLOSING };
	public enum LOCK_ACTION { TOGGLE, OPEN, CLOSE };
	
	public DOOR_STATE currentState = DOOR_STATE.CLOSED;
	public LOCK_ACTION lockAction = LOCK_ACTION.OPEN;
	public float openTime = 1.0f;
	public int numberofSwitchesToActivate = 1;
    
    public EmoticonBehavior.EMO_STATE emoindicator;

	public LockBehaviour[] attachedlocks;
	public LeverBehaviour[] attachedlevers;
	public PressurePadBehaviour[] attachedpads;
	
    protected int numberOfSwitchesActivated;
    
    public bool onOpenStopInteraction;
    
    void OnCollisionEnter(Collision collision) {
        // Bumping into a closed door sets the colliding object's emoticon to emoindicator.
        if(currentState == DOOR_STATE.CLOSED) {
            
            EmoticonBehavior e = collision.collider.GetComponentInChildren<EmoticonBehavior>();
            if(e != null)
                e.changeEmoState(emoindicator);
        }
    }
    
	void Awake () {
		iTween.Init(gameObject);
	}
	
	// Use this for initialization
	void Start () {
        RegisterWithSwitches();
	}
    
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
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Open()
	{
		currentState = DOOR_STATE.OPENING;
        // Scaling x to 0 collapses the door along its local x axis; iTween calls enterOpenedState
        // by name when the tween ends, so renaming that method breaks the state change.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.0f, 1.0f, 1.0f), "time", openTime, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "enterOpenedState"));
		
		if(Registry.soundManager != null) {
			Registry.soundManager.Play("SpaceDoor5", transform, 1f, 1f, false, false);
		}
        
        //Disable interactive pads so further pressure events with pads that call Open() do not reset the progress of
        //opening the door
        if(onOpenStopInteraction)
        {
            foreach(PressurePadBehaviour p in attachedpads)
            {
                p.SetNonInteractive();
            }
        }
	}
	
    protected void enterOpenedState()
    {
		currentState = DOOR_STATE.OPENED;
    }
	
	public void Close()
	{
		currentState = DOOR_STATE.CLOSING;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "time", openTime, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "enterClosedState"));
		
		if(Registry.soundManager != null) {
			Registry.soundManager.Play("SpaceDoor5", transform, 1f, 1f, false, true);
		}
	}
	
	public void Toggle()
	{
		// A door that is still opening counts as open, so toggling mid-animation reverses it.
		if((currentState == DOOR_STATE.OPENED) || (currentState == DOOR_STATE.OPENING))
		{
			Close();
		}
		else
		{
			Open();	
		}
	}
	
    protected void enterClosedState()
    {
		currentState = DOOR_STATE.CLOSED;
    }
	
	public virtual void OnPressure()
	{
		// The check runs before the increment. With a threshold of 2, the first switch moves the
		// count from 0 to 1, the second sees 1 and fires the action, and a third sees 2 and does
		// nothing.
		if(numberOfSwitchesActivated == (numberofSwitchesToActivate - 1))
		{
			switch(lockAction)
			{
				case LOCK_ACTION.OPEN:
				Open();
				break;
				
				case LOCK_ACTION.CLOSE:
				Close();
				break;
				
				case LOCK_ACTION.TOGGLE:
				Toggle();
				break;
				
				default:
				break;
			}
		}
		
		numberOfSwitchesActivated++;
	}
	
	public virtual void OnRelease()
	{
		// Only a release from exactly the threshold undoes a TOGGLE door; OPEN and CLOSE doors
		// stay put after switches are released.
		if((numberOfSwitchesActivated == numberofSwitchesToActivate) && (lockAction == LOCK_ACTION.TOGGLE))
		{
			Toggle();
		}
		
		numberOfSwitchesActivated--;
	}
	
	/// <summary>
	/// Locks, levers and pads share one counter, so switches of any kind add toward the same
	/// threshold.
	/// </summary>
	public virtual void OnLockOpened()
	{
		if(numberOfSwitchesActivated == (numberofSwitchesToActivate - 1))
		{
			switch(lockAction)
			{
				case LOCK_ACTION.OPEN:
				Open();
				break;
				
				case LOCK_ACTION.CLOSE:
				Close();
				break;
				
				case LOCK_ACTION.TOGGLE:
				Toggle();
				break;
				
				default:
				break;
			}
		}
		
		numberOfSwitchesActivated++;
	}
	
	public virtual void OnLockClosed()
	{
		if((numberOfSwitchesActivated == numberofSwitchesToActivate) && (lockAction == LOCK_ACTION.TOGGLE))
		{
			Toggle();
		}
		
		numberOfSwitchesActivated--;
	}
	
	public virtual void OnLeverPulled()
	{
		if(numberOfSwitchesActivated == (numberofSwitchesToActivate - 1))
		{
			switch(lockAction)
			{
				case LOCK_ACTION.OPEN:
				Open();
				break;
				
				case LOCK_ACTION.CLOSE:
				Close();
				break;
				
				case LOCK_ACTION.TOGGLE:
				Toggle();
				break;
				
				default:
				break;
			}
		}
		
		numberOfSwitchesActivated++;
	}
	
	public virtual void OnLeverReset()
	{
		if((numberOfSwitchesActivated == numberofSwitchesToActivate) && (lockAction == LOCK_ACTION.TOGGLE))
		{
			Toggle();
		}
		
		numberOfSwitchesActivated--;
	}
}
