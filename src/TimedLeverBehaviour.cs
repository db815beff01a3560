/*
 * A lever that the first entering collider turns on, which then stays on for onTime seconds before
 * turning itself off. It shows a countdown in a help bubble with one texture per whole second
 * left, picked in Update from leverTimer. When the timer's onComplete callback fires, TurnOff
 * resets the icon counter and hides the bubble. A nerd that triggers the lever is placed in front
 * of it, facing it.
 */
using UnityEngine;
public class TimedLeverBehaviour : LeverBehaviour
{
    protected SimpleTimer leverTimer;
    public float onTime;
    public Texture2D[] incrementTextures;
    protected int incrementCounter;
    protected float timerLength;
    protected float timerCounter;
    public HelpBubbleBehaviour incrementBubble;

    protected override void Start()
    {
        base.Start();
        timerLength = onTime / incrementTextures.Length;
        // timerLength is only the constructor argument; TurnOn restarts the timer with the full
        // onTime.
        leverTimer = new SimpleTimer(timerLength, false);
        leverTimer.onComplete = OnLeverTimerComplete;
    }

    protected void OnLeverTimerComplete(SimpleTimer timer)
    {
        TurnOff();
    }

    void OnTriggerEnter(Collider other)
    {
        // Only an entry while there are no contacts can switch the lever on, and it does nothing
        // if the lever is already on.
        if (contactCount <= 0)
        {
            if (!isOn)
            {
                TurnOn();
                if (other.GetComponent<NerdBehaviour>() != null)
                {
                    // This puts the nerd 1.5 units along the lever's forward, turned to look back
                    // at it.
                    other.transform.position = transform.position + transform.forward * 1.5f;
                    other.transform.LookAt(transform.position);
                    other.GetComponent<NerdBehaviour>().LeverEncountered();
                }
            }
        }
        contactCount++;
    }

    public override void TurnOff()
    {
        base.TurnOff();
        Debug.Log("Turn this lever off");
        incrementBubble.Deactivate();
        incrementCounter = 0;
    }

    public override void TurnOn()
    {
        base.TurnOn();
        Debug.Log("Turn this lever on");
        incrementBubble.Activate();
        // The icon for the first second, as Update shows it: with onTime 3 it reads index 2.
        incrementBubble.icon = incrementTextures[(int)onTime - 1];
        leverTimer.Start(onTime);
    }

    void Update()
    {
        leverTimer.Update(Time.deltaTime);
        if (!leverTimer.isFinished)
        {
            // The index is whole seconds left, rounded down: 2.4 seconds gives texture 2. So the
            // array needs an entry for every whole second below onTime.
            incrementBubble.icon = incrementTextures[(int)leverTimer.timeLeft];
        }
    }
}
