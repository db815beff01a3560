/*
 * Reacts to the tracked target being lost or found. It shows a full-screen noise quad, then after
 * delays slides in a message and an animated set of directions. Trackable events go through
 * Registry.HandleTrackingStateChange to onTrackingStateChange, which Start registers, and from
 * there to StartStaticEffect or EndStaticEffect. Three SimpleTimers, advanced by hand in Update,
 * pace the steps: lost, then the message after showMessageTime, then the directions after a
 * further showDirectionsTime. The GUI group slides vertically through UpdateDisplayPosY, and its
 * contents are drawn when another object calls DisplayGUI.
 */
using UnityEngine;
using System.Collections;

public class TrackingLostBehaviour : MonoBehaviour, ITrackableEventHandler
{
	public const float TRANSITION_TIME = 0.5f;

	protected SimpleTimer showMessageTimer = new SimpleTimer();
	public float showMessageTime = 4.0f;
	protected Rect trackingGroupRect;
	protected Rect messageRect;
	protected Rect directionsRect;

	protected SimpleTimer showDirectionsTimer = new SimpleTimer();
	public float showDirectionsTime = 6.0f;

	protected bool showMessage;
	protected bool showDirections;

	protected float transitionTime = TRANSITION_TIME;
	protected float alphaCutOff = 0.6f;
	protected SimpleTimer directionsAnimator;
	public Texture2D staticMessageTexture;
	public float directionsFPS = 0.6f;
	private Texture2D staticDirectionsCurrentTexture;
	public Texture2D[] staticDirectionsTextures;
	protected int staticDirectionsCounter;

	protected float staticUpdateTime = 0.03333f;
	protected float lastUpdateTime;

	public bool messagesEnabled = true;

	public GameObject levelOccluder;

	
	private void Awake()
	{
		// The instance is registered in Awake so that other objects can reach it during their
		// Start.
		Registry.trackingLostBehaviour = this;
	}

	private void Start()
	{
		// The four viewport corners at depth 2.01 outline the slice of the view at that distance.
		// The quad is centred on them, its x scale takes the slice width and its z scale the
		// height, and both are then multiplied by twice the field of view (a 60 degree view
		// multiplies them by 120).
		Vector3 topRight = Camera.main.ViewportToWorldPoint(new Vector3(1f,1f,2.01f));
		Vector3 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0f,1f,2.01f));
		Vector3 bottomRight = Camera.main.ViewportToWorldPoint(new Vector3(1f,0f,2.01f));
		Vector3 bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0f,0f,2.01f));

		transform.position = (topRight + topLeft + bottomRight + bottomLeft)/4.0f;
		transform.localScale = new Vector3(Vector3.Distance(topLeft, topRight),1.0f,Vector3.Distance(topRight, bottomRight));
		transform.localScale*= Camera.main.fieldOfView * 2.0f;

		Registry.trackable.RegisterTrackableEventHandler(this);

		Registry.onTrackingStateChange = onTrackingStateChange;

		Debug.Log("The thing");

		showMessageTimer.onComplete = OnShowMessageTimerComplete;
		showDirectionsTimer.onComplete = OnShowDirectionsTimerComplete;

		float height = Screen.height;
		float width = Screen.width;
		// The message and directions group starts one screen height above the view.
		trackingGroupRect = new Rect (0, -height, width, height);
		directionsRect = new Rect(width * 0.1f, height * 0.4f, width * 0.8f, height * 0.4f);
		messageRect = new Rect(width * 0.05f, height * 0.1f, width * 0.9f, height * 0.9f);

		// A repeating timer whose completions step through the directions frames. Index 0 is read
		// next, so staticDirectionsTextures must not be empty.
		directionsAnimator = new SimpleTimer(directionsFPS, true);
		directionsAnimator.onComplete = OnDirectionsAnimatorComplete;
		staticDirectionsCurrentTexture = staticDirectionsTextures[0];
	}

	private void OnDestroy()
	{

	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus,
		TrackableBehaviour.Status newStatus)
	{
		// Any found status ends the lost log and reports tracking. A loss is reported only when
		// the previous status was DETECTED or TRACKED, so a change between two other statuses
		// reports nothing.
		if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED)
		{
			Registry.analyics.EndTrackingLostLog(Registry.levelLoader.loadedLevel);
			Registry.HandleTrackingStateChange(true);
		}
		else if (previousStatus == TrackableBehaviour.Status.TRACKED || previousStatus == TrackableBehaviour.Status.DETECTED)
		{
			Registry.analyics.StartTrackingLostLog(Registry.levelLoader.loadedLevel);
			Registry.HandleTrackingStateChange(false);
		}
	}

	public void onTrackingStateChange(bool tracking)
	{
		if (tracking)
		{
			EndStaticEffect();
		}
		else
		{
			StartStaticEffect();
		}
	}

	private void Update ()
	{
		// Timers advance by the real time since the last frame, as time stands still while tracking
		// is lost.
		staticUpdateTime = Time.realtimeSinceStartup - lastUpdateTime;
		lastUpdateTime = Time.realtimeSinceStartup;
		showMessageTimer.Update(staticUpdateTime);
		showDirectionsTimer.Update(staticUpdateTime);
		directionsAnimator.Update(staticUpdateTime);

		// The noise texture is re-randomised only while the quad is visible.
		if (renderer.enabled)
		{
			DoStaticEffect();
		}
	}

	public void DisplayGUI()
	{
		GUI.BeginGroup(trackingGroupRect);

		if (showMessage)
		{
			GUI.DrawTexture(messageRect, staticMessageTexture);
		}
		
		if (showDirections)
		{
			GUI.DrawTexture(directionsRect, staticDirectionsCurrentTexture);	
		}
		
		GUI.EndGroup();
	}

	public void UpdateDisplayPosY(float pos)
	{
		trackingGroupRect.y = pos;
	}

	private IEnumerator HandleDirectionsTransitionOut()
	{
		Debug.Log ("Handle Dir Transition Out");
		// Slides the group from y = 0 up to one screen height above the view.
		Helper.TransitionValue(gameObject, 0.0f, -Screen.height, TRANSITION_TIME, iTween.EaseType.easeInOutSine, "UpdateDisplayPosY");
		
		yield return new WaitForSeconds(transitionTime);
	}

	private IEnumerator HandleDirectionsTransitionIn()
	{
		Debug.Log ("Handle Dir Transition In");
		// The group is snapped above the screen first, so the slide in always starts from the same
		// place.
		trackingGroupRect.y = -Screen.height;
		Helper.TransitionValue(gameObject, -Screen.height, 0.0f, TRANSITION_TIME, iTween.EaseType.easeInOutSine, "UpdateDisplayPosY");
		
		yield return new WaitForSeconds(transitionTime);
	}

	private IEnumerator TransitionWait()
	{
		yield return new WaitForSeconds(2);
	}

	private IEnumerator HandleMessageTransitionOut()
	{
		Debug.Log ("Handle Message Transition Out");
		Helper.TransitionValue(gameObject, 0.0f, -Screen.height, TRANSITION_TIME, iTween.EaseType.easeInOutSine, "UpdateDisplayPosY");
		
		yield return new WaitForSeconds(transitionTime);
	}

	public void OnCaptionTransitionInCompleteDelayWorkAround()
	{
		// Tweening from half height to half height holds the group still for 2 seconds, which
		// delays the OnTransitionInComplete call by that long.
		Helper.TransitionValue(gameObject, Screen.height * 0.5f, Screen.height * 0.5f, 2.0f, iTween.EaseType.easeInOutSine, "UpdateDisplayPosY", "OnTransitionInComplete");
	}

	private IEnumerator HandleMessageTransitionIn()
	{
		Debug.Log ("Handle Message Transition In");
		
		Helper.TransitionValue(gameObject, -Screen.height, Screen.height * 0.5f, TRANSITION_TIME, iTween.EaseType.easeInOutSine, "UpdateDisplayPosY", "OnCaptionTransitionInCompleteDelayWorkAround");

		yield return new WaitForSeconds(transitionTime);
	}

	protected void OnDirectionsAnimatorComplete(SimpleTimer timer)
	{
		// The frame index wraps around; with three textures it runs 0, 1, 2, 0.
		staticDirectionsCounter = (staticDirectionsCounter + 1) % staticDirectionsTextures.Length;
		staticDirectionsCurrentTexture = staticDirectionsTextures[staticDirectionsCounter];
	}

	protected void OnShowMessageTimerComplete(SimpleTimer timer)
	{
		Debug.Log ("Show Message Complete");
		// The message phase sets showMessage, starts the directions countdown and slides the group
		// in.
		showMessage = true;
		showDirectionsTimer.Start(showDirectionsTime);
		StartCoroutine(HandleDirectionsTransitionIn());
	}

	protected void OnShowDirectionsTimerComplete(SimpleTimer timer)
	{
		Debug.Log ("Show Directions Complete");
		// The message is swapped for the directions, and the animation counter is reset to the
		// first frame before the looping timer restarts.
		showMessage = false;
		showDirections = true;
		StartCoroutine(HandleDirectionsTransitionOut());
		StartCoroutine(TransitionWait());
		StartCoroutine(HandleDirectionsTransitionIn());
		
		staticDirectionsCounter = 0;
		directionsAnimator.Start();
	}

	public void StartStaticEffect()
	{
		// When the effect is turned off, anything already running is cleared, but the occluder is
		// still shown, so the level stays hidden without noise or messages.
		if (!Registry.trackingLostEffectEnabled)
		{
			EndStaticEffect();
			levelOccluder.active = true;
			return;
		}

		// Restarting the message timer means each new loss waits the full showMessageTime before
		// the message appears.
		showMessageTimer.Start(showMessageTime);
		renderer.enabled = true;

		Registry.inGameGui.displayTargetLost = true;
		levelOccluder.active = true;
		Debug.Log ("Start Message Timer");
	}

	public void EndStaticEffect()
	{
		// The group slides out only if a message or the directions were showing.
		if (showMessage)
		{
			StartCoroutine(HandleDirectionsTransitionOut());
		}
		else if(showDirections)
		{
			StartCoroutine(HandleDirectionsTransitionOut());
		}
		Debug.Log ("Stop Static Timers");
		showMessage = false;
		showDirections = false;
		renderer.enabled = false;

		Registry.inGameGui.displayTargetLost = false;
		levelOccluder.active = false;

		// All three timers are stopped so that a pending message or frame change cannot fire after
		// tracking returns.
		showMessageTimer.Stop();
		showDirectionsTimer.Stop();
		directionsAnimator.Stop();
	}

	public void DoStaticEffect()
	{
		// A random offset inside the unit circle, taken every frame, makes the texture flicker
		// like static.
		renderer.material.mainTextureOffset = Random.insideUnitCircle;
	}

}
