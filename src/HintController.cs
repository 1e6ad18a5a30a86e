using UnityEngine;

/// <summary>
/// Holds the saved hint count and shows the level's nodes at their targets one by one.
/// </summary>
public class HintController : Singleton<HintController>
{
    const string HintKey = "Hint";
    // The most hints a player starts with and the video offer tops up to.
    const int MaxHint = 3;

    int _used;

    public int HintCount
    {
        get { return PlayerPrefs.GetInt(HintKey, MaxHint); }
        private set { PlayerPrefs.SetInt(HintKey, value); }
    }

    public void AddToMax(int count)
    {
        HintCount = Mathf.Min(HintCount + count, MaxHint);
    }

    public void Add(int count)
    {
        HintCount += count;
    }

    public void ResetCount()
    {
        _used = 0;
    }

    public void UseHint()
    {
        var nodes = NodeManager.Instance.Nodes;
        if (HintCount <= 0 || _used >= nodes.Length)
            return;

        HintCount -= 1;
        nodes[_used++].Target();
        UIController.Instance.CheckHintAndAds();
    }
}
