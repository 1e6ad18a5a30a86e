/*
 * Toggles either music or sound effects from a button and keeps its sprite in step with
 * AudioController through the matching change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButtonUI : MonoBehaviour
{
    [SerializeField] bool _isButtonMusic;
    [SerializeField] Image _buttonImage;
    [SerializeField] Sprite _spriteOn;
    [SerializeField] Sprite _spriteOff;

    AudioController _audio;

    public void Switch()
    {
        if (_isButtonMusic)
        {
            _audio.SwitchMusic();
        }
        else
        {
            _audio.SwitchSfx();
        }
    }

    /// <summary>
    /// Subscribes first and then sets the sprite from the current state, so the sprite is correct
    /// before any change fires.
    /// </summary>
    void Start()
    {
        _audio = AudioController.Instance;

        if (_isButtonMusic)
        {
            _audio.OnMusicChange += RefreshButton;
            RefreshButton(_audio.IsMusicOn);
        }
        else
        {
            _audio.OnSoundChange += RefreshButton;
            RefreshButton(_audio.IsSfxOn);
        }
    }

    void RefreshButton(bool isOn)
    {
        if (_isButtonMusic)
        {
            _buttonImage.sprite = isOn ? _spriteOn : _spriteOff;
        }
        else
        {
            _buttonImage.sprite = isOn ? _spriteOn : _spriteOff;
        }
    }
}
