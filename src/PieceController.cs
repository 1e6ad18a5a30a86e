/*
 * Base behaviour for a draggable puzzle piece: it remembers a starting pose, tracks whether it
 * overlaps a trigger and tints itself when dropped. _isBound comes from a count of current trigger
 * overlaps. Place runs when a drop or rotation ends; it uses _isBound to pick white or dark and
 * tells UIController when the bound state flips.
 */
using UnityEngine;

public class PieceController : MonoBehaviour
{
    static Vector3 _scale = new Vector3(1.2f, 1.2f, 1.2f);
    static Color _dark = new Color(0.7f, 0.7f, 0.7f, 1f);

    [SerializeField] protected bool _isBound;
    [SerializeField] Vector3 _startingPos;
    [SerializeField] Vector3 _startingRot;
    bool _lastBound;
    int _overlaps;

    SpriteRenderer _render;
    Vector3 _offset;

    void Start()
    {
        _render = GetComponent<SpriteRenderer>();
        // Pieces start dark at their cached pose; Place brightens them once they are bound.
        _render.color = _dark;

        MoveToStart();
    }

    public void CacheStart()
    {
        _startingPos = transform.position;
        _startingRot = transform.eulerAngles;
        // Z is taken from the sprite sorting order, so an order of 3 puts the piece at z = -3.
        _startingPos.z = -GetComponent<SpriteRenderer>().sortingOrder;
    }

    public void MoveToStart()
    {
        transform.position = _startingPos;
        transform.eulerAngles = _startingRot;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The piece stays bound while any trigger overlap remains.
        _isBound = ++_overlaps > 0;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // With two overlaps, one exit leaves a count of 1, so the piece is still bound.
        _isBound = --_overlaps > 0;
    }

    public virtual void Place(bool isRotate)
    {
        // Placements that only rotate make no sound.
        if (!isRotate)
        {
            AudioController.Instance.PlayPlace();
        }

        if (!_isBound)
        {
            LeanTween.color(gameObject, _dark, 0.2f);

            // UIController hears only about changes: false after a bound piece ends up unbound,
            // true after an unbound one becomes bound.
            if (_lastBound)
            {
                _lastBound = _isBound;
                var ui = UIController.Instance;
                ui.PlaceNode(_lastBound);
            }
        }
        else
        {
            LeanTween.color(gameObject, Color.white, 0.2f);
            if (!_lastBound)
            {
                _lastBound = _isBound;
                var ui = UIController.Instance;
                ui.PlaceNode(_lastBound);
            }
        }
    }

    public void Reset()
    {
        MoveTo(_startingPos);
        RotateTo(_startingRot);
        LeanTween.color(gameObject, _dark, 0.2f);
    }

    public void MoveTo(Vector3 pos)
    {
        LeanTween.move(gameObject, pos, 0.2f);
    }

    public void RotateTo(Vector3 euler)
    {
        LeanTween.rotate(gameObject, euler, 0.2f);
    }
}
