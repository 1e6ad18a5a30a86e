/*
 * Tracks campaign progress and loads level prefabs from Resources, one at a time, for both
 * numbered campaign levels and daily stages. The highest unlocked level is kept as plain text in a
 * file under the persistent data path. It is read once in Start and rewritten whenever a new level
 * is beaten. Every load runs through one coroutine that destroys the previous level object, waits
 * a frame and instantiates the next, while _isLoading makes NextLevel and SelectLevel ignore
 * requests. Completed is the end-of-level hook: it advances progress, unlocks gallery entries and
 * reports analytics, or hands control to the daily callback in daily mode.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LevelController : Singleton<LevelController>
{
    [SerializeField] ParticleSystem _starlight;
    [SerializeField] TextMesh _levelTitle;
    [SerializeField] int _maxLevel = 10;

    const string ResourcePath = "Levels/";
    const string DailyPath = "Daily/";
    const string TitleName = "Level ";
    const string DailyName = "Stage ";

    /// <summary>
    /// These are -1 until Start runs. _highestLevel can reach _maxLevel + 1 once the last level is
    /// beaten; Start clamps _currentLevel to _maxLevel, and NextLevel never raises it past that.
    /// </summary>
    int _highestLevel = -1;
    int _currentLevel = -1;
    int _currentDaily = -1;
    bool _isLoading;
    bool _isPlayDaily;
    GameObject _levelObject;

    Action _onDailyCompleted;
    static string SavePath => Path.Combine(Application.persistentDataPath, "Level.dat");

    public int CurrentLevel => _currentLevel;
    public int HighestLevel => _highestLevel;
    /// <summary>
    /// Start sets this to 1 when a save file existed at launch and to 0 otherwise.
    /// </summary>
    public bool IsPlayed => PlayerPrefs.GetInt("Play", 0) > 0;

    void Start()
    {
        if (File.Exists(SavePath))
        {
            // With a save, play resumes at the highest level, clamped: with _maxLevel 10 and a
            // saved 11, _currentLevel becomes 10.
            _highestLevel = LoadHighestLevel();
            _currentLevel = (_highestLevel > _maxLevel) ? _maxLevel : _highestLevel;
            PlayerPrefs.SetInt("Play", 1);
        }
        else
        {
            _highestLevel = 1;
            _currentLevel = 1;
            PlayerPrefs.SetInt("Play", 0);
        }

        var ui = UIController.Instance;
        // Gallery entries are zero-based and trail the beaten levels by one: a highest level of 4
        // unlocks entries 0, 1 and 2.
        for (int i = 0; i < _highestLevel - 1; i++)
        {
            ui.UnlockGallery(i);
        }
    }

    public void QuitLevel()
    {
        // Only daily play has a cooldown to stop; quitting a campaign level does nothing here.
        if (_isPlayDaily)
        {
            FindObjectOfType<DailyController>().StopCooldown();
        }
    }

    public void LoadDaily(int stage, int level, Action onComplete)
    {
        // The daily flag and stage must be set before the coroutine starts because
        // LoadLevelRoutine reads them to pick the title; LoadLevel clears the flag again.
        _isPlayDaily = true;
        _currentDaily = stage;
        _onDailyCompleted = onComplete;
        StartCoroutine(LoadLevelRoutine(DailyPath + stage + "/" + level));
    }

    public void LoadCurrentLevel()
    {
        LoadLevel(_currentLevel);
    }

    public void NextLevel()
    {
        if (_isLoading)
            return;

        if (_isPlayDaily)
        {
            FindObjectOfType<DailyController>().NextDaily();
        }
        else
        {
            // Moves on only when the next level is already unlocked and within _maxLevel;
            // otherwise the same level is reloaded.
            if (_currentLevel < _highestLevel && _currentLevel < _maxLevel)
                _currentLevel += 1;

            LoadLevel(_currentLevel);
        }
    }

    public bool SelectLevel(int level)
    {
        // Returns false for a level beyond the highest unlocked one, or for any request while a
        // load is running.
        if (level > _highestLevel || _isLoading)
            return false;

        _currentLevel = level;
        LoadLevel(level);
        return true;
    }

    public void Completed()
    {
        // A zero-to-zero tween that serves only as a 0.5 second delay before the starlight effect.
        LeanTween.value(0, 0, 0.5f).setOnComplete(() => _starlight.Play());
        // This runs before the daily branch and reads _currentLevel, which daily loads do not
        // change.
        if (_currentLevel == 1)
            Tutorial.Instance.CompleteTutorial();

        if (_isPlayDaily)
        {
            _onDailyCompleted?.Invoke();
            return;
        }

        var analytics = Analytics.Instance;
        // Replaying an older level only reports analytics with true. Beating the frontier level
        // raises, saves and unlocks. With _maxLevel 10, beating level 10 at highest 10 makes it
        // 11, saves 11 and unlocks entry 9; after that, level 10 counts as a replay.
        if (_currentLevel < _highestLevel)
        {
            analytics.LevelCompleted(_currentLevel, true);
        }
        else if (_highestLevel <= _maxLevel)
        {
            ++_highestLevel;
            SaveHighestLevel(_highestLevel);

            var ui = UIController.Instance;
            ui.UnlockGallery(_highestLevel - 2);

            analytics.LevelCompleted(_currentLevel, false);
        }
    }

    void LoadLevel(int level)
    {
        // Any campaign load leaves daily mode.
        _isPlayDaily = false;
        if (level == 1)
            Tutorial.Instance.StartTutorial();
        StartCoroutine(LoadLevelRoutine(ResourcePath + level));
    }

    IEnumerator LoadLevelRoutine(string path)
    {
        _isLoading = true;
        // Destroy takes effect at the end of the frame, so the routine yields one frame before
        // instantiating the replacement.
        if (_levelObject != null)
            Destroy(_levelObject);
        yield return null;

        _levelObject = Instantiate(Resources.Load<GameObject>(path));
        // The title reads _isPlayDaily and the level numbers as they stand after the one-frame
        // wait.
        if (_isPlayDaily)
            _levelTitle.text = DailyName + _currentDaily;
        else
            _levelTitle.text = TitleName + _currentLevel;

        _isLoading = false;
    }

    int LoadHighestLevel()
    {
        int level;
        // Content that does not parse as an integer falls back to level 1.
        return int.TryParse(File.ReadAllText(SavePath), out level) ? level : 1;
    }

    void SaveHighestLevel(int level)
    {
        // The level is stored as decimal text, the form LoadHighestLevel parses. A score is
        // reported only for an authenticated local user, and the result is ignored.
        File.WriteAllText(SavePath, level.ToString());

        if (Social.localUser.authenticated)
        {
            Social.ReportScore(HighestLevel, "YOUR_LEADERBOARD_ID", (postSuccess) => { });
        }
    }
}
