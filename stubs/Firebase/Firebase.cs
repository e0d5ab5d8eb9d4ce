// Stand-in for the Firebase SDK (the analytics service): its dependency check finds this stand-in
// there, and each analytics event is printed.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start", EventLevelEnd = "level_end", EventPostScore = "post_score", ParameterScore = "score";

        public static void LogEvent(string name, string parameterName, double parameterValue) =>
            System.Console.WriteLine($"Analytics {name}: {parameterName} = {parameterValue:0.##}");
    }
}
