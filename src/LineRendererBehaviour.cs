/*
 * Keeps a LineRenderer's vertices on a list of transforms, updated each frame.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(LineRenderer))]
public class LineRendererBehaviour : MonoBehaviour 
{
    protected LineRenderer line;

    public List<Transform> points = new List<Transform>();

	void Awake () 
    {
        line = GetComponent<LineRenderer>();
	}

    void Start()
    {

    }

    /// <summary>
    /// LateUpdate runs after every Update, so the line uses the positions from this frame.
    /// </summary>
    void LateUpdate()
    {
        updateLine();   
    }

    public void updateLine()
    {
        for (int i = 0; i < points.Count; i++)
        {
            // Vertex i follows points[i]; the renderer needs at least points.Count vertices.
            line.SetPosition(i, points[i].position);
        }
    }
}
