/*
 * Initializes Playtomic on Start and logs one view and one play.
 */
using UnityEngine;

public class PlaytomicInitBehaviour : MonoBehaviour {
    void Start() {
		print ("PLAYTOMIC INITIALIZE");
         Playtomic.Initialize(0, "PLAYTOMIC_GUID", "PLAYTOMIC_API_KEY");
        
                Playtomic.Log.View();
        Playtomic.Log.Play();
    }
}
