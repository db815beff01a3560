/*
 * Opens a lock when a collider enters its trigger while no other collider is inside and the lock
 * is closed. Opening or closing swaps the material on the lock's renderers and notifies every
 * listener. A NerdBehaviour that opens it is placed in front of it and told through
 * LockEncountered.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class LockBehaviour : SwitchBehaviour {

	private Vector3 holdOffset;
	private Renderer[] childrenderers;

	public List<ILockListener> listeners = new List<ILockListener> ();

	void Start () {
		// This includes a renderer on the lock's own object as well as those on its children.
		childrenderers = GetComponentsInChildren<Renderer>();
		updateVisuals ();
	}

	void Update () {

	}
	
	public void AddListener(ILockListener listener) {
		listeners.Add(listener);
	}

	void OnTriggerEnter(Collider other) {
		// Entries while other colliders are still inside only raise the count, so they cannot open
		// the lock.
		if (contactCount <= 0) {
			if(!isOn) {
				TurnOn();
				if(other.GetComponent<NerdBehaviour>() != null) {
                    print(transform.forward);
					other.transform.position = transform.position + transform.forward * 1.5f;
					other.transform.LookAt(transform.position);
					other.GetComponent<NerdBehaviour>().LockEncountered();
				}
			}
		}
		contactCount++;
	}

	void OnTriggerExit(Collider other) {
		contactCount--;
	}

	public void TurnOn () {
		isOn = true;
		updateVisuals();
		// Listeners run after isOn and the materials are already updated.
		foreach (ILockListener listener in listeners) {
			listener.OnLockOpened();
		}
	}
	
	public void TurnOff () {
		isOn = false;
		updateVisuals();
		foreach (ILockListener listener in listeners) {
			listener.OnLockClosed();
		}
	}

	public void updateVisuals() {
		if (isOn) {
            foreach (Renderer r in childrenderers) {
                r.material = onMaterial;
            }
		} else {
            foreach (Renderer r in childrenderers) {
                r.material = offMaterial;
            }
		}
	}
}
