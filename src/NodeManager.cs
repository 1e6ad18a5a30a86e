/*
 * Runs a single puzzle level: it sets up the HUD and input when the level object appears, resets
 * the pieces on restart and decides when the puzzle is solved. _all holds every piece that Restart
 * returns to its start, _pieces the ones sent back on completion, and _nodes the ones that must
 * all pass. NodeController.Place calls CheckComplete after each bound drop. Once every node
 * passes, gameplay UI and input are shut down, the level controller and audio are notified, and
 * the completion panel opens one second later.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NodeManager : Singleton<NodeManager>
{
    [SerializeField] LocalizedString _objectString;
    [SerializeField] Sprite _objectSprite;
    [SerializeField] PieceController[] _all;
    [SerializeField] PieceController[] _pieces;
    [SerializeField] NodeController[] _nodes;


    public NodeController[] Nodes => _nodes;
    public Sprite ObjectSprite => _objectSprite;

    IEnumerator Start()
    {
        var sceneCtrl = SceneController.Instance;
        var inputCtrl = InputController.Instance;
        // Input is enabled at once, but the gameplay panel appears and unused assets are unloaded
        // only after one second.
        inputCtrl.RecieveInput = true;

        HintController.Instance.ResetCount();
        // The localized string is converted to its text in the current language before it is
        // registered with the UI.
        var stageObject = (string)_objectString;
        UIController.Instance.RegisterObject(stageObject, _objectSprite);
        UIController.Instance.TotalNode(_nodes.Length);

        yield return new WaitForSeconds(1f);
        sceneCtrl.SetActiveGameplay(true);
        Resources.UnloadUnusedAssets();
    }

    public void Restart()
    {
        var stageObject = (string)_objectString;
        UIController.Instance.RegisterObject(stageObject, _objectSprite);

        var sceneController = SceneController.Instance;
        sceneController.SetActiveGameplay(true);

        // Input first lets go of the pieces it is handling; then every piece tweens back to its
        // starting pose.
        InputController.Instance.StopCurrentPieces();
        HintController.Instance.ResetCount();
        for (int i = 0; i < _all.Length; i++)
        {
            _all[i].Reset();
        }
    }

    public void CheckComplete()
    {
        if (IsCompleted())
        {
            SceneController.Instance.SetActiveGameplay(false);
            InputController.Instance.Completed();
            LevelController.Instance.Completed();
            AudioController.Instance.PlayWin();

            // A zero-to-zero tween that serves only as a one-second delay before the completion
            // sound and panel.
            LeanTween.value(0f, 0f, 1f).setOnComplete(() =>
            {
                AudioController.Instance.PlayComplete();
                SceneController.Instance.SetActive(Scene.Complete, true);
            });

            // Non-node pieces go back to their start, while nodes tween to their cached solved
            // pose.
            for (int i = 0; i < _pieces.Length; i++)
            {
                _pieces[i].Reset();
            }
            for (int i = 0; i < _nodes.Length; i++)
            {
                _nodes[i].Completed();
            }
        }
    }

    bool IsCompleted()
    {
        // Every node must pass; an empty _nodes array counts as complete.
        for (int i = 0; i < _nodes.Length; i++)
        {
            if (!_nodes[i].IsPassed)
                return false;
        }

        return true;
    }
}
