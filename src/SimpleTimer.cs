/*
 * A countdown that the owner drives by passing elapsed time to Update, usually once per frame,
 * after arming it with Start. When time runs out, a one-shot timer marks itself finished and fires
 * onComplete. A repeating timer fires once, then waits out repeatDelay before restarting through
 * Start. Pause and Resume only toggle isStarted.
 */
using UnityEngine;

public class SimpleTimer {
	
	public delegate void OnCompleteDelegate(SimpleTimer timer);
	
	public float interval;
	public float timeLeft;
	public bool isStarted;
	/// <summary>
	/// Starts finished, so Update does nothing until Start is called.
	/// </summary>
	public bool isFinished = true;
	
	public bool repeats;
	public float repeatDelay;
	public float repeatTimeLeft;
	
	public OnCompleteDelegate onComplete;
	
	public SimpleTimer() : this(0, false) { }
	
	public SimpleTimer(float interval) : this(interval, false) {}
	
	public SimpleTimer(float interval, bool repeats) : this(interval, repeats, 0) {}
	
	public SimpleTimer(float interval, bool repeats, float repeatDelay)
	{
		this.interval = interval;
		this.timeLeft = interval;
		
		this.repeatDelay = repeatDelay;
		this.repeatTimeLeft = repeatDelay;
		
		this.repeats = repeats;
	}
	
	public void Update(float elaspedTime)
	{
		if(!isFinished && isStarted)
		{
			timeLeft -= elaspedTime;
			if(timeLeft <= 0.0f)
			{
				timeLeft = 0;
				
				if(repeats)
				{
					// Fires only on the first expired tick, while repeatTimeLeft still equals the
					// full delay. For example, with a delay of 0.5 and ticks of 0.2 it fires once
					// and restarts on the third tick, when repeatTimeLeft falls to -0.1.
					if(repeatTimeLeft >= repeatDelay)
					{
						if(onComplete != null) onComplete(this);
					}
				
					repeatTimeLeft -= elaspedTime;
					if(repeatTimeLeft <= 0.0f)
					{
						Start();
					}
				}
				else
				{
					isFinished = true;
					isStarted = false;
					// The flags are cleared before the callback, so the callback can call Start to
					// rearm the timer.
					if(onComplete != null) onComplete(this);
				}
			}
		}
	}
	
	public void Stop()
	{
		isFinished = true;
		isStarted = false;
	}
	
	public void Pause()
	{
		isStarted = false;
	}
	
	public void Resume()
	{
		isStarted = true;
	}
	
	public void Start()
	{
		Start(interval);
	}
	
	public void Start(float interval)
	{
		Start(interval, repeatDelay);
	}
	
	public void Start(float interval, float repeatDelay)
	{
		this.interval = interval;
		this.timeLeft = interval;
		
		this.repeatDelay = repeatDelay;
		this.repeatTimeLeft = repeatDelay;
		
		isFinished = false;
		isStarted = true;
	}
}
