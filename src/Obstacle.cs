using UnityEngine;

/// <summary>
/// One kind of obstacle: its model, its button icon, and how many of it may be placed.
/// </summary>
[CreateAssetMenu]
public class Obstacle : ScriptableObject
{
    public GameObject ModelPrefab;
    public Sprite UIIcon;
    public int maxCount;
    public int placedCount;
}
