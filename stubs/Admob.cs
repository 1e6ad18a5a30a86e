// Stand-in for the Admob plug-in's rewarded videos. No ad network is reachable: an ad counts as
// loaded once the component has started, and showing it plays it to its end.
using UnityEngine;

public class Admob : MonoBehaviour
{
    bool _isLoaded;

    public static Admob Instance { get; private set; }

    void Awake() => Instance = this;

    void Start() => _isLoaded = true;

    public bool IsRewardLoaded() => _isLoaded;

    public void ShowReward(Action onRewarded, Action onClosed)
    {
        if (!_isLoaded)
            return;
        _isLoaded = false;
        Show("rewarded video played");
        onRewarded?.Invoke();
        onClosed?.Invoke();
        _isLoaded = true;
    }
}
