/*
 * Sets animation speed to 2 over TimerSpeed's default; a default of 4 gives 0.5.
 */
using UnityEngine;

public class TargetTimer : MonoBehaviour
{
    public Animator TimerAnimator;
    public ValueFloat TimerSpeed;

    private void Update()
    {
        TimerAnimator.speed = 2.0f / TimerSpeed.defaultValue;
    }
}
