/*
 * Static helpers that wrap iTween.ValueTo so callers can animate a float, or wait on a timer, by
 * naming methods on a GameObject. Each overload builds an iTween hash with a from/to range, a
 * duration and callback names. iTween then sends the current value to the onupdate method each
 * frame and calls the oncomplete method at the end. Every overload sets ignoretimescale.
 */
using UnityEngine;

public class Helper 
{
	// create an unreferenced copy of the rect
	public static Rect CopyRect(Rect source)
	{
		// TutorialSlidesBehaviour uses this to base its start-over button on the play button
		// before changing the copy's height and y.
		return new Rect(source.x, source.y, source.width, source.height);
	}
	
	// calls a function with parameter after time
	public static void DelayCall(GameObject gameObj, float time, string onUpdateMethod, string onCompleteMethod, bool onCompleteParams)
	{
		// The tween runs from 0 to time over time seconds, so the update method gets the elapsed
		// seconds. For example, time 2 feeds values from 0 up to 2 over two seconds, and then
		// onCompleteMethod gets onCompleteParams.
		iTween.ValueTo(gameObj, iTween.Hash(	"from", 0, 
												"to", time,
				  								"time", time,
				  								"onupdate", onUpdateMethod,
				  								"oncomplete", onCompleteMethod,
												"oncompleteparams", onCompleteParams,
				  								"ignoretimescale", true));	// transition isn't affected by timeScale
	}
	
	public static void DelayCall(GameObject gameObj, float time, string onUpdateMethod, string onCompleteMethod)
	{
		iTween.ValueTo(gameObj, iTween.Hash(	"from", 0, 
												"to", time,
				  								"time", time,
				  								"onupdate", onUpdateMethod,
				  								"oncomplete", onCompleteMethod,
				  								"ignoretimescale", true));	// transition isn't affected by timeScale
	}
	
	// we use the method below throughout this menu
	public static void TransitionValue(	GameObject gameObject, float from, float to, float transitionTime, iTween.EaseType easeType, 
													string updateMethod, string onCompleteMethod)
	{
		iTween.ValueTo(gameObject, iTween.Hash(	"from", from, 
												"to", to, 
				  								"time", transitionTime,
				  								"easetype", easeType,	
				  								"onupdate", updateMethod,
				  								"oncomplete", onCompleteMethod,
				  								"ignoretimescale", true));	// transition isn't affected by timeScale
	}
	/// <summary>
	/// With no oncomplete entry, nothing is called when the tween ends; only updateMethod sees the
	/// values.
	/// </summary>
	public static void TransitionValue(	GameObject gameObject, float from, float to, float transitionTime, iTween.EaseType easeType, string updateMethod)
	{
		iTween.ValueTo(gameObject, iTween.Hash(	"from", from, 
												"to", to, 
				  								"time", transitionTime,
				  								"easetype", easeType,	
				  								"onupdate", updateMethod,
				  								"ignoretimescale", true));	// transition isn't affected by timeScale
	}
	
	// with delay
	public static void TransitionValue(	GameObject gameObject, float from, float to, float transitionTime, iTween.EaseType easeType, float delay,
													string updateMethod, string onCompleteMethod)
	{
		// iTween waits delay seconds before it starts moving from toward to.
		iTween.ValueTo(gameObject, iTween.Hash(	"from", from, 
												"to", to, 
				  								"time", transitionTime,
				  								"easetype", easeType,	
				  								"onupdate", updateMethod,
				  								"oncomplete", onCompleteMethod,
				  								"delay", delay,
				  								"ignoretimescale", true));	// transition isn't affected by timeScale
	}
	public static void TransitionValue(	GameObject gameObject, float from, float to, float transitionTime, iTween.EaseType easeType, float delay, string updateMethod)
	{
		iTween.ValueTo(gameObject, iTween.Hash(	"from", from, 
												"to", to, 
				  								"time", transitionTime,
				  								"easetype", easeType,	
				  								"onupdate", updateMethod,
				  								"delay", delay,
				  								"ignoretimescale", true));	// transition isn't affected by timeScale
	}
}
