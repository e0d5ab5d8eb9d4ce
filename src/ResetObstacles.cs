/*
 * Forwards a reset to the ObstacleHandler singleton, which destroys all placed obstacles.
 */
using UnityEngine;

public class ResetObstacles : MonoBehaviour
{
    public void DoResetObstacles() 
    {
        ObstacleHandler.Instance.OnObstacleCleared();
    }
}
