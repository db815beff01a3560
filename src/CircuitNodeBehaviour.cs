using UnityEngine;

public class CircuitNodeBehaviour : MonoBehaviour {

    /// <summary>
    /// START and NORMAL nodes are passed through; reaching END destroys the pulse.
    /// </summary>
    public enum NODE_TYPE { START, END, NORMAL }

    public NODE_TYPE type;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
