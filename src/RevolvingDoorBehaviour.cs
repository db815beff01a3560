/*
 * Spins the object about its up axis every frame unless it is disabled. In Start it registers as a
 * listener with each attached lock, lever and pressure pad. Their callbacks change the disabled
 * flag or the direction: lock and lever events use lockAction, and pad events use ppAction. A pad
 * applies the same toggle on press and on release, so the door's state only differs while the pad
 * is held. Closing a lock or resetting a lever changes nothing.
 */
using UnityEngine;

public class RevolvingDoorBehaviour : MonoBehaviour , ILeverListener, ILockListener, IPressurePadListener
{
    public bool disabled;

    /// <summary>
    /// Degrees per second, because Update scales it by Time.deltaTime; at 30 a quarter turn takes 3
    /// seconds.
    /// </summary>
    public float revolvingSpeed = 30.0f;

    private bool bReverse = false;

    /// <summary>
    /// TOGGLE actions flip the state on every event, while SET actions give the same result no
    /// matter how often they fire.
    /// </summary>
    public enum LOCK_ACTION
    {
        TOGGLE_REVERSED,
        TOGGLE_DISABLED,
        SET_REVERSED,
        SET_FORWARD,
        SET_DISABLED,
        SET_ENABLED
    };

    public enum PRESSURE_PAD_ACTION
    {
        TOGGLE_REVERSED,
        TOGGLE_DISABLED
    };

    public LOCK_ACTION lockAction;

    public PRESSURE_PAD_ACTION ppAction;

    //list of locks attached to this rotating door
    public LockBehaviour[] attachedlocks;

    //list of levers attached to this door
    public LeverBehaviour[] attachedlevers;

    //list of buttons attached to this door
    public PressurePadBehaviour[] attachedpads;

	// Use this for initialization
	void Start () 
    {
        // Registration happens here, so a switch firing before this door's Start reaches no
        // listener.
        RegisterWithSwitches();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (disabled)
        {
            return;
        }
        
        // Reversing negates the same speed, so both directions turn at the same rate.
        if(bReverse)
            transform.Rotate(Vector3.up * - revolvingSpeed * Time.deltaTime);
        else
            transform.Rotate(Vector3.up * revolvingSpeed * Time.deltaTime);
	}

    void RegisterWithSwitches()
    {
        foreach (LockBehaviour lockbehav in attachedlocks)
        {
            lockbehav.AddListener(this);
        }

        foreach (LeverBehaviour levbehav in attachedlevers)
        {
            levbehav.AddListener(this);
        }

        foreach (PressurePadBehaviour padbehav in attachedpads)
        {
            padbehav.AddListener(this);
        }
    }

    public void Toggle()
    {
        bReverse = !bReverse;
    }

    //interface functions
    #region Pressure pad listener interface
    public void OnPressure()
    {
        switch (ppAction)
        {
            case PRESSURE_PAD_ACTION.TOGGLE_DISABLED:
                // The toggle here is undone by the matching one in OnRelease.
                disabled = !disabled;
                break;
            case PRESSURE_PAD_ACTION.TOGGLE_REVERSED:
                this.Toggle();
                break;
            default:
                break;
        }
    }

    public void OnRelease()
    {
        switch (ppAction)
        {
            case PRESSURE_PAD_ACTION.TOGGLE_DISABLED:
                disabled = !disabled;
                break;
            case PRESSURE_PAD_ACTION.TOGGLE_REVERSED:
                this.Toggle();
                break;
            default:
                break;
        }
    } 
    #endregion

    #region Lock listener interface
    public void OnLockOpened()
    {
        switch (lockAction)
        {
            case LOCK_ACTION.TOGGLE_DISABLED:
                disabled = !disabled;
                break;
            case LOCK_ACTION.TOGGLE_REVERSED:
                this.Toggle();
                break;
            case LOCK_ACTION.SET_DISABLED:
                disabled = true;
                break;
            case LOCK_ACTION.SET_ENABLED:
                disabled = false;
                break;
            case LOCK_ACTION.SET_REVERSED:
                bReverse = true;
                break;
            case LOCK_ACTION.SET_FORWARD:
                bReverse = false;
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Left empty on purpose: closing a lock has no effect on the door.
    /// </summary>
    public void OnLockClosed()
    {
    } 
    #endregion

    #region Lever listener interface
    public void OnLeverPulled()
    {
        // Levers share lockAction with locks, so one setting drives both kinds of switch.
        switch (lockAction)
        {
            case LOCK_ACTION.TOGGLE_DISABLED:
                disabled = !disabled;
                break;
            case LOCK_ACTION.TOGGLE_REVERSED:
                this.Toggle();
                break;
            case LOCK_ACTION.SET_DISABLED:
                disabled = true;
                break;
            case LOCK_ACTION.SET_ENABLED:
                disabled = false;
                break;
            case LOCK_ACTION.SET_REVERSED:
                bReverse = true;
                break;
            case LOCK_ACTION.SET_FORWARD:
                bReverse = false;
                break;
            default:
                break;

        }
    }

    public void OnLeverReset()
    {
    } 
    #endregion
}
