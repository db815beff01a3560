/*
 * Merges several meshes into one mesh on this object, taken either from objectList or from every
 * MeshFilter below it. It hides each source renderer and can destroy the direct children
 * afterwards. It runs in Awake or in Start, depending on combineOnAwake.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CombineMeshesBehaviour : MonoBehaviour {

    public enum COMBINE_METHOD { COMBINE_CHILDREN, COMBINE_OBJECT_LIST }
    public bool combineOnAwake;
    public COMBINE_METHOD method;
    public List<MeshFilter> objectList = new List<MeshFilter>();
    public bool destoryChildren = true;

	// Use this for initialization
    void Awake()
    {
        if (combineOnAwake)
            CombineMesh();
    }
	void Start () {
        if(!combineOnAwake)
            CombineMesh();
	}

    public void CombineMesh()
    {
        MeshFilter[] filters = null;

        switch (method)
        {
            case COMBINE_METHOD.COMBINE_OBJECT_LIST:
                 filters = objectList.ToArray();
                break;
            case COMBINE_METHOD.COMBINE_CHILDREN:
                // The search includes this object's own MeshFilter, which RequireComponent
                // guarantees.
                filters = GetComponentsInChildren<MeshFilter>();
                break;
        }
        
        CombineInstance[] combine = new CombineInstance[filters.Length];

        for (int i = 0; i < filters.Length; i++)
        {
            combine[i].mesh = filters[i].sharedMesh;
            // The inverse of this object's local-to-world matrix times the source's local-to-world
            // matrix gives the source's pose relative to this object, so the merged vertices land
            // in local space.
            combine[i].transform = transform.localToWorldMatrix.inverse * filters[i].transform.localToWorldMatrix;

            filters[i].gameObject.renderer.enabled = false;

        }
        
        Mesh finalMesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh = finalMesh;
        // These arguments merge everything into one submesh and apply the per-instance matrices.
        finalMesh.CombineMeshes(combine, true, true);
        transform.gameObject.active = true;

        renderer.enabled = true;
        renderer.receiveShadows = false;
        renderer.castShadows = false;

        if(destoryChildren)
        {
            foreach (Transform t in transform)
                 Destroy(t.gameObject);
        }
    }
}
