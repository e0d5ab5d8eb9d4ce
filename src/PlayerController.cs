/*
 * Moves a rigidbody from joystick input relative to a chosen reference frame. Each Update rebuilds
 * that frame and decides, from the wheelchair experience mode or the tennis state, whether play is
 * active. It then tints the target images and sets heading and velocity. Trigger callbacks track
 * whether the player is inside TargetCollider, and OnTargetDuration turns that flag into a point
 * or a lost life.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public enum ControlType
    {
        CONTROL_PLAYSPACE,
        CONTROL_CAMERA,
        CONTROL_OBJECT
    };
    public ControlType controlType;
    public Transform ControlledObject;
    public Transform SelectedReferenceTransform;
    public Transform RefPlayspaceTransform;
    public Transform RefCameraTransform;
    public Transform RefControlledTransform;
    GameObject CameraUpTransformObject;
    public GameObject TransformWidget;
    public ValueInt PlayMode;

    public ValueFloat WheelChairSpeed;
    public ValueFloat WheelChairRotation;
    public ValueVector2 JoystickInput;
    Rigidbody ControlledBody;
    public Vector3 DrivingInput = Vector3.zero;
    public Vector3 DrivingVector = Vector3.zero;

    public ValueInt PlayerLives;
    public ValueInt PlayerScore;
    public ValueInt PlayerHighScore;
    bool InTargetZone = false;

    public Collider TargetCollider;

    public Color TargetColourMiss = Color.white;
    public Color TargetColourHit = Color.green;

    public Image TargetImage;
    public Image TimerImage;

    /// <summary>
    /// Runs every frame so the camera frame follows the camera. In camera mode the copied pose is
    /// turned toward a point one unit ahead at its own height, keeping only yaw, so pushing up
    /// drives along the camera's horizontal facing. The parent's scale is copied so this frame
    /// scales driving vectors like the playspace.
    /// </summary>
    void ResetControlType()
    {
        ControlledBody = GetComponent<Rigidbody>();

        switch (controlType)
        {
            case ControlType.CONTROL_PLAYSPACE:
                SelectedReferenceTransform = RefPlayspaceTransform;
                break;
            case ControlType.CONTROL_CAMERA:

                CameraUpTransformObject.transform.position = RefCameraTransform.position;
                CameraUpTransformObject.transform.rotation = RefCameraTransform.rotation;
                CameraUpTransformObject.transform.localScale = transform.parent.localScale;

                Vector3 targetPosition = CameraUpTransformObject.transform.position
                    + CameraUpTransformObject.transform.forward;
                targetPosition.y = CameraUpTransformObject.transform.position.y;
                CameraUpTransformObject.transform.LookAt(targetPosition, Vector3.up);

                SelectedReferenceTransform = CameraUpTransformObject.transform;
                break;
            case ControlType.CONTROL_OBJECT:
                SelectedReferenceTransform = RefControlledTransform;
                break;
            default:
                break;
        }

        if (TransformWidget != null)
        {
            TransformWidget.transform.SetParent(SelectedReferenceTransform, false);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Created before the first ResetControlType, which needs it in camera mode.
        CameraUpTransformObject = new GameObject("CameraReferenceObject");
        ResetControlType();
    }

    // Update is called once per frame
    void Update()
    {
        ResetControlType();

        bool isPlaying = false;
        bool autoTurn = false;
        bool isShopping = false;

        if (DrariZoApp.Instance != null && DrariZoApp.Instance.CurrentExperience != null)
        {
            WheelchairExperience wheelchairExperience = DrariZoApp.Instance.CurrentExperience as WheelchairExperience;
            if (wheelchairExperience != null && wheelchairExperience.CurrentMode == PlayMode)
            {
                Time.timeScale = 1.0f;
                isPlaying = true;
            }
            else 
            {
                // Any other wheelchair mode makes the body kinematic below, so it stays put.
                isShopping = true;
            }
        }
        else if (TennisExperience.Instance != null && TennisExperience.Instance.CurrentUpdate == TennisExperience.Instance.UpdatePlaying)
        {
            isPlaying = true;
            autoTurn = true;
        }

        if (TargetImage != null) 
        {
            TargetImage.color = InTargetZone ? TargetColourHit : TargetColourMiss;
        }
        if (TimerImage != null)
        {
            TimerImage.color = InTargetZone ? TargetColourHit : TargetColourMiss;
        }

        if (ControlledBody != null) 
        {
            ControlledBody.isKinematic = isShopping;
        }

        if (!isPlaying) 
        {
            return;
        }

        // Joystick x drives sideways and joystick y drives forward in the reference frame.
        DrivingInput = new Vector3(JoystickInput.value.x, 0.0f, JoystickInput.value.y);

        if (DrivingInput != Vector3.zero)
        {
            Vector3 control = SelectedReferenceTransform.TransformDirection(DrivingInput.normalized);
            Quaternion rotation = Quaternion.LookRotation(control, Vector3.up);
            // Each frame the object turns a WheelChairRotation fraction of the way toward the
            // input direction. Pitch and roll are zeroed to keep it upright.
            Vector3 controlEuler = Quaternion.Lerp(ControlledObject.transform.rotation, rotation, WheelChairRotation.value).eulerAngles;
            controlEuler.x = 0.0f;
            controlEuler.z = 0.0f;
            ControlledObject.transform.eulerAngles = controlEuler;

            // Speed scales with stick deflection and the frame's scale: input (0, 0, 0.5) in an
            // unscaled frame with WheelChairSpeed 2 gives 1 unit per second.
            DrivingVector = SelectedReferenceTransform.TransformVector(DrivingInput);
            ControlledBody.velocity = DrivingVector * WheelChairSpeed.value;
        }
        else 
        {
            // Only in tennis does an idle object turn back toward world forward.
            if (autoTurn) 
            {
                Quaternion controlRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
                Vector3 controlEuler = Quaternion.Lerp(ControlledObject.transform.rotation, controlRotation, WheelChairRotation.value * 1.0f).eulerAngles;
                controlEuler.x = 0.0f;
                controlEuler.z = 0.0f;
                ControlledObject.transform.eulerAngles = controlEuler;
            }

            // With no input the body stops at once instead of coasting.
            DrivingVector = Vector3.zero;
            ControlledBody.velocity = DrivingVector * WheelChairSpeed.value;
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        if (TargetCollider == other) 
        {
            InTargetZone = true;
        }
    }

    /// <summary>
    /// The flag is set again on every physics step, so a player who stays in the zone after
    /// OnTargetDuration clears it counts for the next target.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (TargetCollider == other)
        {
            InTargetZone = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (TargetCollider == other)
        {
            InTargetZone = false;
        }
    }

    public void OnTennisRestart() 
    {
        PlayerScore.Reset();
        PlayerLives.Reset();
    }

    /// <summary>
    /// Scores a point and raises the high score, or costs a life. It then clears the flag so the
    /// next period is judged afresh, and returns whether the player was in the zone.
    /// </summary>
    public bool OnTargetDuration() 
    {
        if (InTargetZone)
        {
            PlayerScore.value += 1;
            PlayerHighScore.value = Mathf.Max(PlayerHighScore.value, PlayerScore.value);
        }
        else 
        {
            PlayerLives.value -= 1;
        }

        bool result = InTargetZone;
        InTargetZone = false;

        return result;
    }
}
