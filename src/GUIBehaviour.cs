using UnityEngine;

/// <summary>
/// Base of the immediate-mode GUI screens. It gives the screen figures the screens lay their
/// rects out with, registers the skin as the shared Registry.skin and tweens values on its own
/// object for the screens' transitions.
/// </summary>
public class GUIBehaviour : MonoBehaviour
{
	// Screen figures, read from Screen at each use, so they are right from the first use (menu
	// items read aspectRatio in their Awake) and follow the screen every frame.
	public static float WIDTH { get { return Screen.width; } }
	public static float HEIGHT { get { return Screen.height; } }
	public static float HALF_WIDTH { get { return WIDTH / 2; } }
	public static float HALF_HEIGHT { get { return HEIGHT / 2; } }
	public static float QUARTER_WIDTH { get { return WIDTH / 4; } }
	public static float QUARTER_HEIGHT { get { return HEIGHT / 4; } }
	public static float TENTH_WIDTH { get { return WIDTH / 10; } }
	public static float TENTH_HEIGHT { get { return HEIGHT / 10; } }
	public static float aspectRatio { get { return WIDTH / HEIGHT; } }

	public GUISkin skin;
	public GUISkin largeSkin;

	/// <summary>
	/// No screen declares its own Awake, so this one runs for each of them.
	/// </summary>
	protected virtual void Awake()
	{
		Registry.skin = skin;
	}

	public virtual void Update()
	{
	}

	public virtual void OnGUI()
	{
	}

	// Tweens a value on this object, sending it to onUpdate each frame.
	protected void TransitionUIElement(float from, float to, float time, iTween.EaseType easeType, string onUpdate)
	{
		Helper.TransitionValue(gameObject, from, to, time, easeType, onUpdate);
	}

	protected void TransitionUIElement(float from, float to, float time, iTween.EaseType easeType, string onUpdate, string onComplete)
	{
		Helper.TransitionValue(gameObject, from, to, time, easeType, onUpdate, onComplete);
	}
}
