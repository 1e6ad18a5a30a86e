/*
 * Drives the whole game through its scene as a player would, one xUnit test per behaviour, with
 * each test built on a fresh temporary data folder. The constructor captures console output and
 * starts the scene. Helpers then load levels, drag pieces and run the engine clock, and assertions
 * read names, texts, animator flags and saved files from the result. Tests run one at a time
 * because they share the engine, PlayerPrefs, the console and, in one test, the TZ variable.
 */
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game's scene in a fresh data folder and plays it as a player would.</summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Not readonly: the tutorial test points it at a second new folder before restarting.
    /// </summary>
    string _data = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter _output = new();
    readonly TextWriter _console = Console.Out;

    /// <summary>
    /// Output is redirected before the scene starts, so lines printed at start-up (sounds,
    /// notifications) can be asserted on.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(_output);
        Start();
    }

    /// <summary>
    /// Clears the engine so the next test starts with no objects from this one, then restores the
    /// console and deletes the data folder with its contents.
    /// </summary>
    public void Dispose()
    {
        Engine.Clear();
        Console.SetOut(_console);
        Directory.Delete(_data, true);
    }

    /// <summary>
    /// Builds the scene on the data folder, then runs a tenth of a second so start-up code has run
    /// before any assertion.
    /// </summary>
    void Start()
    {
        Host.Build(_data);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// The old scene is cleared first, and Level.dat is written before the new start so that start
    /// reads it; null keeps whatever file is already there.
    /// </summary>
    void Restart(string levelDat = null)
    {
        Engine.Clear();
        if (levelDat != null)
            File.WriteAllText(Path.Combine(_data, "Level.dat"), levelDat);
        Start();
    }

    /// <summary>
    /// Setting Tutorial to 1 skips the tutorial unless tutorialDone is false; the level must be
    /// unlocked or the assertion fails, and the engine then runs 1.1 seconds.
    /// </summary>
    void Load(int level, bool tutorialDone = true)
    {
        if (tutorialDone)
            PlayerPrefs.SetInt("Tutorial", 1);
        Assert.True(LevelController.Instance.SelectLevel(level));
        Engine.Run(1.1f);
    }

    /// <summary>
    /// Button 0 moves a piece; the tests use button 1 for turning it. Each drag is followed by 0.3
    /// seconds of engine time.
    /// </summary>
    void Drag(float x1, float y1, float x2, float y2, int button = 0)
    {
        Host.Drag(x1, y1, x2, y2, button);
        Engine.Run(0.3f);
    }

    static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    static string Text(string name) => Find<TextMesh>(name).text;
    /// <summary>
    /// Reads an animator bool by hashing the parameter name; "Active" is the default flag for a
    /// panel.
    /// </summary>
    static bool Shown(string panel, string parameter = "Active") => Find<Animator>(panel).GetBool(Animator.StringToHash(parameter));
    static Vector3 At(string piece) => GameObject.Find(piece).transform.position;
    static string Saved(string file) => File.ReadAllText(Path.Combine(Application.persistentDataPath, file));

    [Fact]
    public void StartReadsSavedProgress()
    {
        // A saved "2" unlocks Gallery1 but not Gallery2 and makes level 2 the current level; an
        // unreadable "abc" falls back to level 1.
        Restart("2");
        Assert.True(Find<Button>("Gallery1").interactable);
        Assert.False(Find<Button>("Gallery2").interactable);
        LevelController.Instance.LoadCurrentLevel();
        Engine.Run(0.1f);
        Assert.Equal("Level 2", Text("LevelTitle"));

        Restart("abc");
        Assert.Equal(1, LevelController.Instance.CurrentLevel);
    }

    [Fact]
    public void LockedLevelsAreNotLoaded()
    {
        // With fresh data, level 2 is locked: SelectLevel refuses it and no NodeManager exists.
        // NextLevel then opens level 1.
        Assert.False(LevelController.Instance.SelectLevel(2));
        Engine.Run(0.1f);
        Assert.False(NodeManager.Instance);

        LevelController.Instance.NextLevel();
        Engine.Run(0.1f);
        Assert.Equal("Level 1", Text("LevelTitle"));
    }

    [Fact]
    public void SolvingTheLastLevelSavesProgressAndClampsTheNextStart()
    {
        // The three drags bring the count from 0/3 to 3/3, yet there is no win until the turning
        // drag with button 1. The Complete panel follows about a second later, progress is saved
        // as "3" and Gallery2 unlocks.
        Restart("2");
        Load(2);
        Assert.Equal("0/3", Text("NodeCount"));
        Drag(4f, 1.5f, 0f, 1f);
        Drag(4f, 0.5f, 0f, 0f);
        Drag(4f, -0.5f, 0f, -1f);
        Assert.Equal("3/3", Text("NodeCount"));
        Drag(4f, -1.5f, 1.5f, -1.5f);
        Assert.DoesNotContain("plays Win", _output.ToString());

        Drag(0.3f, -1f, 0f, -1.3f, 1);
        Assert.Contains("SfxSource: plays Win", _output.ToString());
        Assert.False(Shown("Complete"));
        Engine.Run(1f);
        Assert.True(Shown("Complete"));
        Assert.Equal(4f, At("chimney").x, 2);
        Assert.Equal("3", Saved("Level.dat"));
        Assert.True(Find<Button>("Gallery2").interactable);

        // The saved 3 is past the last level here, so the next start sets the current level to 2.
        Restart();
        Assert.Equal(2, LevelController.Instance.CurrentLevel);
    }

    [Fact]
    public void RestartPutsEveryPieceBack()
    {
        // After both pieces are moved, Restart returns tao to (4, 1) and la to (4, −1), turned
        // 90°.
        Load(1);
        Drag(4f, 1f, 0f, 0f);
        Drag(4f, -1f, 1f, 1f);
        NodeManager.Instance.Restart();
        Engine.Run(0.3f);
        Assert.Equal(new[] { 4f, 1f, 4f, -1f }, new[] { At("tao").x, At("tao").y, At("la").x, At("la").y });
        Assert.Equal(90f, GameObject.Find("la").transform.eulerAngles.z, 2);
    }

    [Fact]
    public void TutorialRunsOnTheFirstPlayOfLevelOne()
    {
        // With Tutorial unset, step 1 plays and pause is disabled. A turning drag leaves la at
        // 90°, and la can still be dragged out and back.
        Load(1, false);
        var input = InputController.Instance;
        Assert.Contains("Step1: animation plays", _output.ToString());
        Assert.False(Find<Button>("PauseButton").interactable);
        Drag(4.3f, -1f, 4f, -0.7f, 1);
        Assert.Equal(90f, GameObject.Find("la").transform.eulerAngles.z, 2);
        Drag(4f, -1f, 1f, 1f);
        Assert.False(input.LockDrag);
        Drag(1f, 1f, 4f, -1f);

        // Dragging tao stops its Selecting animation and starts step 2. la then lands at (0, 0.5,
        // −2) with dragging locked, so a further drag leaves y at 0.5.
        Drag(4f, 1f, 0.5f, 0.5f);
        Assert.Equal(0f, Find<Animation>("tao")["Selecting"].speed);
        Assert.Contains("Step2: animation plays", _output.ToString());
        Drag(4f, -1f, 1f, 1f);
        Assert.Equal(new Vector3(0f, 0.5f, -2f), At("la"));
        Assert.True(input.LockDrag);
        Assert.False(input.LockRotate);
        Drag(0f, 0.5f, 1.5f, 1.5f);
        Assert.Equal(0.5f, At("la").y);
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));

        // The turning drag finishes the tutorial: Tutorial becomes 1 and pause is enabled again.
        Drag(0.3f, 0.5f, 0f, 0.2f, 1);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.True(Find<Button>("PauseButton").interactable);

        // A second folder and a level 1 made of other parts check that the tutorial leaves
        // rotation unlocked and pause enabled for that level.
        _data = Directory.CreateTempSubdirectory().FullName;
        Restart();
        Host.RegisterLevel("Levels/1", "Object/Apple", new Host.Part("tao", 0f, 0f, 0f, 1f), new Host.Part("stem", 0f, 0.5f, 0f, -1f, 0f, 0));
        Load(1, false);
        Assert.False(InputController.Instance.LockRotate);
        Assert.True(Find<Button>("PauseButton").interactable);
    }

    [Fact]
    public void DailyChallengePlaysAStageAgainstACountdown()
    {
        var daily = UnityEngine.Object.FindObjectOfType<DailyController>();
        // Solving stage 1 stops the countdown text and shows Complete. NextLevel moves on to the
        // Kite stage, and quitting also freezes the countdown.
        daily.Play(1);
        Engine.Run(1.1f);
        Assert.Equal("Stage 1", Text("LevelTitle"));
        Drag(4f, 1f, 0f, 0f);
        Drag(4f, -1f, 0.6f, 0f);
        var stopped = Text("Cooldown");
        Engine.Run(2f);
        Assert.Equal(stopped, Text("Cooldown"));
        Assert.True(Shown("Complete"));

        LevelController.Instance.NextLevel();
        Engine.Run(1.1f);
        Assert.Equal("Kite", Text("ObjectName"));
        LevelController.Instance.QuitLevel();
        stopped = Text("Cooldown");
        Engine.Run(2f);
        Assert.Equal(stopped, Text("Cooldown"));

        // After 61 seconds unsolved, the countdown reads "0", input is off and the Daily panel
        // shows.
        daily.Play(1);
        Engine.Run(61f);
        Assert.Equal("0", Text("Cooldown"));
        Assert.False(InputController.Instance.RecieveInput);
        Assert.True(Shown("Daily"));
    }

    [Fact]
    public void ShopTopsUpHintsByVideoAndSellsThemOnlyWhenPaid()
    {
        // The video button appears only once Hint is set to 1 and the shop is reopened. Each
        // WatchHint adds one hint (1 → 3), and BuyHint6 adds six (3 → 9) only after Billing.Paid
        // is set.
        var shop = Find<ShopUI>("Shop");
        SceneController.Instance.SetActive(Scene.Shop, true);
        Assert.Null(GameObject.Find("ShopVideo"));
        PlayerPrefs.SetInt("Hint", 1);
        SceneController.Instance.SetActive(Scene.Shop, true);
        Assert.NotNull(GameObject.Find("ShopVideo"));

        shop.WatchHint();
        shop.WatchHint();
        Assert.Equal(3, HintController.Instance.HintCount);
        shop.BuyHint6();
        Assert.Equal(3, HintController.Instance.HintCount);
        Billing.Paid = true;
        shop.BuyHint6();
        Assert.Equal(9, HintController.Instance.HintCount);
    }

    [Fact]
    public void HintPanelShowsTheNextNodeAtItsTarget()
    {
        Load(1);
        PlayerPrefs.SetInt("Hint", 1);
        SceneController.Instance.SetActive(Scene.Hint, true);
        // The first hint moves tao to its target (0, 0, −1) and uses up the count. The second
        // call, with no hints left, leaves la at x 4.
        Assert.Equal("1", Text("HintCount"));
        HintController.Instance.UseHint();
        Assert.Equal(new Vector3(0f, 0f, -1f), At("tao"));
        Assert.Equal("0", Text("HintCount"));
        HintController.Instance.UseHint();
        Assert.Equal(4f, At("la").x);
        Assert.Equal(0, HintController.Instance.HintCount);
    }

    [Fact]
    public void SoundSwitchIsSavedAndMutesTheEffects()
    {
        // The sfx switch survives a restart as SfxOff, and PlayPlace then prints no sound.
        Find<SoundButtonUI>("Sfx").Switch();
        Assert.Equal("SfxOff", Find<Image>("Sfx").sprite.name);
        Restart();
        Assert.False(AudioController.Instance.IsSfxOn);
        Assert.Equal("SfxOff", Find<Image>("Sfx").sprite.name);
        AudioController.Instance.PlayPlace();
        Assert.DoesNotContain("SfxSource: plays", _output.ToString());
        Find<SoundButtonUI>("Music").Switch();
        Assert.False(AudioController.Instance.IsMusicOn);
    }

    [Fact]
    public void TermsPromptUntilAccepted()
    {
        // The terms panel shows after one second. Deaccept quits the application and Accept hides
        // the panel; after a restart no Term object exists.
        Assert.False(Shown("Term", "Show"));
        Engine.Run(1f);
        Assert.True(Shown("Term", "Show"));
        var term = Find<TermController>("Term");
        term.OpenTerm();
        Assert.Contains("open https://studio.example/privacy-policy", _output.ToString());
        term.Deaccept();
        Assert.True(Application.isQuitting);
        term.Accept();
        Assert.True(Shown("Term", "Hide"));

        Restart();
        Engine.Run(1f);
        Assert.Null(GameObject.Find("Term"));
    }

    [Fact]
    public void RemindersAreScheduledAnewAtEachStart()
    {
        // Runs the start at 08:00 local time, before the reminders' hour of 09:00.
        int offset = (8 - DateTime.UtcNow.Hour + 36) % 24 - 12;
        // Works out a whole-hour zone whose local hour is 8, in the range −12..11. For UTC hour
        // 20: (8−20+36)%24−12 = −12, which gives Etc/GMT+12, that is UTC−12, so the local hour is
        // 8. For UTC hour 3: 41%24−12 = 5, which gives Etc/GMT-5, that is UTC+5. Etc names carry
        // the inverted sign.
        Environment.SetEnvironmentVariable("TZ", $"Etc/GMT{(offset > 0 ? "-" : "+")}{Math.Abs(offset)}");
        // Drops the cached local zone so TimeZoneInfo.Local and DateTime.Now take up the new TZ.
        TimeZoneInfo.ClearCachedData();
        try
        {
            Restart();
            var today = DateTime.Today;
            // Times are cut to the whole minute, since now plus a delay carries seconds. The
            // expected times are 09:00 today, tomorrow and twice the day after, plus 10:00 today.
            var times = NotificationManager.Scheduled.Select(n => n.Time.AddTicks(-(n.Time.Ticks % TimeSpan.TicksPerMinute))).ToArray();
            Assert.Equal(new[] { today.AddHours(9), today.AddHours(33), today.AddHours(57), today.AddHours(57), today.AddHours(10) }, times);
            Find<Notification>("Notification").NotiHint(DateTime.Now.AddHours(1));
            Assert.Equal(6, NotificationManager.Scheduled.Count);
            Assert.Equal("Hints is full. Go and use it.", NotificationManager.Scheduled[5].Message);
        }
        finally
        {
            // Runs even if an assertion fails, so other tests keep the machine's own zone.
            Environment.SetEnvironmentVariable("TZ", null);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void ObjectNameShowsTheStage()
    {
        // On level 2 the object name carries the stage number: "House 2".
        Restart("2");
        Load(2);
        Assert.Equal("House 2", Text("ObjectName"));
    }

    [Fact]
    public void AuthoredPointAndAngleAreWhereIsPassedLooks()
    {
        // With tao scaled and turned, la's pose is recorded at (1, 1) and 75°. Moved away,
        // MoveToPoint brings it back to (1, 1) within four decimals, and it counts as passed.
        Load(1);
        var apple = Find<NodeController>("tao");
        var leaf = Find<NodeController>("la");
        apple.transform.localScale = new Vector3(2f, 2f, 1f);
        apple.transform.eulerAngles = new Vector3(0f, 0f, 30f);
        leaf.transform.position = new Vector3(1f, 1f, -2f);
        leaf.transform.eulerAngles = new Vector3(0f, 0f, 75f);
        leaf.SetPoint(0, 0);
        leaf.SetAngle(0, 0, 0);
        leaf.transform.position = new Vector3(-1f, -1f, -2f);
        leaf.MoveToPoint(0, 0);
        Engine.Run(0.1f);
        Assert.Equal(1f, leaf.transform.position.x, 4);
        Assert.Equal(1f, leaf.transform.position.y, 4);
        Assert.True(leaf.IsPassed);
    }

    [Fact]
    public void AngleCheckWrapsAndDistanceIgnoresDepth()
    {
        // At z −40 la still passes, so depth is left out of the distance. 355° and 5° both fall
        // within the tolerance around 0°, while 20° does not.
        Load(1);
        var leaf = Find<NodeController>("la");
        Find<NodeController>("tao").Target();
        leaf.Target();
        leaf.transform.position = new Vector3(0f, 0.5f, -40f);
        Engine.Run(0.1f);
        foreach (var (angle, passed) in new[] { (355f, true), (5f, true), (20f, false) })
        {
            leaf.transform.eulerAngles = new Vector3(0f, 0f, angle);
            Assert.Equal(passed, leaf.IsPassed);
        }
    }

    [Fact]
    public void PieceStaysBoundWhileAnyOverlapRemains()
    {
        // Moving tao off while la still overlaps it keeps la bound and drops the count to 1/2.
        // Later moves leave the count at 1/2.
        Load(1);
        Drag(4f, 1f, 0f, 0f);
        Drag(4f, -1f, 0f, 0.5f);
        Assert.Equal("2/2", Text("NodeCount"));
        Drag(0f, -0.3f, 4f, 0.7f);
        Assert.True(Find<NodeController>("la").IsBound);
        Assert.Equal("1/2", Text("NodeCount"));
        Drag(4f, 1f, 4f, 1.2f);
        Drag(0f, 0.5f, 1f, 1f);
        Assert.Equal("1/2", Text("NodeCount"));
    }
}
