/*
 * Button handler that switches the current wheelchair experience to its configured mode.
 */
using UnityEngine;

public class SetCurrentMode : MonoBehaviour
{
    public ValueInt Mode;

	public void OnSetMode()
    {
        var wc = DrariZoApp.Instance.CurrentExperience as WheelchairExperience;
        wc.SetMode(Mode);
    }
}
