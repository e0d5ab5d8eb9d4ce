using System.Collections.Generic;
using UnityEngine;
using Firebase;

/// <summary>
/// The start: loads each experience's progress, runs the current experience, and hears from the
/// AR tracker when an experience's image target is found or lost.
/// </summary>
public class DrariZoApp : SingletonBehaviour<DrariZoApp>
{
    public GameObject ARCamera;
    public TrackedExperience[] Experiences;
    public TrackedExperience CurrentExperience;
    public bool FirebaseAvailable;

    List<TrackedExperience> initialised = new List<TrackedExperience>();

    void Start()
    {
        FirebaseAvailable = FirebaseApp.CheckAndFixDependenciesAsync().Result == DependencyStatus.Available;
        foreach (TrackedExperience experience in Experiences)
        {
            experience.OnLoad();
        }
    }

    void Update()
    {
        if (CurrentExperience != null)
        {
            CurrentExperience.Think();
        }
    }

    /// <summary>
    /// The first find sets the experience up and shows its intro; later finds only reveal it.
    /// </summary>
    public void OnTrackingFound(TrackedExperience experience, GameObject UIPanel, GameObject TrackedRoot)
    {
        CurrentExperience = experience;
        bool firstFind = !initialised.Contains(experience);
        if (firstFind)
        {
            initialised.Add(experience);
            experience.Init(UIPanel, TrackedRoot);
        }
        experience.OnTrackingFound(firstFind);
    }

    public void OnTrackingLost(TrackedExperience experience)
    {
        experience.OnTrackingLost();
    }

    public void OnSave()
    {
        foreach (TrackedExperience experience in Experiences)
        {
            experience.OnSave();
        }
        PlayerPrefs.Save();
    }
}
