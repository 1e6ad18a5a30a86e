/*
 * Runs the first-level tutorial in three animated steps. StartTutorial runs when level 1 loads; it
 * waits for the level's NodeManager and then wires one-shot OnPlace handlers on the nodes named
 * "tao" and "la". Placing "tao" advances to step 2, and placing "la" after that advances to step
 * 3. CompleteTutorial runs when level 1 is beaten: it stores the done flag only if this session
 * started the tutorial, and it restores the buttons and the drag lock either way.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : Singleton<Tutorial>
{
    [SerializeField] Button _pause;
    [SerializeField] Button _hint;

    [SerializeField] Animation _step1;
    [SerializeField] Animation _step2;
    [SerializeField] Animation _step3;

    [SerializeField] Transform _pos1;
    [SerializeField] Transform _pos2;

    bool _isTutorial;

    public void StartTutorial()
    {
        if (PlayerPrefs.GetInt("Tutorial", 0) > 0)
            return;
        _isTutorial = true;
        StartCoroutine(TutorialRoutine());
    }

    IEnumerator TutorialRoutine()
    {
        // The level object is instantiated one frame after loading starts, so the routine waits
        // until its NodeManager has registered.
        while (!NodeManager.Instance)
        {
            yield return null;
        }

        NodeController apple = null;
        NodeController leaf = null;

        var nodes = NodeManager.Instance.Nodes;
        for (int i = 0; i < nodes.Length; i++)
        {
            // A node with any other name ends the routine before any input is locked or any step
            // is shown.
            if (nodes[i].name.Equals("la"))
                leaf = nodes[i];
            else if (nodes[i].name.Equals("tao"))
                apple = nodes[i];
            else
                yield break;
        }

        // Rotation and the pause and hint buttons stay off until the steps release them.
        InputController.Instance.LockRotate = true;
        _pause.interactable = false;
        _hint.interactable = false;

        // Each handler clears itself so its step runs only once; the leaf's waits for the apple's.
        apple.OnPlace = () =>
        {
            InputController.Instance.CurrentPiece = null;
            LeanTween.move(apple.gameObject, _pos1.position, 0.2f).setOnComplete(() =>
            {
                Animation appleAnim = apple.GetComponent<Animation>();
                // Speed 0 at normalized time 0 freezes the Selecting animation on its first frame.
                appleAnim["Selecting"].speed = 0;
                appleAnim["Selecting"].normalizedTime = 0;
                _step1.gameObject.SetActive(false);
                _step2.Play();
            });
            apple.OnPlace = null;
        };

        leaf.OnPlace = () =>
        {
            if (apple.OnPlace != null)
                return;
            LeanTween.move(leaf.gameObject, _pos2.position, 0.2f).setOnComplete(() =>
            {
                InputController.Instance.LockRotate = false;
                // Step 3 allows rotating but not dragging.
                InputController.Instance.LockDrag = true;
                _step2.gameObject.SetActive(false);
                _step3.Play();
            });
            leaf.OnPlace = null;
        };

        _step1.Play();
    }

    public void CompleteTutorial()
    {
        if (_isTutorial)
            PlayerPrefs.SetInt("Tutorial", 1);

        InputController.Instance.LockDrag = false;
        _step3.gameObject.SetActive(false);
        _pause.interactable = true;
        _hint.interactable = true;
    }
}
