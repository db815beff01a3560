using UnityEngine;

public class GlowBehaviour : MonoBehaviour {

    public Color glowColor = Color.white;

    public bool doBobbleEffect = true;
    public float bobbleEffectTime = 2.0f;

    public float glowStartTime = 2.0f;
    public float glowEndTime = 2.0f;

    /// <summary>
    /// Captured in Awake so later scaling always returns to the authored height.
    /// </summary>
    protected float originalYScale;

    //Variables tied to the position/scale of the glow. Need this in cases where there is something attached to the same object
    //that requires the parent to be in an unbiased localPosition and rotation
    public bool snapToGround;   //should we lock the y position
    /// <summary>
    /// Pins local position to zero while forcing world rotation to identity, regardless of parent
    /// rotation.
    /// </summary>
    public bool followParent; //should we follow the parent's position, while setting local position and rotation to vector.zero & identity
    public float yLock;         //the local y position

    // Use this for initialization
    void Awake()
    {
        originalYScale = transform.localScale.y;
    }
	void Start () {
        SetGlowColor(glowColor);
        StartBobbleEffect();
	}

    public void SetGlowColor(Color c)
    {
        glowColor = c;
        renderer.material.SetColor("_Color", glowColor);
    }

    public void StartBobbleEffect()
    {
        if (doBobbleEffect)
        {
            Vector3 newScale = transform.localScale;
            // Height is reset before looping so the bobble always swings between full and half of
            // the original.
            newScale.y = originalYScale;
            transform.localScale = newScale;
            iTween.ScaleTo(this.gameObject, iTween.Hash("y", originalYScale * 0.5f, "time", bobbleEffectTime, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong));
        }
    }

    public void StartGlow()
    {
        Enable();
        ComputeGroundY();
        // Grows to full height, then the bobble loop starts from there.
        iTween.ScaleTo(this.gameObject, iTween.Hash("y", originalYScale, "time", glowStartTime, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "StartBobbleEffect"));
    }

    public void EndGlow()
    {
        // Shrinks to zero, then Disable hides the object.
        iTween.ScaleTo(this.gameObject, iTween.Hash("y", 0.0f, "time", glowEndTime, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "Disable"));
    }

    public void Enable()
    {
        gameObject.SetActiveRecursively(true);
    }

    public void Disable()
    {
        gameObject.SetActiveRecursively(false);
        Vector3 newScale = transform.localScale;
        newScale.y = 0.0f;
        transform.localScale = newScale;

    }
	
	void Update () {
        // Position locks wait until the level exists and has loaded.
        if (Registry.levelLoader == null)
            return;
        if (!Registry.levelLoader.loadComplete)
            return;
        if (followParent)
        {
            transform.localPosition = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }
        if (snapToGround)
        {
            Vector3 newPos = transform.position;
            newPos.y = yLock;
            transform.position = newPos;
        }
	}

    public void ComputeGroundY()
    {
        RaycastHit hit;
        // Casts from one unit below the parent, up to 100 units; with no hit, yLock falls back to
        // 0.
        if (Physics.Raycast(transform.parent.position + Vector3.down, Vector3.down, out hit, 100.0f))
        {
            yLock = hit.point.y;
        }
        else
            yLock = 0.0f;
    }
}
