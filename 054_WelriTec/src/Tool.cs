using System.Drawing;

/// <summary>
/// One node of a path.
/// </summary>
class PathNode
{
    PointF m_startPoint;
    PointF m_endPoint;
    PointF m_controlPoint1;
    PointF m_controlPoint2;
    int m_startIndex;
    int m_endIndex;
    bool m_isClosed;

    internal PointF StartPoint
    {
        get { return m_startPoint; }
        set { m_startPoint = value; }
    }

    internal PointF EndPoint
    {
        get { return m_endPoint; }
        set { m_endPoint = value; }
    }

    internal PointF ControlPoint1
    {
        get { return m_controlPoint1; }
        set { m_controlPoint1 = value; }
    }

    internal PointF ControlPoint2
    {
        get { return m_controlPoint2; }
        set { m_controlPoint2 = value; }
    }

    internal int StartIndex
    {
        get { return m_startIndex; }
        set { m_startIndex = value; }
    }

    internal int EndIndex
    {
        get { return m_endIndex; }
        set { m_endIndex = value; }
    }

    internal bool IsClosed
    {
        get { return m_isClosed; }
        set { m_isClosed = value; }
    }
}

#if WELRITEC_TOOL_PATHDATA_UNUSED // PathData again (over BezierPoints, declared nowhere): PathData.cs holds the other copy; named by no built file
/// <summary>
/// Segments and flags of a path.
/// </summary>
class PathData
{
    BezierPoints[] m_firstSegments;
    BezierPoints[] m_secondSegments;
    bool m_hasFirst;
    bool m_hasSecond;
    PointF m_startPoint;
    bool m_isClosed;

    internal BezierPoints[] FirstSegments
    {
        get { return m_firstSegments; }
        set { m_firstSegments = value; }
    }

    internal BezierPoints[] SecondSegments
    {
        get { return m_secondSegments; }
        set { m_secondSegments = value; }
    }

    internal bool HasFirst
    {
        get { return m_hasFirst; }
        set { m_hasFirst = value; }
    }

    internal bool HasSecond
    {
        get { return m_hasSecond; }
        set { m_hasSecond = value; }
    }

    internal PointF StartPoint
    {
        get { return m_startPoint; }
        set { m_startPoint = value; }
    }

    internal bool IsClosed
    {
        get { return m_isClosed; }
        set { m_isClosed = value; }
    }
}
#endif

/// <summary>
/// Width and height.
/// </summary>
class Dimensions
{
    float m_fWidth;
    float m_fHeight;

    #region ctor
    internal Dimensions(float width, float height)
    {
        m_fWidth = width;
        m_fHeight = height;
    }

    #endregion

    internal float Width
    {
        get { return m_fWidth; }
    }

    internal float Height
    {
        get { return m_fHeight; }
    }
}
