/*
 * The int kind of shared value asset, creatable from Unity's asset menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class ValueInt : Value<int>
{
}
