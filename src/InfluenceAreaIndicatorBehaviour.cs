/*
 * Draws a flat marker on the ground under its parent that shrinks as the parent rises, and lets
 * other code set its color for the attractor, repulsor or neutral state.
 */
using UnityEngine;

public class InfluenceAreaIndicatorBehaviour : MonoBehaviour 
{
    public Color colorAttractor;
    public Color colorRepulsor;
    public Color colorNeutral;

    public float upperYBounds = 8;
    public float lowerYBounds = 2.5f;
    protected float baseScale;

    void Start()
    {
        baseScale = transform.localScale.x;
    }

    // Update is called once per frame
    void Update () 
    {
        transform.up = Vector3.up;
        // The marker stays upright and flat at height 0.2 under the parent, whatever the parent's
        // rotation.
        transform.position = new Vector3(transform.parent.position.x, 0.2f, transform.parent.position.z);

        // The scale goes down linearly from baseScale at lowerYBounds to zero at upperYBounds;
        // with the defaults and baseScale 1, a parent at y = 5.25 gives 1 - (2.75 / 5.5) = 0.5.
        float s = baseScale - baseScale * (Mathf.Clamp(transform.parent.position.y, lowerYBounds, upperYBounds) - lowerYBounds) / (upperYBounds - lowerYBounds);
        transform.localScale = Vector3.one * s;
    }

    public void ChangeNeutralColor()
    {
        renderer.material.color = colorNeutral;
    }

    public void ChangeAttractorColor()
    {
        renderer.material.color = colorAttractor;
    }

    public void ChangeRepulsorColor()
    {
        renderer.material.color = colorRepulsor;
    }
}
