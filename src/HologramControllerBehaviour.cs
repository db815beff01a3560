/*
 * Aims a hologram from this transform. Each frame, while the component is enabled and the hologram
 * is active, a forward ray against layer 12 moves the hit indicator and records hitPos. The walk
 * and teleport buttons send the hologram to the last recorded hit. Walking steps it a fixed amount
 * per frame until it is close, while teleporting jumps it there with vanish and appear effects.
 */
using UnityEngine;

public class HologramControllerBehaviour : ControlBehaviour {

    protected Rect teleportButtonRect;
    protected Rect walkButtonRect;

    public Texture2D teleportButtonTexture;
    public Texture2D walkButtonTexture;
    //The prefab for this controller
    public GameObject hologramPrefab;
    public GameObject disappearEffect;
    public GameObject appearEffect;
    public GameObject hitIndicatorPrefab;

    //Object Properties
    public float walkSpeed = 0.01f;
    public float walkDistance = 3.0f;
    public float minDistance = 0.1f;

    //hit properties
    public Vector3 hitPos;
    public Vector3 walkToPos;
    public GameObject hitObject;
    public float distFromHit = 0.0f;

    protected int layerMask;


    //Prefab components
    protected GameObject indicator;
    protected GameObject hologram;
    protected ForceImparterBehaviour hologramForce;
    protected bool shouldWalk;
    protected float originalForce;
    protected Vector3 originalScale;

	// Use this for initialization
    void Awake()
    {
        Registry.hologramController = this;
        // Only layer 12 is hit by the aiming ray.
        layerMask = 1 << 12;
        indicator = (GameObject)Instantiate(hitIndicatorPrefab, Vector3.zero, Quaternion.identity);
        hologram  = (GameObject)Instantiate(hologramPrefab, Vector3.zero, Quaternion.identity);
        hologramForce = hologram.GetComponentInChildren<ForceImparterBehaviour>();

        originalScale = hologram.transform.localScale;
        // The prefab must have a ForceImparterBehaviour in its children, or this line throws.
        originalForce = hologramForce.force;
    }
	void Start () {
        float buttonWidth = 1.5f * Screen.width / 10.0f;
        // The buttons are squares 15% of screen width wide, placed at the bottom. At width 1000
        // they are 150 wide, with teleport at x=312.5 and walk at x=537.5, leaving a 75-pixel gap
        // between them.
        teleportButtonRect = new Rect(Screen.width / 2 - buttonWidth * 1.25f, Screen.height - buttonWidth, buttonWidth, buttonWidth);
        walkButtonRect = Helper.CopyRect(teleportButtonRect);
        walkButtonRect.x += buttonWidth * 1.5f;
	}

    public override void SetControlActive(bool val)
    {
        indicator.active = val;
        hologram.SetActiveRecursively(val);
        // Disabling the component stops Update, so aiming and walking pause too.
        this.enabled = val;
    }

    public override void ToggleControlActive()
    {
        SetControlActive(!this.enabled);
    }
	
	// Update is called once per frame
	void Update () {
        PlaceObject();
        HandleWalk();
	}

    public void HandleWalk()
    {
        if (shouldWalk)
        {
            Vector3 walkDir = walkToPos - hologram.transform.position;
            // This is a squared distance compared against minDistance, so with 0.1 the walk stops
            // within about 0.32 units.
            distFromHit = walkDir.sqrMagnitude;
            if (distFromHit > minDistance)
            {
                hologram.transform.LookAt(walkToPos);
                // Moves walkSpeed units per frame, not scaled by frame time.
                hologram.transform.position += walkDir.normalized * walkSpeed;
            }
        }
    }

    public void EnableObject()
    {
        // Both objects show only once the level loader reports that loading has finished.
        hologram.active = Registry.levelLoader.loadComplete;
        indicator.active = Registry.levelLoader.loadComplete;;
    }

    public void PlaceObject()
    {
        if (!hologram.active)
            return;
        RaycastHit hit;
        // On a miss, hitPos keeps its previous value.
        if (Physics.Raycast(transform.position, transform.forward, out hit, float.PositiveInfinity, layerMask))
        {
            hitPos = hit.point;
            indicator.transform.position = hitPos;
            hitObject = hit.transform.gameObject;
            Debug.DrawLine(transform.position, hit.point, Color.red);
        }
    }

    public void WalkObject()
    {
        shouldWalk = true;
        // The target is fixed at the current hit; later aiming does not change it until walk is
        // pressed again.
        walkToPos = hitPos;
        hologramForce.force = 50.0f;
    }

    public void TeleportObject()
    {
        shouldWalk = false;
        GameObject disappearEffectObj;
        disappearEffectObj = (GameObject)Instantiate(disappearEffect, hologram.transform.position, Quaternion.identity);
        Destroy(disappearEffectObj, 1.0f);
        // Clearing the velocity keeps the rigidbody from carrying its old motion after the jump.
        // The hologram root needs a Rigidbody for this line.
        hologram.rigidbody.velocity = Vector3.zero;
        hologram.transform.position = hitPos;
        GameObject appearEffectObj;
        appearEffectObj = (GameObject)Instantiate(appearEffect, hologram.transform.position, Quaternion.identity);
        Destroy(appearEffectObj, 1.0f);
        hologramForce.force = 50.0f;
    }

    public override void DisplayGUI()
    {
        GUI.DrawTexture(teleportButtonRect, teleportButtonTexture);
        if (GUI.Button(teleportButtonRect, "wee"))
            TeleportObject();

        GUI.DrawTexture(walkButtonRect, walkButtonTexture);
        if (GUI.Button(walkButtonRect, "wee2"))
            WalkObject();
    }
}
