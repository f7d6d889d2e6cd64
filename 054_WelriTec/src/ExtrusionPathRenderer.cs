/*
 * Turns the 2D paths of a layer's shapes into 3D extruded wireframes and collects them in a new
 * layer. Append opens an element group for each path item, and TransformPoints and FlattenCurve
 * lift that path's points to z = -ForeDepth inside the last group. BuildSegments then adds a back
 * copy shifted in depth plus one edge per front point. Draw appends a rotation about the shape's
 * center and projects the collected items through a viewpoint or an axis-angle matrix into a shape
 * for the output layer.
 */
using System;
using System.Drawing;

internal class ExtrusionPathRenderer : PathRendererBase
{
    private ShapeSource source;
    private bool useViewpoint;

    internal ExtrusionPathRenderer(ShapeData data)
    {
        this.pen = new LinePen(Document2.DefaultColor, 0.15f);
        this.source = new ShapeSource(data);
    }

    /// <summary>
    /// Sets the projection mode before visiting because Draw reads it; output is created in Begin
    /// during the visit and then returned.
    /// </summary>
    internal Layer AttachLayer(Layer layer, bool useViewpoint)
    {
        this.useViewpoint = useViewpoint;
        ((ILayerVisitor) layer).Accept(this);
        return this.output;
    }

    public override void Begin(Layer layer)
    {
        this.output = new Layer();
        base.Begin(layer);
    }

    public override void Reset(IShape shape)
    {
        // A fresh group per shape limits each output shape to that shape's own elements.
        this.items = new PathGroup();
        base.Reset(shape);
    }

    public override void Draw(IShape shape)
    {
        this.ApplyRotation();
        if (this.useViewpoint)
        {
            ((IShapeCollection) this.output).Add((ILayerVisitor) this.CreateViewpointShape());
        }
        else
        {
            ((IShapeCollection) this.output).Add((ILayerVisitor) this.CreateAxisShape());
        }
        base.Draw(shape);
    }

    /// <summary>
    /// Translating the center to the origin, rotating, and translating back rotates the shape about
    /// its own center.
    /// </summary>
    private void ApplyRotation()
    {
        Matrix3D matrix = new Matrix3D();
        matrix.Translate(-this.source.GetCenter().X, -this.source.GetCenter().Y, 0f);
        matrix.Rotate(this.source.GetRotationX(), this.source.GetRotationY());
        matrix.Translate(this.source.GetCenter().X, this.source.GetCenter().Y, 0f);
        ((IElementCollection) this.items).Add(matrix);
    }

    public override void Append(IPathItem item)
    {
        ((IElementCollection) this.items).Add((IElement) new ElementGroup());
        base.Append(item);
    }

    public override void BuildSegments(IPathItem item)
    {
        // The last entry must be the group that Append opened; if anything else was added after
        // it, this cast fails.
        ElementGroup front = (ElementGroup) ((IElementCollection) this.items).GetItem(((IElementCollection) this.items).Count() - 1);
        ElementGroup back = (ElementGroup) ((IElement) front).Clone();
        Matrix3D matrix = new Matrix3D();
        // Shifting by ForeDepth + BackDepth moves the front face from z = -ForeDepth to z =
        // BackDepth; with fore 10 and back 20, -10 + 30 = 20, the same z as each edge's end below.
        matrix.Translate(0f, 0f, this.source.GetForeDepth() + this.source.GetBackDepth());
        ((IElementCollection) back).Add(matrix);
        ((IElementCollection) this.items).Add((IElement) back);
        for (int i = 0; i < ((IElementCollection) front).Count(); i++)
        {
            ElementGroup segment = new ElementGroup();
            Point3D start = (Point3D) ((IElementCollection) front).GetItem(i).Clone();
            Point3D end = (Point3D) ((IElement) start).Clone();
            end.SetZ(this.source.GetBackDepth());
            ((IElementCollection) segment).Add((IElement) start);
            ((IElementCollection) segment).Add((IElement) end);
            ((IElementCollection) this.items).Add((IElement) segment);
        }
        base.BuildSegments(item);
    }

    public override void TransformPoints(IPointList points)
    {
        for (int i = 0; i < points.GetPoints().Count; i++)
        {
            PointF point = (PointF) points.GetPoints()[i];
            // Each point of a straight path goes to the front-face depth in the current group.
            Point3D point3D = new Point3D(point.X, point.Y, -this.source.GetForeDepth());
            ElementGroup group = (ElementGroup) ((IElementCollection) this.items).GetItem(((IElementCollection) this.items).Count() - 1);
            ((IElementCollection) group).Add((IElement) point3D);
        }
        base.TransformPoints(points);
    }

    public override void FlattenCurve(ICurve curve)
    {
        // Longer curves get smaller steps in t: length 25 gives 0.25 / (2 + 1) ≈ 0.083, length 45
        // gives 0.05, and any length under 15 gives 0.25.
        float step = 0.25f / ((int) ((CurveMath.GetLength(curve.GetPoints()) - 5d) / 10d) + 1);
        // The 0.05 floor limits sampling to about 21 steps however long the curve is.
        if (step < 0.05f)
        {
            step = 0.05f;
        }
        // Starting at 0.25 guarantees that the first sample, t = 0, emits a point.
        float distance = 0.25f;
        float t = 0f;
        while (t <= 1f)
        {
            double curvature = CurveMath.GetCurvature(curve.GetPoints(), t);
            distance += step;
            // A point is kept where the curve bends sharply, after roughly 0.25 of t since the
            // last kept point, or at the end.
            if (curvature > 0.005 || distance >= 0.25f || t == 1f)
            {
                PointF point = CurveMath.GetPoint(curve.GetPoints(), t);
                Point3D point3D = new Point3D(point.X, point.Y, -this.source.GetForeDepth());
                ElementGroup group = (ElementGroup) ((IElementCollection) this.items).GetItem(((IElementCollection) this.items).Count() - 1);
                ((IElementCollection) group).Add((IElement) point3D);
                distance = 0f;
            }
            // Snaps the last step to exactly 1 so the end point is sampled; once t is 1, the next
            // step passes 1 and ends the loop.
            t = (t < 1f && t + step > 1f) ? 1f : t + step;
        }
        base.FlattenCurve(curve);
    }

    private IShape CreateViewpointShape()
    {
        Matrix3D matrix = Matrix3D.FromViewpoint(this.source.GetViewpoint());
        return this.CreateShape(matrix);
    }

    private IShape CreateAxisShape()
    {
        Matrix3D matrix = Matrix3D.FromAxisAngle(new Point3D(this.source.GetAxisX(), this.source.GetAxisY(), this.source.GetAxisZ()), this.source.GetAngle());
        return this.CreateShape(matrix);
    }

    private IShape CreateShape(Matrix3D matrix)
    {
        // The builder is given the projection matrix and visits every element in items; the
        // resulting shape takes this renderer's pen.
        PathBuilder builder = new PathBuilder(matrix);
        ((IElement) this.items).Accept((IPathContainer) builder);
        builder.GetShape().SetPen(this.pen);
        return builder.GetShape();
    }
}
