/*
 * Shows the terms prompt one second after start unless it was accepted earlier, in which case the
 * object destroys itself. Accepting stores the flag and hides the prompt; declining quits the
 * application.
 */
using System.Collections;
using UnityEngine;

public class TermController : MonoBehaviour
{
    [SerializeField] Animator _term;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);

        if (PlayerPrefs.GetInt("Term") > 0)
        {
            Destroy(gameObject);
            yield break;
        }

        _term.SetTrigger(_showHash);
    }

    /// <summary>
    /// Field initializers run at construction, so this hash is ready before Start even though it is
    /// declared below it.
    /// </summary>
    int _showHash = Animator.StringToHash("Show");

    public void Accept()
    {
        PlayerPrefs.SetInt("Term", 1);
        _term.SetTrigger(Animator.StringToHash("Hide"));
    }

    public void Deaccept()
    {
        Application.Quit();
    }

    public void OpenTerm()
    {
        Application.OpenURL("https://studio.example/privacy-policy");
    }
}
