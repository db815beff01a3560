using UnityEngine;

/// <summary>
/// Data collection consent screen. Agree or Disagree saves the choice, tells the analytics and
/// goes on to nextScene; the back button returns to backScene. The screen that opens it sets both.
/// </summary>
public class ConsentFormBehaviour : GUIBehaviour
{
	public static string backScene;
	public static string nextScene;

	protected Rect consentTextRect;
	protected Rect agreeRect;
	protected Rect disagreeRect;
	protected Rect backButtonRect;

	private void Start()
	{
		consentTextRect = new Rect(TENTH_WIDTH, TENTH_HEIGHT, WIDTH - TENTH_WIDTH * 2, HALF_HEIGHT);

		float buttonHeight = HEIGHT * 0.15f;
		agreeRect = new Rect(QUARTER_WIDTH, HEIGHT * 0.65f, QUARTER_WIDTH, buttonHeight);
		disagreeRect = new Rect(HALF_WIDTH, HEIGHT * 0.65f, QUARTER_WIDTH, buttonHeight);

		backButtonRect = new Rect(0, HEIGHT - TENTH_HEIGHT * 2, TENTH_HEIGHT * 2, TENTH_HEIGHT * 2);
	}

	public override void OnGUI()
	{
		base.OnGUI();

		GUI.Box(consentTextRect, "May we collect anonymous data about how you play, to help our research?", Registry.skin.box);

		GUI.Box(agreeRect, "Agree", Registry.skin.box);

		// Empty button over the box makes the whole labelled area clickable.
		if (GUI.Button(agreeRect, string.Empty))
		{
			SaveUtility.SaveAllowDataCollectionSetting(true);
			Registry.analyics.EnableDataCollection(false);
			Application.LoadLevel(nextScene);
		}

		GUI.Box(disagreeRect, "Disagree", Registry.skin.box);

		if (GUI.Button(disagreeRect, string.Empty))
		{
			SaveUtility.SaveAllowDataCollectionSetting(false);
			Registry.analyics.DisableDataCollection();
			Application.LoadLevel(nextScene);
		}

		GUI.Box(backButtonRect, "Back", Registry.skin.box);

		if (GUI.Button(backButtonRect, string.Empty))
		{
			Application.LoadLevel(backScene);
		}
	}
}
