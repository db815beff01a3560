using UnityEngine;

// This is used mostly to kill off marked wireframe colliders when inside unity in the
// editor.
public class KillOnAwakeBehaviour : MonoBehaviour {
	public bool disabled;
	public bool onlyInEditor = false;
	
	/// <summary>
	/// Runs in Awake so the object is gone before any Start runs. With onlyInEditor set it is
	/// destroyed only in the editor, otherwise always.
	/// </summary>
	void Awake()
	{
		if (disabled)
			return;
		
		if (onlyInEditor && Application.isEditor)
			Destroy(gameObject);
		else if(!onlyInEditor)
			Destroy(gameObject);
	}
}
