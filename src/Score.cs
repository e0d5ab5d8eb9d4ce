using System;

/// <summary>
/// A leaderboard entry; the field names are the server's JSON names.
/// </summary>
[Serializable]
public class Score
{
    public int position;
    public string name;
    public int score;
    public string organization;
    public bool can_edit;
}
