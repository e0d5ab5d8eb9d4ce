/*
 * An empty behaviour, placed 0.01 above the tracked root by the wheelchair scene.
 */
using UnityEngine;

public class SelectionHandle : MonoBehaviour
{
}
