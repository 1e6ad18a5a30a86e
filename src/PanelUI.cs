/*
 * Shows or hides a UI panel through an animator bool and notifies listeners through OnActive or
 * OnDeactive.
 */
using UnityEngine;

public class PanelUI : MonoBehaviour
{
    [SerializeField] Animator _animator;

    readonly int ActiveHash = Animator.StringToHash("Active");

    public System.Action OnActive;
    public System.Action OnDeactive;

    /// <summary>
    /// In the editor, fills the animator from the same object when the field is left empty.
    /// </summary>
    void OnValidate()
    {
        if (_animator != null)
            return;

        _animator = GetComponent<Animator>();
    }

    public void SetActive(bool active)
    {
        // The callbacks fire on every call, even when the panel already had that state.
        _animator.SetBool(ActiveHash, active);

        if (active)
            OnActive?.Invoke();
        else OnDeactive?.Invoke();
    }
}
