/*
 * Tints the renderer and loops a scale tween between zero and the object's scale in the editor.
 * With pulseIn it shrinks from that scale to zero, and otherwise it grows from zero to it.
 * stopPulsing only raises a flag, and the loop actually ends at the next onComplete that iTween
 * sends by name. That callback stops every tween on the object and leaves it at zero scale.
 */
using UnityEngine;

public class PulsorBehaviour : MonoBehaviour
{
    public float delayTime;
    public bool pulseIn;

    public Color color = new Color(1f, 1f, 1f, 0.2f);
    public float pulseTime = 2f;

    protected Vector3 finalScale = Vector3.zero;
    protected Vector4 initialScale = Vector3.zero;
    protected bool finishAndStop = false;

    void Awake()
    {
        renderer.material.color = color;

        iTween.Init(gameObject);

        if(pulseIn)
        {
            initialScale = transform.localScale;
        }

        else
        {
            finalScale = transform.localScale;
        }

        startPulsing();
    }

    public void startPulsing()
    {
        // Jumps back to the start scale so each restart begins a full cycle.
        transform.localScale = initialScale;
        finishAndStop = false;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", finalScale, "time", pulseTime, "delay", delayTime, "easetype", iTween.EaseType.easeOutSine, "looptype", iTween.LoopType.loop, "oncomplete", "onComplete"));
    }

    public void stopPulsing()
    {
        finishAndStop = true;
        
    }

    public void onComplete()
    {
        if (finishAndStop)
        {
            iTween.Stop(gameObject);
            // Zero scale hides the object until startPulsing runs again.
            transform.localScale = Vector3.zero;
        }
    }

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
