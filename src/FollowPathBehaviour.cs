/*
 * Moves the object along a named iTween path once the level loader reports that loading is
 * complete, and stops the tween whenever loading restarts. hasStarted records which of the two was
 * done last. Leaving any trigger resumes a paused path.
 */
using UnityEngine;

public class FollowPathBehaviour : MonoBehaviour {
    public bool hasStarted = false;
    public string pathName = string.Empty;
    public float speed = 10.0f;
    public iTween.EaseType easeType = iTween.EaseType.linear;
    public iTween.LoopType loopType = iTween.LoopType.loop;
    public bool orientToPath = true;
    public bool moveToPath = true; //default value for the iTween MoveTo object
	
	void Awake() {
		iTween.Init(gameObject);
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Without a level loader in Registry, the path never starts.
        if (Registry.levelLoader == null) {
            return;
        }
        if (Registry.levelLoader.loadComplete && !hasStarted) {
            FollowPath(pathName);
            hasStarted = true;
        }
        else if (!Registry.levelLoader.loadComplete && hasStarted) {
            iTween.Stop(gameObject);
            hasStarted = false;
        }
	}
	
	void OnTriggerEnter(Collider other)
	{
		
	}
	
	void OnTriggerStay(Collider other)
	{
	
	}
	
	void OnTriggerExit(Collider other)
	{
        ResumePathing();
        print("starting up again");
	}
	
    public void FollowPath(string pathName) {
		this.pathName = pathName;
        // The path is looked up by name on every call, and speed gives a constant rate along it in
        // place of a fixed duration.
        iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(pathName), "easetype", easeType, "looptype", loopType, "orienttopath", orientToPath, "movetopath", moveToPath, "speed", speed));
    }
	
	public void PausePathing()
	{
		iTween.Pause(gameObject);
	}
	
	public void ResumePathing()
	{
		iTween.Resume(gameObject);
	}
}
