/*
 * Swaps which of three dangling objects (hook, donut or paperwork) hangs on the line, and draws
 * the buttons that choose it. Awake registers the controller and lays out the buttons, and Start
 * hides all three objects and shows the one for forceStyle. SwitchForceStyle shuts off the
 * previous object's force before activating the new one at the parent's position. Each frame the
 * line's end point follows the current object, whose up axis is turned toward this transform.
 */
using UnityEngine;

public class FishingLineBehaviour : ControlBehaviour {

    public delegate void OnButtonPressed();

    public bool donutButtonEnabled = true;
    public bool hookButtonEnabled = true;
    public bool paperWorkButtonEnabled = true;

    public enum FORCE_STYLE { HOOK, DONUT, PAPER_WORK }
    public FORCE_STYLE forceStyle;
    //hook Attributes
    public GameObject hook;

    //Donut Attributes
    public GameObject donut;

    //paperwork Attributes
    public GameObject paperwork;

    protected LineRenderer fishingline;
    public GameObject fishingRod;

    //control buttons
    public Texture2D donutButtonActiveTexture;
    public Texture2D donutButtonInactiveTexture;
    public Texture2D hookButtonActiveTexture;
    public Texture2D hookButtonInactiveTexture;
    public Texture2D paperWorkButtonActiveTexture;
    public Texture2D paperWorkButtonInactiveTexture;

    protected Rect donutButtonRect;
    protected Rect hookButtonRect;
    protected Rect paperWorkButtonRect;


    protected GameObject currentObject;


    public OnButtonPressed onDonutButtonPressed;
    public OnButtonPressed onHookButtonPressed;
    public OnButtonPressed onPaperWorkButtonPressed;
	void Awake () {
        Registry.dangleController = this;
        // The hook button is a square 10% of screen width, centered horizontally and flush with
        // the bottom. The donut and paperwork buttons sit 15% of width to its left and right. For
        // a 1000x600 screen the hook button is at x=450, y=500 and 100 wide, with donut at x=300
        // and paperwork at x=600.
        hookButtonRect = new Rect(Screen.width * 0.45f, Screen.height - Screen.width * 0.1f, 
                                Screen.width * 0.1f, Screen.width * 0.1f);
        donutButtonRect = Helper.CopyRect(hookButtonRect);
        donutButtonRect.x -= (Screen.width * 0.15f);
        paperWorkButtonRect = Helper.CopyRect(hookButtonRect);
        paperWorkButtonRect.x += (Screen.width * 0.15f);
	}

	// Use this for initialization
	void Start () {

        fishingline = GetComponent<LineRenderer>();

        // All three start hidden so that only the object chosen next is visible.
        hook.SetActiveRecursively(false);
        donut.SetActiveRecursively(false);
        paperwork.SetActiveRecursively(false);

        SwitchForceStyle(forceStyle);
	}

   

    public void SwitchForceStyle(FORCE_STYLE style)
    {
        forceStyle = style;

        //IF THERE IS AN OBJ ALREADY ACTIVE
        if (currentObject != null)
        {
            // The hook's force is that of the object it carries, if any.
            ForceImparterBehaviour force = currentObject.GetComponentInChildren<ForceImparterBehaviour>();
            if (force != null)
                force.StopForce();
            currentObject.SetActiveRecursively(false);
        }
        
        switch (forceStyle)
        {
            case FORCE_STYLE.HOOK:
                currentObject = hook;
                break;

            case FORCE_STYLE.DONUT:
                currentObject = donut;
                break;

            case FORCE_STYLE.PAPER_WORK:
                currentObject = paperwork;
                break;
        }

        // Needs a parent transform. The new object appears at the parent's position rather than
        // where it was hidden.
        currentObject.transform.position = transform.parent.position;
        currentObject.SetActiveRecursively(true);
        
    }

    public override void SetControlActive(bool val)
    {
        if (currentObject != null)
            currentObject.SetActiveRecursively(val);
        fishingRod.SetActiveRecursively(val);
    }

    public override void ToggleControlActive()
    {
        // Reads the rod's flag, which SetControlActive sets along with the current object.
        SetControlActive(!fishingRod.active);
    }
	
	// Update is called once per frame
	void Update () {

        if (currentObject != null)
        {
            // Point 1 is given in this transform's local coordinates; point 0 is left as
            // configured.
            fishingline.SetPosition(1, transform.InverseTransformPoint(currentObject.transform.position));
            // Points the object's up axis from the object toward this transform, so the object
            // lines up with the line.
            currentObject.transform.up = transform.position - currentObject.transform.position;
        }
            
        
	}

    void OnJointBreak(float breakForce)
    {
        // Unity calls this when a joint on this object breaks; it only logs.
        print("Joint breaking");
    }

    public override void DisplayGUI()
    {
        if (donutButtonEnabled)
        {
            GUI.DrawTexture(donutButtonRect, donutButtonActiveTexture);
            // The empty-label button sits over the drawn texture to catch the click. Pressing the
            // style that is already selected does nothing, so the callback fires only on an actual
            // change.
            if (GUI.Button(donutButtonRect, string.Empty))
            {
                if(forceStyle != FORCE_STYLE.DONUT)
                {
                    SwitchForceStyle(FORCE_STYLE.DONUT);
                    if(onDonutButtonPressed != null)
                        onDonutButtonPressed();
                }
            }
        }
        else
        {
            // A disabled button draws only its inactive texture, with no clickable button.
            GUI.DrawTexture(donutButtonRect, donutButtonInactiveTexture);
        }
        

        if (hookButtonEnabled)
        {
            GUI.DrawTexture(hookButtonRect, hookButtonActiveTexture);
            if (GUI.Button(hookButtonRect, string.Empty))
            {
                if(forceStyle != FORCE_STYLE.HOOK)
                {
                    SwitchForceStyle(FORCE_STYLE.HOOK);
                    if(onHookButtonPressed != null)
                        onHookButtonPressed();
                }
            }
        }
        else
        {
            GUI.DrawTexture(hookButtonRect, hookButtonInactiveTexture);
        }
        
        if (paperWorkButtonEnabled)
        {
            GUI.DrawTexture(paperWorkButtonRect, paperWorkButtonActiveTexture);
            if (GUI.Button(paperWorkButtonRect, string.Empty))
            {
                if(forceStyle != FORCE_STYLE.PAPER_WORK)
                {
                    SwitchForceStyle(FORCE_STYLE.PAPER_WORK);
                    if(onPaperWorkButtonPressed != null)
                        onPaperWorkButtonPressed();
                }
            }
        }
        else
        {
            GUI.DrawTexture(paperWorkButtonRect, paperWorkButtonInactiveTexture);
        }
        
    }
}
