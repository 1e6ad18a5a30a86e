// Stand-in for the Unity engine's built-in components and assets: rendering, animation, audio,
// 2D physics and the camera. What a player would see or hear is printed as one line.
namespace UnityEngine;

public class Sprite : Object
{
}

public class AudioClip : Object
{
}

public class SpriteRenderer : Component
{
    public Color color = Color.white;
    public int sortingOrder;
    public Sprite sprite;
}

public class ParticleSystem : Component
{
    public void Play() => Show("plays");
}

public class TextMesh : Component
{
    string _text;

    public string text
    {
        get => _text;
        set => Show($"text \"{_text = value}\"");
    }
}

/// <summary>Holds its parameters; a trigger stays set, as no state machine consumes it here.</summary>
public class Animator : Component
{
    static readonly Dictionary<int, string> Names = new();
    readonly Dictionary<int, bool> _parameters = new();

    public static int StringToHash(string name)
    {
        Names[name.GetHashCode()] = name;
        return name.GetHashCode();
    }

    public bool GetBool(int id) => _parameters.GetValueOrDefault(id);

    public void SetBool(int id, bool value) => Show($"{Names[id]} = {_parameters[id] = value}");

    public void SetTrigger(int id) => Show($"trigger {Names[id]} ({_parameters[id] = true})");
}

public class AnimationState
{
    public float speed = 1f;
    public float normalizedTime;
}

public class Animation : Component
{
    readonly Dictionary<string, AnimationState> _states = new();

    public AnimationState this[string name] => _states.TryGetValue(name, out var state) ? state : _states[name] = new AnimationState();

    public void Play() => Show("animation plays");
}

public class AudioSource : Component
{
    public bool mute;
    public AudioClip clip;

    public void Play() => PlayOneShot(clip);

    public void PlayOneShot(AudioClip clip)
    {
        if (!mute)
            Show("plays " + clip.name);
    }
}

public class Collider2D : Component
{
}

/// <summary>An axis-aligned box from the position and scale; rotation is ignored.</summary>
public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1f, 1f);

    Vector2 Half => new Vector2(size.x * Math.Abs(transform.localScale.x) / 2f, size.y * Math.Abs(transform.localScale.y) / 2f);

    internal bool Contains(Vector2 point) =>
        Math.Abs(point.x - transform.position.x) <= Half.x && Math.Abs(point.y - transform.position.y) <= Half.y;

    internal bool Overlaps(BoxCollider2D other) =>
        Math.Abs(other.transform.position.x - transform.position.x) < Half.x + other.Half.x
        && Math.Abs(other.transform.position.y - transform.position.y) < Half.y + other.Half.y;
}

public static class Physics2D
{
    /// <summary>The collider under the point that lies nearest the camera (lowest z).</summary>
    public static Collider2D OverlapPoint(Vector2 point) =>
        Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.Contains(point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
}

/// <summary>Screen units are world units.</summary>
public class Camera : Component
{
    public static Camera main => Object.FindObjectOfType<Camera>();

    public Vector3 ScreenToWorldPoint(Vector3 position) => position;
}
