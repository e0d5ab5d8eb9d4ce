using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows Value in this object's Text.
/// </summary>
public class TextInt : MonoBehaviour
{
    public ValueInt Value;

    void Update()
    {
        GetComponent<Text>().text = Value.value.ToString();
    }
}
