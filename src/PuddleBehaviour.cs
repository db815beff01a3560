/*
 * While a rigidbody on layer 8 is inside this trigger its drag is set to 0, and on leaving it is
 * set to 1. Any collider carrying a MopBehaviour that enters destroys the puddle.
 */
using UnityEngine;

public class PuddleBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        print("Something entered");
        if (other.gameObject.layer == 8)
        {
            other.attachedRigidbody.drag = 0.0f;
        }

        if(other.GetComponent<MopBehaviour>() != null)
        {
            print("Destroy!");
            Destroy(this.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 8)
        {
            // This restores a fixed 1, not the drag the body had before it entered.
            other.attachedRigidbody.drag = 1.0f;
        }
    }
}
