/*
 * Holds a HelpButtonPrefab field and registers itself as Instance on Awake.
 */
using UnityEngine;

public class HelpButtonManager : SingletonBehaviour<HelpButtonManager>
{
    public GameObject HelpButtonPrefab;
}
