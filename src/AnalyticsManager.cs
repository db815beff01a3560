/*
 * Sends gameplay metrics to Playtomic from a single instance that survives scene loads. Awake
 * keeps the first copy in Registry.analyics and destroys any later ones. It then initializes the
 * service, resets the per-level counters and freezes logging when the saved setting refuses data
 * collection. Gameplay code brackets each level with LogLevelStart and one of the quit, skip,
 * retry or complete calls, which share the level start time and the tracking-lost counters.
 * StartTrackingLostLog and EndTrackingLostLog work as a pair, since the end call measures from the
 * time the start call stored.
 */
using UnityEngine;

public class AnalyticsManager : MonoBehaviour {
	public static bool dataCollectionAllowed = true;

    /// <summary>
    /// Count of tracking losses in the current level; together with the summed loss time below it
    /// is zeroed by InitForNewLevel and reported by LogLevelData.
    /// </summary>
    protected int trackingLostCount;
    protected float trackingLostTotalTime;
    /// <summary>
    /// Real time at which the latest tracking loss began; EndTrackingLostLog measures from it.
    /// </summary>
    protected float storedTime;
    protected float levelStartTime;

    protected float lastTime;
    protected float timer;
    protected float positionUpdateTime = 60f;

	// Use this for initialization
    void Awake() {
        // A second manager arriving with a newly loaded scene removes itself, so only the first
        // instance logs.
        if (Registry.analyics != null) {
            Destroy(this.gameObject);
        } else {
            Registry.analyics = this;
            DontDestroyOnLoad(gameObject);
            Init();
            InitForNewLevel();

			// The view and device metrics are logged in Init before this check runs.
			if (!SaveUtility.GetAllowDataCollectionSetting()) {
				print ("analytics disabled");
				DisableDataCollection ();
			}
        }
    }

    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

    public void Init() {
		Playtomic.Initialize(0, "PLAYTOMIC_GUID", "PLAYTOMIC_API_KEY");
        Playtomic.Log.View();

        print("playtomic initialized");

        LogSystemInfo();

        // Outside the main menu scene the play is logged at once.
        if (Application.loadedLevelName != Registry.SCENE_MAIN_MENU) {
            LogPlay();
        }
    }

    public void DisableDataCollection() {
        Playtomic.Log.Freeze();
    }

    public void EnableDataCollection(bool OverrideSettings) {
		// OverrideSettings unfreezes even when the saved setting refuses collection; otherwise the
		// setting decides.
		if (OverrideSettings || SaveUtility.GetAllowDataCollectionSetting()) {
			Playtomic.Log.UnFreeze ();
			Playtomic.Log.ForceSend ();
		}
    }

    public void LogSystemInfo() {
        Playtomic.Log.CustomMetric(SystemInfo.deviceModel, "Devices", false);
    }
            
    public void InitForNewLevel() {
        trackingLostCount = 0;
        trackingLostTotalTime = 0;

        // Both times reset together, so an EndTrackingLostLog with no matching start measures from
        // the level start.
        storedTime = Time.realtimeSinceStartup;
        levelStartTime = Time.realtimeSinceStartup;
    }

    public void LogPlay() {
        Playtomic.Log.Play();

        // The "ReturnPlayers" metric is logged once the first play has cleared the first-time flag.
        if (!SaveUtility.GetFirstTimePlaying()) {
            Playtomic.Log.CustomMetric("ReturnPlayers");
        }
        // The flag is written false on every call, so only plays after the first on a save count
        // as returning.
        SaveUtility.SaveFirstTimePlaying(false);
    }

    public void LogSceneViewed() {
        LogCustomMetric(Application.loadedLevelName, "Scenes");
    }


    public void LogSurveyLinkPressed() {
        LogCustomMetric("surveyLinkPressed", "Survey"); 
    } 
      
    public void LogLevelData(string levelName, int nerdsCollected, int starsCollected) {
        // realtimeSinceStartup is unaffected by Time.timeScale; e.g. a level started at 30 s and
        // ended at 95 s reports 65.
        Playtomic.Log.LevelAverageMetric("PlayTime", levelName,
                                         Time.realtimeSinceStartup - levelStartTime);
        
        Playtomic.Log.LevelAverageMetric("NerdsCollected",
                                         levelName,
                                         nerdsCollected);

        Playtomic.Log.LevelAverageMetric("StarsCollected",
                                         levelName,
                                         starsCollected);

        Playtomic.Log.LevelAverageMetric("TrackingLostCount", levelName,
                                         trackingLostCount);

        Playtomic.Log.LevelAverageMetric("TotalTrackingLostTime", levelName,
                                         trackingLostTotalTime);

        // The metrics above are logged regardless; only the forced send checks the setting.
        if (SaveUtility.GetAllowDataCollectionSetting()) {
            Playtomic.Log.ForceSend();
        }
    }

    public void StartTrackingLostLog(string levelName) {
        // Each loss adds one to the count before its duration is known.
        trackingLostCount++;

        Playtomic.Log.LevelCounterMetric("TrackingLost", levelName);

        storedTime = Time.realtimeSinceStartup;
    }

    public void EndTrackingLostLog(string levelName) {
        // Example: a loss started at 40.0 s and ended at 42.5 s adds 2.5 to the level total and
        // reports 2.5 as its own sample.
        float timePassed = Time.realtimeSinceStartup - storedTime;
        trackingLostTotalTime += timePassed;

        Playtomic.Log.LevelAverageMetric("TrackingLostTime", levelName, timePassed);
    }

    public void LogLevelStart(string levelName) {
        // Resets the counters and start time so PlayTime and the tracking figures cover only this
        // attempt.
        InitForNewLevel();

        Playtomic.Log.LevelCounterMetric("Views", levelName);
    }

    public void LogLevelPlay(string levelName) {
        Playtomic.Log.LevelCounterMetric("Plays", levelName);
    }

    public void LogMenuOpened(string levelName) {
        Playtomic.Log.LevelCounterMetric("MenuOpened", levelName);
    }

    /// <summary>
    /// Each ending call logs its own counter and then the shared level data.
    /// </summary>
    public void LogLevelQuit(string levelName, int nerdsCollected, int starsCollected) {
        Playtomic.Log.LevelCounterMetric("Quits", levelName);

        LogLevelData(levelName, nerdsCollected, starsCollected);
    }

    public void LogLevelSkip(string levelName, int nerdsCollected, int starsCollected) {
        Playtomic.Log.LevelCounterMetric("Skip", levelName);

        LogLevelData(levelName, nerdsCollected, starsCollected);
    }
            
    public void LogLevelRetry(string levelName, int nerdsCollected, int starsCollected) {
        Playtomic.Log.LevelCounterMetric("Retries", levelName);

        LogLevelData(levelName, nerdsCollected, starsCollected);
    }

    public void LogLevelComplete(string levelName, int nerdsCollected, int starsCollected) {
        Playtomic.Log.LevelCounterMetric("Completions", levelName);

        LogLevelData(levelName, nerdsCollected, starsCollected);
    }

    /// <summary>
    /// This overload always logs as non-unique.
    /// </summary>
    public void LogCustomMetric(string name, string metricGroup)
    {
        Playtomic.Log.CustomMetric(name, metricGroup, false);
    }

    public void LogCustomMetric(string name, string metricGroup, bool isUnique)
    {
        Playtomic.Log.CustomMetric(name, metricGroup, isUnique);
    }
}
