/*
 * Turns a trigger volume into a push or pull zone. ForceListener components that enter are
 * recorded and sent ForceStart; while they stay, they receive ForceImpart on each physics step and
 * apply the force themselves; on exit, they get ForceStop. A child pulsor is shown and pulsing
 * while any recorded listener remains. StartForce and StopForce notify all recorded listeners at
 * once, and StopForce also forgets them.
 */
using UnityEngine;
using System.Collections.ObjectModel;

/*
 * Force Imparter Behaviour - Literally, you know, imparts force.
 */

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class ForceImparterBehaviour : MonoBehaviour {
	
	public static float force_multiplier = 100.0f;
	public static float ATTRACTION_CUTOFF = 1.75f;
	
    public bool disabled;
    public bool attract;
	public float force = 50.0f;
	public bool bLookAtImparter = true;
	public EmoticonBehavior.EMO_STATE emotion;
	
	protected PulsorBehaviour pulsor;
	protected Vector3 localPos;
	
	private Collection<ForceListener> listeners = new Collection<ForceListener>();
	
	/// <summary>
	/// Returns true only for a strictly greater force; equal forces give false.
	/// </summary>
	public bool Compare(ForceImparterBehaviour other) {
		if (force > other.force) {
			return true;
		}
		return false;
	}

	void Awake () {
		localPos = transform.localPosition;
	}
	
	void Start () {
		pulsor = gameObject.GetComponentInChildren<PulsorBehaviour>();
		if(pulsor != null)
		{
			pulsor.renderer.enabled = false;
		}
	}
	
	void Update () {
		if (transform.parent != null) {
			// The local position captured in Awake is restored every frame while the object has a
			// parent, which holds the imparter in place relative to that parent.
			transform.localPosition = localPos;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		ForceListener fl = other.GetComponent<ForceListener>();
		if(fl != null)
		{
			listeners.Add(fl);
			// A listener is always recorded, but it is notified only when enabled; the pulse
			// starts only when a pulsor exists.
			if(!disabled)
			{
				fl.ForceStart(this);
				if(pulsor != null)
				{
					pulsor.startPulsing();
					pulsor.renderer.enabled = true;
				}
			}
		}
	}
	
	void OnTriggerStay(Collider other) {
		ForceListener fl = other.GetComponent<ForceListener>();
		if(fl != null)
		{
			fl.ForceImpart(this);
		}
	}

	public void impartForce(Rigidbody body)
	{
		if(!body || disabled || body.isKinematic)
		{
			return;
		}
		
		// The direction is flattened to the horizontal plane and points from the imparter out to
		// the body, or inward when attracting.
		Vector3 direction = body.transform.position-transform.position;
		direction.y = 0.0f;
		direction.Normalize();
		if(attract)
		{
			direction = direction*(-1.0f);
		}
		
		body.transform.LookAt(body.transform.position + direction);
		
		//override the maximum bounds that people can do
		if(attract)
		{
			Vector2 d2 = new Vector2(body.position.x-transform.position.x, body.position.z - transform.position.z);
			// Attraction stops within ATTRACTION_CUTOFF horizontally, comparing squared values: at
			// 1.75 the limit is 3.0625, so a body 1.5 units away (2.25) is turned but not pulled.
			if(d2.sqrMagnitude < ATTRACTION_CUTOFF*ATTRACTION_CUTOFF)
			{
				return;
			}
		}
		
		body.AddForce(direction*force);
	}
	
	void OnTriggerExit(Collider other) {
		ForceListener fl = other.GetComponent<ForceListener>();
		if(fl != null)
		{
			fl.ForceStop(this);
			// Collection allows duplicates, so a listener with two colliders is recorded twice,
			// and the pulsor keeps running until both colliders have exited.
			listeners.Remove(fl);
			if(pulsor != null && listeners.Count<=0)
			{
				pulsor.stopPulsing();
				pulsor.renderer.enabled = false;
			}
		}
	}
	
	public void StartForce()
	{
		foreach(ForceListener fl in listeners)
		{
			fl.ForceStart(this);
		}
		if(pulsor != null) {
			pulsor.startPulsing();
			pulsor.renderer.enabled = true;
		}
	}
	
	public void StopForce()
	{
		foreach(ForceListener fl in listeners)
		{
			fl.ForceStop(this);
		}
		if(pulsor != null) {
			pulsor.stopPulsing();
			pulsor.renderer.enabled = false;
		}
		// After this clear, a later StartForce reaches only listeners that have entered since.
		listeners.Clear();
	}
}
