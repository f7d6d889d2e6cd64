/*
 * Walks a container tree and gathers the outlines of its shapes, rectangles and polylines into one
 * PathShape. Each container visit pushes a Frame holding the container's transform and an optional
 * clip built from its clip shape, and its close visit pops it, so the two must pair up. Every
 * collected path gets the top frame's clip and then the transforms of all open frames, innermost
 * first. Render gathers plain paths for a given area, while MeasureBounds switches to closed mode,
 * where paths are added as regions, empty containers contribute one origin point and the bounds of
 * the result are returned.
 */
using System.Collections;
using System.Drawing;

internal class OutlineCollector : ShapeVisitor
{
    /// <summary>
    /// Set only by MeasureBounds; chooses regions over paths and turns off image-fill outlines.
    /// </summary>
    private bool isClosed;
    private PathShape result;
    /// <summary>
    /// Area handed to ShapeFactory for image-filled shapes; RectangleF.Empty when measuring.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Frames of the open containers, outermost first; must be non-empty whenever an outline is
    /// added.
    /// </summary>
    private ArrayList stack;

    internal static PathShape Render(ContainerBlock container, RectangleF area)
    {
        var collector = new OutlineCollector();
        return collector.Collect(container, area);
    }

    internal static RectangleF MeasureBounds(ContainerBlock container)
    {
        var collector = new OutlineCollector();
        collector.isClosed = true;
        var outline = collector.Collect(container, RectangleF.Empty);
        return outline.GetBounds();
    }

    public override void VisitRoot(ContainerBlock container)
    {
        Frame frame = new Frame(container.GetTransform());
        if (container.GetClipShape() != null)
        {
            // The clip shape is recloned with a solid fill and zero stroke width, so
            // OutlineBuilder traces its geometry without stroke offsets; only its first path
            // becomes the clip, or none if it has no paths.
            ShapeCloner cloner = new ShapeCloner();
            IRenderPass clipShape = cloner.CloneShape(container.GetClipShape(), false, false);
            clipShape.SetFill(new PatternSpec(FilterDefaults.SolidColor));
            clipShape.GetStroke().SetWidth(0f);
            PathShape clipOutline = OutlineBuilder.Build(clipShape);
            frame.SetClip(clipOutline.GetCount() > 0 ? clipOutline.GetPath(0) : null);
        }
        this.stack.Add(frame);
    }

    public override void VisitClose(ContainerBlock container)
    {
        // This runs before the pop, so the single origin point still gets this container's clip
        // and transforms and the empty container counts in the measured bounds.
        if (isClosed && ((CompositeElement)container).ChildCount() == 0)
        {
            PointF[] empty = new PointF[1];
            empty[0] = PointF.Empty;
            this.AddOutline(new PathShape(new PointList(empty)));
        }
        this.stack.RemoveAt(this.stack.Count - 1);
    }

    public override void VisitShape(IRenderPass shape)
    {
        PathShape outline = this.GetOutline(shape);
        this.AddOutline(outline);
    }

    public override void VisitRect(IRectShape rect)
    {
        PathShape outline = GetRectOutline(rect);
        this.AddOutline(outline);
    }

    public override void VisitPoints(PolylineElement polyline)
    {
        var outline = new PathShape(new PointList(polyline.GetPoints()));
        this.AddOutline(outline);
    }

    private void AddOutline(PathShape outline)
    {
        // Only the top frame's clip is attached; clips of outer frames are not added here.
        this.ApplyFrameClip(outline);
        for (var index = 0; index < outline.GetCount(); index++)
        {
            ApplyFrameTransforms(outline.GetPath(index));
            if (isClosed)
            {
                result.AddRegion(outline.GetPath(index));
            }
            else
            {
                result.AddPath(outline.GetPath(index));
            }
        }
    }

    private PathShape Collect(ContainerBlock container, RectangleF area)
    {
        this.bounds = area;
        this.result = new PathShape();
        this.stack = new ArrayList();
        ((IPathElement)container).Accept(this);
        return this.result;
    }

    private PathShape GetOutline(IRenderPass shape)
    {
        PathShape outline = null;
        // Only in open mode can a stroke-less image fill be outlined over bounds by ShapeFactory;
        // otherwise, or when that gives null, OutlineBuilder traces the geometry.
        if (!this.isClosed)
        {
            outline = this.GetFillOutline(shape);
        }
        if (outline == null)
        {
            outline = OutlineBuilder.Build(shape);
        }
        return outline;
    }

    private PathShape GetFillOutline(IRenderPass shape)
    {
        if (shape.GetStroke() != null)
        {
            return null;
        }
        ImageFill fill = shape.GetFill() as ImageFill;
        if (fill == null)
        {
            return null;
        }
        return ShapeFactory.Create(fill.GetSource(), this.bounds);
    }

    private void ApplyFrameClip(PathShape outline)
    {
        Frame frame = (Frame)this.stack[this.stack.Count - 1];
        if (frame.GetClip() != null)
        {
            outline.AddClip(frame.GetClip());
        }
    }

    private void ApplyFrameTransforms(PointList points)
    {
        // Walking from the top down applies the innermost transform first, e.g. frames [T1, T2]
        // map each point by T2 and then by T1.
        for (int index = this.stack.Count - 1; index >= 0; index--)
        {
            var frame = (Frame)this.stack[index];
            PathTransform transform = frame.GetTransform();
            if (transform != null)
            {
                points.ApplyTransform(transform);
            }
        }
    }

    private static PathShape GetRectOutline(IRectShape rect)
    {
        // Rectangles use their own bounds, not the collector's area.
        return ShapeFactory.Create(rect.GetSource(), rect.GetBounds());
    }
}
