/*
 * Prints a fixed message on start and on each application pause, focus and quit event, without
 * using the event's flag.
 */
using UnityEngine;

public class LogButtonsBehaviour : MonoBehaviour {

	
	void Start()
	{
		print("LOG_BUTTONS GOOOOOO!");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnApplicationPause(bool pause)
	{
		print("LOG_BUTTONS PAUSE");
	}
	
	void OnApplicationFocus(bool focus)
	{
		print("LOG_BUTTONS FOCUS");
	}
	
	void OnApplicationQuit()
	{
		print("LOG_BUTTONS QUIT");
	}
}
