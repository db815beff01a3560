//Open a survey from the html end
using UnityEngine;

public class Survey : MonoBehaviour
{
	private static string surveyURL = "http://www.espn.com/";

	private static void OpenSurvey()
	{
	    // Opens the fixed page with the platform's URL handler.
	    Application.OpenURL(surveyURL);
	}
}
