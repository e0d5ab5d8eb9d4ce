using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Fetches leaderboard entries from the server at ServerAddress and hands them to
/// LeaderboardPanel. The relative request sends the player's score, which the server records.
/// </summary>
public class HttpMessager : SingletonBehaviour<HttpMessager>
{
    public string ServerAddress;
    public ValueInt PlayerScore;

    [Serializable]
    class ScoreList
    {
        public Score[] scores;
    }

    public void OnRequestTopLeaderboard()
    {
        StartCoroutine(Request("/top", LeaderboardPanel.Instance.ShowTop));
    }

    public void OnRequestRelativeLeaderboard()
    {
        StartCoroutine(Request("/relative?score=" + PlayerScore.value, LeaderboardPanel.Instance.ShowRelative));
    }

    IEnumerator Request(string path, Action<Score[]> show)
    {
        UnityWebRequest request = UnityWebRequest.Get(ServerAddress + path);
        yield return request.SendWebRequest();

        if (request.error != null)
        {
            Debug.Log("Leaderboard request failed: " + request.error);
            yield break;
        }
        show(JsonUtility.FromJson<ScoreList>(request.downloadHandler.text).scores);
    }
}
