using UnityEngine;

/// <summary>
/// A behaviour of which the scene holds one: Instance is the live one, set when it wakes.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    public static T Instance;

    void Awake()
    {
        Instance = (T)this;
    }
}
