/*
 * Walks an export context as a path visitor and flattens every visited element, region and polygon
 * into one layout path. Text visits push a layout item carrying the current transform and an
 * optional clip, and line visits pop it, so the items list acts as a stack that must stay
 * balanced. Each added path takes the innermost item's clip and then every stacked transform. The
 * same walk serves two modes: full layout within given bounds, and bounds measurement, which skips
 * geometry parsing and adds an origin point for empty lines.
 */
using System.Collections;
using System.Drawing;

internal class LayoutBuilder : PathVisitor
{
    /// <summary>
    /// When true, geometry parsing is skipped, figures are added rather than appended, and empty
    /// lines contribute an origin point.
    /// </summary>
    private bool measureOnly;
    private LayoutPath result;
    private RectangleF bounds;
    /// <summary>
    /// Stack of LayoutItem objects; the last entry is the innermost text scope.
    /// </summary>
    private ArrayList layoutItems;

    internal static LayoutPath CreateLayout(ExportContext context, RectangleF bounds)
    {
        LayoutBuilder builder = new LayoutBuilder();
        return builder.Build(context, bounds);
    }

    /// <summary>
    /// Runs the walk in measure mode with empty bounds and returns the extent of all collected
    /// figures.
    /// </summary>
    internal static RectangleF MeasureBounds(ExportContext context)
    {
        LayoutBuilder builder = new LayoutBuilder();
        builder.measureOnly = true;
        LayoutPath path = builder.Build(context, RectangleF.Empty);
        return path.GetBounds();
    }

    public override void VisitText(ExportContext context)
    {
        LayoutItem item = new LayoutItem(context.GetTransform());
        if (context.GetClipPath() != null)
        {
            PathCopier copier = new PathCopier();
            // Copies the clip node and gives the copy a default solid fill and a zero stroke width
            // before conversion; only the first resulting figure becomes the clip, or none when
            // conversion yields no figure.
            IElement clipElement = copier.CopyNode(context.GetClipPath(), false, false);
            clipElement.SetFill(new SolidFill(CurveHandlers.DefaultColor));
            clipElement.GetStroke().SetWidth(0f);
            LayoutPath clipPath = LayoutConverter.Create(clipElement);
            item.Clip = clipPath.Count > 0 ? clipPath.GetFigure(0) : null;
        }
        layoutItems.Add(item);
    }

    public override void VisitLine(ExportContext context)
    {
        // During measurement an empty line adds one point at the origin, so it still contributes
        // its transformed position to the bounds.
        if (measureOnly && ((IContainerNode)context).GetChildCount() == 0)
        {
            PointF[] points = new PointF[1];
            points[0] = PointF.Empty;
            AddPath(new LayoutPath(new PointList(points)));
        }
        // Pops the item pushed by the matching text visit; this runs for every line, with or
        // without children.
        layoutItems.RemoveAt(layoutItems.Count - 1);
    }

    public override void VisitElement(IElement element)
    {
        LayoutPath path = GetElementPath(element);
        AddPath(path);
    }

    public override void VisitRegion(LayoutRegion region)
    {
        LayoutPath path = ParseRegion(region);
        AddPath(path);
    }

    public override void VisitPolygon(IPathContext context)
    {
        LayoutPath path = new LayoutPath(new PointList(context.GetPoints()));
        AddPath(path);
    }

    /// <summary>
    /// Needs at least one stacked item; the clip comes only from the innermost item, while
    /// transforms come from all of them.
    /// </summary>
    private void AddPath(LayoutPath path)
    {
        ApplyClip(path);
        for (int i = 0; i < path.Count; i++)
        {
            ApplyTransforms(path.GetFigure(i));
            if (measureOnly)
            {
                result.AddFigure(path.GetFigure(i));
            }
            else
            {
                result.AppendFigure(path.GetFigure(i));
            }
        }
    }

    private LayoutPath Build(ExportContext context, RectangleF bounds)
    {
        this.bounds = bounds;
        result = new LayoutPath();
        layoutItems = new ArrayList();
        ((IVisitable)context).Accept((PathVisitor)this);
        return result;
    }

    /// <summary>
    /// Layout mode first tries parsing the element's geometry data within the builder's bounds;
    /// measure mode, or a null parse result, falls back to LayoutConverter.
    /// </summary>
    private LayoutPath GetElementPath(IElement element)
    {
        LayoutPath path = null;
        if (!measureOnly)
        {
            path = ParseElement(element);
        }
        if (path == null)
        {
            path = LayoutConverter.Create(element);
        }
        return path;
    }

    private LayoutPath ParseElement(IElement element)
    {
        // Stroked elements and elements without IGeometryData return null, so the caller uses the
        // converter instead.
        if (element.GetStroke() != null)
        {
            return null;
        }
        IGeometryData geometry = element.GetGeometry() as IGeometryData;
        if (geometry == null)
        {
            return null;
        }
        return GeometryParser.ParseGeometry(geometry.GetData(), bounds);
    }

    private void ApplyClip(LayoutPath path)
    {
        LayoutItem item = (LayoutItem)layoutItems[layoutItems.Count - 1];
        if (item.Clip != null)
        {
            path.SetClip(item.Clip);
        }
    }

    private void ApplyTransforms(PointList points)
    {
        // Applies transforms innermost first: with items [A, B], the points go through B and then
        // through A.
        for (int i = layoutItems.Count - 1; i >= 0; i--)
        {
            LayoutItem item = (LayoutItem)layoutItems[i];
            AffineTransform transform = item.Transform != null ? item.Transform : null;
            if (transform != null)
            {
                points.Transform(transform);
            }
        }
    }

    private static LayoutPath ParseRegion(LayoutRegion region)
    {
        // Uses the region's own bounds rather than the builder's bounds.
        return GeometryParser.ParseGeometry(region.GetData(), region.GetBounds());
    }
}
