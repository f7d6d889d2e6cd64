using System.Drawing;

/// <summary>
/// Represents a quadrilateral.
/// </summary>
internal class QuadrilateralShape : PathElement2, ContentElement
{
    private CubicBezier3 m_quad;

    #region Constructors

    public QuadrilateralShape()
        : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="QuadrilateralShape"/> class.
    /// </summary>
    /// <param name="quad">The quad.</param>
    public QuadrilateralShape(CubicBezier3 quad)
        : base()
    {
        m_quad = quad;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="QuadrilateralShape"/> class.
    /// </summary>
    /// <param name="p0">The p0.</param>
    /// <param name="p1">The p1.</param>
    /// <param name="p2">The p2.</param>
    /// <param name="p3">The p3.</param>
    public QuadrilateralShape(PointF p0, PointF p1, PointF p2, PointF p3)
    {
        m_quad = default(CubicBezier3);
        m_quad.Start = p0;
        m_quad.Control1 = p1;
        m_quad.Control2 = p2;
        m_quad.End = p3;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="QuadrilateralShape"/> class.
    /// </summary>
    /// <param name="points">The points.</param>
    public QuadrilateralShape(PointF[] points)
        : this(points[0], points[1], points[2], points[3])
    {

    }

    /// <summary>
    /// Initializes a new instance of the <see cref="QuadrilateralShape"/> class.
    /// </summary>
    /// <param name="p0">The p0.</param>
    /// <param name="p1">The p1.</param>
    /// <param name="p2">The p2.</param>
    public QuadrilateralShape(PointF p0, PointF p1, PointF p2)
    {
        m_quad = new CubicBezier3(p0, p1, p2);
    }

    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the quad.
    /// </summary>
    /// <value>The quad.</value>
    public CubicBezier3 Points
    {
        get
        {
            return m_quad;
        }
        set
        {
            m_quad = value;
        }
    }

    #endregion

    public override PathElement2 Clone()
    {
        CubicBezier3 quad = default(CubicBezier3);
        quad.Start = new PointF(m_quad.Start.X, m_quad.Start.Y);
        quad.End = new PointF(m_quad.End.X, m_quad.End.Y);
        quad.Control1 = new PointF(m_quad.Control1.X, m_quad.Control1.Y);
        quad.Control2 = new PointF(m_quad.Control2.X, m_quad.Control2.Y);
        QuadrilateralShape obj = new QuadrilateralShape(quad);
        obj.m_quad = quad;
        return obj;
    }

    /// <summary>
    /// Transforms the points by the specified matrix.
    /// </summary>
    /// <param name="matrix">The matrix.</param>
    public void ApplyTransform(TransformMatrix matrix)
    {
        PointF[] points = new PointF[4];
        points[0] = m_quad.Start;
        points[1] = m_quad.Control1;
        points[2] = m_quad.Control2;
        points[3] = m_quad.End;

        matrix.TransformPoints(points);

        m_quad.Start = points[0];
        m_quad.Control1 = points[1];
        m_quad.Control2 = points[2];
        m_quad.End = points[3];
    }

    public override void Accept(Dispatcher dispatcher)
    {
        dispatcher.Visit(this);
    }

    public PathElement2 CreateCopy()
    {
        return Clone();
    }
}
