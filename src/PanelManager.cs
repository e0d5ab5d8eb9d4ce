using UnityEngine;

/// <summary>
/// The UI state: currentPanel is the state, and only its panel is shown. Panels[i] belongs to
/// States[i].
/// </summary>
public class PanelManager : SingletonBehaviour<PanelManager>
{
    public ValueInt currentPanel;
    public ValueInt[] States;
    public GameObject[] Panels;

    void Start()
    {
        EnablePanel(currentPanel);
    }

    public void EnablePanel(ValueInt state)
    {
        currentPanel = state;
        for (int i = 0; i < Panels.Length; i++)
        {
            Panels[i].SetActive(States[i] == state);
        }
    }
}
