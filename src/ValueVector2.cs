/*
 * The Vector2 kind of shared value asset, creatable from Unity's asset menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class ValueVector2 : Value<Vector2>
{
}
