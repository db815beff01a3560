using UnityEngine;

public class LevelRootBehaviour : MonoBehaviour
{
	public Registry.CONTROL_MODE playerControlMode = Registry.CONTROL_MODE.DANGLE_DONUT;
	public bool donutButtonEnabled = true;
	public bool paperWorkButtonEnabled = true;

	protected Transform targetImage;
	public bool skipTransition = false;
	public Texture2D preLevelSlide;
	public bool allowWin = true;
	public bool timeLevel = true;

	protected float fadeTime = 2.0f;
	protected iTween.EaseType fadeEaseType = iTween.EaseType.easeInOutSine;
	
	public bool trackingLostEffectEnabled = true;

	public string levelMusic = "MainGameplay";

	
	// Use this for initialization
	void Awake()
	{
        // Outside the shared game scene, remember which level scene this is so the game scene can
        // load it later.
        if (!Application.loadedLevelName.Equals(Registry.SCENE_GAME))
        {
            Registry.levelSceneNameToBeLoaded = Application.loadedLevelName; // not as redundant as it looks
        }

		// The rotation is skipped when the level opens without a transition, so it keeps its
		// authored orientation.
		if (!skipTransition)
		{
			// Since this level is loaded BEHIND the AR world, it needs to be rotated by 180 deg so the FOV is correct.
			transform.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
		}

		targetImage = transform.FindChild("targetImage");

        // With no main camera the level was opened on its own, so control passes to the loader
        // scene and no more setup runs here.
        if (Camera.main == null) // we are in debug kind of stuff
        {
            Application.LoadLevel(Registry.SCENE_GAME);
            return;
        }
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{

	}

	public float fadeGroundOut()
	{
		return fadeGround(1.0f, 0.5f);
	}

	public float fadeGroundIn()
	{
		return fadeGround(0.5f, 1.0f);
	}

	/// <summary>
	/// Sets the start alpha at once, then tweens to the end alpha; the returned fade time lets
	/// callers wait for the fade to finish. Assumes a child named "targetImage" was found in Awake.
	/// </summary>
	public float fadeGround(float startAlpha, float endAlpha)
	{
		Color tmpColor = targetImage.renderer.material.color;
		tmpColor.a = startAlpha;
		targetImage.renderer.material.color = tmpColor;
		
		
		iTween.FadeTo(targetImage.gameObject, 
              	iTween.Hash("alpha", endAlpha, "time", fadeTime, "easetype", fadeEaseType));
		return fadeTime;
	}
}
