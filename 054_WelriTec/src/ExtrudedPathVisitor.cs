/*
 * Builds 3D extruded outlines from the 2D paths of a page layer and returns them as a new layer.
 * PaintInto sets the projection mode, then lets the layer drive this visitor's callbacks.
 * BeginGroup and BeginContainer create fresh output objects. AddFrameElement starts an element
 * that AppendPoints and PaintAnimatedCurve fill with front-face points. ExtendSegments adds a back
 * face and depth edges. PaintNode then wraps everything in a rotated view or perspective shape.
 */
using System;

internal class ExtrudedPathVisitor : PathVisitor
{
    private GeometryParameters geometry;
    private bool usePerspective;

    internal ExtrudedPathVisitor(RenderConfig config)
    {
        Stroke = new StrokeStyle(Arrowhead.Open, 0.15f);
        geometry = new GeometryParameters(config);
    }

    internal PdfPageLayer PaintInto(PdfPageLayer layer, bool perspective)
    {
        // The flag must be set before Accept, because PaintNode reads it during the traversal.
        usePerspective = perspective;
        ((IPaintVisitor)layer).Accept((PathVisitor)this);
        // Returns the layer that BeginGroup created during traversal, not the layer passed in.
        return Layer;
    }

    public override void BeginGroup(PdfPageLayer layer)
    {
        Layer = new PdfPageLayer();
        base.BeginGroup(layer);
    }

    public override void BeginContainer(PathInfo path)
    {
        Items = new RenderList();
        base.BeginContainer(path);
    }

    public override void PaintNode(PathInfo path)
    {
        // The rotation node is added to Items before the shape that uses them.
        ApplyRotation();
        if (!usePerspective)
        {
            ((ILayerContainer)Layer).AddChild(CreateViewShape());
        }
        else
        {
            ((ILayerContainer)Layer).AddChild(CreateProjectedShape());
        }
        base.PaintNode(path);
    }

    private void ApplyRotation()
    {
        Transform3D matrix = new Transform3D();
        // Moving to the origin, rotating, and moving back turns the geometry about the configured
        // origin instead of about zero; reordering these three steps changes the pivot.
        matrix.Translate(-geometry.Origin().X, -geometry.Origin().Y, 0);
        matrix.Rotate(geometry.RotationX(), geometry.RotationY());
        matrix.Translate(geometry.Origin().X, geometry.Origin().Y, 0);
        ((INodeCollection)Items).Add(matrix);
    }

    public override void AddFrameElement(PaintContext context)
    {
        ((INodeCollection)Items).Add((IRenderNode)new PathElement());
        base.AddFrameElement(context);
    }

    public override void ExtendSegments(PaintContext context)
    {
        PathElement front = (PathElement)((INodeCollection)Items).Get(((INodeCollection)Items).Count() - 1);
        // The back face is a copy of the front outline, shifted along z by FrontDepth plus
        // BackDepth through its own translation node.
        PathElement back = (PathElement)(((IRenderNode)front).Clone());
        Transform3D matrix = new Transform3D();
        matrix.Translate(0, 0, geometry.FrontDepth() + geometry.BackDepth());
        ((INodeCollection)back).Add(matrix);
        ((INodeCollection)Items).Add((IRenderNode)back);
        // Adds one two-point edge per front point, from that point to a copy moved BackDepth along
        // z.
        for (int i = 0; i < ((INodeCollection)front).Count(); i++)
        {
            PathElement cu = new PathElement();
            Vector3 pr = (Vector3)(((INodeCollection)front).Get(i).Clone());
            Vector3 next = (Vector3)(((IRenderNode)pr).Clone());
            next.MoveZ(geometry.BackDepth());
            ((INodeCollection)cu).Add((IRenderNode)pr);
            ((INodeCollection)cu).Add((IRenderNode)next);
            ((INodeCollection)Items).Add((IRenderNode)cu);
        }
        base.ExtendSegments(context);
    }

    public override void AppendPoints(CoordinateList coordinates)
    {
        int i = 0;
        for (i = 0; i < coordinates.Points().Count; i++)
        {
            System.Drawing.PointF point = (System.Drawing.PointF)coordinates.Points()[i];
            // Front points sit at z = -FrontDepth.
            Vector3 pr = new Vector3(point.X, point.Y, -geometry.FrontDepth());

            ((INodeCollection)((PathElement)((INodeCollection)Items).Get(((INodeCollection)Items).Count() - 1))).Add((IRenderNode)pr);
        }
        base.AppendPoints(coordinates);
    }

    public override void PaintAnimatedCurve(AnimationContext animation)
    {
        // The step shrinks as the curve grows. A length of 25 gives int(2.0)+1 = 3, so the step is
        // 0.0833. A length of 45 gives 5, so 0.05. Lengths under 15 truncate to 0, giving 0.25.
        float step = 0.25f / ((int)((CurveMath2.Length(animation.Points()) - 5d) / 10d) + 1);
        if (step < 0.05f)
        {
            step = 0.05f;
        }
        // Starting at 0.25 makes the first sample at val 0 always pass the offset test.
        float offset = 0.25f;
        // The last step is clamped to 1, so the curve end point is always emitted.
        for (float val = 0; val <= 1; val = (val < 1f && val + step > 1f) ? 1f : val + step)
        {
            double bend = CurveMath2.Curvature(animation.Points(), val);
            offset += step;
            // A sample is kept where the curve bends sharply, once 0.25 of parameter has passed
            // since the last kept point, or at the end. The exact 1f comparison holds because the
            // loop assigns 1f exactly.
            if (bend > 0.005 || offset >= 0.25f || val == 1f)
            {
                System.Drawing.PointF point = CurveMath2.PointAt(animation.Points(), val);
                Vector3 pr = new Vector3(point.X, point.Y, -geometry.FrontDepth());
                ((INodeCollection)((PathElement)((INodeCollection)Items).Get(((INodeCollection)Items).Count() - 1))).Add((IRenderNode)pr);
                offset = 0f;
            }
        }
        base.PaintAnimatedCurve(animation);
    }

    private PathInfo CreateProjectedShape()
    {
        Transform3D trans = Transform3D.CreatePerspective(geometry.Projection());
        return AddShape(trans);
    }

    private PathInfo CreateViewShape()
    {
        Transform3D trans = Transform3D.CreateView(new Vector3(geometry.ViewX(), geometry.ViewY(), geometry.ViewZ()), geometry.ViewAngle());
        return AddShape(trans);
    }

    private PathInfo AddShape(Transform3D transform)
    {
        // Each shape gets its transform, is added to Items, and shares the visitor's stroke.
        TransformedShape shape = new TransformedShape(transform);
        ((IRenderNode)Items).Add((IRenderItem)shape);
        shape.GetPath().SetStroke(Stroke);
        return shape.GetPath();
    }
}
