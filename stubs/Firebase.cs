// Stand-in for the Firebase SDK: the dependency check and analytics events, printed as they are logged.
namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, int parameterValue) =>
            Console.WriteLine($"Analytics: {name} {parameterName}={parameterValue}");
    }
}
