/*
 * Base component for objects pushed by a ForceImparterBehaviour. ForceStart and ForceStop are
 * empty hooks for subclasses, and ForceImpart applies the imparter's horizontal push or pull to
 * this rigidbody.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ForceListener : MonoBehaviour {
	
	
	public virtual void ForceStart(ForceImparterBehaviour force) {
	}
	
	public virtual void ForceImpart(ForceImparterBehaviour force) {
		if(!rigidbody || force.disabled || rigidbody.isKinematic)
		{
			return;
		}
		
		Vector3 direction = transform.position-force.transform.position;
		direction.y = 0.0f;
		direction.Normalize();
		if(force.attract)
		{
			direction = direction*(-1.0f);
		}
		
		transform.LookAt(transform.position + direction);
		
		//override the maximum bounds that people can do
		if(force.attract)
		{
			Vector2 d2 = new Vector2(transform.position.x-force.transform.position.x, rigidbody.position.z - force.transform.position.z);
			if(d2.sqrMagnitude < ForceImparterBehaviour.ATTRACTION_CUTOFF*ForceImparterBehaviour.ATTRACTION_CUTOFF)
			{
				return;
			}
		}
		
		// The static multiplier scales the push: a force of 50 and a multiplier of 100 give 5000
		// along the direction on each physics step.
		rigidbody.AddForce(direction*force.force*ForceImparterBehaviour.force_multiplier);
	}
	
	public virtual void ForceStop(ForceImparterBehaviour force) {
	}
}
