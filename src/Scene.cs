public enum Scene
{
    Home,
    Setting,
    Hint,
    Pause,
    Complete,
    Gallery,
    Language,
    Leaderboard,
    Daily,
    Shop
}
