/*
 * Turns a lever on when a collider enters its trigger while no other collider is inside and the
 * lever is off. Turning on sets the on material on every renderer under parentRenderer, plays the
 * "Pulled" clip forward, plays a sound, toggles circuits and calls each listener's OnLeverPulled.
 * TurnOff plays the same clip in reverse and calls OnLeverReset. A NerdBehaviour that pulls the
 * lever is also placed in front of it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class LeverBehaviour: SwitchBehaviour {

	private Vector3 holdOffset;
    public GameObject parentRenderer;
    private Renderer[] childrenderers;
    public Animation pullanimation;
    private string pullanimname = "Pulled";
	
	public List<ILeverListener> listeners = new List<ILeverListener> ();

    protected virtual void Start() {
        Debug.Log("Lever Start");
        // Renderers come from parentRenderer's hierarchy, so parentRenderer must be assigned
        // before Start runs.
        childrenderers = parentRenderer.GetComponentsInChildren<Renderer>();
		updateVisuals ();
	}

	void Update () {

	}
	
	public void AddListener(ILeverListener listener) {
		listeners.Add(listener);
	}

	void OnTriggerEnter(Collider other) {
		// contactCount counts overlapping colliders, so only the first entry into an empty trigger
		// can pull the lever.
		if (contactCount <= 0) {
			if(!isOn) {
				TurnOn();
				if(other.GetComponent<NerdBehaviour>() != null) {
                    print(transform.forward);
					// The NerdBehaviour is set 1.5 units along the lever's forward axis and turned
					// to face it.
					other.transform.position = transform.position + transform.forward * 1.5f;
					other.transform.LookAt(transform.position);
					other.GetComponent<NerdBehaviour>().LeverEncountered();
				}
			}
		}
		contactCount++;
	}

	void OnTriggerExit(Collider other) {
		contactCount--;
	}
	
    public virtual void TurnOn () {
		isOn = true;
		updateVisuals();

        // Speed 1 from time 0 plays the clip from its start.
        pullanimation[pullanimname].speed = 1;
        pullanimation[pullanimname].time = 0;
        pullanimation.Play();

		if (Registry.soundManager != null) {
			Registry.soundManager.Play("Lever");
		}

		ToggleCircuits();

        foreach (ILeverListener listener in listeners) {
			listener.OnLeverPulled();
		}
	}
	
    public virtual void TurnOff () {
		isOn = false;
		updateVisuals();

        // Speed -1 from the clip's end plays the pull backwards.
        pullanimation[pullanimname].speed = -1;
        pullanimation[pullanimname].time = pullanimation[pullanimname].length;
        pullanimation.Play();

        ToggleCircuits();


        foreach (ILeverListener listener in listeners) {
			listener.OnLeverReset();
		}
	}

	public void updateVisuals() {
		if(isOn){
            foreach (Renderer r in childrenderers) {
                r.material = onMaterial;
            }
		}else {
            foreach (Renderer r in childrenderers) {
                r.material = offMaterial;
            }
		}
	}
}
