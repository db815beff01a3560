/*
 * Sends the fields gathered in the shared form to a fixed URL as a coroutine and prints whether
 * the request reported an error. ClearForm replaces the form and AddValue appends fields to it.
 */
using UnityEngine;
using System.Collections;

public class DataSender : MonoBehaviour
{
	

	string returnString;
	WWW www;
	WWWForm form;
	
	private string url = "http://data.example/blogpost.php";
	
	void Start()
	{
		form = new WWWForm ();
	}
	
	IEnumerator SendForm()
	{
		www = new WWW (url, form);		
		// Suspends the coroutine until the request completes, so the error check below sees the
		// final result.
		yield return www;
		
		if (www.error != null)
		{
			print ("ERROR: " + www.error);
		}
		else
		{
			print ("SENT DATA");
		}
	}
	
	void ClearForm()
	{
		form = new WWWForm ();
	}
	
	void AddValue(string fieldName, string fieldValue)
	{
		form.AddField(fieldName, fieldValue);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnGUI()
	{
	}
}
