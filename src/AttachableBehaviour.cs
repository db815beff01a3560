/*
 * Makes a pickup float, spin and glow until the hook takes it, and hands it back to physics when
 * it is dropped. Start sets the tilt, Update starts the glow and idle motion once the level has
 * loaded, and Attach and Dettach switch between a parented kinematic body and a free rigid body.
 * StartGlow is run by collisions to lift a dropped object back into its floating, kinematic state.
 * The isAttached flag and the physics layer follow those switches.
 */
using UnityEngine;

public class AttachableBehaviour : MonoBehaviour
{
    protected bool isAttached;
    protected int defaultPhysicsLayer;
    protected GlowBehaviour glow;
    protected bool initialized;

    public int danglePhysicsLayer = 14;
    public float offsetFromGround = 1.5f;

    void Start()
    {
        defaultPhysicsLayer = gameObject.layer;
        glow = GetComponentInChildren<GlowBehaviour>();

        // The body is tilted -45 degrees about x, and the glow child is turned +45 so the two
        // cancel and the glow stays level, one unit below in local space.
        transform.localRotation = Quaternion.Euler(-45, 0, 0);
        glow.transform.localPosition = Vector3.down;
        glow.transform.localRotation = Quaternion.Euler(45, 0, 0);
    }

    void Update()
    {
        // initialized makes this run once, on the first frame after loading has finished.
        if (Registry.levelLoader != null && Registry.levelLoader.loadComplete && !initialized)
        {
            glow.StartGlow();
            BeginIdle();
            initialized = true;
        }
    }

    protected virtual void OnCollisionEnter(Collision c)
    {
        // A hit from the hook, or any hit while the hook is already the parent, must not lift the
        // object away.
        if (!c.gameObject.CompareTag(Registry.TAG_HOOK) && !transform.parent.CompareTag(Registry.TAG_HOOK))
        {
            StartGlow();
        }
    }

    public virtual void Attach(Transform p)
    {
        isAttached = true;
        this.transform.parent = p;
        this.transform.localPosition = Vector3.zero;
        this.transform.localEulerAngles = Vector3.zero;
        // Kinematic with no gravity so the body rides with its new parent; iTween.Stop ends the
        // idle spin and bob, which would otherwise keep moving it.
        this.rigidbody.isKinematic = true;
        this.rigidbody.useGravity = false;
        gameObject.layer = danglePhysicsLayer;
        iTween.Stop(gameObject);
        glow.EndGlow();

        if (Registry.soundManager != null)
        {
            Registry.soundManager.Play("HookTiny");
        }
    }

    public void Dettach()
    {
        isAttached = false;
        // The object is moved one unit down before physics resumes.
        this.transform.position += -1 * Vector3.up;
        this.rigidbody.useGravity = true;
        this.rigidbody.isKinematic = false;
        this.transform.parent = Registry.levelLoader.levelRoot.transform;
        gameObject.layer = defaultPhysicsLayer;

        if (Registry.soundManager != null)
        {
            Registry.soundManager.Play("HookDrop");
        }
    }

    public void StartGlow()
    {
        // A kinematic body is already floating or held, so a second collision restarts nothing.
        if (rigidbody.isKinematic)
            return;

        print(gameObject);


        iTween.MoveTo(gameObject, iTween.Hash("position", transform.position + Vector3.up * offsetFromGround, "time", glow.glowStartTime, "easetype", iTween.EaseType.easeInSine));
        // When the rotation tween finishes, iTween calls BeginIdle, so the spin and bob only start
        // after the lift has ended.
        iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(-45, 0, 0), "time", glow.glowStartTime, "oncomplete", "BeginIdle"));

        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;

        glow.StartGlow();
    }

    public void BeginIdle()
    {
        // One turn over 30 s keeps the spin slow. The bob is half a period of 1 s each way, 0.25
        // up from the current local y.
        iTween.RotateBy(gameObject, iTween.Hash("y", 1, "time", 30, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop, "space", Space.World));
        iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y + 0.25f, "islocal", true, "time", 1, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong));
    }
}
