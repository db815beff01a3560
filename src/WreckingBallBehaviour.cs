/*
 * Breaks objects tagged Registry.TAG_BREAKABLE that are hit fast enough. It uses the parent's
 * rigidbody velocity if the parent has one, and its own otherwise. The first contact point, the
 * reversed contact normal and that velocity are passed to Break.
 */
using UnityEngine;

public class WreckingBallBehaviour : MonoBehaviour
{
    public float breakThreshold = 5.0f;

    public void OnCollisionEnter(Collision c)
    {
        float hitSpeedSq = 0f;

        // A parent transform is required, because it is read before any check.
        if (transform.parent.rigidbody == null)
        {
            hitSpeedSq = rigidbody.velocity.sqrMagnitude;
        }
        else
        {
            hitSpeedSq = transform.parent.rigidbody.velocity.sqrMagnitude;
        }
        
        print("hit something! VelMagSqr: " + hitSpeedSq);

        // Squared values are compared, so no square root is needed: the threshold 5 becomes 25,
        // and a speed of 4 (16) does not break anything.
        if (c.gameObject.CompareTag(Registry.TAG_BREAKABLE) && hitSpeedSq >= (breakThreshold * breakThreshold))
        {
            print("breaking something!");
            BreakableBehaviour bb = c.gameObject.GetComponent<BreakableBehaviour>();
            ContactPoint cp = c.contacts[0];         
            bb.Break(cp.point, cp.normal * -1, (transform.parent.rigidbody == null ? rigidbody : transform.parent.rigidbody).velocity);
        }
    }
}
