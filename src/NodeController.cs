/*
 * Defines where a draggable node piece counts as correctly placed and checks it after each drop.
 * Each NodeCondition names a base node and a list of NodePoints stored in that base node's local
 * space, each with one or more accepted relative rotations. A node passes when it is bound by a
 * trigger overlap and matches any point of any condition, within _distancePlus in the XY plane and
 * _anglePlus degrees of rotation. A node with no conditions passes as soon as it is bound. After a
 * bound drop, Place asks NodeManager to check the whole puzzle; SetPoint, SetAngle and CacheTarget
 * record the solved layout that MoveToPoint, Target and Completed restore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NodePoint
{
    public Vector3 Point;
    public float Angle;
    public List<float> Angles;

    public NodePoint()
    {
        Point = Vector3.zero;
        // Starts with a single accepted angle of 0, so a new point matches only when base and
        // piece share the same Z rotation within tolerance.
        Angles = new List<float> { 0f };
    }
}

[Serializable]
public class NodeCondition
{
    public NodeController Node;
    public List<NodePoint> Points;

    public NodeCondition()
    {
        Node = null;
        Points = new List<NodePoint> { new NodePoint() };
    }

    public NodeCondition(NodeController node, List<NodePoint> points)
    {
        Node = node;
        Points = points;
    }
}

public class NodeController : PieceController
{
    /// <summary>
    /// Tolerances for IsPoint: a radius in world units and degrees on either side of each accepted
    /// angle. The radius is also the size of the gizmo spheres.
    /// </summary>
    [SerializeField] float _distancePlus = 0.5f;
    [SerializeField] float _anglePlus = 10f;

    public List<NodeCondition> Nodes = new List<NodeCondition>();

    /// <summary>
    /// The solved pose captured by CacheTarget and restored by Target and Completed.
    /// </summary>
    [SerializeField] Vector3 _targetPos;
    [SerializeField] Vector3 _targetAngle;

    Transform _transform;

    public Action OnPlace;

    void Awake()
    {
        _transform = transform;
    }

    public bool IsBound => _isBound;

    public bool IsPassed
    {
        get
        {
            if (!_isBound)
                return false;

            // First node exception
            if (Nodes.Count == 0)
                return true;

            // Conditions are alternatives: matching any one of them is enough.
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (IsPoint(Nodes[i]))
                    return true;
            }

            return false;
        }
    }

    void OnDrawGizmosSelected()
    {
        for (int i = 0; i < Nodes.Count; i++)
        {
            var nodeCondition = Nodes[i];
            // Conditions without a base node are skipped, so nothing is drawn for them.
            if (!nodeCondition.Node)
                continue;

            var tf = nodeCondition.Node.transform;
            var points = nodeCondition.Points;
            for (int j = 0; j < points.Count; j++)
            {
                Gizmos.DrawWireSphere(tf.TransformPoint(points[j].Point), _distancePlus);
            }
        }
    }

    bool IsPoint(NodeCondition condition)
    {
        var baseTrans = condition.Node.transform;
        var pieceAngle = _transform.eulerAngles;
        var points = condition.Points;
        for (int i = 0; i < points.Count; i++)
        {
            // Each stored point is converted from the base node's local space to world space, so
            // it follows the base node when that node moves or rotates.
            if (CheckDistance(baseTrans.TransformPoint(points[i].Point), _transform.position))
            {
                var angles = points[i].Angles;
                for (int j = 0; j < angles.Count; j++)
                {
                    var angle = GetAngle(baseTrans.eulerAngles.z, pieceAngle.z);
                    // Each accepted angle is tried in turn, and the first one within tolerance
                    // succeeds.
                    if (CheckAngle(angle, angles[j]))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void CacheTarget()
    {
        _targetPos = transform.position;
        _targetAngle = transform.eulerAngles;
    }

    public override void Place(bool isRotate)
    {
        base.Place(isRotate);
        // Unbound drops stop after the base colour and sound handling, so neither the completion
        // check nor OnPlace runs for them.
        if (!_isBound)
            return;

        var manager = NodeManager.Instance;
        manager.CheckComplete();

        OnPlace?.Invoke();
    }

    public void Target()
    {
        transform.position = _targetPos;
        transform.eulerAngles = _targetAngle;
    }

    public void Completed()
    {
        // Tweens back to the cached solved pose over 0.2 seconds, the same length the base class
        // uses.
        MoveTo(_targetPos);
        RotateTo(_targetAngle);
        LeanTween.scale(gameObject, Vector3.one, 0.2f);
    }

    bool CheckDistance(Vector3 from, Vector3 to)
    {
        // Converting to Vector2 drops Z, which PieceController sets from the draw order, so only
        // the XY distance counts.
        return Vector2.Distance(from, to) < _distancePlus;
    }

    bool CheckAngle(float baseAngle, float angle)
    {
        // Wraps stored minus measured into [0, 360) and accepts values near either end, so the
        // tolerance works across 0/360. With _anglePlus 10, a stored 355 and a measured 3 give
        // 352, which is above 350 and passes.
        var temp = angle - baseAngle;
        if (temp < 0)
        {
            temp += 360f;
        }

        return temp < _anglePlus || temp > 360 - _anglePlus;
    }

    float GetAngle(float baseZ, float pieceZ)
    {
        // Euler Z lies in [0, 360), so one addition of 360 is enough: base 30 and piece 90 give
        // -60, returned as 300.
        var temp = baseZ - pieceZ;
        if (temp < 0)
        {
            temp += 360f;
        }

        return temp;
    }

    public void MoveToPoint(int i, int j)
    {
        // The spot that SetPoint recorded and IsPoint checks, with the base node's scale too.
        transform.position = Nodes[i].Node.transform.TransformPoint(Nodes[i].Points[j].Point);
    }

    public void SetPoint(int i, int j)
    {
        if (Nodes[i].Node)
        {
            // Stores the current position in the base node's local space, the form IsPoint
            // converts back to world space.
            Nodes[i].Points[j].Point = Nodes[i].Node.transform.InverseTransformPoint(transform.position);
        }
    }

    public void SetAngle(int i, int j, int k)
    {
        // Records the current base-minus-piece rotation as accepted angle k of point j.
        Nodes[i].Points[j].Angles[k] = GetAngle(Nodes[i].Node.transform.eulerAngles.z,
                                                transform.eulerAngles.z);
    }
}
