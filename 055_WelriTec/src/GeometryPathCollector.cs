/*
 * Walks a canvas element tree as a visitor and gathers every shape, image and polyline into one
 * GeometryPath, either for drawing or, in measure mode, just to get its bounds. Collect resets the
 * result and a stack of per-group states, then lets the root accept the visitor. VisitGroupStart
 * pushes a state holding the group's transform and optional clip figure, and VisitGroupEnd pops
 * it. Each leaf path goes through AppendPath, which clips it with the innermost group's clip and
 * then applies every open group's transform. Leaves are expected inside a group, since ApplyClip
 * reads the top state.
 */
using System.Collections;
using System.Drawing;

internal class GeometryPathCollector : ElementVisitor
{
    internal static GeometryPath CreatePath(CanvasElement root, RectangleF bounds)
    {
        GeometryPathCollector collector = new GeometryPathCollector();
        return collector.Collect(root, bounds);
    }

    internal static RectangleF GetBounds(CanvasElement root)
    {
        GeometryPathCollector collector = new GeometryPathCollector();
        // Measure mode skips image fill paths and adds placeholder figures for empty groups, so
        // the bounds cover every group.
        collector.measureOnly = true;
        GeometryPath path = collector.Collect(root, RectangleF.Empty);
        return path.Bounds;
    }

    public override void VisitGroupStart(CanvasElement group)
    {
        // A state is pushed for every group, with or without a clip, so the pop in VisitGroupEnd
        // stays paired.
        GroupState state = new GroupState(group.Transform);
        if (group.Clip != null)
        {
            ShapeBuilder builder = new ShapeBuilder();
            // The clip outline is built as a shape with a black fill and zero-width stroke,
            // converted to a path, and only its first figure is kept; a path with no figures
            // leaves Clip null, so no clipping happens.
            ShapeElement clipShape = builder.Build(group.Clip, false, false);
            clipShape.Fill = new SolidFill(KnownColors.Black);
            clipShape.Stroke.Width = 0f;
            GeometryPath clipPath = ShapeConverter.ToPath(clipShape);
            state.Clip = clipPath.FigureCount > 0 ? clipPath.GetFigure(0) : null;
        }
        groupStates.Add(state);
    }

    public override void VisitGroupEnd(CanvasElement group)
    {
        PointF[] points;                //placeholder figure of an empty group;
        // This runs before the pop below, so the placeholder point at the origin is still moved by
        // this group's transform and those of its parents.
        if (measureOnly && ((IElementContainer)group).GetChildCount() == 0)
        {
            points = new PointF[1];
            points[0] = PointF.Empty;
            this.AppendPath(new GeometryPath(new GeometryFigure(points)));
        }
        groupStates.RemoveAt(groupStates.Count - 1);
    }

    public override void VisitShape(ShapeElement shape)
    {
        GeometryPath path = CreateShapePath(shape);
        this.AppendPath(path);
    }

    public override void VisitImage(ImageElement image)
    {
        GeometryPath path = CreateImagePath(image);
        this.AppendPath(path);
    }

    public override void VisitPolyline(PolylineElement polyline)
    {
        GeometryPath path = new GeometryPath(new GeometryFigure(polyline.Points));
        this.AppendPath(path);
    }

    private void AppendPath(GeometryPath path)
    {
        // Clipping comes first, in the group's own coordinates, then each figure is transformed
        // out to the root's space.
        ApplyClip(path);
        for (int i = 0; i < path.FigureCount; i++)
        {
            ApplyTransforms(path.GetFigure(i));
            if (!measureOnly)
                result.AddFigure(path.GetFigure(i));
            else
                result.AttachFigure(path.GetFigure(i));
        }
    }

    private GeometryPath Collect(CanvasElement root, RectangleF bounds)
    {
        // Each call starts a fresh result and state stack, so nothing from an earlier walk carries
        // over.
        this.bounds = bounds;
        result = new GeometryPath();
        groupStates = new ArrayList();
        ((IVisitableElement)root).Accept(this);
        return result;
    }

    private GeometryPath CreateShapePath(ShapeElement shape)
    {
        GeometryPath path = null;
        // Image fill paths are tried only when drawing; if that gives null, the shape's outline
        // from ShapeConverter is used.
        if (!measureOnly)
            path = CreateImageFillPath(shape);
        if (path == null)
            path = ShapeConverter.ToPath(shape);
        return path;
    }

    private GeometryPath CreateImageFillPath(ShapeElement shape)
    {
        // Only unstroked shapes whose fill is an ImageFill get a path from the fill content, sized
        // to the bounds given to CreatePath.
        if (shape.Stroke != null)
            return null;

        ImageFill fill = shape.Fill as ImageFill;
        if (fill == null)
            return null;

        return PathFactory.Create(fill.Content, bounds);
    }

    private void ApplyClip(GeometryPath path)
    {
        // Only the innermost group's clip is applied here.
        GroupState state = (GroupState)groupStates[groupStates.Count - 1];
        if (state.Clip != null)
            path.Clip(state.Clip);
    }

    private void ApplyTransforms(GeometryFigure figure)
    {
        // Walks from the innermost group outward, so a figure in a group nested inside another
        // gets the inner transform first, then the outer one.
        for (int i = groupStates.Count - 1; i >= 0; i--)
        {
            GroupState state = (GroupState)groupStates[i];
            TransformMatrix transform = TransformMatrix.Differs(state.Transform, null) ? state.Transform : null;
            if (TransformMatrix.Differs(transform, null))
                figure.Transform(transform);
        }
    }

    private static GeometryPath CreateImagePath(ImageElement image)
    {
        return PathFactory.Create(image.Content, image.Bounds);
    }

    public GeometryPathCollector()
    {
    }

    private bool measureOnly;
    private GeometryPath result;
    private RectangleF bounds;
    private ArrayList groupStates;
}
