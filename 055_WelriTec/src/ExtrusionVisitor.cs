/*
 * Walks an element tree, turns each flat shape into a list of Polygon3D faces, and passes that
 * list through a projection matrix to make a new shape collected under a fresh node. Build sets
 * the mode and visits the root. Each node visit replaces ewi and each shape visit starts a new
 * ewh. Each figure adds a polygon that path and Bézier commands fill with vertices, and figure end
 * adds a back polygon plus edge polygons. When a shape ends, ewh goes through ApplyRotation and
 * one of two projections before the result joins ewi.
 */
using System.Drawing;

internal partial class ExtrusionVisitor : ElementVisitor
{
    internal ExtrusionVisitor(PathGeometry2 geometry)
    {
        ᜄ = new ImageSource(ColorTable.ᜋ, 0.15f);
        ewg = new TrailSource(geometry);
    }

    internal ElementNode Build(ElementNode root, bool useDirection)
    {
        // ᜃ must be set before the visit, since ᜂ(Shape2) reads it to choose
        // CreateDirectionalShape or CreateViewpointShape.
        ᜃ = useDirection;
        ((IVisitable)root).ᜀ((ElementVisitor)this);
        return ewi;
    }

    public override void ᜀ(ElementNode node)
    {
        // A new ewi per node visit means Build returns only the node made by the last such visit.
        ewi = new ElementNode();
        base.ᜀ(node);
    }

    public override void ᜀ(Shape2 shape)
    {
        // ewh is reset per shape, so figures and commands append only to the current shape's list.
        ewh = new SegmentList();
        base.ᜀ(shape);
    }

    public override void ᜂ(Shape2 shape)
    {
        // ApplyRotation must run before BuildShape reads ewh, or the built shape would lack that
        // transform.
        ApplyRotation();
        if (ᜃ)
        {
            ((Brush2)ewi).ᜁ((IVisitable)CreateDirectionalShape());
        }
        else
        {
            ((Brush2)ewi).ᜁ((IVisitable)CreateViewpointShape());
        }
        base.ᜂ(shape);
    }

    private void ApplyRotation()
    {
        Matrix2 matrix = new Matrix2();
        // The negated and then the positive coordinates of ewg.ᜄ() surround the call taking
        // ewg.ᜇ() and ewg.ᜅ(), so that middle step is done relative to that point.
        matrix.ᜀ(-ewg.ᜄ().X, -ewg.ᜄ().Y, 0f);
        matrix.ᜀ(ewg.ᜇ(), ewg.ᜅ());
        matrix.ᜀ(ewg.ᜄ().X, ewg.ᜄ().Y, 0f);
        ((ISegmentCollection)ewh).ᜀ(matrix);
    }

    public override void ᜀ(PathFigure2 figure)
    {
        ((ISegmentCollection)ewh).ᜀ((IElement)new Polygon3D());
        base.ᜀ(figure);
    }

    public override void ᜁ(PathFigure2 figure)
    {
        // The last entry of ewh is the polygon added when this figure started, now filled by the
        // commands.
        Polygon3D frontFace = (Polygon3D)((ISegmentCollection)ewh).ᜀ(((ISegmentCollection)ewh).ᜀ() - 1);
        Polygon3D backFace = (Polygon3D)((IElement)frontFace).ᜂ();
        Matrix2 matrix = new Matrix2();
        matrix.ᜀ(0f, 0f, ewg.ᜃ() + ewg.ᜈ());
        ((ISegmentCollection)backFace).ᜀ(matrix);
        ((ISegmentCollection)ewh).ᜀ((IElement)backFace);
        // Each front vertex gets a two-vertex polygon joining it to a vertex derived from it and
        // moved by ewg.ᜈ(); an empty figure adds none.
        for (int i = 0; i < ((ISegmentCollection)frontFace).ᜀ(); i++)
        {
            Polygon3D edge = new Polygon3D();
            Vertex frontVertex = (Vertex)((ISegmentCollection)frontFace).ᜀ(i).ᜂ();
            Vertex backVertex = (Vertex)((IElement)frontVertex).ᜂ();
            backVertex.ᜂ(ewg.ᜈ());
            ((ISegmentCollection)edge).ᜀ((IElement)frontVertex);
            ((ISegmentCollection)edge).ᜀ((IElement)backVertex);
            ((ISegmentCollection)ewh).ᜀ((IElement)edge);
        }
        base.ᜁ(figure);
    }

    public override void ᜀ(PathCommand command)
    {
        for (int i = 0; i < command.ᜀ().Count; i++)
        {
            PointF pointF = (PointF)command.ᜀ()[i];
            // Vertices get z = -ewg.ᜃ(), the same depth the Bézier samples use.
            Vertex item = new Vertex(pointF.X, pointF.Y, -ewg.ᜃ());
            ((ISegmentCollection)(Polygon3D)((ISegmentCollection)ewh).ᜀ(((ISegmentCollection)ewh).ᜀ() - 1)).ᜀ((IElement)item);
        }
        base.ᜀ(command);
    }

    public override void ᜀ(BezierCommand command)
    {
        // The int cast truncates, so the step shrinks in bands of 10 of PathMath.ᜀ's value: 4
        // gives 0.25, 25 gives 0.25/3 ≈ 0.083, and 45 or more reaches the 0.05 floor below.
        float step = 0.25f / ((int)((PathMath.ᜀ(command.ᜀ()) - 5.0) / 10.0) + 1);
        if (step < 0.05f)
        {
            step = 0.05f;
        }
        // Starting at 0.25 makes t = 0 always emit a point.
        float sinceLast = 0.25f;
        for (float t = 0f; t <= 1f; t += step)
        {
            double curvature = PathMath.ᜁ(command.ᜀ(), t);
            sinceLast += step;
            // A point is kept where curvature exceeds 0.005, otherwise at least every 0.25 of t,
            // and at t == 1.
            if (curvature > 0.005 || sinceLast >= 0.25f || t == 1f)
            {
                PointF pointF = PathMath.ᜀ(command.ᜀ(), t);
                Vertex item = new Vertex(pointF.X, pointF.Y, -ewg.ᜃ());
                ((ISegmentCollection)(Polygon3D)((ISegmentCollection)ewh).ᜀ(((ISegmentCollection)ewh).ᜀ() - 1)).ᜀ((IElement)item);
                sinceLast = 0f;
            }
        }
        base.ᜀ(command);
    }

    private Shape2 CreateDirectionalShape()
    {
        Matrix2 matrix = Matrix2.ᜂ(ewg.ᜆ());
        return BuildShape(matrix);
    }

    private Shape2 CreateViewpointShape()
    {
        Matrix2 matrix = Matrix2.ᜀ(new Vertex(ewg.ᜉ(), ewg.ᜀ(), ewg.ᜁ()), ewg.ᜂ());
        return BuildShape(matrix);
    }

    private Shape2 BuildShape(Matrix2 projection)
    {
        PathFollower follower = new PathFollower(projection);
        ((IElement)ewh).ᜀ((SegmentVisitor)follower);
        // The ImageSource built in the constructor is passed to every built shape.
        follower.ᜁ().ᜀ(ᜄ);
        return follower.ᜁ();
    }
}
