/*
 * Keeps the object's forward horizontal along its parent's forward, and estimates its speed each
 * frame. On a collision it gives the other rigidbody a horizontal impulse away from the contact.
 * The push is minImpulseForce plus ten times the squared distance moved in the last frame: moving
 * 0.5 units gives 2.5, so 5.5 in total with the default minimum of 3.
 */
using UnityEngine;

public class VisualForceObjectBevhaviour : MonoBehaviour {

    public float impulseForce;

    public float minImpulseForce = 3.0f;

    protected Vector3 oldPos;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 flatForward = transform.parent.forward;
        flatForward.y = 0;
        transform.forward = flatForward.normalized;
        impulseForce = (oldPos - rigidbody.position).sqrMagnitude * 10;
        oldPos = rigidbody.position;
	}

    void OnCollisionEnter(Collision collision)
    {
        float totalImpulse = minImpulseForce + impulseForce;
        Vector3 collisionNormal = Vector3.zero;
        foreach (ContactPoint contact in collision.contacts)
        {
            // Only the last contact's normal is kept for the push; the others are only drawn.
            collisionNormal = contact.normal;
            Debug.DrawLine(contact.point, contact.point + contact.normal * totalImpulse, Color.white);
        }
        // Dropping y keeps the push horizontal before normalising.
        collisionNormal.y = 0;
        if (collision.collider.rigidbody != null)
            collision.collider.rigidbody.AddForce((-collisionNormal.normalized) * totalImpulse, ForceMode.Impulse);
    }
}
