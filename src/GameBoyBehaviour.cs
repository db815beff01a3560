/*
 * An item that a nerd can pick up. When it is loose and not yet played, colliding with a nerd that
 * accepts it parents it to that nerd, freezes its physics and switches off its child force
 * imparter. Attaching it elsewhere turns the force back on, tells the nerd it was taken and clears
 * the played flag.
 */
using UnityEngine;

public class GameBoyBehaviour : AttachableBehaviour {

    private NerdBehaviour nerdPlaying;
    private bool isPlayed = false;

    protected override void OnCollisionEnter(Collision c) {

        print("Game Boy Collide");

        if (!isAttached && !isPlayed) {
            NerdBehaviour nerd = c.gameObject.GetComponent<NerdBehaviour>(); //get reference to nerd

            if (nerd != null && nerd.OnGameBoyEncountered()) {
                print("Made it past the game boy");
                nerdPlaying = nerd;
                AttachToNerd(nerd.transform);
                nerd.OnGameBoyEncountered();
                return;
            }
        }

        base.OnCollisionEnter(c);
    }

    public void AttachToNerd(Transform p) {

        print("Attach to nerd");

        transform.parent = p;

        // Sits 0.04 forward and 0.04 up from the nerd's origin, turned to face backward and tilted
        // by 30 degrees.
        transform.localPosition = Vector3.forward * 0.04f + Vector3.up * 0.04f;
        transform.localEulerAngles = Vector3.zero;
        transform.Rotate(Vector3.up, 180);
        transform.Rotate(Vector3.right, -30);

        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;

        // A ForceImparterBehaviour must exist among the children, since it is used here without a
        // null check.
        ForceImparterBehaviour force = GetComponentInChildren<ForceImparterBehaviour>();
        
        force.StopForce();
        force.disabled = true;

        iTween.Stop(gameObject);
        isPlayed = true;
    }

    public override void Attach(Transform p) {

        print("Attach to hook");

        GetComponentInChildren<ForceImparterBehaviour>().StartForce();
        GetComponentInChildren<ForceImparterBehaviour>().disabled = false;

        if (nerdPlaying != null) {
            nerdPlaying.OnGameBoySnatched();
            nerdPlaying = null;
        }

        isPlayed = false;
        base.Attach(p);

    }

}
