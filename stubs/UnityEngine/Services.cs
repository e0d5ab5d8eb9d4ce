// Stand-in for the Unity engine: time, input, logging, PlayerPrefs, audio, animator, web requests, JSON.
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, timeScale = 1;

        /// <summary>The game clock: the frames' seconds, unscaled.</summary>
        public static float realtimeSinceStartup;
    }

    /// <summary>The mouse, as the touch: the host sets it each frame through Engine.Touch.</summary>
    public static class Input
    {
        internal static bool held, was;
        public static Vector3 mousePosition;
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonDown(int button) => held && !was;
        public static bool GetMouseButtonUp(int button) => !held && was;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in a JSON file; path is a setting, so each test can have its own.</summary>
    public static class PlayerPrefs
    {
        static string file = "PlayerPrefs.json";
        static Dictionary<string, int> data;

        public static string path { get => file; set { file = value; data = null; } }
        static Dictionary<string, int> Data => data ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(file)) : new();

        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(Data));
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Debug.Log($"Sound: {clip?.name}");
    }

    public class Animator : Component
    {
        public float speed = 1;
        public void SetTrigger(string name) => Debug.Log($"Animator {gameObject.name}: {name}");
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Over HttpClient. The request is made when sent; the coroutine goes on at the next frame.</summary>
    public class UnityWebRequest
    {
        static readonly HttpClient client = new();
        string url;
        public string error;
        public DownloadHandler downloadHandler = new();

        public static UnityWebRequest Get(string uri) => new() { url = uri };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try { downloadHandler.text = client.GetStringAsync(url).Result; }
            catch (AggregateException e) { error = e.InnerException.Message; }
            return new();
        }
    }

    public class DownloadHandler { public string text; }
    public class UnityWebRequestAsyncOperation { }
}
