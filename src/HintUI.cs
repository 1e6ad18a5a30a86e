/*
 * Whenever the hint panel opens, asks UIController to check hint and ad state; assigning with =
 * replaces any earlier OnActive handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintUI : MonoBehaviour
{
    [SerializeField] PanelUI _panel;

    void Start()
    {
        _panel.OnActive = () =>
        {
            var ui = UIController.Instance;
            ui.CheckHintAndAds();
        };
    }
}
