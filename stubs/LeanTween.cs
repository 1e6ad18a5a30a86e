// Stand-in for the LeanTween tweening plug-in: linear tweens that the engine stand-in runs frame by frame.
using UnityEngine;

/// <summary>
/// from and to are ignored in this stub and the tween applies nothing, while LeanTween's value
/// tween carries a float from one to the other; here only the duration and the completion callback
/// have any effect.
/// </summary>
public class LTDescr
{
    internal GameObject Target;
    internal float Duration;
    internal float Elapsed;
    internal Action<float> Apply;
    internal Action OnComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        OnComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> Tweens = new();

    public static LTDescr value(float from, float to, float time) => Add(null, time, t => { });

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, time, gameObject.transform.position, to, v => gameObject.transform.position = v);

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, time, gameObject.transform.eulerAngles, to, v => gameObject.transform.eulerAngles = v);

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, time, gameObject.transform.localScale, to, v => gameObject.transform.localScale = v);

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        var renderer = gameObject.GetComponent<SpriteRenderer>();
        var from = renderer.color;
        return Add(gameObject, time, t => renderer.color = Color.Lerp(from, to, t));
    }

    static LTDescr Add(GameObject target, float time, Vector3 from, Vector3 to, Action<Vector3> set) =>
        Add(target, time, t => set(Vector3.Lerp(from, to, t)));

    static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        var tween = new LTDescr { Target = target, Duration = time, Apply = apply };
        Tweens.Add(tween);
        return tween;
    }

    /// <summary>Moves every tween one frame on; a tween whose object is destroyed is dropped.</summary>
    internal static void Update(float deltaTime)
    {
        foreach (var tween in Tweens.ToArray())
        {
            if (tween.Target is not null && !tween.Target)
            {
                Tweens.Remove(tween);
                continue;
            }
            tween.Elapsed += deltaTime;
            var t = Math.Min(1f, tween.Elapsed / tween.Duration);
            tween.Apply(t);
            if (t >= 1f)
            {
                Tweens.Remove(tween);
                tween.OnComplete?.Invoke();
            }
        }
    }
}
