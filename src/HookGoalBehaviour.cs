/*
 * A collectible that can rise into place and then idle, and that is collected when a collider
 * tagged Registry.TAG_HOOK touches it. Rise moves it from fromPos to toPos, and iTween then calls
 * BeginIdle, which starts a slow spin and a bob. Collect enlarges it, hops it up, spins it,
 * flashes its model's children white, plays a sound and destroys it one second later. isCollected
 * and isRising are shared guards, so it collects at most once and never mid-rise.
 */
using UnityEngine;

public class HookGoalBehaviour : MonoBehaviour
{
    public bool isCollected;
    public GameObject model;
    public float offsetFromGround = 1.5f;

	protected bool isRising;
    protected bool RiseCompleted;
	
	void Awake()
    {
 
    }
	// Use this for initialization
	void Start()
    {
	}

    void OnTriggerEnter(Collider c)
    {
        if (isCollected || c.tag != Registry.TAG_HOOK)
            return;

        Collect();
    }
    
    /// <summary>
    /// Collect returns early while rising, so a hook that entered during the rise is only collected
    /// here, on a later frame once the rise has ended.
    /// </summary>
    void OnTriggerStay(Collider c)
    {
        if (isCollected || c.tag != Registry.TAG_HOOK)
            return;

        Collect();
    }

    public void Collect()
    {
		if (isRising)
			return;
			
        // Set before the tweens start, so the trigger callbacks on the following frames stop at
        // their guard instead of stacking more tweens.
        isCollected = true;
		
        transform.localScale *= 1.5f;

        iTween.MoveBy(gameObject,
                    iTween.Hash("y", 2f,
                                "time", .5f,
                                "easetype", iTween.EaseType.spring));
							
		iTween.RotateBy(gameObject,
                    iTween.Hash("y", 1f,
                                "time", 1f,
                                "easetype", iTween.EaseType.linear,
                                "looptype", iTween.LoopType.loop));	
							
		foreach (Transform child in model.transform)
		{
           iTween.ColorTo(child.gameObject,
                        iTween.Hash("color", Color.white,
                                    "time", .1f,
                                    "easetype", iTween.EaseType.easeInOutExpo,
                                    "looptype", iTween.LoopType.pingPong,
                                    "includechildren", false));
		}
        // One second matches one full turn of the looping spin above.
        Object.Destroy(gameObject, 1f);

        Registry.soundManager.Play("StarShip");
    }
	
	public void Rise(Vector3 fromPos, Vector3 toPos, float riseSpeed)
	{
		// A one-shot: RiseCompleted is never cleared, so the rise cannot be replayed.
		if (isRising || RiseCompleted)
			return;
		
		isRising = true;
		transform.position = fromPos;
		
		// iTween sends "BeginIdle" by name when the move ends, so renaming that method silently
		// drops the idle phase.
		iTween.MoveTo(gameObject,
		              iTween.Hash("time", riseSpeed,
		            			"position", toPos,
								"oncomplete", "BeginIdle",
		           				 "easetype", iTween.EaseType.linear));
	}
	
	public void BeginIdle()
	{	
		isRising = false;
		RiseCompleted = true;
		iTween.RotateBy(gameObject,
                    iTween.Hash("y", 1f,
                                "time", 30f,
                                "easetype", iTween.EaseType.linear,
                                "looptype", iTween.LoopType.loop));
							
		iTween.MoveBy(gameObject,
                    iTween.Hash("y", .5f,
                                "time", 1f,
                                "easetype", iTween.EaseType.easeInOutSine,
                                "looptype", iTween.LoopType.pingPong));
	}
}
