/*
 * Keeps a static list of live sound objects, which SoundManager counts to cap concurrent effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXBehaviour : MonoBehaviour {
    public static List<SFXBehaviour> sounds = new List<SFXBehaviour>();

	void Awake () {
        sounds.Add(this);
	}

    void OnDestroy() {
        sounds.Remove(this);
    }
}
