/*
 * Holds a ScoreValue asset; the tennis scene adds it under the results panel.
 */
using UnityEngine;

public class SocialSharing : MonoBehaviour
{
    public ValueInt ScoreValue;
}
