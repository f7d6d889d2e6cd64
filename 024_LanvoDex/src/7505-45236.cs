/*
 * Lays out and draws a circular chart plane, and supplies small expression, condition, filter and
 * converter classes for chart and CSS code. PolarChartPlane turns a category value into an angle
 * and a data value into a distance from the plot centre. Every drawing step (spokes, grid rings
 * and labels) goes through PolarToPoint for that conversion. LayoutLabels grows the four margins
 * so category labels fit around the circle, then AdjustMargins centres the circle when there is
 * room to spare. The other classes stand alone: a subtraction of two measures, a pair of element
 * conditions that must both hold, a position-type filter, two media conditions, and a converter
 * for VoiceBalance values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

/// <summary>
/// Plots on a circle whose radius is half the smaller side of the plot area. The full X range spans
/// 360 degrees and the full Y range spans the radius.
/// </summary>
internal class PolarChartPlane : ChartLayoutBase {
    /// <summary>
    /// Initializes a new instance of the <see cref="PolarChartPlane"/> class.
    /// </summary>
    /// <param name="plType">The chart context that provides the axes.</param>
    /// <param name="renderView">The render view.</param>
    /// <param name="bounds">The bounds.</param>
    /// <param name="noRender">A flag indicating whether this chart is no render.</param>
    internal PolarChartPlane(ChartContext2 plType, ChartDataSet renderView, RectangleF bounds, bool noRender)
        : base(plType.GetXAxis(), plType.GetYAxis(), renderView, bounds, noRender)
    {
        Initialize();
    }

    /// <summary>
    /// Convert a point which value is axis value in data area to chart coordinate system point.
    /// </summary>
    public override PointF MapPoint(float x, float y)
    {
        // With SwapCoordinates set, x is the angular (category) value and y is the radial value;
        // otherwise the roles are reversed.
        float pos = SwapCoordinates ? x : y;
        float val = SwapCoordinates ? y : x;
        return PolarToPoint(pos, val);
    }

    private PointF PolarToPoint(float pos, float val)
    {
        // Both inputs are shifted by their axis minimum, so each axis starts at angle 0 and at the
        // centre.
        pos -= XAxis.Scale.Min;
        val -= YAxis.Scale.Min;
        // A NaN value has no radius, so the point collapses to the centre.
        if (MathHelper2.IsNaN((double) val))
            return GetCenter();

        // Example: an X range of 12 gives an XInterval of 30, so pos 3 becomes 90 degrees. A Y
        // range of 50 with Radius 150 gives 3 pixels per unit, so val 20 lies 60 pixels out.
        float angle = pos * XInterval;
        float radius = val * YInterval;
        PointF pointF = GetCenter();
        RectangleF rect = new RectangleF(pointF.X - radius, pointF.Y - radius, radius * 2f, radius * 2f);
        // The point is the end of an arc that starts at -90 degrees and sweeps by angle. Label
        // placement in DrawDataLabel treats angle 0 as the top and 0 to 180 as the right side.
        ArcSegment arc = new ArcSegment(rect, -90.0, (double) angle);
        return arc.GetEndPoint();
    }

    /// <summary>
    /// Gets the center of the plot area.
    /// </summary>
    public override PointF GetCenter()
    {
        return new PointF(LeftMargin + Width / 2f, TopMargin + Height / 2f);
    }

    /// <summary>
    /// Builds the radial lines and the labels of the categories.
    /// </summary>
    protected override AxisLabelElement BuildSeries()
    {
        // Each category tick gets a spoke from the centre to the outer ring at the Y maximum,
        // drawn in the Y axis style, plus its label.
        PointF pt = GetCenter();
        AxisLabelElement element = new AxisLabelElement();
        // Lines and labels are added between PushElement and PopElement, and that pair must stay
        // balanced.
        renderContext.PushElement(element);
        foreach (ChartTextItem item in XAxis.Scale.Ticks)
        {
            PointF end = PolarToPoint(item.Value, YAxis.Scale.Max);
            AddLine(pt, end, YAxis.Style);
            DrawAxisLabel(item, false);
        }

        renderContext.PopElement();
        return element;
    }

    /// <summary>
    /// Builds the labels of the value axis.
    /// </summary>
    protected override AxisLabelElement BuildCategories()
    {
        AxisLabelElement element = new AxisLabelElement();
        renderContext.PushElement(element);
        for (int index = 0; index < YAxis.Scale.Ticks.Length; ++index)
        {
            // Only every LabelInterval-th tick is labelled, with the step worked out from the ring
            // spacing and the Y axis font. For example, a step of 2 labels ticks 0, 2 and 4.
            if (index % LabelInterval == 0)
                DrawAxisLabel(YAxis.Scale.Ticks[index], true);
        }

        renderContext.PopElement();
        return element;
    }

    /// <summary>
    /// Places a label of the category axis or the value axis around the plot.
    /// </summary>
    protected override void DrawDataLabel(ChartTextItem item, bool isValueAxis)
    {
        ChartAxis axis = isValueAxis ? YAxis : XAxis;
        // Value-axis labels sit at the X maximum, a full turn from the start, at their own radius.
        // Category labels sit on the outer ring at their own angle.
        float pos = isValueAxis ? XAxis.Scale.Max : item.Value;
        float val = isValueAxis ? item.Value : YAxis.Scale.Max;
        PointF point = PolarToPoint(pos, val);
        PointF location = point;
        TextLabel label = item.CreateLabel(renderContext.TextMeasurer, axis.Font, axis.Style, renderContext);
        if (isValueAxis)
        {
            // Value labels end LabelOffset to the left of the point and are centred vertically on
            // it.
            location = new PointF(point.X - (label.Bounds.Width + YAxis.LabelOffset), point.Y - label.Bounds.Height / 2f);
        }
        else
        {
            // The label moves away from the circle by angle: above at 0, right between 0 and 180,
            // below at 180, left between 180 and 360. Any other angle, such as 360 or more, leaves
            // the label's corner at the point.
            float angle = (item.Value - XAxis.Scale.Min) * XInterval;
            if (angle == 0f)
                location = new PointF(point.X - label.Bounds.Width / 2f, point.Y - (label.Bounds.Height + XAxis.LabelOffset));
            else if (angle > 0f && angle < 180f)
                location = new PointF(point.X + XAxis.LabelOffset, point.Y - label.Bounds.Height / 2f);
            else if (angle == 180f)
                location = new PointF(point.X - label.Bounds.Width / 2f, point.Y + XAxis.LabelOffset);
            else if (angle > 180f && angle < 360f)
                location = new PointF(point.X - label.Bounds.Width - XAxis.LabelOffset, point.Y - label.Bounds.Height / 2f);
        }

        // The computed corner becomes a translation on the label's draw command before that
        // command is queued.
        label.Command.Transform.Translate(location.X, location.Y);
        renderContext.Commands.Add((DrawCommand) label.Command);
    }

    protected override void ResetState()
    {
    }

    /// <summary>
    /// Draws the minor and the major grid lines of the value axis.
    /// </summary>
    protected override void ProcessLayers()
    {
        // Minor grid lines are added before major ones.
        if (YAxis.MinorGridLines != null)
            DrawGridLines(false);
        if (YAxis.MajorGridLines != null)
            DrawGridLines(true);
    }

    private void DrawGridLines(bool major)
    {
        ChartTextItem[] ticks = major ? YAxis.Scale.Ticks : YAxis.Scale.MinorTicks;
        AxisSeries gridLines = major ? YAxis.MajorGridLines : YAxis.MinorGridLines;
        foreach (ChartTextItem tick in ticks)
        {
            // Each Y tick becomes one ring: its points sit at that radius on every category angle,
            // so the ring has one corner per category tick.
            PointF[] points = new PointF[XAxis.Scale.Ticks.Length];
            for (int index = 0; index < XAxis.Scale.Ticks.Length; index++)
                points[index] = PolarToPoint(XAxis.Scale.Ticks[index].Value, tick.Value);
            AddCycleGridLine(points, gridLines, major);
        }
    }

    /// <summary>
    /// Sets the margins so that the category labels fit around the plot.
    /// </summary>
    protected override void LayoutLabels()
    {
        // The top margin is set to one label height plus offset, because the label at angle 0 sits
        // above the circle.
        float labelHeight = XAxis.MaxLabelHeight + XAxis.LabelOffset;
        TopMargin = labelHeight;
        foreach (ChartTextItem item in XAxis.Scale.Ticks)
        {
            float angle = (item.Value - XAxis.Scale.Min) * XInterval;
            double radians = MathHelper2.ToRadians(angle);
            TextLabel label = item.CreateLabel(renderContext.TextMeasurer, XAxis.Font, XAxis.Style, renderContext);
            float labelWidth = label.Bounds.Width + XAxis.LabelOffset;
            if (angle == 0f || angle == 180f)
            {
                // Labels at angles 0 and 180 are centred on the point, so they need side margin
                // only when half their width exceeds the radius.
                LeftMargin = System.Math.Max(LeftMargin, labelWidth / 2f - Radius);
                RightMargin = System.Math.Max(RightMargin, labelWidth / 2f - Radius);
            }

            // R - |sin|·R is the horizontal room between the anchor and the side of the circle's
            // bounding square. At Radius 100 and 30 degrees that room is 50, so a 70-wide label
            // needs 20 more; at 90 degrees the whole width is needed.
            float overflow = labelWidth - (Radius - (float) System.Math.Abs(System.Math.Sin(radians)) * Radius);
            if (angle > 0f && angle < 180f)
                RightMargin = System.Math.Max(RightMargin, overflow);
            else if (angle > 180f && angle < 360f)
                LeftMargin = System.Math.Max(LeftMargin, overflow);

            // R + cos·R is the height from the anchor down to the bottom of the bounding square.
            // At 180 degrees it is 0, so the full label height is needed; near 0 degrees it is
            // about 2R, the result is negative and BottomMargin is unchanged.
            float bottom = labelHeight - (Radius + (float) System.Math.Cos(radians) * Radius);
            BottomMargin = System.Math.Max(BottomMargin, bottom);
        }

        AdjustMargins();
    }

    private void AdjustMargins()
    {
        // A negative radius zeroes all margins before the centring step below.
        if (Radius < 0f)
        {
            LeftMargin = 0f;
            RightMargin = 0f;
            TopMargin = 0f;
            BottomMargin = 0f;
        }

        // The slack around a square of side 2R inside the chart bounds is split evenly; a width of
        // 500 with Radius 150 gives 100 per side.
        float horizontal = (chartBounds.Width - Radius * 2f) / 2f;
        float vertical = (chartBounds.Height - Radius * 2f) / 2f;
        // A pair of margins is replaced by the even split only when both are below it, so a larger
        // label margin is kept.
        if (LeftMargin < horizontal && RightMargin < horizontal)
        {
            LeftMargin = horizontal;
            RightMargin = horizontal;
        }

        if (TopMargin < vertical && BottomMargin < vertical)
        {
            TopMargin = vertical;
            BottomMargin = vertical;
        }
    }

    public override DmlChartPlaneType PlaneType
    {
        get
        {
            return DmlChartPlaneType.Polar;
        }
    }

    internal float Radius
    {
        get
        {
            // Half the smaller of Width and Height, so 400 by 300 gives 150.
            return Width > Height ? Height / 2f : Width / 2f;
        }
    }

    private float YTickSpacing
    {
        get
        {
            // Pixel distance between adjacent value rings; for example, 6 ticks on radius 150 give
            // 30.
            return Radius / (YAxis.Scale.Ticks.Length - 1);
        }
    }

    private int LabelInterval
    {
        get
        {
            return ChartHelper.CalculateLabelStep(YTickSpacing, YAxis.Font, renderContext);
        }
    }

    private float YInterval
    {
        get
        {
            // Pixels per Y unit.
            return Radius / YAxis.Scale.Range;
        }
    }

    private float XInterval
    {
        get
        {
            // Degrees per X unit.
            return 360f / XAxis.Scale.Range;
        }
    }
}

internal class DifferenceExpression : BinaryOperation {
    public DifferenceExpression(MeasureSource leftRenderer, MeasureSource rightRenderer)
        : base(leftRenderer, rightRenderer)
    {
    }

    protected internal override double Evaluate(DataPoint index)
    {
        // Both operands are evaluated at the same data point, and the right result is subtracted
        // from the left.
        return Left.Evaluate(index) - Right.Evaluate(index);
    }

    public override string ToString()
    {
        int num = 8;
        // Writes the left operand, a separator from PdfNamedAction.b, then the right operand.
        return Left + PdfNamedAction.b("", num) + Right;
    }
}

internal class CombinedMatchFilter : ConditionBase {
    public CombinedMatchFilter(ElementCondition left, ElementCondition right)
        : base(left, right)
    {
    }

    internal override bool Matches(RenderElement element)
    {
        // The non-short-circuit & runs Right.Matches even when Left fails; an element matches only
        // if both conditions accept it.
        return Left.Matches(element) & Right.Matches(element);
    }

    internal override string ToString2
    {
        get
        {
            // Joins both parts with no separator.
            return Left.ToString() + Right.ToString();
        }
    }
}

internal partial class PositionTypeFilter : FilterBase, IFilter<StyleNode> {
    public PositionTypeFilter(params PositionType[] argTypes)
    {
        // The argument array is copied into a new list.
        _types = new List<PositionType>((IEnumerable<PositionType>) argTypes);
    }

    public override bool IsAllowed(StyleNode item)
    {
        PositionStyle positionStyle = item.Style as PositionStyle;
        // An item passes when its style, taken as a PositionStyle, has a Position found in the
        // list given to the constructor.
        return _types.Contains(positionStyle.Position);
    }
}

internal class MinWidthCondition : WidthMatchSelector {
    public MinWidthCondition(TokenReader a, TokenReader b)
        : base(a, b)
    {
    }

    public override bool Matches(MediaDevice device)
    {
        // Matches when the length value is at least the viewport width; for example, 800 against a
        // 600-wide viewport matches.
        return Length.Value >= device.ViewportSize.Width;
    }
}

internal partial class AspectRatioCondition : AspectBase, IAspectRatioExpression {
    public AspectRatioCondition(TokenReader a, TokenReader b)
        : base(a, b)
    {
        // Only an aspect-ratio token is accepted; any other kind throws UnexpectedTokenException.
        if (b.Kind == TokenType.AspectRatio)
        {
            // The token value is split into numbers. The first number read becomes the width part
            // of the ratio and the second becomes the height part.
            using (TokenEnumerator termList1 = CssValueList.ToPrimitive(b.Value, CssValueList.NumberType.Number))
            {
                termList1.MoveNext();
                this._aspectRatio = new NumberParser(true).Parse(termList1.Current).Value;
                termList1.MoveNext();
                this._aspectRatioHeight = new NumberParser(true).Parse(termList1.Current).Value;
            }
        }
        else
            throw new UnexpectedTokenException(b);
    }

    public override bool MatchesAspectRatio(MediaDevice device)
    {
        // The stored ratio is compared with the screen's width over height by exact equality, not
        // within a tolerance.
        return this._aspectRatio / this._aspectRatioHeight == (float) device.ScreenSize.Width / (float) device.ScreenSize.Height;
    }
}

internal class VoiceBalanceConverter : CssValueConverter<VoiceBalance> {
    public override string ToCssValue(VoiceBalance value)
    {
        // Each of the five members maps to a string from PdfNamedAction.b; any other value throws
        // ArgumentException.
        switch (value)
        {
            case VoiceBalance.Left:
                return PdfNamedAction.b("", 10);
            case VoiceBalance.Center:
                return PdfNamedAction.b("", 10);
            case VoiceBalance.Right:
                return PdfNamedAction.b("", 10);
            case VoiceBalance.Leftwards:
                return PdfNamedAction.b("", 10);
            case VoiceBalance.Rightwards:
                return PdfNamedAction.b("", 10);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 10));
        }
    }

    public override bool TryParse(TokenReader values, out VoiceBalance item)
    {
        // Keyword tokens map one-to-one to members; any other token sets Left and returns false.
        switch (values.Kind)
        {
            case TokenType.KeywordLeft:
                item = VoiceBalance.Left;
                return true;
            case TokenType.KeywordCenter:
                item = VoiceBalance.Center;
                return true;
            case TokenType.KeywordRight:
                item = VoiceBalance.Right;
                return true;
            case TokenType.KeywordLeftwards:
                item = VoiceBalance.Leftwards;
                return true;
            case TokenType.KeywordRightwards:
                item = VoiceBalance.Rightwards;
                return true;
            default:
                item = VoiceBalance.Left;
                return false;
        }
    }

    public override bool TryParse(string a, out VoiceBalance item)
    {
        int num = 7;
        // Input is lowercased first, so matching ignores case.
        string str = a.ToLower();
        // Candidates are tested in member order and the first match wins; text that matches none
        // throws ArgumentException instead of returning false.
        if (str == PdfNamedAction.b("", num))
        {
            item = VoiceBalance.Left;
            return true;
        }
        if (str == PdfNamedAction.b("", num))
        {
            item = VoiceBalance.Center;
            return true;
        }
        if (str == PdfNamedAction.b("", num))
        {
            item = VoiceBalance.Right;
            return true;
        }
        if (str == PdfNamedAction.b("", num))
        {
            item = VoiceBalance.Leftwards;
            return true;
        }
        if (str == PdfNamedAction.b("", num))
        {
            item = VoiceBalance.Rightwards;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", num));
    }

    public VoiceBalanceConverter()
    {
    }
}
