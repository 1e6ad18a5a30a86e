using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a stage's daily levels in turn, each against a countdown that ends input when it runs out.
/// </summary>
public class DailyController : MonoBehaviour
{
    [SerializeField] int _cooldown = 60;
    [SerializeField] int _levelCount = 2;
    [SerializeField] Text _cooldownText;

    int _stage;
    int _level;
    Coroutine _cooldownRoutine;

    public void Play(int stage)
    {
        _stage = stage;
        _level = 1;
        LoadDaily();
    }

    public void NextDaily()
    {
        if (_level >= _levelCount)
        {
            SceneController.Instance.SetActive(Scene.Daily, true);
            return;
        }

        _level += 1;
        LoadDaily();
    }

    public void StopCooldown()
    {
        if (_cooldownRoutine != null)
            StopCoroutine(_cooldownRoutine);
        _cooldownRoutine = null;
    }

    void LoadDaily()
    {
        StopCooldown();
        LevelController.Instance.LoadDaily(_stage, _level, StopCooldown);
        _cooldownRoutine = StartCoroutine(CooldownRoutine());
    }

    IEnumerator CooldownRoutine()
    {
        for (int i = _cooldown; i > 0; i--)
        {
            _cooldownText.text = i.ToString();
            yield return new WaitForSeconds(1f);
        }

        _cooldownText.text = "0";
        _cooldownRoutine = null;
        InputController.Instance.RecieveInput = false;
        SceneController.Instance.SetActive(Scene.Daily, true);
    }
}
