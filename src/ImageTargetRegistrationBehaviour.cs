/*
 * Publishes this object's ImageTargetBehaviour to the shared Registry in Awake and prints a
 * message when the component is missing.
 */
using UnityEngine;

public class ImageTargetRegistrationBehaviour : MonoBehaviour {
	
	void Awake()
	{
		Registry.trackable = gameObject.GetComponent<ImageTargetBehaviour>();
		
		if(Registry.trackable == null)
		{
			print("Trackable is NULL");
		}
		
	}
	
}
