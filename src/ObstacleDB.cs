/*
 * An asset listing Obstacle kinds; the wheelchair scene fills it with Cone and Ramp.
 */
using UnityEngine;

[CreateAssetMenu]
public class ObstacleDB : ScriptableObject
{
    public Obstacle[] Parts;
}
