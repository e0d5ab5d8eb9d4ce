/*
 * Flies a ball from StartPosition at a constant ground velocity, with height taken from
 * BallHeight, while PerformMovement is set. The ball is destroyed on leaving the game bounds.
 */
using UnityEngine;

public class TennisBall : MonoBehaviour
{
    public Vector3 StartPosition;
    public Vector3 TargetPosition;

    public float MovementDuration = 1.0f;
    public float PreMovementDuration = 0.0f;

    public ValueFloat MovementSpeed;
    public Vector3 Velocity;
    public bool PerformMovement = false;

    float accumulatedTime = 0.0f;

    public AnimationCurve BallHeight;
    float heightModifer = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        // Waits first so the flight ends when MovementDuration does. Six units at speed 3 take 2
        // s, so a duration of 5 gives a 3 s wait and velocity 3. A longer trip means no wait and a
        // slower flight.
        Vector3 targetVector = TargetPosition - StartPosition;
        float timeToTarget = targetVector.magnitude / MovementSpeed.value;

        PreMovementDuration = Mathf.Max(0.0f, MovementDuration - timeToTarget);
        MovementDuration -= PreMovementDuration;
        Velocity = targetVector / MovementDuration;
    }

    public void CalculateMissedVelocity() 
    {
        PreMovementDuration = 0.0f;
        // Keeps the current velocity and scales the height curve by its end value over its start
        // value.
        heightModifer = BallHeight.Evaluate(1.0f) / BallHeight.Evaluate(0.0f);
    }

    public void CalculateReturnVelocity() 
    {
        PreMovementDuration = 0.0f;
        // Sends the ball back toward StartPosition over the same duration.
        Vector3 targetVector = StartPosition - TargetPosition;
        Velocity = targetVector/MovementDuration;
        heightModifer = BallHeight.Evaluate(1.0f) / BallHeight.Evaluate(0.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (PerformMovement) 
        {
            if (PreMovementDuration > 0.0f)
            { 
                PreMovementDuration -= Time.deltaTime;
                return;
            }

            Vector3 position = transform.position + Velocity * Time.deltaTime;
            position.y = BallHeight.Evaluate(accumulatedTime / MovementDuration)*heightModifer;
            transform.position = position;

            accumulatedTime += Time.deltaTime;

            // Wraps the time so the height curve repeats every duration.
            if (accumulatedTime > MovementDuration)
            {
                accumulatedTime -= MovementDuration;
            }

            if (!TennisExperience.Instance.GameBounds.bounds.Contains(transform.position))
            { 
                Destroy(gameObject);
            }
        }

    }
}
