/*
 * Holds a shape's layout state: two arrays of BezierSegment edges, an anchor point and three
 * flags. Each property only reads or writes its backing field, so the arrays are shared by
 * reference with the caller and are never copied.
 */
using System.Drawing;
using WelriTec.Fields.Shape;

internal class ShapeLayout2
{
    private BezierSegment[] primaryEdges;

    private BezierSegment[] secondaryEdges;

    private bool isLocked;

    private bool isHidden;

    private PointF anchorPoint;

    private bool isBehindText;

    /// <summary>
    /// Sets nothing, so the arrays start null, the flags false and the anchor at (0,0).
    /// </summary>
    public ShapeLayout2()
    {
    }

    internal BezierSegment[] PrimaryEdges
    {
        get
        {
            return primaryEdges;
        }
        set
        {
            primaryEdges = value;
        }
    }

    internal BezierSegment[] SecondaryEdges
    {
        get
        {
            return secondaryEdges;
        }
        set
        {
            secondaryEdges = value;
        }
    }

    internal bool IsLocked
    {
        get
        {
            return isLocked;
        }
        set
        {
            isLocked = value;
        }
    }

    internal bool IsHidden
    {
        get
        {
            return isHidden;
        }
        set
        {
            isHidden = value;
        }
    }

    internal PointF AnchorPoint
    {
        get
        {
            return anchorPoint;
        }
        set
        {
            anchorPoint = value;
        }
    }

    internal bool IsBehindText
    {
        get
        {
            return isBehindText;
        }
        set
        {
            isBehindText = value;
        }
    }
}
