/*
 * Swaps the object's mesh on Awake for a flat, upward-facing quad built from two triangles.
 */
using UnityEngine;

public class SimplifyPlaneMeshBehaviour : MonoBehaviour
{
    public float size = 5;

    // Use this for initialization
    void Awake()
    {
        MeshFilter mf = GetComponent<MeshFilter>();

        // The corners are at plus or minus size in x and z, so the default size of 5 gives a 10 by
        // 10 square at y = 0.
        Vector3[] verts = new Vector3[4]
        {
            new Vector3(-1, 0, 1) * size,
            new Vector3( 1, 0, 1) * size,
            new Vector3(-1, 0, -1)* size,
            new Vector3(1, 0, -1)* size
        };

        Vector3[] normals = new Vector3[4]
        {
            Vector3.up,
            Vector3.up,
            Vector3.up,
            Vector3.up
        };

        // u goes from 0 on the -x side to 1 on the +x side, and v from 0 on the +z side to 1 on
        // the -z side.
        Vector2[] uvs = new Vector2[4]
        {
            new Vector2(0, 0),
            new Vector2(1, 0),
            new Vector2(0, 1),
            new Vector2(1, 1)
        };

        // Seen from above, both triangles are clockwise, which Unity renders as front faces, so
        // the quad shows from the +y side that its normals point to.
        int[] tris = new int[6]
        {
            0, 1, 2, // first triangle
            1, 3, 2 // second triangle
        };

        Mesh mesh = new Mesh();
        mesh.vertices = verts;
        mesh.normals = normals;
        mesh.uv = uvs;
        mesh.triangles = tris;

        mf.mesh = mesh;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
