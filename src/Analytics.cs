using Firebase.Analytics;

public class Analytics : Singleton<Analytics>
{
    public void LevelCompleted(int level, bool isReplay)
    {
        FirebaseAnalytics.LogEvent(isReplay ? "level_replay" : "level_complete", "level", level);
    }
}
