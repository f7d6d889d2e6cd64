/*
 * Walks a shape group as a visitor and gathers outline paths for path, image and polyline shapes,
 * either keeping the paths or only growing their combined bounds. Each group pushes a state with
 * its transform and optional clip on entry and pops it on exit. Every collected path takes the
 * innermost group's transform and then the clip of every enclosing group. Collect and GetBounds
 * each use a fresh collector, and Run resets the result and the state stack before the walk.
 */
using WelriTec;
using WelriTec.Core.Graphics;
using WelriTec.Interface;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class ShapeOutlineCollector : ShapeVisitor
{
    internal static OutlinePathCollection Collect(ShapeGroup group, RectangleF area)
    {
        ShapeOutlineCollector collector = new ShapeOutlineCollector();
        return collector.Run(group, area);
    }

    /// <summary>
    /// In bounds mode paths only extend the result's bounds and image-filled paths fall back to
    /// their geometric outline, so the area goes unused and RectangleF.Empty is passed.
    /// </summary>
    internal static RectangleF GetBounds(ShapeGroup group)
    {
        ShapeOutlineCollector collector = new ShapeOutlineCollector
            {
                boundsOnly = true
            };
        OutlinePathCollection paths = collector.Run(group, RectangleF.Empty);
        return paths.GetBounds();
    }

    public override void VisitGroupStart(ShapeGroup group)
    {
        // The clip is built as a filled path with a zero-width stroke and then outlined; only the
        // first outline path becomes the clip, and an empty outline leaves the clip null.
        GroupState state = new GroupState(group.GetTransform());
        if (group.GetClipData() != null)
        {
            ClipShapeBuilder builder = new ClipShapeBuilder();
            PathShape clipShape = builder.Build(group.GetClipData(), false, false);
            clipShape.SetFill(new SolidFill(ColorConstants.Default));
            clipShape.GetStroke().SetWidth(0f);
            OutlinePathCollection clipPaths = ShapeOutlineBuilder.CreateOutline(clipShape);
            state.SetClip(clipPaths.GetCount() > 0 ? clipPaths.GetItem(0) : null);
        }
        states.Add(state);
    }

    public override void VisitGroupEnd(ShapeGroup group)
    {
        // In bounds mode an empty group still adds one point at the origin; it is added before the
        // pop so the group's own transform and clips apply to it.
        if (boundsOnly && ((GroupShape)group).GetChildCount() == 0)
        {
            PointF[] points = new PointF[1];
            points[0] = PointF.Empty;
            this.AddPaths(new OutlinePathCollection(new OutlinePath(points)));
        }
        states.RemoveAt(states.Count - 1);
    }

    public override void VisitPath(PathShape shape)
    {
        OutlinePathCollection paths = GetPathOutline(shape);
        this.AddPaths(paths);
    }

    public override void VisitImage(ImageShape shape)
    {
        OutlinePathCollection paths = GetImageOutline(shape);
        this.AddPaths(paths);
    }

    public override void VisitPolyline(PolylineShape shape)
    {
        OutlinePathCollection paths = new OutlinePathCollection(new OutlinePath(shape.GetPoints()));
        this.AddPaths(paths);
    }

    /// <summary>
    /// Transforms are applied to the whole collection first, then clips path by path. It reads the
    /// top of the state stack, so it needs an enclosing VisitGroupStart.
    /// </summary>
    private void AddPaths(OutlinePathCollection paths)
    {
        ApplyTransform(paths);
        for (int i = 0; i < paths.GetCount(); i++)
        {
            ApplyClips(paths.GetItem(i));
            if (boundsOnly)
                result.IncludeBounds(paths.GetItem(i));
            else
                result.Add(paths.GetItem(i));
        }
    }

    private OutlinePathCollection Run(ShapeGroup group, RectangleF area)
    {
        this.area = area;
        result = new OutlinePathCollection();
        states = new ArrayList();
        ((ShapeElement)group).Accept(this);
        return result;
    }

    private OutlinePathCollection GetPathOutline(PathShape shape)
    {
        OutlinePathCollection paths = null;
        if (!boundsOnly)
            paths = this.GetFillImageOutline(shape);
        if (paths == null)
            paths = ShapeOutlineBuilder.CreateOutline(shape);
        return paths;
    }

    private OutlinePathCollection GetFillImageOutline(PathShape shape)
    {
        ImageFill fill = shape.GetFill() as ImageFill;
        if (fill == null)
            return null;

        // A stroked shape is outlined by its geometry even when it has an image fill.
        if (shape.GetStroke() != null)
            return null;

        return ImageOutlineBuilder.Build(fill.GetImage(), area);

    }

    private void ApplyTransform(OutlinePathCollection paths)
    {
        // Only the top state's transform is applied; a null transform leaves the paths unchanged.
        GroupState state = (GroupState)states[states.Count - 1];
        if (state.GetTransform() != null)
            paths.Transform(state.GetTransform());
    }

    private void ApplyClips(OutlinePath path)
    {
        // Walks from the innermost group to the outermost, applying each clip that is set.
        for (int i = states.Count - 1; i >= 0; i--)
        {
            GroupState state = (GroupState)states[i];
            ClipRegion clip = state.GetClip();
            if (clip != null)
                path.ApplyClip(clip);
        }
    }

    /// <summary>
    /// Image shapes are traced within their own bounds, unlike image fills, which use the area
    /// given to Collect.
    /// </summary>
    private static OutlinePathCollection GetImageOutline(ImageShape shape)
    {
        return ImageOutlineBuilder.Build(shape.GetImage(), shape.GetBounds());
    }
}
