/*
 * While tracking, resets the rod each frame and, if its tip is below minY, shifts it along the
 * parent's forward by the shortfall. For example, a tip at y=2 with minY=3 moves the rod one unit
 * backward.
 */
using UnityEngine;

public class FishingRodBehaviour : MonoBehaviour {
    public Transform tip;
    public float minY = 3.0f;
    protected Vector3 initialLocalPos;

	// Use this for initialization
	void Start () {
        initialLocalPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        if (!Registry.isTracking)
            return;

        Vector3 originalDir = transform.parent.forward;
        transform.localPosition = initialLocalPos;

        if (tip.position.y < minY)
        {
            originalDir *= (tip.position.y - minY);
            transform.position += originalDir;
        }
        
	}
}
