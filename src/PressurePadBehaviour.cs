using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class PressurePadBehaviour : SwitchBehaviour {

	// can nerd turn pad off by walking away from it?
	private bool stopPressureInteraction;
	
	// should nerd have to be standing on pad to keep it active?
	public bool requiresPressure;
	
	public Transform switchModel;
	
	public List<IPressurePadListener> listeners = new List<IPressurePadListener>();

	void Start () {
		// Replaces any inspector value. It needs a direct child named "SwitchModel", or
		// updateVisuals fails.
		switchModel = transform.Find ("SwitchModel");
		
		updateVisuals ();
	}

	void Update () {

	}
	
	// subscribe a listener interested in hearing about pad on/off events
	public void AddListener(IPressurePadListener listener) {
		listeners.Add(listener);
	}

	void OnTriggerEnter(Collider other) {
		// Only the first overlapping collider presses the pad. With requiresPressure, it releases
		// only when the last one leaves.
		if (contactCount <= 0) {
			PressureOn();
		}
		contactCount++;
	}

	void OnTriggerExit(Collider other) {
		contactCount--;
		if (requiresPressure && contactCount <= 0) {
			PressureOff();
		}
	}
	
	// update listeners and add sound
	public void PressureOn() {
		print ("Pressure on");
		// Once SetNonInteractive has run, both PressureOn and PressureOff do nothing, so the pad
		// keeps its current state.
		if (!stopPressureInteraction) {
			ActivateCircuits();
			isOn = true;
			updateVisuals();
			foreach (IPressurePadListener listener in listeners) {
				listener.OnPressure();
			}
			if (Registry.soundManager != null) {
				Registry.soundManager.Play("PressureOn");
			}
		}
	}
	
	// update listeners and add sound
	public void PressureOff() {
		if (!stopPressureInteraction) {
			DeactivateCircuits();
			isOn = false;	
			updateVisuals();
			foreach (IPressurePadListener listener in listeners) {
				listener.OnRelease();		
			}
			if (Registry.soundManager != null) {
				Registry.soundManager.Play("PressureOff");
			}
		}
	}
	
	// cannot be toggled off once on
	public void SetNonInteractive() {
		stopPressureInteraction = true;
	}
	
	// change switch model appearance, shrink if pressed down
	public void updateVisuals() {
		if(isOn){
			switchModel.renderer.material = onMaterial;
			// Sets the whole pad's scale outright, overriding any scale set in the scene.
			transform.localScale = new Vector3(1.0f, 0.5f, 1.0f);
		}else {
			switchModel.renderer.material = offMaterial;
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}
}
