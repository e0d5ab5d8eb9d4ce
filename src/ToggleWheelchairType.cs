/*
 * Swaps between two wheelchair player objects by hiding the current one and showing the other, and
 * puts both back at their parent's origin when this component is disabled.
 */
using UnityEngine;


public class ToggleWheelchairType : MonoBehaviour {
    public int      CurrentType    = 0;
    public PlayerController[] Wheelchairs = null;

    private void OnDisable()
    {
        if (Wheelchairs[0] != null)
        {
            Wheelchairs[0].transform.localPosition = Vector3.zero;
            Wheelchairs[0].transform.localRotation = Quaternion.identity;
            Wheelchairs[1].transform.localPosition = Vector3.zero;
            Wheelchairs[1].transform.localRotation = Quaternion.identity;
        }
    }
    public void OnToggleType()
    {
        Wheelchairs[CurrentType].gameObject.SetActive(false);
        // Flips the index between 0 and 1, so only the first two entries are used.
        CurrentType     = 1 - CurrentType;
        Wheelchairs[CurrentType].gameObject.SetActive(true);
    }
}
