/*
 * Lays out and draws a chart's plot area into its own shape group, then shifts that group to the
 * plot bounds' origin. Draw measures first: each chart group gets a plane, and the largest margins
 * across all planes are applied to every plane. It then draws the background inside those margins,
 * and after that each group's plot, clipped to its plot bounds. Planes are cached by axis pair, so
 * groups sharing axes share one plane.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class PlotAreaRenderer
{
    private readonly ChartSeriesRenderer _plotArea;
    private readonly FrameInfo _frame;
    private readonly RenderContext3 _context;
    private readonly RectangleF _bounds;
    private readonly RectangleF _frameBounds;
    /// <summary>
    /// Running maxima of plane margins, starting at 0 and raised by UpdateMargins.
    /// </summary>
    private float _left;
    private float _right;
    private float _top;
    private float _bottom;
    /// <summary>
    /// Maps the key from GetPlaneKey to its ChartDrawContext. It is filled lazily by GetPlane.
    /// </summary>
    private Hashtable _planes = new Hashtable();

    internal PlotAreaRenderer(FrameInfo frame, RenderContext3 context, RectangleF bounds)
    {
        _frame = frame;
        _plotArea = frame.PlotArea;
        _frameBounds = bounds;
        // Axis offsets shift the working bounds. _frameBounds keeps the given rectangle, whose
        // size the pie renderer receives.
        _bounds = ChartGeometry.OffsetRectangle(bounds, _plotArea.Axes, context);
        _context = context;
    }

    internal void Draw()
    {
        ShapeGroup2 group = new ShapeGroup2();
        _context.PushGroup(group);
        // Measuring must come first, because the background's inner bounds use the margins it
        // sets.
        MeasurePlots();
        DrawBackground();
        DrawPlots();
        group.Transform = new TransformMatrix3();
        // Drawing uses coordinates relative to the plot bounds, and this translation places the
        // whole group at them.
        group.Transform.Translate(_bounds.X, _bounds.Y);
        _context.PopGroup();
    }

    private void DrawBackground()
    {
        FillStyle fill;
        if (_frame.ChartSheet != null)
        {
            fill = _context.Theme.SheetPlotAreaStyle;
        }
        else
        {
            fill = _context.Theme.PlotAreaStyle;
        }

        RectangleF bounds = GetInnerBounds();
        PdfPath2 path = PdfPath2.FromRectangle(bounds);
        // The fill can come from the plot area layout as well as the theme.
        ChartGeometry.DrawPlotSeries(path, _plotArea.Layout, null, fill, 1);

        // A path is added only when it ends with a visible fill, so a plot area with no fill adds
        // no shape.
        if (path.Fill != null && !path.Fill.IsNone)
        {
            _context.CurrentGroup.Add(path);
        }
    }

    private void MeasurePlots()
    {
        _plotArea.Arrange(_bounds, _context);
        foreach (ChartModel group in _plotArea.Groups)
        {
            ChartDrawContext plane = GetPlane(group);
            UpdateMargins(plane);
        }

        // Every plane receives the same maximum margins, so all plots share one inner rectangle.
        foreach (DictionaryEntry entry in _planes)
        {
            ChartDrawContext plane = (ChartDrawContext)entry.Value;
            plane.SetMargins(_left, _right, _top, _bottom);
        }
    }

    private void UpdateMargins(ChartDrawContext plane)
    {
        // Example: planes with left margins 12 and 30 leave _left at 30.
        _left = Math.Max(_left, plane.LeftMargin);
        _right = Math.Max(_right, plane.RightMargin);
        _top = Math.Max(_top, plane.TopMargin);
        _bottom = Math.Max(_bottom, plane.BottomMargin);
    }

    private ChartDrawContext GetPlane(ChartModel group)
    {
        object key = GetPlaneKey(group);
        ChartDrawContext plane = (ChartDrawContext)_planes[key];
        // Groups with the same key get the same cached plane, so shared axes are measured and
        // drawn once.
        if (plane != null)
        {
            return plane;
        }

        // Radar, pie-family and surface types get their own planes. Other types get an axis view
        // when horizontal and a CartesianPlane otherwise.
        switch (group.ChartType)
        {
            case DmlChartType.RadarChart:
                plane = new PolarChartPlane((GroupSeriesView)group, _context, _bounds, IsInnerLayout);
                break;
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                plane = new PieChartRenderer(_frame, _context, _bounds, _frameBounds.Size, IsInnerLayout);
                break;
            case DmlChartType.SurfaceChart:
            case DmlChartType.Surface3DChart:
                plane = new SurfaceChartPlane(_frame, (ChartTypeSettings)group, _context, _bounds, IsInnerLayout);
                break;
            default:
                if (group.IsHorizontal)
                {
                    plane = new ChartAxisView(_frame, (ChartTypeSettings)group, _context, _bounds, IsInnerLayout);
                }
                else
                {
                    plane = new CartesianPlane(_frame, (GroupSeriesView)group, _context, _bounds, IsInnerLayout);
                }
                break;
        }

        _planes[key] = plane;
        return plane;
    }

    private static long GetPlaneKey(ChartModel group)
    {
        // Every group without axes shares key 0, and therefore one plane.
        if (!group.HasAxes)
        {
            return 0L;
        }

        GroupSeriesView view = (GroupSeriesView)group;
        long primaryId = view.PrimaryAxis.AxisId;
        long secondaryId = view.SecondaryAxis.AxisId;
        // The primary id goes in the high 32 bits. Example: primary 1 and secondary 2 give
        // 4294967298.
        return (primaryId << 32) + secondaryId;
    }

    private void DrawPlots()
    {
        foreach (ChartModel group in _plotArea.Groups)
        {
            DrawPlot(group);
        }
    }

    private void DrawPlot(ChartModel group)
    {
        ChartDrawContext plane = GetPlane(group);
        // Background and axes are drawn outside the clip, so they are not cut off at the plot
        // bounds.
        plane.DrawBackground();
        plane.DrawAxes();

        ShapeGroup2 clipGroup = new ShapeGroup2();
        RectangleF plotBounds = plane.PlotBounds;
        // An empty plot rectangle leaves the clip group unclipped.
        if (!plotBounds.IsEmpty)
        {
            clipGroup.SetClip(PdfPath2.FromRectangle(plane.PlotBounds));
        }

        _context.PushGroup(clipGroup);
        group.Render(plane, _context);
        _context.PopGroup();
        // Overlay and foreground come after the clip group is popped, so they can extend past the
        // plot bounds.
        group.RenderOverlay(_context);
        plane.DrawForeground();
    }

    internal RectangleF GetInnerBounds()
    {
        if (_frame.ChartSheet != null)
        {
            // A chart sheet uses the full bounds from the group origin and ignores margins.
            return new RectangleF(0f, 0f, _bounds.Width, _bounds.Height);
        }
        return new RectangleF(_left, _top, InnerWidth, InnerHeight);
    }

    private float InnerWidth
    {
        get { return _bounds.Width - (_left + _right); }
    }

    private float InnerHeight
    {
        get { return _bounds.Height - (_top + _bottom); }
    }

    private bool IsInnerLayout
    {
        get
        {
            if (_plotArea.Axes != null)
            {
                // Inner layout applies only when the axes target Inner. It is false when there are
                // no axes.
                return _plotArea.Axes.LayoutTarget == LayoutTarget.Inner;
            }
            return false;
        }
    }
}
