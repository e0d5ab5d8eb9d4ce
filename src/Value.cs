using UnityEngine;

/// <summary>
/// A shared value asset: scripts that hold the same asset see the same value. Reset puts the
/// value back to defaultValue.
/// </summary>
public class Value<T> : ScriptableObject
{
    public T value;
    public T defaultValue;

    public void Reset()
    {
        value = defaultValue;
    }
}
