using UnityEngine;

public class EditorTestBehaviour : MonoBehaviour {
	

	// Use this for initialization
	void Start () {
	
		// Editor-only test helper. In builds the whole object is destroyed.
		if(!Application.isEditor)
		{
			Destroy(this.gameObject);
		}
		
		//remove this object from the nav bar.
		this.transform.parent = null;
	}
	
	[ContextMenu("Simulate Tracking Lost")]
	public void SimulateTrackingLost()
	{
		// Drives the tracking-lost handling without moving the real target.
		Registry.HandleTrackingStateChange(false);
	}
	
	[ContextMenu("Simulate Tracking Gained")]
	public void SimulateTrackingGained()
	{
		Registry.HandleTrackingStateChange(true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
