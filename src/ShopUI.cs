/*
 * Backs the shop panel: each time it opens, the rewarded-video hint button shows only when an ad
 * is loaded and fewer than 3 hints are held. The buy buttons forward to IAPManager.
 */
using UnityEngine;

public class ShopUI : MonoBehaviour
{
    [SerializeField] PanelUI _panel;
    [SerializeField] GameObject _videoHint;

    HintController _hint;
    IAPManager _iap;
    Admob _admob;

    void Start()
    {
        _admob = Admob.Instance;
        _iap = IAPManager.Instance;
        _hint = HintController.Instance;

        _panel.OnActive += () =>
        {
            CheckHint(_videoHint);
        };
    }

    public int CheckHint(GameObject go)
    {
        // Returns the hint count whether or not the button shows; with 3 hints the button hides
        // even when an ad is ready.
        var current = _hint.HintCount;
        go.SetActive(_admob.IsRewardLoaded() && current < 3);
        return current;
    }

    public void WatchHint()
    {
        var success = false;
        // The first callback marks the reward as earned, and the second grants hints through
        // AddToMax(2) only if that happened, so the second callback alone grants nothing.
        _admob.ShowReward(() => success = true, () =>
        {
            if (!success)
                return;
            _hint.AddToMax(2);
        });
    }

    public void BuyHint6()
    {
        _iap.BuyHints6();
    }

    public void BuyHint25()
    {
        _iap.BuyHints25();
    }

    public void BuyDiamondMember()
    {
        _iap.BuyDiamondMember();
    }

    public void BuyRemoveAds()
    {
        _iap.BuyRemoveAds();
    }
}
