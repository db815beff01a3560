/*
 * Builds an outline parent beside this object. For each skinned mesh below it, a child is created
 * that draws that shared mesh with a plain MeshRenderer without shadows, and the counts and every
 * vertex are logged.
 */
using UnityEngine;

public class GenerateMeshBehaviour : MonoBehaviour {

    protected SkinnedMeshRenderer[] smr;

	// Use this for initialization
	void Start () {
        GameObject totalMeshParent = new GameObject(name + "outline");
        totalMeshParent.transform.parent = transform.parent;
        totalMeshParent.transform.position = transform.position;
        totalMeshParent.transform.rotation = transform.rotation;

        smr = GetComponentsInChildren<SkinnedMeshRenderer>();
        print("num skinnedMeshs : " + smr.Length);

        for (int i = 0; i < smr.Length; i++)
        {
            GameObject go = new GameObject(smr[i].name + "Outline");
            go.transform.parent = totalMeshParent.transform;
            // Each copy takes this object's pose and scale, not the pose of its skinned renderer.
            go.transform.position = transform.position;
            go.transform.localScale = transform.localScale;
            go.transform.rotation = transform.rotation;

            Mesh mesh = smr[i].sharedMesh;
            Vector3[] vertices = mesh.vertices;
            int[] triangles = mesh.triangles;

            // The printed value is the index count, which is three per triangle.
            print("num tris : " + triangles.Length);
            for (int j = 0; j < vertices.Length; j++)
            {
                print(vertices[j]);
            }

            MeshFilter filt = go.AddComponent<MeshFilter>();
            // The copy is static: it shows the mesh's stored shape, not the skinned pose.
            filt.mesh = mesh;
            MeshRenderer render = go.AddComponent<MeshRenderer>();
            render.receiveShadows = false;
            render.castShadows = false;
        }
        
	}
	
}
