using UnityEngine;

/// <summary>
/// Sets the texture tiling from this panel's scale times the parent's scale. The first matching
/// flag pair wins and scaleTop comes before all of them.
/// </summary>
public class WallPanelBehaviour : MonoBehaviour {

    public bool scaleTop = false;
    public bool parentTileX = false, parentTileZ = false, localTileX = false, localTileZ = false;
    /// <summary>
    /// A value of 2 gives two tiles per unit of combined scale.
    /// </summary>
    private float tileMultValue = 2.0f;
	// Use this for initialization
	void Start () 
    {
        AutoTile();	
	}

    public void AutoTile()
    {
        if (scaleTop)//means that we scale the top
        {
            // Both axes are tiled here. For example, a local x of 1.5 with a parent x of 2 gives
            // ceil(6) = 6.
            renderer.material.SetTextureScale("_MainTex", new Vector2((Mathf.Ceil(tileMultValue*transform.localScale.x*transform.parent.localScale.x)), (Mathf.Ceil(tileMultValue*transform.localScale.z*transform.parent.localScale.z))));
            return;
        }
        if(localTileX && parentTileX)//means that we probably wanna see the scale of the x direction of this panel and 
            //the x scale of the parent
        {
            // Only U is tiled and V stays at 1. Rounding up means a tile is never shown cut short.
            renderer.material.SetTextureScale("_MainTex", new Vector2((Mathf.Ceil(tileMultValue*transform.localScale.x*transform.parent.localScale.x)), 1.0f));
            return;
        }
        if (localTileX && parentTileZ)//means that we probably wanna see the scale of the x direction of this panel and
        //the z scale of the parent
        {
            renderer.material.SetTextureScale("_MainTex", new Vector2((Mathf.Ceil(tileMultValue* transform.localScale.x*transform.parent.localScale.z)), 1.0f));
            return;
        }
        if (localTileZ && parentTileX)//means that we probably wanna see the scale of the z direction of this panel and
        //the x scale of the parent
        {
            renderer.material.SetTextureScale("_MainTex", new Vector2((Mathf.Ceil(tileMultValue* transform.localScale.z*transform.parent.localScale.x)), 1.0f));
            return;
        }
        if (localTileZ && parentTileZ)//means that we probably wanna see the scale of the z direction of this panel and
        //the z scale of the parent
        {
            renderer.material.SetTextureScale("_MainTex", new Vector2((Mathf.Ceil(tileMultValue* transform.localScale.z*transform.parent.localScale.z)), 1.0f));
            return;
        }
        
    }
        
	// Update is called once per frame
	void Update () {
	}
}
