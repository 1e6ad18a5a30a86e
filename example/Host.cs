// Plays Unity's part: builds the game's scene as the editor would have saved it, with blank
// placeholders for the art, registers the level prefabs and hands the game the player's pointer.
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    const int Decoy = -2;
    const float TrayX = 4f;

    /// <summary>A piece of a level: its solved spot, its spot in the tray, and the index of the node
    /// it must lie beside (-1 for none, Decoy for a piece that is no node).</summary>
    public record Part(string Name, float X, float Y, float Angle, float TrayY, float TrayAngle = 0f, int Base = -1);

    public static void Build(string dataPath)
    {
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        LocalizationManager.Terms["Object/Apple"] = "Apple";
        LocalizationManager.Terms["Object/House"] = "House {[STAGE]}";
        LocalizationManager.Terms["Object/Cup"] = "Cup";
        LocalizationManager.Terms["Object/Kite"] = "Kite";
        RegisterLevel("Levels/1", "Object/Apple", new Part("tao", 0f, 0f, 0f, 1f), new Part("la", 0f, 0.5f, 0f, -1f, 90f, 0));
        RegisterLevel("Levels/2", "Object/House", new Part("roof", 0f, 1f, 0f, 1.5f), new Part("wall", 0f, 0f, 0f, 0.5f, 0f, 0),
            new Part("door", 0f, -1f, 0f, -0.5f, 90f, 1), new Part("chimney", 1f, 1.5f, 0f, -1.5f, 0f, Decoy));
        RegisterLevel("Daily/1/1", "Object/Cup", new Part("cup", 0f, 0f, 0f, 1f), new Part("handle", 0.6f, 0f, 0f, -1f, 0f, 0));
        RegisterLevel("Daily/1/2", "Object/Kite", new Part("kite", 0f, 0.5f, 0f, 1f), new Part("tail", 0f, -0.5f, 0f, -1f, 0f, 0));

        Add<Camera>("Main Camera");
        var panels = new[] { "Home", "Gameplay", "Setting", "Hint", "Pause", "Complete", "Gallery", "Language", "Leaderboard", "Daily", "Shop" }
            .ToDictionary(name => name, name => Add<PanelUI>(name, "_animator", Add<Animator>(name)));
        Add<SceneController>("SceneController", panels.SelectMany(p => new object[] { "_" + p.Key.ToLower(), p.Value }).ToArray());
        var shop = Add<ShopUI>("Shop", "_panel", panels["Shop"], "_videoHint", new GameObject("ShopVideo"));
        Add<HintUI>("Hint", "_panel", panels["Hint"]);
        Add<CompleteUI>("Complete", "_panel", panels["Complete"], "_firework", Add<ParticleSystem>("Firework"));
        Add<UIController>("UIController", "_galleryButtons", new[] { Add<Button>("Gallery1", "_interactable", false), Add<Button>("Gallery2", "_interactable", false) },
            "_objectName", Add<Text>("ObjectName"), "_objectImage", Add<Image>("ObjectImage"), "_nodeCount", Add<Text>("NodeCount"),
            "_hintCount", Add<Text>("HintCount"), "_shop", shop, "_videoHint", new GameObject("HintVideo"));
        Add<LevelController>("LevelController", "_starlight", Add<ParticleSystem>("Starlight"), "_levelTitle", Add<TextMesh>("LevelTitle"), "_maxLevel", 2);
        Add<InputController>("InputController");
        Add<HintController>("HintController");
        Add<AudioController>("AudioController", "_music", Add<AudioSource>("MusicSource", "clip", Blank<AudioClip>("Theme")),
            "_sfx", Add<AudioSource>("SfxSource"), "_place", Blank<AudioClip>("Place"), "_win", Blank<AudioClip>("Win"), "_complete", Blank<AudioClip>("Complete"));
        Add<Analytics>("Analytics");
        Add<Notification>("Notification");
        Add<IAPManager>("IAPManager");
        Add<Admob>("Admob");
        Add<RegisterGlobalParameters>("RegisterGlobalParameters");
        foreach (var name in new[] { "Music", "Sfx" })
        {
            Add<SoundButtonUI>(name, "_isButtonMusic", name == "Music", "_buttonImage", Add<Image>(name),
                "_spriteOn", Blank<Sprite>(name + "On"), "_spriteOff", Blank<Sprite>(name + "Off"));
        }
        Add<TermController>("Term", "_term", Add<Animator>("Term"));
        Add<Tutorial>("Tutorial", "_pause", Add<Button>("PauseButton"), "_hint", Add<Button>("HintButton"),
            "_step1", Add<Animation>("Step1"), "_step2", Add<Animation>("Step2"), "_step3", Add<Animation>("Step3"),
            "_pos1", Add<Transform>("AppleSpot", "position", new Vector3(0f, 0f, -1f)), "_pos2", Add<Transform>("LeafSpot", "position", new Vector3(0f, 0.5f, -2f)));
        Add<DailyController>("DailyController", "_cooldown", 60, "_levelCount", 2, "_cooldownText", Add<Text>("Cooldown"));
        SceneController.Instance.SetActive(Scene.Home, true);
    }

    /// <summary>Authors a level as a designer would: each piece at its solved spot, its conditions
    /// recorded there, then each piece put in the tray beside the board.</summary>
    public static void RegisterLevel(string path, string term, params Part[] parts)
    {
        Resources.Register(path, () =>
        {
            var level = new GameObject("Level");
            Child(level, Add<BoxCollider2D>(new GameObject("Board"), "size", new Vector2(4f, 4f))).transform.position = new Vector3(0f, 0f, 1f);
            var pieces = parts.Select((part, i) => Piece(level, part, i + 1)).ToArray();
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Base >= 0 && pieces[i] is NodeController node)
                {
                    node.Nodes.Add(new NodeCondition { Node = (NodeController)pieces[parts[i].Base] });
                    node.SetPoint(0, 0);
                    node.SetAngle(0, 0, 0);
                }
            }
            for (int i = 0; i < parts.Length; i++)
            {
                pieces[i].transform.position = new Vector3(TrayX, parts[i].TrayY);
                pieces[i].transform.eulerAngles = new Vector3(0f, 0f, parts[i].TrayAngle);
                pieces[i].CacheStart();
            }
            Add<NodeManager>(level, "_objectString", new LocalizedString(term), "_objectSprite", Blank<Sprite>(term), "_all", pieces,
                "_pieces", pieces.Where(p => p is not NodeController).ToArray(), "_nodes", pieces.OfType<NodeController>().ToArray());
            return level;
        });
    }

    static PieceController Piece(GameObject level, Part part, int order)
    {
        var gameObject = Child(level, Add<SpriteRenderer>(new GameObject(part.Name), "sortingOrder", order)).gameObject;
        Add<BoxCollider2D>(gameObject, "size", new Vector2(0.8f, 0.8f));
        Add<Animation>(gameObject);
        var piece = part.Base == Decoy ? Add<PieceController>(gameObject) : Add<NodeController>(gameObject);
        piece.transform.position = new Vector3(part.X, part.Y, -order);
        piece.transform.eulerAngles = new Vector3(0f, 0f, part.Angle);
        (piece as NodeController)?.CacheTarget();
        return piece;
    }

    /// <summary>Presses a mouse button at one point, moves in a few frames to another, and releases.</summary>
    public static void Drag(float x1, float y1, float x2, float y2, int button = 0)
    {
        Input.mousePosition = new Vector3(x1, y1);
        Input.SetButton(button, true);
        Engine.Run(Engine.Step);
        for (int i = 1; i <= 5; i++)
        {
            Input.mousePosition = Vector3.Lerp(new Vector3(x1, y1), new Vector3(x2, y2), i / 5f);
            Engine.Run(Engine.Step);
        }
        Input.SetButton(button, false);
        Engine.Run(Engine.Step);
    }

    static T Child<T>(GameObject parent, T component) where T : Component
    {
        component.transform.SetParent(parent.transform);
        return component;
    }

    static T Blank<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    static T Add<T>(string name, params object[] fields) where T : Component, new() =>
        Add<T>(GameObject.Find(name) ?? new GameObject(name), fields);

    /// <summary>Adds a component and fills its serialized fields, private ones too, as Unity's serializer does.</summary>
    static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
    {
        var component = typeof(T) == typeof(Transform) ? (T)(Component)gameObject.transform : gameObject.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            Field(typeof(T), (string)fields[i]).SetValue(component, fields[i + 1]);
        return component;
    }

    static FieldInfo Field(Type type, string name) =>
        type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);
}
