/*
 * Plays the firework particles each time the completion panel becomes active.
 */
using UnityEngine;

public class CompleteUI : MonoBehaviour
{
    [SerializeField] PanelUI _panel;
    [SerializeField] ParticleSystem _firework;

    void Start()
    {
        _panel.OnActive += () => _firework.Play();
    }
}
