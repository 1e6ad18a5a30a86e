/*
 * Maps each Scene value to the panel it shows or hides; the gameplay HUD has its own method. Only
 * Home, Pause and Complete are recorded in _currentScene, and only when switched on. Values
 * missing from the switch do nothing.
 */
using UnityEngine;

public class SceneController : Singleton<SceneController>
{
    [SerializeField] PanelUI _home;
    [SerializeField] PanelUI _gameplay;
    [SerializeField] PanelUI _setting;
    [SerializeField] PanelUI _hint;
    [SerializeField] PanelUI _pause;
    [SerializeField] PanelUI _complete;
    [SerializeField] PanelUI _gallery;
    [SerializeField] PanelUI _language;
    [SerializeField] PanelUI _leaderboard;
    [SerializeField] PanelUI _daily;
    [SerializeField] PanelUI _shop;

    Scene _currentScene;

    public void SetActiveGameplay(bool active)
    {
        // Toggling the HUD here leaves _currentScene unchanged.
        _gameplay.SetActive(active);
    }

    public void SetActive(Scene scene, bool active)
    {
        switch (scene)
        {
            case Scene.Home:
                if (active)
                    _currentScene = scene;
                _home.SetActive(active);
                break;
            case Scene.Hint:
                _hint.SetActive(active);
                break;
            case Scene.Setting:
                _setting.SetActive(active);
                break;
            case Scene.Pause:
                if (active)
                    _currentScene = scene;
                _pause.SetActive(active);
                break;
            case Scene.Complete:
                if (active)
                    _currentScene = scene;
                _complete.SetActive(active);
                break;
            case Scene.Gallery:
                _gallery.SetActive(active);
                break;
            case Scene.Language:
                _language.SetActive(active);
                break;
            case Scene.Daily:
                _daily.SetActive(active);
                break;
            case Scene.Shop:
                _shop.SetActive(active);
                break;
            case Scene.Leaderboard:
                _leaderboard.SetActive(active);
                break;
        }
    }
}
