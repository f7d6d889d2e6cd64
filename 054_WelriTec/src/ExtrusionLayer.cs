/*
 * Builds a wireframe extrusion of 2D shapes. Each point group is lifted to z = -depth, cloned and
 * pushed along z, and each front point is joined to its copy by an edge. AttachTo stores the
 * orientation flag and has the container accept this layer, which drives the overrides below.
 * Points always go to the last group in the shape collection, so AddGroup must come before
 * AddPoints or AnimateWave. Render rotates the shapes about the settings center, then projects
 * them through an orientation or axis-angle matrix.
 */
using System.Drawing;

internal class ExtrusionLayer : LayerBase
{
    private EmitterSettings settings;

    private bool useOrientation;

    internal ExtrusionLayer(ExtrusionFormat format)
    {
        stroke = new StrokeStyle(ColorConverter.LineColor, 0.15f);
        settings = new EmitterSettings(format);
    }

    internal ContainerNode AttachTo(ContainerNode container, bool useOrientation)
    {
        this.useOrientation = useOrientation;
        ((BorderLayer)container).Accept(this);
        return root;
    }

    public override void BuildRoot(ContainerNode container)
    {
        root = new ContainerNode();
        base.BuildRoot(container);
    }

    public override void BuildContent(FillLayer fill)
    {
        shapes = new ShapeCollection();
        base.BuildContent(fill);
    }

    public override void Render(FillLayer fill)
    {
        // Rotation comes first, so both projection paths see the rotated shapes.
        ApplyRotation();
        if (!useOrientation)
        {
            ((INodeContainer)root).AddChild((BorderLayer)CreateAxisContent());
        }
        else
        {
            ((INodeContainer)root).AddChild((BorderLayer)CreateOrientedContent());
        }
        base.Render(fill);
    }

    private void ApplyRotation()
    {
        Matrix3D matrix = new Matrix3D();
        // Moving the center to the origin, rotating, then moving back makes the rotation pivot on
        // the center rather than the origin.
        matrix.Translate(-settings.GetCenter().X, -settings.GetCenter().Y, 0f);
        matrix.Rotate(settings.GetRotationX(), settings.GetRotationY());
        matrix.Translate(settings.GetCenter().X, settings.GetCenter().Y, 0f);
        ((IElementList)shapes).Transform(matrix);
    }

    public override void AddGroup(IRenderPass pass)
    {
        ((IElementList)shapes).Add((IElement)new ShapeGroup());
        base.AddGroup(pass);
    }

    public override void Generate(IRenderPass pass)
    {
        // The front is the last group, filled by the point calls after AddGroup.
        ShapeGroup front = (ShapeGroup)((IElementList)shapes).GetItem(((IElementList)shapes).GetCount() - 1);
        ShapeGroup back = (ShapeGroup)((IElement)front).Clone();
        Matrix3D matrix = new Matrix3D();
        // The front sits at -depth, so the back lands at z = extrusion; for example, depth 2 and
        // extrusion 3 give front z = -2 and back z = 3.
        matrix.Translate(0f, 0f, settings.GetDepth() + settings.GetExtrusion());
        ((IElementList)back).Transform(matrix);
        ((IElementList)shapes).Add((IElement)back);

        // Edges are appended after the back copy, so once this loop runs the last group is no
        // longer the front.
        for (int i = 0; i < ((IElementList)front).GetCount(); i++)
        {
            ShapeGroup edge = new ShapeGroup();
            Point3D start = (Point3D)((IElementList)front).GetItem(i).Clone();
            Point3D end = (Point3D)((IElement)start).Clone();
            end.OffsetZ(settings.GetDepth() + settings.GetExtrusion());
            ((IElementList)edge).Add((IElement)start);
            ((IElementList)edge).Add((IElement)end);
            ((IElementList)shapes).Add((IElement)edge);
        }
        base.Generate(pass);
    }

    public override void AddPoints(PolylineElement polyline)
    {
        for (int i = 0; i < polyline.GetPoints().Count; i++)
        {
            PointF pointF = (PointF)polyline.GetPoints()[i];
            Point3D point = new Point3D(pointF.X, pointF.Y, -settings.GetDepth());
            ((IElementList)(ShapeGroup)((IElementList)shapes).GetItem(((IElementList)shapes).GetCount() - 1)).Add((IElement)point);
        }
        base.AddPoints(polyline);
    }

    public override void AnimateWave(IAnimationTimeline timeline)
    {
        // Samples get denser on longer curves. A length of 45 gives int(4)+1 = 5 and step 0.05. A
        // length of 100 gives int(9.5)+1 = 10 and step 0.025, which is raised to 0.05. Any length
        // under 15 gives 0.25.
        float step = 0.25f / ((int)((CurveMath.GetLength(timeline.GetPoints()) - 5d) / 10d) + 1);
        if (step < 0.05f)
        {
            step = 0.05f;
        }

        // Starting at 0.25 forces a sample at t = 0.
        float sinceLast = 0.25f;
        float t = 0f;
        while (t <= 1f)
        {
            double deviation = CurveMath.GetDeviation(timeline.GetPoints(), t);
            sinceLast += step;
            // A point is kept where the curve bends, after a gap of 0.25, or at the end.
            if (deviation > 0.005 || sinceLast >= 0.25f || t == 1f)
            {
                PointF pointF = CurveMath.GetPoint(timeline.GetPoints(), t);
                Point3D point = new Point3D(pointF.X, pointF.Y, -settings.GetDepth());
                ((IElementList)(ShapeGroup)((IElementList)shapes).GetItem(((IElementList)shapes).GetCount() - 1)).Add((IElement)point);
                sinceLast = 0f;
            }
            // t is snapped to exactly 1 so the endpoint is sampled; the next step then exceeds 1
            // and ends the loop.
            t = (t < 1f && t + step > 1f) ? 1f : t + step;
        }
        base.AnimateWave(timeline);
    }

    private FillLayer CreateOrientedContent()
    {
        Matrix3D matrix = Matrix3D.FromOrientation(settings.GetOrientation());
        return CreateContent(matrix);
    }

    private FillLayer CreateAxisContent()
    {
        Matrix3D matrix = Matrix3D.FromAxisAngle(new Point3D(settings.GetAxisX(), settings.GetAxisY(), settings.GetAxisZ()), settings.GetAngle());
        return CreateContent(matrix);
    }

    private FillLayer CreateContent(Matrix3D matrix)
    {
        TransformedShape shape = new TransformedShape(matrix);
        ((IElement)shapes).Accept((IShapeHandler)shape);
        // The layer's stroke is set on the projected content.
        shape.GetContent().SetStroke(stroke);
        return shape.GetContent();
    }
}
