/*
 * Places a flat shadow under its parent each frame. The shadow stays aligned to world up and sits
 * either just above the ground found by a downward raycast or at y = 0. It grows with the parent's
 * height.
 */
using UnityEngine;

public class DonutShadowBehaviour : MonoBehaviour {
    public float maxShadowDist = 100.0f;
    public float minShadowDist = 1.0f;
    public float shadowScaleMaxAdd = 100.0f;
    public float minShadowScale = 5.0f;
    protected int rayMask;
    public bool useRayCasting;

	// Use this for initialization
	void Start () {
        transform.up = Vector3.up;
        rayMask = 4097;
	}
	
	// Update is called once per frame
	void Update () {
        transform.up = Vector3.up;
        
        if(useRayCasting)
        {
            RaycastHit hit;
            // rayMask limits which layers are hit; with no hit within 100 units, the shadow keeps
            // last frame's position.
            if(Physics.Raycast(transform.parent.position, Vector3.down, out hit, 100.0f, rayMask))
            {
                transform.position = new Vector3(transform.parent.position.x, Mathf.Max(0.01f, hit.point.y + 0.1f), transform.parent.position.z);
            }
        }
        else
        {
            transform.position = new Vector3(transform.parent.position.x, 0.0f, transform.parent.position.z);
        }
        
        // InverseLerp clamps to 0..1, so the scale runs from 5 to 105; a parent at y 50.5 gives 5
        // + 100*0.5 = 55.
        float scale = minShadowScale + shadowScaleMaxAdd*Mathf.InverseLerp(minShadowDist, maxShadowDist, transform.parent.position.y);
        transform.localScale = new Vector3(scale, scale, scale);
	}
}
