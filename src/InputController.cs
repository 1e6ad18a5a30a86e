using UnityEngine;

/// <summary>
/// Picks the piece under the pointer: the left button drags it, the right button turns it.
/// </summary>
public class InputController : Singleton<InputController>
{
    public bool RecieveInput;
    public bool LockRotate;
    public bool LockDrag;
    public PieceController CurrentPiece;

    bool _isRotate;
    Vector3 _offset;
    float _angleOffset;

    void Update()
    {
        if (!RecieveInput)
            return;

        var point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            var hit = Physics2D.OverlapPoint(point);
            CurrentPiece = hit ? hit.GetComponent<PieceController>() : null;
            if (!CurrentPiece)
                return;

            // Keeps where the piece was grabbed, so it neither jumps nor snaps its angle.
            _isRotate = Input.GetMouseButtonDown(1);
            _offset = CurrentPiece.transform.position - point;
            _angleOffset = CurrentPiece.transform.eulerAngles.z - GetAngle(point);
        }

        if (!CurrentPiece)
            return;

        var piece = CurrentPiece.transform;
        if (Input.GetMouseButtonUp(_isRotate ? 1 : 0))
        {
            var current = CurrentPiece;
            CurrentPiece = null;
            current.Place(_isRotate);
        }
        else if (_isRotate && !LockRotate)
        {
            piece.eulerAngles = new Vector3(0f, 0f, GetAngle(point) + _angleOffset);
        }
        else if (!_isRotate && !LockDrag)
        {
            piece.position = new Vector3(point.x + _offset.x, point.y + _offset.y, piece.position.z);
        }
    }

    float GetAngle(Vector3 point)
    {
        var center = CurrentPiece.transform.position;
        return Mathf.Atan2(point.y - center.y, point.x - center.x) * Mathf.Rad2Deg;
    }

    public void StopCurrentPieces()
    {
        CurrentPiece = null;
    }

    public void Completed()
    {
        RecieveInput = false;
        CurrentPiece = null;
    }
}
