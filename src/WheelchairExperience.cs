/*
 * Runs the wheelchair AR experience: Init wires the UI obstacle handler to the tracked scene,
 * creates one placement button per obstacle part, and hands the wheelchair player objects to the
 * type toggle. It tracks whether the user is in edit or play mode and, using StartModeTime as the
 * start of the current mode, logs the seconds spent in each mode to Firebase Analytics when the
 * mode changes or tracking is lost. Finding tracking restarts that timer and can play a reveal
 * animation; OnLoad and OnSave persist the locked flag and high score in PlayerPrefs.
 */
using UnityEngine;
using Firebase.Analytics;


[CreateAssetMenu]
public class WheelchairExperience : TrackedExperience
{
    public GameObject   PlacementButtonPrefab = null;
    public ObstacleDB   ObstacleDB = null;

    public ValueInt CurrentMode = null;
    public ValueInt EditMode = null;
    public ValueInt PlayMode = null;

    public ValueInt HighScore = null;

    ObstacleHandler     ObstacleHandler = null;

    private Animator RevealAnimator = null;

    /// <summary>
    /// Real-time stamp at which the current mode began; reset on every mode change and when
    /// tracking is found.
    /// </summary>
    private float StartModeTime;

    public override void Init(GameObject UIPanel, GameObject TrackedRoot)
    {
        // Each session starts in edit mode, so the first SetMode call to PlayMode measures edit
        // time from here.
        CurrentMode = EditMode;
        StartModeTime = Time.realtimeSinceStartup;
        ObstacleHandler = UIPanel.GetComponentInChildren<ObstacleHandler>();

        ObstacleHandler.TrackingRoot    = TrackedRoot;
        ObstacleHandler.SelectionHandle = TrackedRoot.GetComponentInChildren<SelectionHandle>().gameObject;

        foreach (var o in ObstacleDB.Parts)// auto assign all obstacle parts based on ScriptObject
        {
            var button = GameObject.Instantiate(PlacementButtonPrefab);
            button.transform.SetParent(ObstacleHandler.transform, false);
            var obstacleSelection = button.GetComponent<ObstacleSelection>();
            obstacleSelection.OnLoad(o);
        }

        //auto assign between hazard and ebub for toggle button on Telemetry/Scores page
        var toggleHazard = UIPanel.GetComponentInChildren<ToggleWheelchairType>(true);
        // Includes inactive children so both wheelchairs are found even while one is hidden.
        toggleHazard.Wheelchairs = TrackedRoot.GetComponentsInChildren<PlayerController>(true);

        var EnableObjects = TrackedRoot.GetComponentInChildren<EnableObjects>(true);
        RevealAnimator = null;
        RevealAnimator = EnableObjects.GetComponent<Animator>();
        Debug.Log("RevealAnimator " + (RevealAnimator != null));
    }
    
    // Store Current Mode to track with analytics
    public void SetMode(ValueInt mode)
    {
        CurrentMode = mode;

        // Entering play mode closes an edit period, so the elapsed time is logged under EditMode;
        // e.g. StartModeTime 10.0 and now 25.5 logs 15.5 seconds.
        if (CurrentMode == PlayMode)
        {
            FirebaseAnalytics.LogEvent(
              "ModeTime", // up to 40 characters
              "EditMode", // up to 100 characters
              Time.realtimeSinceStartup - StartModeTime);
            // Only the first obstacle part's placed count is reported.
            FirebaseAnalytics.LogEvent(
              "Obstacles", // up to 40 characters
              "PlacedCount", // up to 100 characters
              ObstacleDB.Parts[0].placedCount);
        }
        else if (CurrentMode == EditMode)
        {
            FirebaseAnalytics.LogEvent(
              "ModeTime", // up to 40 characters
              "PlayMode", // up to 100 characters
              Time.realtimeSinceStartup - StartModeTime);
        }
        // Restarting the timer after logging makes the next event measure only the new mode.
        StartModeTime = Time.realtimeSinceStartup;
    }

    public override void Think()
    {
    }

    public override void OnTrackingFound(bool showIntro)
    {
        InfoButtonManager.Instance.InfoButtonPrefab =
            this.InfoExperiencePrefab;

        HelpButtonManager.Instance.HelpButtonPrefab =
            this.HelpExperiencePrefab;
        // Resets the timer so time spent without tracking is not counted in the current mode.
        StartModeTime = Time.realtimeSinceStartup;

        Debug.Log("RevealAnimator Found" + (RevealAnimator != null));
        if (RevealAnimator != null)
        {
            // Restores normal game time before the reveal animation is triggered.
            Time.timeScale = 1f;
            Debug.Log("RevealAnimator Trigger" + Time.timeScale);
            if (showIntro)
            {
                RevealAnimator.gameObject.SetActive(true);
                RevealAnimator.SetTrigger("FoundReveal");
            }
        }
    }

    public override void OnTrackingLost()
    {
        if (DrariZoApp.Instance.FirebaseAvailable)
        {
            if (CurrentMode == EditMode)
            {
                FirebaseAnalytics.LogEvent(
                  "ModeTime", // up to 40 characters
                  "EditMode", // up to 100 characters
                  Time.realtimeSinceStartup - StartModeTime);
            }
            else if (CurrentMode == PlayMode)
            {
                FirebaseAnalytics.LogEvent(
                  "ModeTime", // up to 40 characters
                  "PlayMode", // up to 100 characters
                  Time.realtimeSinceStartup - StartModeTime);
            }
        }

        Debug.Log("RevealAnimator Lost" + (RevealAnimator != null));
        if (RevealAnimator != null)
        {
            RevealAnimator.gameObject.SetActive(false);
        }

    }

    public override void OnLoad()
    {
        int val = 0;
        // The current value is the fallback, so a missing key leaves locked unchanged; the flag is
        // stored as 1 or 0.
        val    = PlayerPrefs.GetInt("Wheelchair.Locked", locked ? 1 : 0);
        locked = val == 1 ? true : false;
        HighScore.value = PlayerPrefs.GetInt("Wheelchair.HighScore", HighScore.value);
    }

    public override void OnSave()
    {
        PlayerPrefs.SetInt("Wheelchair.Locked",    locked ? 1 : 0);
        PlayerPrefs.SetInt("Wheelchair.HighScore", HighScore.value);
    }
}
