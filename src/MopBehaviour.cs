using UnityEngine;

/// <summary>
/// Carries no logic; puddles only check that this component is present.
/// </summary>
public class MopBehaviour : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
