/*
 * Turns the figures of freeform shapes into 3D element groups. Each figure's points are placed at
 * depth -ᜃ(), a second copy is offset in depth, and edge groups link each front point to its pair.
 * glm gathers finished shapes, and gll gathers the groups of the current shape. Every point
 * handler appends to the group most recently added to gll.
 */
using System.Drawing;

internal class ShapeExtrusionVisitor : AnimationVisitor
{
    private ShapeGeometry m_geometry;
    private bool m_useGeometryMatrix;

    internal ShapeExtrusionVisitor(sprῸ shapeSource)
    {
        ᜄ = new __ne9ce6fdfe15c0af9abebacda(LineStyle.ᜋ, 0.15f);
        m_geometry = new ShapeGeometry(shapeSource);
    }
    /// <summary>
    /// The flag must be set before dispatching, because ᜂ(FreeformShape) reads it to choose between
    /// CreateTransformedShape and CreatePositionedShape.
    /// </summary>
    internal AnimationTimeline Animate(AnimationTimeline timeline, bool useGeometryMatrix)
    {
        m_useGeometryMatrix = useGeometryMatrix;
        ((IAnimationTarget)timeline).ᜀ(this);
        return glm;
    }
    public override void ᜀ(AnimationTimeline timeline)
    {
        // Replaces glm so shapes from an earlier timeline are not carried into this result.
        glm = new AnimationTimeline();
        base.ᜀ(timeline);
    }
    public override void ᜀ(FreeformShape shape)
    {
        gll = new PathContainer();
        base.ᜀ(shape);
    }
    public override void ᜂ(FreeformShape shape)
    {
        ApplyRotation();
        if (m_useGeometryMatrix)
        {
            ((IPathContainer)glm).ᜁ((IAnimationTarget)CreateTransformedShape());
        }
        else
        {
            ((IPathContainer)glm).ᜁ((IAnimationTarget)CreatePositionedShape());
        }
        base.ᜂ(shape);
    }
    private void ApplyRotation()
    {
        sprᴜ matrix = new sprᴜ();
        matrix.ᜀ(-m_geometry.ᜄ().X, -m_geometry.ᜄ().Y, 0f);
        // This step is bracketed by calls with the negated and then the original ᜄ() coordinates,
        // so the three calls must keep this order.
        matrix.ᜀ(m_geometry.ᜇ(), m_geometry.ᜅ());
        matrix.ᜀ(m_geometry.ᜄ().X, m_geometry.ᜄ().Y, 0f);
        ((ElementCollection)gll).ᜀ(matrix);
    }
    public override void ᜀ(FigureArgs figure)
    {
        ((ElementCollection)gll).ᜀ((IGraphicElement)new ElementGroup());
        base.ᜀ(figure);
    }

    public override void ᜁ(FigureArgs figure)
    {
        // Relies on ᜀ(FigureArgs) having appended this figure's group last; the point and bezier
        // handlers have filled it by now.
        ElementGroup frontFace = (ElementGroup)(object)((ElementCollection)gll).ᜀ(((ElementCollection)gll).ᜀ() - 1);
        ElementGroup backFace = (ElementGroup)(object)((IGraphicElement)frontFace).ᜂ();
        sprᴜ offset = new sprᴜ();
        // The depth offset is ᜃ() plus ᜈ(): with ᜃ() = 2 and ᜈ() = 3, the front points sit at z =
        // -2 and the offset carries a z of 5.
        offset.ᜀ(0f, 0f, m_geometry.ᜃ() + m_geometry.ᜈ());
        ((ElementCollection)backFace).ᜀ(offset);
        ((ElementCollection)gll).ᜀ((IGraphicElement)backFace);
        for (int i = 0; i < ((ElementCollection)frontFace).ᜀ(); i++)
        {
            ElementGroup edge = new ElementGroup();
            Point3F frontPoint = (Point3F)(object)((ElementCollection)frontFace).ᜀ(i).ᜂ();
            Point3F backPoint = (Point3F)(object)((IGraphicElement)frontPoint).ᜂ();
            backPoint.ᜂ(m_geometry.ᜈ());
            ((ElementCollection)edge).ᜀ((IGraphicElement)frontPoint);
            ((ElementCollection)edge).ᜀ((IGraphicElement)backPoint);
            ((ElementCollection)gll).ᜀ((IGraphicElement)edge);
        }
        base.ᜁ(figure);
    }

    public override void ᜀ(PointArrayArgs points)
    {
        ElementGroup group = (ElementGroup)(object)((ElementCollection)gll).ᜀ(((ElementCollection)gll).ᜀ() - 1);
        for (int i = 0; i < points.ᜀ().Count; i++)
        {
            PointF pointF = (PointF)points.ᜀ()[i];
            // The cast unboxes, so the point list must hold PointF values; z is -ᜃ(), the same
            // front depth the bezier handler uses.
            Point3F point = new Point3F(pointF.X, pointF.Y, -this.m_geometry.ᜃ());
            ((ElementCollection)group).ᜀ((IGraphicElement)point);
        }
        base.ᜀ(points);
    }
    public override void ᜀ(BezierArgs bezier)
    {
        // Larger measures give smaller steps: a measure of 45 gives (45 - 5) / 10 = 4, so 0.25 / 5
        // = 0.05; a measure of 100 gives 0.25 / 10 = 0.025, which is raised to 0.05 below.
        float step = 0.25f / ((int)((PathMath.ᜀ(bezier.ᜀ()) - 5d) / 10d) + 1);
        if (step < 0.05f)
        {
            step = 0.05f;
        }
        // Starting at 0.25 means the sample at t = 0 is always kept. After that, a point is kept
        // at least every 0.25 of t, wherever PathMath.ᜁ exceeds 0.005, or at t = 1.
        float sinceLastPoint = 0.25f;
        for (float t = 0f; t <= 1f; t += step)
        {
            double curvature = PathMath.ᜁ(bezier.ᜀ(), t);
            sinceLastPoint += step;
            if (curvature > 0.005 || sinceLastPoint >= 0.25f || t == 1f)
            {
                PointF point = PathMath.ᜀ(bezier.ᜀ(), t);
                Point3F point3D = new Point3F(point.X, point.Y, -this.m_geometry.ᜃ());
                ((ElementCollection)(ElementGroup)(object)((ElementCollection)gll).ᜀ(((ElementCollection)gll).ᜀ() - 1)).ᜀ((IGraphicElement)point3D);
                sinceLastPoint = 0f;
            }
        }
        base.ᜀ(bezier);
    }

    private FreeformShape CreateTransformedShape()
    {
        sprᴜ matrix = sprᴜ.ᜂ(m_geometry.ᜆ());
        return CreateShape(matrix);
    }

    private FreeformShape CreatePositionedShape()
    {
        sprᴜ matrix = sprᴜ.ᜀ(new Point3F(m_geometry.ᜉ(), m_geometry.ᜀ(), m_geometry.ᜁ()), m_geometry.ᜂ());
        return CreateShape(matrix);
    }

    private FreeformShape CreateShape(sprᴜ matrix)
    {
        __nabc210b38a711f744a7a8696 shapeElement = new __nabc210b38a711f744a7a8696(matrix);
        ((IGraphicElement)gll).ᜀ((__n026a81b87bedbbbd4aafbe9c)shapeElement);
        shapeElement.ᜁ().ᜀ(ᜄ);
        return shapeElement.ᜁ();
    }
}
