using UnityEngine;
using Xunit;

// The engine stand-in is one world: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads a scene as the example does, with PlayerPrefs of its own, and drives it by the example's commands.</summary>
public abstract class SceneTest : IDisposable
{
    readonly StringWriter output = new();

    protected SceneTest(string scene)
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Console.SetOut(output);
        Host.Load(scene);
    }

    /// <summary>Runs the commands, one a line, and answers what they printed.</summary>
    protected string Run(string commands) => Printed(() =>
    {
        foreach (var command in commands.Split('\n')) Host.Run(command.Trim());
    });

    protected string Printed(Action action)
    {
        int start = output.ToString().Length;
        action();
        return output.ToString()[start..];
    }

    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();

    /// <summary>Quits and loads the scene again, PlayerPrefs read back from their file.</summary>
    protected void Reload(string scene)
    {
        Host.Quit();
        PlayerPrefs.path = PlayerPrefs.path;
        Host.Load(scene);
    }

    public void Dispose() => Host.Quit();
}
