/*
 * The float kind of shared value asset, creatable from Unity's asset menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class ValueFloat : Value<float>
{
}
