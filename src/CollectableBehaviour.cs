/*
 * Handles a star that bobs and spins in place until a nerd touches it, then plays a short collect
 * animation and destroys itself. Start adds it to Registry.numStars and Collect adds to
 * Registry.numStarsCollected, and the spring tween's completion callback does the destroying.
 */
using UnityEngine;

public class CollectableBehaviour : MonoBehaviour 
{
    public bool isCollected = false;
    public GameObject model;
    public float offsetFromGround = 1.5f; 

    void Awake()
    {
    }

    // Use this for initialization
    void Start () 
    {
        // The star only counts toward the total when the in-game GUI exists.
        if (Registry.inGameGui != null)
        {
            Registry.numStars++;
        }

        BeginIdle();
    }

    // Update is called once per frame
    void Update () 
    {
    }

    void OnTriggerEnter(Collider c)
    {
       // isCollected stops a second touch during the collect animation from counting the star
       // twice.
       if (isCollected || c.tag != Registry.TAG_NERD)
            return;

        Collect(); 
    }

    public void Collect()
    {
        isCollected = true;
        Registry.numStarsCollected++;

        transform.localScale *= 1.5f;
        // The spring rise of 2 units in 0.5 s ends by calling OnCollectComplete, which destroys
        // the star.
        iTween.MoveBy (this.gameObject, iTween.Hash ("y", 2f, "time", 0.5f, "easetype", iTween.EaseType.spring, "oncomplete", "OnCollectComplete"));
        iTween.RotateBy (this.gameObject, iTween.Hash ("y", 1f, "time", 2f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));

        // Only the direct children of model flash, moving toward white and back every 0.1 s,
        // because includechildren is false.
        foreach (Transform part in model.transform)
        {
            iTween.ColorTo (part.gameObject, iTween.Hash ("color", Color.white, "time", 0.1f, "easetype", iTween.EaseType.easeInOutExpo, "looptype", iTween.LoopType.pingPong, "includechildren", false));
        }

        Registry.soundManager.Play("StarShip");
    }

    public void OnCollectComplete()
    {
        GameObject.Destroy (gameObject);
    }

    public void BeginIdle()
    {
        iTween.RotateBy(this.gameObject, iTween.Hash("y", 1, "time", 30, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
        // MoveBy is relative, so the bob goes from the current height up 0.25 and back, once each
        // second.
        iTween.MoveBy(this.gameObject, iTween.Hash("y", 0.25f, "time", 1, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong));
    }
}
