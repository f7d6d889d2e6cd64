/// <summary>
/// Walks a group's element tree as a visitor and collects each leaf's geometry into one
/// GeometryPath, clipped and transformed by its enclosing groups. A stack of PathHolder entries
/// mirrors group nesting: each is pushed when a group begins and popped when it ends, and it
/// carries the group's transform and optional clip figure. Each shape, picture or polyline path is
/// clipped by the innermost group, then transformed through every enclosing group, and then added
/// to the result. Measure runs the same walk in a bounds-only mode and returns the bounds of the
/// collected figures.
/// </summary>
internal class ShapePathBuilder : ElementBase2
{
    private bool measureOnly;
    private GeometryPath result;
    private System.Drawing.RectangleF bounds;
    private System.Collections.ArrayList holders;
    internal static GeometryPath Create(IElementVisitor group, System.Drawing.RectangleF area)
    {
        return new ShapePathBuilder().Build(group, area);
    }

    internal static System.Drawing.RectangleF Measure(IElementVisitor group)
    {
        var builder = new ShapePathBuilder();
        // Measure mode skips geometry tracing, so the Empty area passed below is never used for
        // shapes.
        builder.measureOnly = true;
        GeometryPath path = builder.Build(group, System.Drawing.RectangleF.Empty);
        return path.GetBounds();
    }

    public override void BeginVisitGroupShape(IElementVisitor group)
    {
        GeometryPath clipPath;
        PathHolder holder;
        if (group.GetClip() != null)
        {
            ShapeFactory2 factory = new ShapeFactory2();
            Border2 clipShape = factory.CreateShape(group.GetClip(), false, false);
            clipShape.SetFill(new FillOptions(ColorPalette.Default));
            clipShape.GetStroke().SetWeight(0f);
            clipPath = ShapeBoundsHelper.GetGeometry(clipShape);

            holder = new PathHolder(group.GetTransform());
            // Only the clip's first figure is kept; a clip with no figures stores null, and that
            // group then does not clip.
            holder.Points(clipPath.GetFigureCount() > 0 ? clipPath.GetFigure(0) : null);
        }
        else
        {
            holder = new PathHolder(group.GetTransform());
        }

        holders.Add(holder);
    }

    public override void VisitGroupShape(IElementVisitor group)
    {
        // In measure mode, a childless group contributes one point at its transformed origin, so
        // it still affects the bounds.
        if (measureOnly && ((IGeometryNode)group).GetChildCount() == 0)
        {
            System.Drawing.PointF[] points;
            points = new System.Drawing.PointF[1];
            points[0] = System.Drawing.PointF.Empty;
            this.AddPath(new GeometryPath(new NodeCollection(points)));
        }

        // VisitGroupShape acts as the end of a group, popping the holder pushed by
        // BeginVisitGroupShape.
        holders.RemoveAt(holders.Count - 1);
    }

    public override void VisitShape(Border2 shape)
    {
        GeometryPath path = GetShapePath(shape);
        this.AddPath(path);
    }

    public override void VisitPicture(IPictureElement picture)
    {
        GeometryPath path = GetPicturePath(picture);
        this.AddPath(path);
    }

    public override void VisitPolyline(IPolylineElement polyline)
    {
        GeometryPath path = new GeometryPath(new NodeCollection(polyline.GetPoints()));
        this.AddPath(path);
    }

    private void AddPath(GeometryPath path)
    {
        // Clipping happens before any transform, and it uses only the innermost holder, so AddPath
        // must run inside a begun group.
        this.ApplyClip(path);
        for (int i = 0; i < path.GetFigureCount(); i++)
        {
            this.ApplyTransforms(path.GetFigure(i));
            if (measureOnly)
            {
                result.AppendFigure(path.GetFigure(i));
            }
            else
            {
                result.AddFigure(path.GetFigure(i));
            }
        }
    }

    private GeometryPath Build(IElementVisitor group, System.Drawing.RectangleF area)
    {
        bounds = area;
        result = new GeometryPath();
        holders = new System.Collections.ArrayList();
        ((Document2)group).Accept((ElementBase2)this);
        return result;
    }

    private GeometryPath GetShapePath(Border2 shape)
    {
        GeometryPath path = null;
        // Traced geometry is attempted only when building; a null result, or measure mode, falls
        // back to ShapeBoundsHelper.GetGeometry.
        if (!measureOnly)
        {
            path = this.ParseShapeGeometry(shape);
        }

        if (path == null)
        {
            path = ShapeBoundsHelper.GetGeometry(shape);
        }

        return path;
    }

    private GeometryPath ParseShapeGeometry(Border2 shape)
    {
        ShapeTransform geometry;
        byte[] data;
        // Stroked shapes and shapes whose geometry is not a ShapeTransform return null, so the
        // caller uses the fallback geometry.
        if (shape.GetStroke() != null)
        {
            return null;
        }

        geometry = shape.GetGeometry() as ShapeTransform;
        if (geometry == null)
        {
            return null;
        }

        data = geometry.GetData();
        return BitmapPathTracer.ParseGeometry(data, bounds);
    }

    private void ApplyClip(GeometryPath path)
    {
        PathHolder holder;
        if ((holder = (PathHolder)holders[holders.Count - 1]).Points() != null)
        {
            path.Clip(holder.Points());
        }
    }

    private void ApplyTransforms(NodeCollection points)
    {
        // Holders are walked from innermost to outermost, so a leaf inside two nested groups gets
        // the inner transform first and the outer one last; null transforms are skipped.
        for (int i = holders.Count - 1; i >= 0; i--)
        {
            PathHolder holder = (PathHolder)holders[i];
            TransformMatrix transform = TransformMatrix.NotEqual(holder.Transform(), null) ? holder.Transform() : null;
            if (TransformMatrix.NotEqual(transform, null))
            {
                points.ApplyTransform(transform);
            }
        }
    }

    private static GeometryPath GetPicturePath(IPictureElement picture)
    {
        // Pictures are traced within their own bounds, not the area passed to Create.
        return BitmapPathTracer.ParseGeometry(picture.GetGeometryData(), picture.GetBounds());
    }
}
