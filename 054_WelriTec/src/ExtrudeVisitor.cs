/// <summary>
/// Builds a 3D extruded copy of a visited render tree. As the base visitor walks a group, each
/// path's segments are collected as front-face vertices at z equal to minus Depth. Each segment is
/// then duplicated onto a back face and joined to it by one two-vertex side edge per vertex. When
/// an element is drawn, the collected paths are scaled around the trail centre and attached to a
/// new node that carries either a scale or a rotation transform, chosen by the flag passed to
/// Render. Segment-level calls need EnterPath and BeginSegment to have run first, because they
/// append to the newest segment of the current path group.
/// </summary>
internal class ExtrudeVisitor : RenderVisitor
{
    private TrailData trailData;
    private bool useScale;
    internal ExtrudeVisitor(TrailOptions options)
    {
        this.smoothing = new SmoothValue(Easing.EaseOut, 0.15f);
        this.trailData = new TrailData(options);
    }
    internal RenderGroup Render(RenderGroup group, bool scaled)
    {
        // The flag is stored before traversal because DrawElement reads it while Accept walks the
        // group.
        this.useScale = scaled;
        ((IRenderable) group).Accept((RenderVisitor) this);
        return this.result;
    }

    public override void Enter(RenderGroup group)
    {
        // Each entered group replaces the result, so Render returns only the group built by the
        // most recent Enter.
        this.result = new RenderGroup();
        base.Enter(group);
    }

    public override void EnterPath(IRenderElement element)
    {
        // A fresh path group for each path keeps segments of earlier paths out of this one.
        this.paths = new PathGroup();
        base.EnterPath(element);
    }

    public override void DrawElement(IRenderElement element)
    {
        // The paths are scaled in place before they are attached to the new node.
        this.ApplyTransform();
        if (this.useScale)
        {
            ((IRenderContainer) this.result).AddChild((IRenderable) this.CreateScaledElement());
        }
        else
        {
            ((IRenderContainer) this.result).AddChild((IRenderable) this.CreateRotatedElement());
        }
        base.DrawElement(element);
    }

    private void ApplyTransform()
    {
        Transform3D transform = new Transform3D();
        // The scale is placed between translations by minus and plus the centre.
        transform.Translate(-this.trailData.Center().X, -this.trailData.Center().Y, 0f);
        transform.Scale(this.trailData.ScaleX(), this.trailData.ScaleY());
        transform.Translate(this.trailData.Center().X, this.trailData.Center().Y, 0f);
        ((IRenderList) this.paths).Transform(transform);
    }

    public override void BeginSegment(RenderContext context)
    {
        ((IRenderList) this.paths).Add((IRenderItem) new PathSegment());
        base.BeginSegment(context);
    }

    public override void AppendSegments(RenderContext context)
    {
        // The newest segment, added by BeginSegment, is the front face being extruded.
        PathSegment last = (PathSegment) ((IRenderList) this.paths).GetItem(((IRenderList) this.paths).Count() - 1);
        // The segment is cloned so the z offset moves only the back-face copy; for example, Depth
        // 2 and Thickness 1 put the front at z -2 and the back at z 1.
        PathSegment copy = (PathSegment) ((IRenderItem) last).Clone();
        Transform3D offset = new Transform3D();
        offset.Translate(0f, 0f, this.trailData.Depth() + this.trailData.Thickness());
        ((IRenderList) copy).Transform(offset);
        ((IRenderList) this.paths).Add((IRenderItem) copy);
        int index = 0;
        // Only vertices of the front segment are counted, so adding the copy does not change the
        // loop.
        while (index < ((IRenderList) last).Count())
        {
            PathSegment side = new PathSegment();
            // The vertex is cloned so the side edge does not share a vertex object with the front
            // face.
            Vertex3 front = (Vertex3) ((IRenderList) last).GetItem(index).Clone();
            Vertex3 back = (Vertex3) ((IRenderItem) front).Clone();
            // Each side edge spans the full front-to-back distance, Depth + Thickness.
            back.OffsetZ(this.trailData.Depth() + this.trailData.Thickness());
            ((IRenderList) side).Add((IRenderItem) front);
            ((IRenderList) side).Add((IRenderItem) back);
            ((IRenderList) this.paths).Add((IRenderItem) side);
            index++;
        }
        base.AppendSegments(context);
    }

    public override void AddPoints(PointCollection points)
    {
        for (int index = 0; index < points.Points().Count; index++)
        {
            System.Drawing.PointF point = (System.Drawing.PointF) points.Points()[index];
            Vertex3 vertex = new Vertex3(point.X, point.Y, -this.trailData.Depth());
            ((IRenderList) (PathSegment) ((IRenderList) this.paths).GetItem(((IRenderList) this.paths).Count() - 1)).Add((IRenderItem) vertex);
        }
        base.AddPoints(points);
    }

    public override void Animate(Polyline line)
    {
        // The step shrinks as the curve gets longer: length 25 gives 0.25 / (2 + 1), about 0.083,
        // and length 5 gives 0.25; long curves are floored at 0.05.
        float step = 0.25f / ((int) ((Geometry.Length(line.Points()) - 5.0) / 10.0) + 1);
        if (step < 0.05f)
        {
            step = 0.05f;
        }
        // Starting at a quarter forces the point at position 0 to be kept.
        float sinceLast = 0.25f;
        float position = 0f;
        while (position <= 1f)
        {
            double bend = Geometry.Bend(line.Points(), position);
            sinceLast += step;
            // A point is kept at a sharp bend, after a quarter of the curve without one, or at the
            // exact end. The last step is clamped to 1 so the end is sampled.
            if (bend > 0.005 || sinceLast >= 0.25f || position == 1f)
            {
                System.Drawing.PointF point = Geometry.PointAt(line.Points(), position);
                Vertex3 vertex = new Vertex3(point.X, point.Y, -this.trailData.Depth());
                ((IRenderList) (PathSegment) ((IRenderList) this.paths).GetItem(((IRenderList) this.paths).Count() - 1)).Add((IRenderItem) vertex);
                sinceLast = 0f;
            }
            // Once position is exactly 1, the next step takes it past 1 and ends the loop.
            position = (position < 1f && position + step > 1f) ? 1f : position + step;
        }
        base.Animate(line);
    }

    private IRenderElement CreateScaledElement()
    {
        Transform3D transform = Transform3D.FromScale(this.trailData.Scale());
        return this.CreateElement(transform);
    }

    private IRenderElement CreateRotatedElement()
    {
        Transform3D transform = Transform3D.FromRotation(new Vertex3(this.trailData.AxisX(), this.trailData.AxisY(), this.trailData.AxisZ()), this.trailData.Angle());
        return this.CreateElement(transform);
    }

    private IRenderElement CreateElement(Transform3D transform)
    {
        ShapeNode node = new ShapeNode(transform);
        ((IRenderItem) this.paths).AddNode((IRenderNode) node);
        // Every element shares the one smoothing value set in the constructor.
        node.Element().SetSmoothing(this.smoothing);
        return node.Element();
    }
}
