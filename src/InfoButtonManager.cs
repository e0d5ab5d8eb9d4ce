/*
 * Holds an InfoButtonPrefab field and registers itself as Instance on Awake.
 */
using UnityEngine;

public class InfoButtonManager : SingletonBehaviour<InfoButtonManager>
{
    public GameObject InfoButtonPrefab;
}
