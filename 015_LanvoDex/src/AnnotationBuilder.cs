/*
 * Collects render nodes and turns them into path output for a canvas. ApplyEntries and
 * CollectResults both first initialize the shared function context with the canvas's initial width
 * and height. They then walk the entries in insertion order. ApplyEntries lets every node fill one
 * shared geometry, while CollectResults gathers each node's own path into a series. CollectResults
 * may then push a single three-segment path outward by half its matrix width.
 */
using System.Collections;
using System.Drawing;

internal class AnnotationBuilder
{
    public FunctionContext GetGeometry()
    {
        return this.functionContext;
    }

    /// <summary>
    /// A null caption reads as an empty string, so callers comparing captions never see null.
    /// </summary>
    public string GetCaption()
    {
        string result;
        if (this.caption == null)
        {
            result = "";
        }
        else
        {
            result = this.caption;
        }
        return result;
    }

    public void SetCaption(string value)
    {
        this.caption = value;
    }

    internal ArrayList GetEntries()
    {
        return this.entries;
    }

    /// <summary>
    /// Returns null rather than an empty geometry when no node added anything, so callers must
    /// check for null.
    /// </summary>
    internal PathGeometry2 ApplyEntries(Canvas2 canvas)
    {
        this.GetGeometry().Initialize(canvas.InitialWidth, canvas.InitialHeight);
        PathGeometry2 geometry = new PathGeometry2();
        foreach (object obj in this.GetEntries())
        {
            RenderNode node = (RenderNode)obj;
            node.ApplyFill(geometry, canvas);
        }

        bool hasItems = geometry.GetCount() != 0;
        PathGeometry2 result;
        if (hasItems)
        {
            result = geometry;
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Null nodes are dropped, so the loops that cast each entry to RenderNode never meet a null.
    /// </summary>
    internal void AddEntry(RenderNode node)
    {
        bool flag = node == null;
        if (!flag)
        {
            this.entries.Add(node);
        }
    }

    /// <summary>
    /// Nodes whose BuildPath returns null are skipped, so the series can be shorter than the entry
    /// list or empty.
    /// </summary>
    internal ChartSeriesElement CollectResults(Canvas2 canvas)
    {
        this.GetGeometry().Initialize(canvas.InitialWidth, canvas.InitialHeight);
        ChartSeriesElement series = new ChartSeriesElement();
        foreach (object obj in this.GetEntries())
        {
            RenderNode node = (RenderNode)obj;
            PathGeometry2 path = node.BuildPath(canvas);
            if (path != null)
            {
                series.AddItem(path);
            }
        }

        this.AdjustCorners(series, canvas);
        return series;
    }

    /// <summary>
    /// Runs only when the canvas is ready, the caption equals the string from PdfNamedAction.b, and
    /// the series holds exactly one geometry. That geometry must hold exactly one builder, have a
    /// non-null matrix, and that builder must have exactly three segments. Any other shape is left
    /// untouched.
    /// </summary>
    private void AdjustCorners(ChartSeriesElement series, Canvas2 canvas)
    {
        bool flag = canvas.IsReady;
        if (flag)
        {
            bool flag2 = this.GetCaption() == LanvoDex.Actions.PdfNamedAction.b("", 1);
            if (flag2)
            {
                bool flag3 = series.GetCount() == 1;
                if (flag3)
                {
                    PathGeometry2 geometry = (PathGeometry2)series.GetItem(0);
                    bool flag4 = geometry.GetCount() == 1;
                    if (flag4)
                    {
                        bool flag5 = geometry.Matrix() != null;
                        if (flag5)
                        {
                            PathBuilder4 builder = (PathBuilder4)geometry.GetItem(0);
                            bool flag6 = builder.GetCount() == 3;
                            if (flag6)
                            {
                                // Each segment's two end points move diagonally by half the matrix
                                // width. For example, width 4 gives num 2, and a first segment
                                // from (0,0) to (10,0) becomes (-2,-2) to (12,-2).
                                float num = geometry.Matrix().GetWidth() / 2f;
                                this.OffsetSegment(builder, 0, -num, -num, num, -num);
                                this.OffsetSegment(builder, 1, num, -num, num, num);
                                this.OffsetSegment(builder, 2, num, num, -num, num);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only PointListElement segments are shifted, and their list must hold at least two points
    /// because indexes 0 and 1 are read.
    /// </summary>
    private void OffsetSegment(PathBuilder4 builder, int index, float startX, float startY, float endX, float endY)
    {
        PathElement2 element = builder.GetItem(index);
        bool flag = element is PointListElement;
        if (flag)
        {
            PointListElement pointList = (PointListElement)element;
            this.OffsetPoint(pointList.Points, 0, startX, startY);
            this.OffsetPoint(pointList.Points, 1, endX, endY);
        }
    }

    /// <summary>
    /// PointF is a value type, so the moved point is written back into the list rather than changed
    /// in place.
    /// </summary>
    private void OffsetPoint(ArrayList points, int index, float dx, float dy)
    {
        PointF pointF = (PointF)points[index];
        points[index] = new PointF(pointF.X + dx, pointF.Y + dy);
    }

    private readonly FunctionContext functionContext = new FunctionContext();

    private readonly ArrayList entries = new ArrayList();

    private string caption;
}
