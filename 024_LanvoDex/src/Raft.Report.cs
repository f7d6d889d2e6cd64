/*
 * Lays out chart label text into a framed group, positions labels around an elliptical sector, and
 * supplies per-series style and marker settings. LabelLayout2 lays out either literal text or a
 * plot area built from the source data, adds an optional border, and shifts the result so its
 * content starts at the origin. LabelPlacer takes a LabelLayout and yields an inner and an outer
 * point on ellipses derived from the anchor bounds, reporting whether a label centred on the inner
 * point fits in the sector. SeriesMarkerStyles and ThemedSeriesStyle pick a StyleEntry by the
 * context's style id. SeriesMarker holds a marker's style, clamped size and lazily created lines.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

/// <summary>
/// Holds a laid-out label group together with the bounds of its content, measured from the origin.
/// </summary>
internal class LabelLayout2
{
    private readonly LayoutElement2 group;
    private readonly RectangleF bounds;

    private LabelLayout2(LayoutElement2 group, RectangleF bounds)
    {
        this.group = group;
        this.bounds = bounds;
    }

    /// <summary>
    /// The bounds are RectangleF.Empty, so IsBoundsEmpty reports true for this instance.
    /// </summary>
    internal static LabelLayout2 CreateEmpty()
    {
        return new LabelLayout2(new LayoutElement2(), RectangleF.Empty);
    }

    /// <summary>
    /// Merges the workbook's run and paragraph properties with the given ones and lays out the
    /// source inside a box that is the given width wide and as tall as the plot. It then measures
    /// the content, frames it with a border and moves everything so the content's corner sits at
    /// (0,0).
    /// </summary>
    internal static LabelLayout2 Create(ChartDataSource source, ChartWorkbook workbook, ChartLines lines, RunProperties runProperties, ParagraphProperties paragraphProperties, float width, ChartContext context, FillStyle fillStyle, bool useLinesForBorder)
    {
        RunProperties baseRunProperties;
        if (workbook == null)
        {
            baseRunProperties = new RunProperties();
        }

        else
        {
            baseRunProperties = workbook.Style;
        }

        RunProperties textRunProperties = baseRunProperties;
        textRunProperties.CopyFrom(runProperties);
        ParagraphProperties baseParagraphProperties;
        if (workbook != null)
        {
            baseParagraphProperties = workbook.DataTable.GetParagraphProperties();
        }

        else
        {
            baseParagraphProperties = new ParagraphProperties();
        }

        ParagraphProperties textParagraphProperties = baseParagraphProperties;
        textParagraphProperties.ApplyFrom(paragraphProperties);
        // Literal text goes through the string-collection overload and gets the caller's own run
        // and paragraph properties, not the merged ones.
        if (source.GetSourceType() == ChartDataSourceType.Literal)
        {
            return Create(ChartFormatHelper.CreateStringCollection(source.GetText()), workbook, lines, runProperties, paragraphProperties, width, context, fillStyle, useLinesForBorder);
        }

        // Only the width constrains the layout; the height comes from the plot size in the
        // context.
        RectangleF layoutRect = new RectangleF(0.0f, 0.0f, width, context.PlotSize().Height);
        PlotArea plotArea = new PlotArea();
        plotArea.SetData(source.GetData());
        if (workbook != null)
        {
            plotArea.GetContent().GetLayout().Apply(workbook.LayoutOptions);
        }

        // Each table in the laid-out content receives the merged paragraph properties, and its tab
        // stops take the merged run properties.
        foreach (ChartDataTable table in plotArea.GetContent().GetTables())
        {
            table.GetParagraphProperties().ApplyFrom(textParagraphProperties);
            table.GetParagraphProperties().TabStops().CopyFrom(textRunProperties);
        }

        RenderContext2 renderContext = new RenderContext2(context.GetRenderSettings());
        TreeNode content = plotArea.Layout(renderContext, layoutRect, new ChartLayoutOptions2(0.0, 0.0, null, null, fillStyle.GetTextProperties(), new ChartFont()), true);
        BoundsMeasurer measurer = new BoundsMeasurer();
        RectangleF contentBounds = measurer.MeasureBounds(content);
        float halfLineWidth = context.GetBorderLine().Width / 2.0f;
        // The frame is widened by half the border width on each side so the stroke sits outside
        // the content; the top edge is likewise shifted up by half a line width.
        LineShape border = LineShape.FromRectangle(new RectangleF(contentBounds.X - halfLineWidth, contentBounds.Y - halfLineWidth, contentBounds.Width + 2.0f * halfLineWidth, contentBounds.Height + 2.0f * halfLineWidth));
        // The border is formatted twice: first as a series shape, then as a plot element. The
        // second pass uses the caller's lines only when useLinesForBorder is set, and an empty
        // ChartLines otherwise.
        border.ApplyFormat(ChartFormatHelper.BuildSeriesRenderer(lines, fillStyle, 0, border));
        ChartLines borderLines;
        if (useLinesForBorder)
        {
            borderLines = lines;
        }

        else
        {
            borderLines = new ChartLines();
        }

        border.ApplyFormat(ChartFormatHelper.BuildPlotElement(borderLines, fillStyle, 0));
        LayoutElement2 result = new LayoutElement2();
        // The border is added only if formatting left something to draw. The content is added
        // after it.
        if (ChartFormatHelper.HasRenderableContent(border))
        {
            result.Add3(border);
        }

        result.Add3(content);
        result.SetParentElement(new TransformMatrix2());
        // Example: content bounds (10, 20, 100, 40) with a border width of 2 give a border
        // rectangle of (9, 19, 102, 42). After this translation that rectangle is at (-1, -1),
        // while the reported bounds are (0, 0, 100, 40), so the stroke extends half a line past
        // them.
        result.Page().Translate(-contentBounds.X, -contentBounds.Y);
        return new LabelLayout2(result, new RectangleF(0.0f, 0.0f, contentBounds.Width, contentBounds.Height));
    }

    [SpecialName]
    internal bool IsBoundsEmpty()
    {
        return bounds.IsEmpty;
    }

    [SpecialName]
    internal LayoutElement2 Group()
    {
        return group;
    }

    [SpecialName]
    internal RectangleF Bounds()
    {
        return bounds;
    }
}
/// <summary>
/// Computes where a label goes for a sector. Construction normalizes the sector and builds the
/// inner and outer ellipses; TryComputePositions then evaluates both ellipses at the same adjusted
/// angle.
/// </summary>
internal class LabelPlacer
{
    private readonly LabelLayout layout;
    private readonly double startAngle;
    private readonly double rotation;
    private readonly double endAngle;
    private readonly RectangleF innerBounds;
    private readonly RectangleF outerBounds;

    private LabelPlacer(LabelLayout layout)
    {
        this.layout = layout;
        double start;
        double sweep;
        start = layout.get_StartAngle();
        sweep = layout.get_SweepAngle();
        // A negative sweep is turned into a positive one that starts at its other end. For
        // example, start 90 with sweep -30 becomes start 60 with sweep 30, which ends at 90.
        if (sweep < 0.0)
        {
            start += sweep;
            sweep = Math.Abs(sweep);
        }

        startAngle = MathUtil2.NormalizeAngle(start);
        rotation = layout.get_Rotation();
        endAngle = MathUtil2.NormalizeAngle(startAngle + sweep);
        innerBounds = ComputeInnerBounds();
        outerBounds = ComputeOuterBounds();
    }

    internal static bool TryGetPositions(LabelLayout layout, out PointF innerPosition, out PointF outerPosition)
    {
        LabelPlacer placer = new LabelPlacer(layout);
        return placer.TryComputePositions(out innerPosition, out outerPosition);
    }

    /// <summary>
    /// Both out points are always assigned, even when the result is false. The result only says
    /// whether a label centred on the inner point has all four corners inside the sector.
    /// </summary>
    private bool TryComputePositions(out PointF innerPosition, out PointF outerPosition)
    {
        double offset = ComputeRotationOffset();
        innerPosition = GetPointOnEllipse(innerBounds, (rotation - offset));
        outerPosition = GetPointOnEllipse(outerBounds, (rotation - offset));
        return IsLabelInsideSector(layout, innerPosition);
    }

    /// <summary>
    /// When the anchor is not near-circular (width and height differ by more than the tolerance
    /// passed to AreClose), no correction is made. Otherwise a trial label is placed at the plain
    /// rotation, and the angles of its corners about the anchor centre are taken.
    /// </summary>
    private double ComputeRotationOffset()
    {
        RectangleF anchorBounds = layout.get_AnchorBounds();
        if (!MathUtil2.AreClose(anchorBounds.Width, layout.get_AnchorBounds().Height, 1.0))
        {
            return 0.0;
        }

        PointF labelPosition = GetPointOnEllipse(innerBounds, rotation);
        RectangleF labelRect = GetLabelRectangle(layout, labelPosition);
        double[] cornerAngles = new double[4] { GetAngle(new PointF(labelRect.Left, labelRect.Top), layout.get_AnchorCenter()), GetAngle(new PointF(labelRect.Left, labelRect.Bottom), layout.get_AnchorCenter()), GetAngle(new PointF(labelRect.Right, labelRect.Top), layout.get_AnchorCenter()), GetAngle(new PointF(labelRect.Right, labelRect.Bottom), layout.get_AnchorCenter()) };
        double minDifference = double.MaxValue;
        double maxDifference = double.MinValue;
        // minDifference is the smallest signed offset of any corner from the start edge, and
        // maxDifference is the largest from the end edge. Their mean is the offset subtracted from
        // the rotation.
        for (int i = 0; i < cornerAngles.Length; i++)
        {
            minDifference = Math.Min(minDifference, GetAngleDifference(startAngle, cornerAngles[i]));
            maxDifference = Math.Max(maxDifference, GetAngleDifference(endAngle, cornerAngles[i]));
        }

        return (maxDifference + minDifference) / 2;
    }

    /// <summary>
    /// Shrinks the anchor so a label centred on the result stays inside it. The shrink uses the
    /// label's diagonal plus half the padding. Example: a 30x40 label with padding 10 gives 50 + 5
    /// = 55, so a 200x200 anchor becomes an inset of 27.5 per side, 145 wide and high.
    /// </summary>
    private RectangleF ComputeInnerBounds()
    {
        RectangleF labelBounds = layout.get_LabelBounds();
        float padding = layout.get_LabelPadding();
        float diagonal = (float)Math.Sqrt(labelBounds.Width * labelBounds.Width + labelBounds.Height * labelBounds.Height) + padding / 2;
        RectangleF anchorBounds = layout.get_AnchorBounds();
        if (MathUtil2.AreClose(anchorBounds.Width, anchorBounds.Height, 1.0))
        {
            return new RectangleF(anchorBounds.X + diagonal / 2, anchorBounds.Y + diagonal / 2, anchorBounds.Width - diagonal, anchorBounds.Height - diagonal);
        }

        // For a non-circular anchor, the vertical inset is instead the label height plus padding
        // on each side.
        return new RectangleF(anchorBounds.X + diagonal / 2, anchorBounds.Y + (labelBounds.Height + padding), anchorBounds.Width - diagonal, anchorBounds.Height - (labelBounds.Height + padding) * 2);
    }

    /// <summary>
    /// Grows the anchor by the label size plus twice the padding, split evenly between both sides.
    /// Example: a 30x40 label with padding 10 adds 25 left and right and 30 top and bottom.
    /// </summary>
    private RectangleF ComputeOuterBounds()
    {
        RectangleF labelBounds = layout.get_LabelBounds();
        RectangleF anchorBounds = layout.get_AnchorBounds();
        float extraWidth = labelBounds.Width + layout.get_LabelPadding() * 2;
        float extraHeight = labelBounds.Height + layout.get_LabelPadding() * 2;
        return new RectangleF(anchorBounds.X - extraWidth / 2, anchorBounds.Y - extraHeight / 2, anchorBounds.Width + extraWidth, anchorBounds.Height + extraHeight);
    }

    /// <summary>
    /// Uses the layout's raw start and sweep; IsPointInsideSector does its own normalization.
    /// </summary>
    private static bool IsLabelInsideSector(LabelLayout layout, PointF position)
    {
        RectangleF labelRect = GetLabelRectangle(layout, position);
        return IsRectangleInsideSector(labelRect, layout.get_AnchorCenter(), layout.get_StartAngle(), layout.get_SweepAngle(), layout.get_AnchorHalfWidth(), layout.get_AnchorHalfHeight());
    }

    /// <summary>
    /// The transform centres the label bounds on the given position.
    /// </summary>
    private static RectangleF GetLabelRectangle(LabelLayout layout, PointF position)
    {
        TransformMatrix2 transform = layout.BuildLabelTransform(position, DmlChartDataLabelRenderPosition.Center);
        return transform.TransformRectangle((layout.get_LabelBounds()));
    }

    /// <summary>
    /// A rectangle passes only if each of its four corners passes; checking stops at the first
    /// corner that fails.
    /// </summary>
    private static bool IsRectangleInsideSector(RectangleF rect, PointF center, double start, double sweep, float halfWidth, float halfHeight)
    {
        PointF topLeft = new PointF(rect.Left, rect.Top);
        PointF bottomLeft = new PointF(rect.Left, rect.Bottom);
        PointF topRight = new PointF(rect.Right, rect.Top);
        PointF bottomRight = new PointF(rect.Right, rect.Bottom);
        if (!IsPointInsideSector(topLeft, center, start, sweep, halfWidth, halfHeight))
        {
            return false;
        }

        if (!IsPointInsideSector(bottomLeft, center, start, sweep, halfWidth, halfHeight))
        {
            return false;
        }

        if (!IsPointInsideSector(topRight, center, start, sweep, halfWidth, halfHeight))
        {
            return false;
        }

        return IsPointInsideSector(bottomRight, center, start, sweep, halfWidth, halfHeight);
    }

    /// <summary>
    /// A point must lie inside the anchor ellipse and within the sector's angle range.
    /// </summary>
    private static bool IsPointInsideSector(PointF point, PointF center, double start, double sweep, float halfWidth, float halfHeight)
    {
        if (IsInsideEllipse(point, center, halfWidth, halfHeight) == false)
        {
            return false;
        }

        double angle = GetAngle(point, center);
        double sectorStart;
        double sectorEnd;
        if (sweep < 0.0)
        {
            start += sweep;
            sweep = Math.Abs(sweep);
        }

        sectorStart = MathUtil2.NormalizeAngle(start);
        sectorEnd = MathUtil2.NormalizeAngle(sectorStart + sweep);
        // A sector that wraps past zero ends numerically before it starts. For example, start 300
        // with sweep 90 ends at 30, so angles from 300 to 360 or up to 30 match.
        if (sectorStart > sectorEnd)
        {
            if (angle >= sectorStart && angle <= 360)
            {
                return true;
            }

            return angle <= sectorEnd;
        }

        if (!(angle >= sectorStart))
        {
            return false;
        }

        return angle <= sectorEnd;
    }

    /// <summary>
    /// Returns the shorter way round, signed: the forward distance when it is not longer, otherwise
    /// the backward distance negated. With angles in 0..360, from 350 to 10 gives 20, and from 10
    /// to 350 gives -20.
    /// </summary>
    private static double GetAngleDifference(double from, double to)
    {
        from = MathUtil2.NormalizeAngle(from);
        to = MathUtil2.NormalizeAngle(to);
        double forward = MathUtil2.NormalizeAngle(to - from);
        double backward = MathUtil2.NormalizeAngle(from - to);
        if (!(forward <= backward))
        {
            return -backward;
        }

        return forward;
    }

    /// <summary>
    /// Angle of the point about the centre in degrees, from Atan2 of the Y and X offsets, then
    /// normalized.
    /// </summary>
    private static double GetAngle(PointF point, PointF center)
    {
        PointF offset = new PointF((point.X - center.X), (point.Y - center.Y));
        double degrees = MathUtil2.ToDegrees(Math.Atan2(offset.Y, offset.X));
        return MathUtil2.NormalizeAngle(degrees);
    }

    /// <summary>
    /// Standard ellipse test: the sum of the squared offsets, each divided by the squared half
    /// axis, is at most 1, and points on the edge count as inside.
    /// </summary>
    private static bool IsInsideEllipse(PointF point, PointF center, float halfWidth, float halfHeight)
    {
        PointF offset = new PointF((point.X - center.X), (point.Y - center.Y));
        return offset.X * offset.X / (halfWidth * halfWidth) + offset.Y * offset.Y / (halfHeight * halfHeight) <= 1.0f;
    }

    /// <summary>
    /// The end point of an arc built over the bounds with arguments 0 and the given angle is used
    /// as the ellipse point for that angle.
    /// </summary>
    private static PointF GetPointOnEllipse(RectangleF bounds, double angle)
    {
        ArcBezierBuilder arc = new ArcBezierBuilder(bounds, 0.0, angle);
        return arc.EndPoint();
    }
}
/// <summary>
/// A fill style whose markers cycle through a fixed table of nine shapes. Its line and fill colours
/// come from the context's style id.
/// </summary>
internal class SeriesMarkerStyles : FillStyle
{
    private static readonly MarkerStyle[] markerStyles;

    static SeriesMarkerStyles()
    {
        markerStyles = new MarkerStyle[9] { MarkerStyle.Diamond, MarkerStyle.Square, MarkerStyle.Triangle, MarkerStyle.X, MarkerStyle.Star, MarkerStyle.Circle, MarkerStyle.Plus, MarkerStyle.Dot, MarkerStyle.Dash };
    }

    public SeriesMarkerStyles(ChartContext context) : base(context)
    {
        SetStyleEntry(new StyleEntry(ChartAxisFactory.GetLineColor(context.GetStyleId()), ChartAxisFactory.GetFillColor(context.GetStyleId(), false), ChartAxisFactory.GetColorTransform(context.GetStyleId())));
    }

    /// <summary>
    /// CreateVariation gets a clone of the entry's fill rather than the entry's own object. The
    /// line method below does the same with the entry's line.
    /// </summary>
    internal override ChartAxis2 GetFillForSeries(int seriesIndex)
    {
        return CreateVariation(seriesIndex, (GetStyleEntry().GetFill()).Clone());
    }

    internal override ChartAxis2 GetLineForSeries(int seriesIndex)
    {
        return CreateVariation(seriesIndex, (GetStyleEntry().GetLine()).Clone());
    }

    /// <summary>
    /// Series indexes wrap modulo 9; for example, series 10 maps to slot 1, Square.
    /// </summary>
    internal MarkerStyle PickMarkerStyle(int seriesIndex)
    {
        int styleIndex = seriesIndex % 9;
        return markerStyles[styleIndex];
    }
}
/// <summary>
/// A fill style looked up by style id from one shared table that is built once.
/// </summary>
internal class ThemedSeriesStyle : FillStyle
{
    private static readonly ColorDictionary styles;

    static ThemedSeriesStyle()
    {
        styles = new ColorDictionary();
        // Id 1 has a line tinted from Text1 and no fill. Id 33 has a Dark1 line and a Dark1 fill.
        // Each accent colour gets the next id from 35 upward, with a Dark1 line and that accent as
        // fill. Id 41 has only a Dark1 fill.
        styles.SetEntry(1, new StyleEntry(new ColorReference(0, ThemeColor.Text1, ThemeColorPalettes.PercentToTint(75)), (ColorFill)null, (ColorTransform)null));
        styles.SetEntry(33, new StyleEntry(new ColorReference(0, ThemeColor.Dark1, ThemeColorPalettes.PercentToTint(75)), new ColorFill(0, ThemeColor.Dark1, ThemeColorPalettes.PercentToTint(20)), (ColorTransform)null));
        for (int accentIndex = 0; accentIndex < ThemeColorPalettes.AccentColors.Length; accentIndex++)
        {
            styles.SetEntry(35 + accentIndex, new StyleEntry(new ColorReference(0, ThemeColor.Dark1, ThemeColorPalettes.PercentToTint(75)), new ColorFill(0, ThemeColorPalettes.AccentColors[accentIndex], ThemeColorPalettes.PercentToTint(20)), (ColorTransform)null));
        }

        styles.SetEntry(41, new StyleEntry((ColorReference)null, new ColorFill(0, ThemeColor.Dark1, ThemeColorPalettes.PercentToTint(95)), (ColorTransform)null));
    }

    public ThemedSeriesStyle(ChartContext context) : base(context)
    {
        SetStyleEntry(styles.GetEntry(context.GetStyleId()));
    }
}
/// <summary>
/// Marker settings for one series. A size of -1 marks the size as unset.
/// </summary>
internal class SeriesMarker
{
    internal const int DefaultSize = 7;

    private int size = -1;
    private ChartLines shape;
    private MarkerStyle style;

    [SpecialName]
    internal MarkerStyle Style()
    {
        return style;
    }

    [SpecialName]
    internal void Style(MarkerStyle value)
    {
        style = value;
    }

    /// <summary>
    /// An unset size reads as 7, the DefaultSize value.
    /// </summary>
    [SpecialName]
    internal int Size()
    {
        if (IsSizeUnset())
        {
            return 7;
        }

        return size;
    }

    /// <summary>
    /// Only values from 2 to 72 inclusive are stored. Anything else is ignored and the previous
    /// value is kept, so Size(1) on a new marker still reads back 7.
    /// </summary>
    [SpecialName]
    internal void Size(int value)
    {
        if (value <= 72)
        {
            if (value >= 2)
            {
                size = value;
                return;
            }
        }
    }

    /// <summary>
    /// The lines object is created on first access, and the same instance is returned afterwards.
    /// </summary>
    [SpecialName]
    internal ChartLines Shape()
    {
        if (shape == null)
        {
            shape = new ChartLines();
        }

        return shape;
    }

    [SpecialName]
    internal bool IsSizeUnset()
    {
        return size < 0;
    }
}
