/*
 * Turns presses and drags on a UI element into a two-axis input. The knob (this RectTransform)
 * follows the pointer inside its parent, and its offset is written to JoystickInput. Releasing,
 * ending a drag or disabling snaps the knob back and resets the value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
    public Vector3 BasePosition;
    RectTransform rt;
    RectTransform basert;

    public ValueVector2 JoystickInput;

    /// <summary>
    /// Measures the pointer from the press point and clamps it to half the parent's width. With
    /// width 200, a pointer 150 px right clamps to 100 and gives (1, 0); a pointer 50 px right
    /// gives (0.5, 0).
    /// </summary>
    void SetInputValue(PointerEventData eventData) 
    {
        Vector3 v = (Vector3)eventData.position - basert.position;
        v -= BasePosition;
        if (v.magnitude > basert.rect.width * 0.5f)
        {
            v = v.normalized * (basert.rect.width * 0.5f);
        }
        rt.localPosition = v;
        Vector3 normalizedControlValue = v / (basert.rect.width * 0.5f);
        JoystickInput.value = normalizedControlValue;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Storing where the finger landed makes the first value zero.
        BasePosition = (Vector3)eventData.position - basert.position;
        SetInputValue(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        SetInputValue(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        SetInputValue(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        rt.localPosition = Vector3.zero;
        JoystickInput.Reset();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        rt.localPosition = Vector3.zero;
        JoystickInput.Reset();
    }

    // if the game object becomes disabled, reset the joystick value
    public void OnDisable()
    {
        rt.localPosition = Vector3.zero;
        JoystickInput.Reset();
    }


    // Start is called before the first frame update
    void Start()
    {
        rt = transform as RectTransform;
        basert = transform.parent as RectTransform;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
