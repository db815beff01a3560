/*
 * Changes the door's switch counting so that the counter moves first. Any activation that leaves
 * the count at or above numberofSwitchesToActivate runs the action, so with a threshold of 2 a
 * third switch fires again and flips a TOGGLE door back. Pads and levers toggle a TOGGLE door on
 * each deactivation that leaves the count below the threshold, while closing a lock only lowers
 * the count.
 */
using UnityEngine;

public class DoorMultiSwitchBehaviour : DoorBehaviour {
	
	public override void OnPressure()
	{
		print ("Multi Door Pressure");
		numberOfSwitchesActivated++;
		
		if(numberOfSwitchesActivated >= numberofSwitchesToActivate)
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
	}
	
	public override void OnRelease()
	{
		numberOfSwitchesActivated--;
		
		// With a threshold of 2 and two pads held, releasing one drops the count to 1 and toggles;
		// releasing the second drops it to 0 and toggles again.
		if((numberOfSwitchesActivated < numberofSwitchesToActivate) && (lockAction == LOCK_ACTION.TOGGLE))
		{
			Toggle();
		}
	}
	
	public override void OnLockOpened()
	{
		numberOfSwitchesActivated++;
		
		if(numberOfSwitchesActivated >= numberofSwitchesToActivate)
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
	}
	
	public override void OnLockClosed()
	{
		numberOfSwitchesActivated--;
	}
	
	public override void OnLeverPulled()
	{
		print ("Door Lock Opened");
		
		numberOfSwitchesActivated++;
		
		if(numberOfSwitchesActivated >= numberofSwitchesToActivate)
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
	}
	
	/// <summary>
	/// As a release: for TOGGLE doors, every reset that leaves the count below the threshold toggles
	/// again.
	/// </summary>
	public override void OnLeverReset()
	{
		numberOfSwitchesActivated--;
		
		if(numberOfSwitchesActivated < numberofSwitchesToActivate)
		{
			switch(lockAction)
			{
				case LOCK_ACTION.TOGGLE:
				Toggle();
				break;
			}
		}
	}
}
