using UnityEngine;

/// <summary>
/// No behaviour; the component only marks an object.
/// </summary>
public class DonutBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
