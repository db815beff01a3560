/*
 * A goal zone that holds at most one nerd of the allowed type. When an accepted nerd enters the
 * trigger, the goal stores it, places it at moveoffset facing the goal's forward, starts it
 * working, lights the glow box and clears the emoticon. The nerd is released on exit unless it is
 * still in the GOAL state before its chair distraction counter is used up. OnStopWork, OnWin and
 * OnWorkCommand all need a stored nerd.
 */
using UnityEngine;

public class SimpleGoalBehaviour : MonoBehaviour
{
    //--------------------------Script Variables---------------------------//
    public GlowBehaviour glowBox;
    /// <summary>
    /// Null means the goal is empty; GoalCompleted reports exactly this.
    /// </summary>
    private NerdBehaviour collectedNerd;
    public EmoticonBehavior emobehavior;
    public NerdBehaviour.NERD_TYPE allowedNerdType = NerdBehaviour.NERD_TYPE.ALL;
    public Vector3 moveoffset;

    //---------------------------Functions---------------------------------//
	void Awake()
    {
        iTween.Init(this.gameObject);

    
    }

	// Use this for initialization
	void Start ()
    {
        // Each goal adds itself to the shared Registry.goals list when it starts.
        Registry.goals.Add(this);

        if(glowBox != null)
        {
            
            glowBox.Disable(); 
        }
	
	}
	
	// Update is called once per frame
	void Update ()
    {

	}

    public void OnStopWork()
    {

        collectedNerd.StopWorking();

    }

    /// <summary>
    /// The nerd is put to work first, unless it already works, so OnWin always finds it placed at
    /// the goal.
    /// </summary>
    public void OnWin()
    {

        OnWorkCommand();
        collectedNerd.OnWin();

    }

    public void OnWorkCommand()
    {

        // Without this guard, a nerd that is already working would be snapped and restarted again.
        if (collectedNerd.isWorking()) return;
        collectedNerd.transform.position = transform.position + moveoffset;
        collectedNerd.transform.LookAt(transform.position + moveoffset + transform.forward);
        collectedNerd.StartWorking();

    }

    /// <summary>
    /// This drops the nerd without calling GoalExited on it.
    /// </summary>
    public void Reset()
    {
        print("Reset");
        collectedNerd = null;
        
        if (glowBox != null)
        {
            glowBox.Disable();
        }

        print("Reset end");
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.gameObject.CompareTag(Registry.TAG_NERD)) return;
        NerdBehaviour nb = other.GetComponent<NerdBehaviour>();
        if (nb == null) return;
        if (!NerdTypeAllowed(nb.type)) return;
        // A second allowed nerd is ignored until the first one leaves.
        if (collectedNerd != null) return; //ignore the nerd if we already have one
        
        print("Right nerd triggered");

        nb.GoalEncountered(this);
        print("Nerd goal ENTER position: " + nb.collider.transform.position);
        
        collectedNerd = nb;
        OnWorkCommand();
        
        if (glowBox != null)
        {
            glowBox.StartGlow();
        }

        emobehavior.changeEmoState(EmoticonBehavior.EMO_STATE.NOTHING);

        print("Right nerd triggered end");
    }

    void OnTriggerExit(Collider other)
    {

        if (!other.gameObject.CompareTag(Registry.TAG_NERD)) return;
        NerdBehaviour nb = other.GetComponent<NerdBehaviour>();
        if (nb == null) return;
        if (nb != collectedNerd) return;

        // An exit is ignored while the nerd is still seated: with chairDistractionTime 2, a
        // counter of 1.5 keeps it, and a counter near 2 releases it. The 0.001 margin lets a float
        // counter that is just below the time still count as finished.
        if (collectedNerd.getCurrentState() == NerdBehaviour.NERD_STATE.GOAL && collectedNerd.GetChairDistractionCounter() < collectedNerd.chairDistractionTime - 0.001f)
        {
            print("Exit Distraction Counter: " + collectedNerd.GetChairDistractionCounter());
            return;
        }
        print("Exit Distraction Counter State:" + collectedNerd.getCurrentState());
        
        nb.GoalExited();
        collectedNerd = null;

        if (glowBox != null)
        {
            glowBox.EndGlow();
        }

        if (!GoalCompleted())
        {
            
            emobehavior.changeEmoState(EmoticonBehavior.EMO_STATE.DEFAULT);
            print("Reset Goal Emo");
        }

        print("Right nerd exited end");
    }

    public bool NerdTypeAllowed(NerdBehaviour.NERD_TYPE nerdType)
    {
        // ALL on the goal accepts every nerd type.
        if (this.allowedNerdType == nerdType || this.allowedNerdType == NerdBehaviour.NERD_TYPE.ALL)
            return true;

        return false;
    }

    public bool GoalCompleted()
    {
        if (collectedNerd != null)
            return true;
        else
            return false;
    }
}
