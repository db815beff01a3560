using UnityEngine;

public class GroundBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Cancels vertical velocity on impact so bodies don't bounce off the ground; the colliding
	/// object needs a rigidbody.
	/// </summary>
	void OnCollisionEnter(Collision collision){
		
		Vector3 bounceVelocity = collision.rigidbody.velocity;
        bounceVelocity.y = 0;
        
        if(!collision.rigidbody.isKinematic)
        {
		    collision.rigidbody.velocity = bounceVelocity;
        }
	}
}
