/*
 * An empty behaviour that the wheelchair scene adds to its hidden Reveal object.
 */
using UnityEngine;

public class EnableObjects : MonoBehaviour
{
}
