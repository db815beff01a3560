/*
 * Holds one nerd on a switch for a set time. A nerd that enters the trigger jumps on and its body
 * is made kinematic; Update counts holdDuration down; then onEndHold frees the body and sets it
 * down just outside the switch with a jump-off animation. The Vector2 fields store world x and z,
 * with y standing for z.
 */
using UnityEngine;

public class HoldBehaviour : MonoBehaviour {
    public float strength = 10.0f;
    public float duration = 5.0f;
    public SimpleTimer timer;
    protected bool hold;
    private Rigidbody heldBody;
    private float holdDuration;
    private Vector2 previousPosition;
    private Vector2 colliderPosition;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (hold) {
            holdDuration -= Time.deltaTime;

            if (holdDuration < 0) {
                onEndHold();
            }
        }
	}

    // A nerd that steps on the switch jumps on and is held; the switch holds one at a time.
    void OnTriggerEnter(Collider other) {
        if (hold || !other.gameObject.CompareTag(Registry.TAG_NERD)) return;
        other.GetComponent<NerdAnimationController>().JumpOnToSwitch();
        onStartHold(other.attachedRigidbody, other.transform.position.x, other.transform.position.z, transform.position.x, transform.position.z);
    }

    public void onStartHold(Rigidbody other, float previousPositionX, float previousPositionZ, float colliderPositionX, float colliderPositionZ) {
        previousPosition = new Vector2(previousPositionX, previousPositionZ);
        colliderPosition = new Vector2(colliderPositionX, colliderPositionZ);

        heldBody = other;

        other.rigidbody.isKinematic = true;
        holdDuration = duration;
        hold = true;
    }

    public void onEndHold() {
        hold = false;
        if (heldBody != null) {
            heldBody.isKinematic = false;
        }

        Vector2 theirDisplacement = previousPosition - colliderPosition;

        // Moves the nerd 0.4 units further out along the line from the switch centre through its
        // entry point, at ground height 0: a switch at (0, 0) and an entry at (1, 0) give (1.4, 0,
        // 0). An entry exactly at the centre normalizes to zero and leaves the nerd at its entry
        // point.
        Vector2 offpathdisplacement = theirDisplacement.normalized * .4f;
        
        float newx = previousPosition.x + offpathdisplacement.x;
        float newz = previousPosition.y + offpathdisplacement.y;
        
        heldBody.transform.position = new Vector3(newx, 0 , newz);
        
       
        print ("*********1*" + colliderPosition.x + "," + colliderPosition.y);
        print("*********2*" + previousPosition.x + "," + previousPosition.y);
        print("*********3*" + newx + "," + newz);
        
        
        heldBody.GetComponent<NerdAnimationController>().JumpOffSwitch();
    }
}
