/*
 * Lets the hook grab tagged attachable objects it collides with, and drop them through an
 * on-screen button. A collision while empty attaches the object, recolors the influence indicator
 * by attract or repel, and slides the drop button up. DetachObj releases the object, starts a
 * timer that blocks regrabbing that same object for detactWaitTime, and slides the button back
 * below the screen. While the hook holds something, collisions are forwarded to the attached
 * object.
 */
using UnityEngine;

public class HookBehaviour : MonoBehaviour {
    public Texture2D hookButtonActiveTexture;
    protected Rect hookButtonRect;

    protected AttachableBehaviour lastObject;
    public AttachableBehaviour attachedObj;

    public InfluenceAreaIndicatorBehaviour influenceIndicator;

    public float detactWaitTime = 1.0f;
    protected SimpleTimer detactTimer;

    protected int objLayer;
    public float gravityOffset = 100.0f;
    public Vector3 attachPosOffset;


    protected float buttonHideY;

	// Use this for initialization
    void Awake()
    {
        Registry.hook = this;
        detactTimer = new SimpleTimer();
        // A button whose top is at or below this y is off screen and is not drawn.
        buttonHideY = Screen.height;
    }
	void Start () {
        // Starts with y at the screen height, so the drop button stays hidden until something is
        // attached.
        hookButtonRect = new Rect(Screen.width * 0.1f, Screen.height, Screen.width * 0.15f, Screen.width * 0.15f);
	}
	
	// Update is called once per frame
	void Update () {
        //timer for detaching
        detactTimer.Update(Time.deltaTime);
        // Adds a constant extra downward pull every frame.
        rigidbody.AddForce(Vector3.down * gravityOffset);

        // Falling below y=0 snaps the hook back to y=1, keeping x and z.
        if(transform.position.y < 0.0f)
            transform.position = new Vector3(transform.position.x, 1.0f, transform.position.z);
	}

    void OnCollisionEnter(Collision collision)
    {
        if(Registry.levelCompleted || Registry.inGameGui.displayMenu || Registry.inGameGui.displayLevelInfo)
        {
            return;
        }
        //If we already have an attached object, let it handle the call
        if (attachedObj != null)
        {
            attachedObj.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Transform t = collision.transform;
            if (t.CompareTag(Registry.TAG_ATTACHABLE))
            {
                // Only the object just dropped waits for the timer; any other attachable is
                // grabbed at once.
                if(t.GetComponent<AttachableBehaviour>() == lastObject)
                {
                    if (!detactTimer.isFinished)
                        return;
                }

                AttachObj(t);
            }
        }
        
    }

    /// <summary>
    /// Attaches an object
    /// </summary>
    public void AttachObj(Transform t)
    {
        attachedObj = t.GetComponent<AttachableBehaviour>();

        if (attachedObj != null)
        {
            attachedObj.Attach(this.transform);
            attachedObj.transform.rotation = transform.rotation;
            attachedObj.transform.localPosition = attachPosOffset;
            // As a trigger, the held object no longer collides physically with the hook or the
            // scene.
            t.GetComponent<Collider>().isTrigger = true;
        }

        ForceImparterBehaviour forceController = t.GetComponentInChildren<ForceImparterBehaviour>();
        if (forceController != null)
        {
            if (forceController.attract)
                influenceIndicator.ChangeAttractorColor();
            else
                influenceIndicator.ChangeRepulsorColor();
        }
        

        // Moves the button's y from its current value to one button height above the screen bottom
        // over 0.5 s. UpdateDropButtonPos is passed as the method that sets the button's y.
        Helper.TransitionValue(this.gameObject, hookButtonRect.y, buttonHideY - hookButtonRect.height, 0.5f, iTween.EaseType.easeInOutSine, "UpdateDropButtonPos");
    }

    public void UpdateDropButtonPos(float pos)
    {
        hookButtonRect.y = pos;
    }

    /// <summary>
    /// Drops an attached object
    /// </summary>
    public void DetachObj ()
    {
        if (attachedObj == null)
            return;

        ParticleEmitter[] pes = attachedObj.gameObject.GetComponentsInChildren<ParticleEmitter>();

        if (pes != null)
        {
            // Stops each emitter from spawning new particles.
            foreach (ParticleEmitter pe in pes)
                pe.emit = false;
        }

        

		if (attachedObj != null) {
				attachedObj.gameObject.GetComponent<Collider>().isTrigger = false;
				attachedObj.Dettach ();
				lastObject = attachedObj;
				influenceIndicator.ChangeNeutralColor ();
				attachedObj = null;
		} 

        // Starts the regrab delay that OnCollisionEnter checks.
        detactTimer.Start(detactWaitTime);
        Helper.TransitionValue(this.gameObject, hookButtonRect.y, buttonHideY, 0.5f, iTween.EaseType.easeInOutSine, "UpdateDropButtonPos");
    }


    /// <summary>
    /// Only draws if it's below buttonHideY
    /// </summary>
    public void DisplayGUI()
    {
        if (hookButtonRect.y >= buttonHideY)
            return;

        GUI.DrawTexture(hookButtonRect, hookButtonActiveTexture);
        if (GUI.Button(hookButtonRect, string.Empty))
            DetachObj();
    }

    /// <summary>
    /// Does nothing since the hook is constantly displayed
    /// </summary>
    public void SetControlActive(bool isActive)
    {

    }
}
