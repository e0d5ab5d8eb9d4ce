/*
 * Clones ScoreDisplayPrefab once per received score under TopList or RelativeList, hands each
 * clone its Score, and records every clone so Reset can destroy them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the entries HttpMessager hands it, a ScoreDisplay each, in the top and relative lists.
/// </summary>
public class LeaderboardPanel : SingletonBehaviour<LeaderboardPanel>
{
    public GameObject ScoreDisplayPrefab;
    public Transform TopList;
    public Transform RelativeList;

    List<GameObject> shown = new List<GameObject>();

    /// <summary>
    /// Rows from both lists go, since the one shown list holds them all.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject display in shown)
        {
            Destroy(display);
        }
        shown.Clear();
    }

    public void ShowTop(Score[] scores)
    {
        Show(scores, TopList);
    }

    public void ShowRelative(Score[] scores)
    {
        Show(scores, RelativeList);
    }

    void Show(Score[] scores, Transform list)
    {
        // Rows are added to any already shown; a null array throws here.
        foreach (Score score in scores)
        {
            GameObject display = GameObject.Instantiate(ScoreDisplayPrefab);
            display.transform.SetParent(list, false);
            display.GetComponent<ScoreDisplay>().score = score;
            shown.Add(display);
        }
    }
}
