using UnityEngine;

/// <summary>
/// An experience shown on a tracked image. DrariZoApp runs Init on the first find, then
/// OnTrackingFound and OnTrackingLost as the image comes and goes, and Think every frame.
/// </summary>
public abstract class TrackedExperience : ScriptableObject
{
    public bool locked;
    public GameObject InfoExperiencePrefab;
    public GameObject HelpExperiencePrefab;

    public abstract void Init(GameObject UIPanel, GameObject TrackedRoot);
    public abstract void Think();
    public abstract void OnTrackingFound(bool showIntro);
    public abstract void OnTrackingLost();
    public abstract void OnLoad();
    public abstract void OnSave();
}
