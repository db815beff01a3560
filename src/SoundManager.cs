/*
 * Plays sound effects and music from a single instance kept across scene loads in
 * Registry.soundManager. Awake indexes the inspector clip lists by clip name and loads the saved
 * volumes. Each effect or music track gets its own new GameObject with an AudioSource. Effects
 * carry an SFXBehaviour, so their count limits how many play at once, and non-looping ones are
 * destroyed after their clip length. Music runs on two independent channels, of which only the
 * first can be paused, resumed or faded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

    public List<AudioClip> audioClips = new List<AudioClip>();
    /// <summary>
    /// Keyed by AudioClip.name; two clips with the same name make Add throw in Awake.
    /// </summary>
    public Dictionary<string, AudioClip> audioLibrary = new Dictionary<string, AudioClip>();

    public List<AudioClip> musicClips = new List<AudioClip>();
    public Dictionary<string, AudioClip> musicLibrary = new Dictionary<string, AudioClip>();

    protected AudioClip musicAudioClip;
    protected GameObject musicObject;
    protected float currentMusicTime;

	public string buttonSoundName = "ButtonPress";
    public float musicVolume = 1.0f;
    public float soundVolume = 1.0f;

    /// <summary>
    /// With the default of 4, a fifth overlapping effect is refused and Play returns null.
    /// </summary>
    public int maxNumSFXs = 4;

    void Awake() {
        if (Registry.soundManager != null) {
            Destroy(this.gameObject);
        } else {
            Registry.soundManager = this;
            DontDestroyOnLoad(gameObject);

            foreach (AudioClip s in audioClips) {
                audioLibrary.Add(s.name, s);
            }

            foreach (AudioClip mus in musicClips) {
                musicLibrary.Add(mus.name, mus);
            }

            musicVolume = SaveUtility.GetMusicVolume();
            soundVolume = SaveUtility.GetSFXVolume();
        }
    }
    
    // Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetMusicVolume(float vol) {
        // An unchanged value returns early and skips the save write.
        if (musicVolume == vol) {
            return;
        }

        musicVolume = vol;

        SaveUtility.SaveMusicVolume(musicVolume);

        if (musicObject != null) {
            musicObject.GetComponent<AudioSource>().volume = vol;
        }

        // Both music channels follow the music volume.
        if (musicObject2 != null) {
            musicObject2.GetComponent<AudioSource>().volume = vol;
        }
    }

    public void SetSoundVolume(float vol) {
        if (soundVolume == vol) {
            return;
        }

        // Only later Play calls use the new value; effects already playing keep theirs.
        soundVolume = vol;

        SaveUtility.SaveSFXVolume(soundVolume);
    }

    public AudioSource PlayMusic(string musicName) {
        return PlayMusic(musicName, musicVolume, 1f);
    }

    public AudioSource PlayMusic(string musicName, float volume, float pitch)
    {
        // A new track replaces the one on this channel, because StopMusic destroys it first.
        StopMusic();

        musicObject = new GameObject("Music: " + musicName);

        musicObject.transform.position = transform.position;
        musicObject.transform.parent = transform;

        AudioSource musicSource = musicObject.AddComponent<AudioSource>();

        Debug.Log("+++++" + musicName);

        // An unknown name throws KeyNotFoundException from the dictionary.
        musicSource.clip = musicLibrary[musicName];
        musicSource.volume = volume;
        // Priority 0 is Unity's highest, so music is the last source dropped when voices run
        // short.
        musicSource.priority = 0;
        musicSource.pitch = pitch;
        musicSource.Play();
        musicSource.loop = true;

        return musicSource;
    }

    protected GameObject musicObject2;


    public AudioSource PlayMusic2(string musicName)
    {
        return PlayMusic2(musicName, musicVolume, 1f);
    }

    public AudioSource PlayMusic2(string musicName, float volume, float pitch)
    {
        StopMusic2();

        musicObject2 = new GameObject("Music: " + musicName);

        musicObject2.transform.position = transform.position;
        musicObject2.transform.parent = transform;

        AudioSource musicSource = musicObject2.AddComponent<AudioSource>();

        Debug.Log("+++++" + musicName);

        musicSource.clip = musicLibrary[musicName];
        musicSource.volume = volume;
        musicSource.priority = 0;
        musicSource.pitch = pitch;
        musicSource.Play();
        musicSource.loop = true;

        return musicSource;
    }

    public void PauseMusic() {
        if (musicObject != null) {
            // The playback position is saved here and restored in ResumeMusic after Play.
            currentMusicTime = musicObject.GetComponent<AudioSource>().time;

            musicObject.GetComponent<AudioSource>().Pause();
        }
    }

    public void ResumeMusic() {
        if (musicObject != null) {
            musicObject.GetComponent<AudioSource>().Play();
            musicObject.GetComponent<AudioSource>().time = currentMusicTime;
        }
    }

    public void StopMusic() {
        if (musicObject != null) {
            musicObject.GetComponent<AudioSource>().Stop();
            Destroy(musicObject);
        }
    }

    public void StopMusic2() {
        if (musicObject2 != null) {
            musicObject2.GetComponent<AudioSource>().Stop();
            Destroy(musicObject2);
        }
    }

    public IEnumerator FadeMusic(float fadeTimer)
    {
        float start = 1.0f;
        float end = 0.0f;
        // step is the fraction of the fade per second. For example, fadeTimer 2 gives 0.5, so
        // volume goes from 1 to 0 over about two seconds, starting at full volume whatever the
        // current level.
        float step = 1.0f / fadeTimer;

        AudioSource audio = musicObject.GetComponent<AudioSource>();
        float i = 0.0f;
        while (i <= 1.0f)
        {
            i += step * Time.deltaTime;
            audio.volume = Mathf.Lerp(start, end, i);
            yield return new WaitForSeconds(step * Time.deltaTime);
        }
        // Once the lerp passes 1, the track is destroyed.
        StopMusic();
    }

    [ContextMenu("TEST sfx limit")]
    public void testLimit() {
        Play("Woosh");
        Play("LevelFlipping");
        Play("Applause");
        Play("Winning");
        Play("ButtonPress");
    }

	public void PlayButtonSound() {
		Play(buttonSoundName);
	}

    public AudioSource Play(string clipName) {
        return Play(clipName, false);
    }

    public AudioSource Play(string clipName, bool loops) {
        return Play(clipName, this.transform, loops);
    }

    public AudioSource Play(string clipName, Transform emitter, bool loops) {
        return Play(clipName, emitter, soundVolume, 1.0f, loops);
    }

    public AudioSource Play(string clipName, Transform emitter, float volume, float pitch, bool loops) {
        return Play(clipName, emitter, volume, pitch, loops, false);
    }

    public AudioSource Play(string clipName, Transform emitter, float volume, float pitch, bool loops, bool reverse) {
        // The count includes every live SFXBehaviour, looping ones too, until its object is
        // destroyed.
        if (SFXBehaviour.sounds.Count >= maxNumSFXs) {
            return null;
        }

        GameObject soundGO = new GameObject("Sound: " + clipName);

        soundGO.AddComponent<SFXBehaviour>();

		soundGO.transform.position = emitter.transform.position;
		// Parenting to the emitter makes the sound follow it; such sounds are children of the
		// emitter, not of this manager.
		soundGO.transform.parent = emitter ;

        AudioSource source = soundGO.AddComponent<AudioSource>();

        Debug.Log("-----------" + clipName);

        source.clip = audioLibrary[clipName];
        source.volume = volume;
        source.pitch = pitch;
        source.loop = loops;

        // Reverse playback uses pitch -1 and starts at the clip's end, overriding the pitch
        // argument.
        if (reverse) {
            source.pitch = -1;
            source.time = source.clip.length;
        }

        // Linear rolloff runs from full volume at 1 unit to silence at 200 units.
        source.minDistance = 1f;
        source.maxDistance = 200f;
        source.rolloffMode = AudioRolloffMode.Linear;

        source.Play();

        if (!loops) {
            // Looping sounds have no timed destroy and stay until stopped or killed.
            Destroy(soundGO, source.clip.length);
        }

        return source;
    }

    public void StopSounds() {
        // Destroy takes effect later in the frame, so OnDestroy removes entries only after this
        // loop finishes.
        foreach (SFXBehaviour sound in SFXBehaviour.sounds) {
            sound.GetComponent<AudioSource>().Stop();
            Destroy(sound.gameObject);
        }
    }

    public void KillAllSoundAndMusic() {
        // Only children of this manager are affected; effects parented to other emitters stay.
        foreach (Transform t in transform) {
            Destroy(t.gameObject);
        }
    }

    public void KillAllSounds() {
        foreach (Transform t in transform) {
			// Matches the name prefixes given in Play and PlayMusic.
			if (t.name.Contains("Sound"))
				Destroy(t.gameObject);
        }
    }

    public void KillAllMusic() {
        foreach (Transform t in transform) {
			if (t.name.Contains("Music"))
				Destroy(t.gameObject);
        }
    }
}
