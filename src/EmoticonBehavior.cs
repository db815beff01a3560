using UnityEngine;


/// <summary>
/// Camera-facing mood icon that swaps textures per mood or per countdown step and pops its scale on
/// each change.
/// </summary>
public class EmoticonBehavior : MonoBehaviour
{
	public EMO_STATE emoState;
	public Texture2D[] emoTextures;
	private float emoTime;
	private static float endEmoTime = 2.0f;
	private Vector3 originalScale;
	
	public Texture2D[] countTextures;
	private int currentCount = -1;

	public Color tintColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	private bool keepEmo = false;

	// Use this for initialization
	void Start()
	{
		originalScale = transform.localScale;
		
		changeEmoState(EMO_STATE.DEFAULT);

		renderer.material.color = tintColor;
	}
	
	public void keepEmotion()
	{
		keepEmo = true;
	}
	
	public void unlockEmotion()
	{
		keepEmo = false;
	}
	

	
	// Update is called once per frame
	void Update()
	{
        if (Camera.main == null)
        {
            return; // we are in debug
        }
		// Points the icon's up axis at the camera and then sets forward, so the icon faces the
		// viewer whatever the camera's roll.
		transform.up = Camera.main.transform.position - transform.position;
		transform.forward = -Camera.main.transform.up;


		// Mood time only counts while the mood is not locked and not the resting default; it stops
		// growing past the end time.
		if (!keepEmo && emoState != EMO_STATE.DEFAULT)
		{
			if (emoTime > endEmoTime)
			{
				if (emoState != EMO_STATE.NOTHING)
				{
				}
			}
			else
			{
				emoTime += Time.deltaTime;
			}
		}
	}
	
	public enum EMO_STATE
	{
		BORED,
		UNHAPPY,
		HAPPY,
		LOVE,
		ANGRY,
		WORK,
		GLAD,
		STUNNED,
		OPEN,
		PAD,
		SWITCH,
		SLEEP,
		NOTHING,
		DEFAULT
	}
	
	/// <summary>
	/// emoTextures is indexed by the enum value, so it needs an entry for each mood shown, DEFAULT
	/// included; NOTHING only shrinks the icon to zero and sets no texture.
	/// </summary>
	public void changeEmoState(EMO_STATE newState)
	{
		// A countdown step shown since the last change covers the mood, so then the same mood is
		// set again.
		if (newState == emoState && currentCount < 0)
		{
			return;
		}

		emoState = newState;
		currentCount = -1;
		if (newState == EMO_STATE.DEFAULT)
		{
			print("Change to default emo state");
			// Resting state pulses back and forth between full size and 75% of the starting scale.
			iTween.ScaleTo(gameObject, 
				iTween.Hash("easetype", iTween.EaseType.easeOutElastic, 
					"looptype", iTween.LoopType.pingPong, 
					"scale", originalScale * 0.75f, "time", 1.0f));
			renderer.material.mainTexture = emoTextures[(int)emoState];
		}
		else if (newState == EMO_STATE.NOTHING)
		{
			iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
		}
		else
		{
			emoTime = 0.0f;
			iTween.ScaleTo(gameObject, 
				iTween.Hash("easetype", iTween.EaseType.easeOutElastic, 
					"scale", originalScale, "time", 0.5f));
			renderer.material.mainTexture = emoTextures[(int)emoState];
		}
	}
	
	public int countdownSize()
	{
		return countTextures.Length;
	}
	
	/// <summary>
	/// Maps progress to a countdown texture, e.g. 3 of 10 seconds with 4 textures gives index
	/// (int)(0.3 * 4) = 1. When current reaches final the last texture is shown.
	/// </summary>
	public void countdownEmoState(float current, float final)
	{
		float percentDone = current / final; // how close are we? 
		int index = Mathf.Min((int)(percentDone * countTextures.Length), countTextures.Length - 1);
		countdownEmoState(index);
	}
	
	public void countdownEmoState(int index)
	{
		// Repeated calls for the same step do nothing, so the pop plays once per step; a mood
		// change clears currentCount, so the next countdown shows its first step.
		if (index == currentCount)
		{
			return;
		}

		// Marks the icon as resting so the mood timer in Update stays idle during a countdown.
		emoState = EMO_STATE.DEFAULT;
		
		iTween.ScaleTo(gameObject, 
			iTween.Hash("easetype", iTween.EaseType.easeOutElastic, 
				"scale", originalScale, "time", 0.5f));
		renderer.material.mainTexture = countTextures[index];
		currentCount = index;
		
	}
}
