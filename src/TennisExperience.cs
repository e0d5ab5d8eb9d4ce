/*
 * Runs the tennis minigame as states that mirror PanelManager's current panel. The countdown
 * resets lives and score, shows the target and spawns a ball. While playing, each timer expiry
 * judges the player and calls RelocateTarget, which moves the target, sends the old ball on and
 * launches a new one. At zero lives the game shows the score panel, requests leaderboards, saves
 * and logs the score.
 */
using UnityEngine;
using MoreMountains.NiceVibrations;
using Firebase.Analytics;

public class TennisExperience : SingletonBehaviour<TennisExperience>
{
    public ValueInt CurrentUpdate;
    public ValueInt UpdateIntro;
    public ValueInt UpdateCountdown;
    public ValueInt UpdatePlaying;
    public ValueInt UpdatePause;
    public ValueInt UpdateScore;
    public ValueFloat CountDown;

    public GameObject MovementTarget;
    public BoxCollider TargetSpawnArea;
    public ValueFloat TargetDuration;
    public ValueFloat WheelChairSpeed;
    public PlayerController Player;
    public ValueInt PlayerLives;
    public ValueInt PlayerScore;

    public TextInt ScreenShotScore;
    public SocialSharing Sharing;

    public AnimationCurve DifficultyCurve;
    public AnimationCurve EmotionCurve;

    public ValueFloat LostLifeBonusTime;
    public ValueInt EmotionCurveLoop;

    public GameObject TennisBallPrefab;
    public GameObject TennisBall;
    public BoxCollider BallSpawnArea;
    Vector3 BallStartLocation;

    public BoxCollider GameBounds;
    AudioSource audioSource;
    public AudioClip TennisBallHit;
    public AudioClip CrowdCheer;
    public AudioClip CountDownMusic;
    public AudioClip CrowdOh;
    public AudioClip ButtonPress;

    float EnteredMinigameTime;

    // Start is called before the first frame update
    public void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Real time ignores timeScale, so paused time still counts toward the logged play time.
        EnteredMinigameTime = Time.realtimeSinceStartup;
    }

    public void OnDestroy()
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelEnd, "PlayTime", Time.realtimeSinceStartup - EnteredMinigameTime);
    }


    // Update is called once per frame
    public void Update()
    {
        CurrentUpdate = PanelManager.Instance.currentPanel; // use the same state as the panel controller

        if (CurrentUpdate == UpdateIntro)
        {
            DoUpdateIntro();
        }
        else if (CurrentUpdate == UpdateCountdown)
        {
            DoUpdateCountDown();
        }
        else if (CurrentUpdate == UpdatePlaying)
        {
            DoUpdatePlaying();
        }
        else if (CurrentUpdate == UpdatePause)
        {
            DoUpdatePause();
        }
        else if (CurrentUpdate == UpdateScore)
        {
            DoUpdateScore();
        }
    }

    void DoUpdateIntro()
    {
        CountDown.Reset();
        PlayerLives.Reset();
    }

    void DoUpdateCountDown()
    {
        Time.timeScale = 1.0f;

        CountDown.value -= Time.deltaTime;

        // The countdown ends at 0.5 rather than 0. The games-started count is kept in PlayerPrefs,
        // so it persists between sessions.
        if (CountDown.value < 0.5f)
        {
            int TennisGamesStarted = PlayerPrefs.GetInt("TennisGamesStarted", 0);
            TennisGamesStarted++;
            PlayerPrefs.SetInt("TennisGamesStarted", TennisGamesStarted);
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart, "TennisGamesStarted", TennisGamesStarted);

            if (TennisBall != null)
            {
                // Removes any ball left from the previous game before restarting.
                Destroy(TennisBall);
            }

            PlayerLives.Reset();
            CountDown.Reset();
            Player.OnTennisRestart();
            MovementTarget.SetActive(true);
            RelocateTarget();

            // Switching the panel moves Update into the playing state on a following frame.
            PanelManager.Instance.EnablePanel(UpdatePlaying);
        }
    }

    public void PlayCountdownMusic() {
        audioSource.PlayOneShot(CountDownMusic);
    }

    public void PlayButtonSound() {
        audioSource.PlayOneShot(ButtonPress);
    }

    void DoUpdatePlaying()
    {
        Time.timeScale = 1.0f;
        TargetDuration.value -= Time.deltaTime;

        if (TargetDuration.value < 0.0f) 
        {
            // On a hit the ball is sent back; on a miss it flies on. RelocateTarget also restarts
            // the timer.
            bool success = Player.OnTargetDuration();
            if (success) 
            {
                MMVibrationManager.Haptic(HapticTypes.LightImpact);
            }
            RelocateTarget(success);
        }

        if (PlayerLives.value == 0)
        {
            MovementTarget.SetActive(false);

            MMVibrationManager.Haptic(HapticTypes.Failure);

            LeaderboardPanel.Instance.Reset();
            HttpMessager.Instance.OnRequestTopLeaderboard();
            HttpMessager.Instance.OnRequestRelativeLeaderboard();
            PanelManager.Instance.EnablePanel(UpdateScore);
            DrariZoApp.Instance.OnSave();
            audioSource.PlayOneShot(CrowdCheer);

            ScreenShotScore.Value = PlayerScore;
            Sharing.ScoreValue = PlayerScore;

            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPostScore, FirebaseAnalytics.ParameterScore, PlayerScore.value);
        }

        // TennisBall is the newest ball from RelocateTarget; setting PerformMovement here starts
        // the flight of each ball spawned during the countdown.
        TennisBall tennisBall = TennisBall.GetComponent<TennisBall>();
        tennisBall.PerformMovement = true;
    }

    void RelocateTarget(bool returnBall = false)
    {
        // The base duration comes from DifficultyCurve at the current score. maxDistance is how
        // far the player drives in that time, fixed before the emotion term and miss bonus
        // lengthen it.
        TargetDuration.defaultValue = DifficultyCurve.Evaluate(PlayerScore.value);
        float maxDistance = TargetDuration.defaultValue * WheelChairSpeed.value;

        // The emotion term cycles every EmotionCurveLoop points: with a loop of 10, a score of 13
        // evaluates the curve at 0.3.
        TargetDuration.defaultValue += EmotionCurve.Evaluate((float)(PlayerScore.value % EmotionCurveLoop.value) / EmotionCurveLoop.value);
        if (!returnBall)
        {
            TargetDuration.defaultValue += LostLifeBonusTime.value;
        }
        // The new ball reads TargetDuration.value after this Reset, so the ball and timer share
        // one duration.
        TargetDuration.Reset();

        // A random point in the spawn box's footprint, at the height of the box's transform.
        Vector3 targetPosition = Random.insideUnitSphere;
        targetPosition.x *= TargetSpawnArea.bounds.size.x * 0.5f;
        targetPosition.y = 0.0f;
        targetPosition.z *= TargetSpawnArea.bounds.size.z * 0.5f;
        MovementTarget.transform.position = TargetSpawnArea.transform.position + targetPosition;

        Vector3 playerVector = Player.transform.position - MovementTarget.transform.position;
        playerVector.y = 0.0f;
        // Out-of-reach targets are pulled in: with maxDistance 2 and a point 5 away, the target
        // lands 2 from the player on the same line.
        if (playerVector.magnitude > maxDistance)
        {
            playerVector = playerVector.normalized * maxDistance;
            Vector3 suggestedTargetPostion = Player.transform.position - playerVector;

            suggestedTargetPostion.y = TargetSpawnArea.transform.position.y;
            MovementTarget.transform.position = suggestedTargetPostion;
        }

        TargetTimer timer = MovementTarget.GetComponent<TargetTimer>();
        timer.TimerAnimator.SetTrigger("countdown");

        Vector3 startPosition = Random.insideUnitSphere;
        startPosition.x *= BallSpawnArea.bounds.size.x * 0.5f;
        startPosition.y *= BallSpawnArea.bounds.size.y * 0.5f;
        startPosition.z *= BallSpawnArea.bounds.size.z * 0.5f;

        // The previous ball keeps flying, returned or missed, until it leaves the bounds. A new
        // ball then spawns aimed at the new target.
        if (TennisBall != null)
        {
            TennisBall tennisBall = TennisBall.GetComponent<TennisBall>();
            tennisBall.PerformMovement = true;
            if (returnBall)
            {
                tennisBall.CalculateReturnVelocity();
                audioSource.PlayOneShot(TennisBallHit);
            }
            else
            {
                tennisBall.CalculateMissedVelocity();
            }
        }

        if (!returnBall && PlayerLives.value != 3) 
        {
            audioSource.PlayOneShot(CrowdOh);
        }

        BallStartLocation = BallSpawnArea.transform.position + startPosition;
        TennisBall = GameObject.Instantiate(TennisBallPrefab);
        TennisBall tb = TennisBall.GetComponent<TennisBall>();
        tb.StartPosition = BallStartLocation;
        tb.TargetPosition = MovementTarget.transform.position;
        tb.MovementDuration = TargetDuration.value;
        TennisBall.transform.position = BallStartLocation;
    }

    void DoUpdatePause()
    {
        // Freezes the countdown, target timer and ball flight, which all advance by
        // Time.deltaTime.
        Time.timeScale = 0.0f;
    }

    void DoUpdateScore()
    {
        // Keeps the countdown and lives at their defaults, so the next round starts fresh.
        CountDown.Reset();
        PlayerLives.Reset();
    }
}
