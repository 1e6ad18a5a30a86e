using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the gallery, the level's object and its placed count, and the hint panel's count.
/// </summary>
public class UIController : Singleton<UIController>
{
    [SerializeField] Button[] _galleryButtons;
    [SerializeField] Text _objectName;
    [SerializeField] Image _objectImage;
    [SerializeField] Text _nodeCount;
    [SerializeField] Text _hintCount;
    [SerializeField] ShopUI _shop;
    [SerializeField] GameObject _videoHint;

    int _placed;
    int _total;

    public void UnlockGallery(int slot)
    {
        _galleryButtons[slot].interactable = true;
    }

    public void RegisterObject(string objectName, Sprite sprite)
    {
        _objectName.text = objectName;
        _objectImage.sprite = sprite;
    }

    public void TotalNode(int total)
    {
        _total = total;
        _placed = 0;
        RefreshCount();
    }

    public void PlaceNode(bool isBound)
    {
        _placed += isBound ? 1 : -1;
        RefreshCount();
    }

    public void CheckHintAndAds()
    {
        // The shop decides whether the video offer shows, here on the hint panel's own button.
        _hintCount.text = _shop.CheckHint(_videoHint).ToString();
    }

    void RefreshCount()
    {
        _nodeCount.text = _placed + "/" + _total;
    }
}
