/*
 * Lays out and draws a polar chart plane, where a category value becomes an angle and a value-axis
 * value becomes a distance from the plot center, and also holds several small expression,
 * condition, filter and converter classes. For the chart, MeasureBounds grows the margins so
 * category labels fit around the circle, then CenterPlot centers the circle. ToPolarPoint is the
 * one mapping used by MapPoint, the spokes, the grid lines and every label anchor, so all of them
 * line up. The other classes subtract two expression operands, AND two conditions, match boxes by
 * computed position, compare an operand length with the viewport width, and convert voice-balance
 * keywords to and from text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

/// <summary>
/// The swapped flag set at construction only decides which MapPoint argument is the angle and which
/// is the radius.
/// </summary>
internal class PolarChartPlane : ChartPlane
{
    internal PolarChartPlane(AxisInfo firstAxis, AxisInfo secondAxis, ChartRenderer chartRenderer, RectangleF bounds, bool swapped)
        : base(firstAxis, secondAxis, chartRenderer, bounds)
    {
        SetAxesSwapped(swapped);
    }

    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// Half of the smaller plot dimension, so the circle fits the plot; a 300 by 200 plot gives
    /// 100.
    /// </summary>
    internal float Radius()
    {
        if (PlotWidth() <= PlotHeight())
        {
            return PlotWidth() / 2f;
        }
        return PlotHeight() / 2f;
    }

    /// <summary>
    /// Distance between neighbouring value-axis labels along one radius: five labels on a radius of
    /// 100 give 25.
    /// </summary>
    private float LabelSpacing()
    {
        return Radius() / (float)(valueAxis.Labels().Length - 1);
    }

    /// <summary>
    /// StepCalculator turns that spacing and the value-axis text format into an index step that
    /// DrawSeriesItems uses to pick which value labels to add.
    /// </summary>
    private int LabelStep()
    {
        return StepCalculator.GetStep(LabelSpacing(), valueAxis.TextFormat(), renderer);
    }

    /// <summary>
    /// Pixels per value-axis unit: a span of 50 on a radius of 100 gives 2.
    /// </summary>
    private float RadiusPerUnit()
    {
        return Radius() / valueAxis.Span();
    }

    /// <summary>
    /// Degrees per category-axis unit, so the whole category span covers one full turn; a span of 6
    /// gives 60.
    /// </summary>
    private float AngleStep()
    {
        return 360f / categoryAxis.Span();
    }

    /// <summary>
    /// Without swapping, first is the value (radius) and second the category (angle); swapping
    /// exchanges the roles.
    /// </summary>
    public override PointF MapPoint(float first, float second)
    {
        float angleValue;
        float radiusValue;
        if (axesSwapped)
        {
            angleValue = first;
            radiusValue = second;
        }
        else
        {
            angleValue = second;
            radiusValue = first;
        }
        return ToPolarPoint(angleValue, radiusValue);
    }

    /// <summary>
    /// Both values are made relative to their axis minimum first, and a zero radius returns the
    /// center at once, so no empty arc rectangle is built.
    /// </summary>
    private PointF ToPolarPoint(float angleValue, float radiusValue)
    {
        angleValue -= categoryAxis.Minimum();
        radiusValue -= valueAxis.Minimum();
        if (MathUtil.IsZero(radiusValue))
        {
            return Center();
        }
        // Example: category minimum 0, angle step 60, value minimum 0 and 2 pixels per unit turn
        // (angle 2, value 25) into 120 degrees at radius 50.
        float angle = angleValue * AngleStep();
        float r = radiusValue * RadiusPerUnit();
        PointF center = Center();
        RectangleF bounds = new RectangleF(center.X - r, center.Y - r, r * 2f, r * 2f);
        // The point is the end of an arc on the circle of radius r around the center that starts
        // at -90 degrees, the top, and sweeps the angle.
        ArcSegment arc = new ArcSegment(bounds, -90.0, angle);
        return arc.EndPoint();
    }

    public override PointF Center()
    {
        return new PointF(leftMargin + PlotWidth() / 2f, topMargin + PlotHeight() / 2f);
    }

    /// <summary>
    /// Draws one spoke per category label, from the center out to the value-axis maximum in the
    /// value-axis line format, and adds that category label.
    /// </summary>
    protected override void DrawSeries()
    {
        PointF center = Center();
        DataLabel[] labels = categoryAxis.Labels();
        for (int s = 0; s < labels.Length; s++)
        {
            DataLabel label = labels[s];
            PointF point = ToPolarPoint(label.Value(), valueAxis.Maximum());
            DrawLine(center, point, valueAxis.LineFormat());
            AddLabel(label, false);
        }
    }

    /// <summary>
    /// The value labels are read again on each pass; only indices that are multiples of LabelStep
    /// are added, so index 0 is always added.
    /// </summary>
    protected override void DrawSeriesItems()
    {
        for (int i = 0;; i++)
        {
            DataLabel[] array = valueAxis.Labels();
            if (i >= array.Length)
            {
                break;
            }
            if (i % LabelStep() == 0)
            {
                AddLabel(array[i], true);
            }
        }
    }

    protected override void DrawLabel(DataLabel label, bool isValueLabel)
    {
        // Value labels are anchored on the radius at the category-maximum angle; category labels
        // sit on the outer ring at their own angle.
        AxisInfo axis = (isValueLabel ? valueAxis : categoryAxis);
        float angleValue = (isValueLabel ? categoryAxis.Maximum() : label.Value());
        float radiusValue = (isValueLabel ? label.Value() : valueAxis.Maximum());
        PointF anchor = ToPolarPoint(angleValue, radiusValue);
        PointF position = anchor;
        LabelLayout layout = label.CreateLayout(renderer.Graphics(), axis.TextFormat(), axis.LineFormat(), renderer);
        if (isValueLabel)
        {
            // Value labels end axisLabelSpacing to the left of the anchor and are centered
            // vertically on it.
            position = new PointF(anchor.X - (layout.Bounds().Width + axisLabelSpacing), anchor.Y - layout.Bounds().Height / 2f);
        }
        else
        {
            // The angle picks the side: 0 centers the label above, over 0 to under 180 puts it to
            // the right, 180 centers it below, over 180 to under 360 puts it to the left; other
            // angles leave its top-left corner on the anchor.
            float angle = (label.Value() - categoryAxis.Minimum()) * AngleStep();
            if (angle == 0f)
            {
                position = new PointF(anchor.X - layout.Bounds().Width / 2f, anchor.Y - (layout.Bounds().Height + labelSpacing));
            }
            else if (angle > 0f && angle < 180f)
            {
                position = new PointF(anchor.X + labelSpacing, anchor.Y - layout.Bounds().Height / 2f);
            }
            else if (angle == 180f)
            {
                position = new PointF(anchor.X - layout.Bounds().Width / 2f, anchor.Y + labelSpacing);
            }
            else if (angle > 180f && angle < 360f)
            {
                position = new PointF(anchor.X - layout.Bounds().Width - labelSpacing, anchor.Y - layout.Bounds().Height / 2f);
            }
        }
        // The layout element is moved into place and then queued on the renderer as a draw
        // command.
        layout.Element().Placement().MoveTo(position.X, position.Y);
        renderer.Commands().Add((IDrawCommand)layout.Element());
    }

    protected override void Initialize()
    {
    }

    /// <summary>
    /// Grid lines are drawn minor first, then major, and only for levels whose format is set.
    /// </summary>
    protected override void UpdateLabels()
    {
        if (valueAxis.MinorGridLines() != null)
        {
            DrawGridLines(false);
        }
        if (valueAxis.MajorGridLines() != null)
        {
            DrawGridLines(true);
        }
    }

    private void DrawGridLines(bool major)
    {
        // One point list is made per value label, holding one point per category label at that
        // value's radius, and handed to DrawGridLine.
        DataLabel[] array = (major ? valueAxis.Labels() : valueAxis.MinorLabels());
        GridLineFormat format = (major ? valueAxis.MajorGridLines() : valueAxis.MinorGridLines());
        for (int i = 0;; i++)
        {
            DataLabel[] array2 = array;
            if (i >= array2.Length)
            {
                break;
            }
            DataLabel valueLabel = array2[i];
            PointF[] points = new PointF[categoryAxis.Labels().Length];
            for (int j = 0; j < categoryAxis.Labels().Length; j++)
            {
                DataLabel categoryLabel = categoryAxis.Labels()[j];
                PointF pointF = ToPolarPoint(categoryLabel.Value(), valueLabel.Value());
                points[j] = pointF;
            }
            DrawGridLine(points, format, major);
        }
    }

    protected override void MeasureBounds()
    {
        // The top margin is set to topOffset plus labelSpacing; the other margins only grow,
        // keeping the largest need of any category label.
        float num = topOffset + labelSpacing;
        topMargin = num;
        DataLabel[] labels = categoryAxis.Labels();
        for (int i = 0; i < labels.Length; i++)
        {
            DataLabel obj = labels[i];
            float num2 = (obj.Value() - categoryAxis.Minimum()) * AngleStep();
            double v = MathUtil.ToRadians(num2);
            LabelLayout layout = obj.CreateLayout(renderer.Graphics(), categoryAxis.TextFormat(), categoryAxis.LineFormat(), renderer);
            float num3 = layout.Bounds().Width + labelSpacing;
            // A label centered at the top or bottom needs side margin only for the part of its
            // half-width that goes past the radius.
            if (num2 == 0f || num2 == 180f)
            {
                leftMargin = Math.Max(leftMargin, num3 / 2f - Radius());
                rightMargin = Math.Max(rightMargin, num3 / 2f - Radius());
            }
            // Horizontal room the label needs past the circle's extent: with radius 100 at 30
            // degrees the ring point is 50 inside, so a label 60 wide with spacing 10 gives 70
            // minus 50, which is 20; at 90 degrees the full 70 is needed.
            float f = num3 - (Radius() - (float)Math.Abs(Math.Sin(v)) * Radius());
            if (num2 > 0f && num2 < 180f)
            {
                rightMargin = Math.Max(rightMargin, f);
            }
            else if (num2 > 180f && num2 < 360f)
            {
                leftMargin = Math.Max(leftMargin, f);
            }
            // At 180 degrees cos is -1, so this reduces to num, the same as the top margin; at 0
            // degrees it is num minus the diameter.
            float height = num - (Radius() + (float)Math.Cos(v) * Radius());
            bottomMargin = Math.Max(bottomMargin, height);
        }
        CenterPlot();
    }

    /// <summary>
    /// Each slack is what is left of plotBounds after the diameter, split in two: a width of 400
    /// and a radius of 150 give 50. Both margins on an axis are raised to it only when both are
    /// below it, which centers the circle on that axis; otherwise they stay as measured.
    /// </summary>
    private void CenterPlot()
    {
        float num = (plotBounds.Width - Radius() * 2f) / 2f;
        float num2 = (plotBounds.Height - Radius() * 2f) / 2f;
        if (leftMargin < num && rightMargin < num)
        {
            leftMargin = num;
            rightMargin = num;
        }
        if (bottomMargin < num2 && topMargin < num2)
        {
            topMargin = num2;
            bottomMargin = num2;
        }
    }
}

/// <summary>
/// Evaluates the left operand minus the right one with the same metrics; ToString joins the two
/// operands' text with nothing between them.
/// </summary>
internal class SubtractExpression : ExpressionBase
{
    public SubtractExpression(ExpressionOperand physicsSerie, ExpressionOperand virtualSerie)
        : base(physicsSerie, virtualSerie)
    {
    }

    protected internal override double Evaluate(Metrics metrics)
    {
        return Left().Evaluate(metrics) - Right().Evaluate(metrics);
    }

    public override string ToString()
    {
        return string.Concat(Left(), Right());
    }
}

/// <summary>
/// The non-short-circuit &amp; evaluates the right operand even when the left one does not match.
/// </summary>
internal class ConjunctionCondition : BinaryConditionBase
{
    public ConjunctionCondition(ConditionOperand parent, ConditionOperand children)
        : base(parent, children)
    {
    }

    internal override bool Matches(CssContext context)
    {
        return LeftOperand().IsMatch(context) & RightOperand().IsMatch(context);
    }

    internal override string ToString2()
    {
        return LeftOperand().ToString() + RightOperand();
    }
}

/// <summary>
/// Matches when the element's computed position is one of the types given at construction; with no
/// types, nothing matches.
/// </summary>
internal class PositionTypeFilter : FilterBase, IMatcher<BoxElement>
{
    public PositionTypeFilter(params PositionType[] types)
    {
        positionTypes = new List<PositionType>(types);
    }

    public override bool Matches(BoxElement element)
    {
        return positionTypes.Contains((element.Style() as ComputedStyle).Position());
    }
}

/// <summary>
/// Fits when the operand length is at least the viewport width.
/// </summary>
internal class MinimumWidthCondition : ConditionBase
{
    public MinimumWidthCondition(FilterSource first, FilterSource second)
        : base(first, second)
    {
    }

    public override bool Fits(BoxContext context)
    {
        return Operand().Length() >= context.Viewport().Width;
    }
}

/// <summary>
/// Maps the five VoiceBalance values to lowercase keywords and back again.
/// </summary>
internal class VoiceBalanceConverter : ConverterBase<VoiceBalance>
{
    public override string Format(VoiceBalance value)
    {
        switch (value)
        {
            case VoiceBalance.Left:
                return "left";
            case VoiceBalance.Center:
                return "center";
            case VoiceBalance.Right:
                return "right";
            case VoiceBalance.Leftwards:
                return "leftwards";
            case VoiceBalance.Rightwards:
                return "rightwards";
            default:
                // Any other value throws ArgumentException.
                throw new ArgumentException("Argument cannot be null.");
        }
    }

    /// <summary>
    /// Only the current token is read and none is consumed; an unknown token returns false with
    /// value set to Left.
    /// </summary>
    public override bool TryParse(FilterSource tokens, out VoiceBalance value)
    {
        switch (tokens.CurrentToken())
        {
            case TokenType.KeywordLeft:
                value = VoiceBalance.Left;
                return true;
            case TokenType.KeywordCenter:
                value = VoiceBalance.Center;
                return true;
            case TokenType.KeywordRight:
                value = VoiceBalance.Right;
                return true;
            case TokenType.KeywordLeftwards:
                value = VoiceBalance.Leftwards;
                return true;
            case TokenType.KeywordRightwards:
                value = VoiceBalance.Rightwards;
                return true;
            default:
                value = VoiceBalance.Left;
                return false;
        }
    }

    public override bool TryParse(string text, out VoiceBalance value)
    {
        // ToLower uses the current culture to make the match case-insensitive; unknown text throws
        // ArgumentException instead of returning false.
        switch (text.ToLower())
        {
            case "left":
                value = VoiceBalance.Left;
                return true;
            case "center":
                value = VoiceBalance.Center;
                return true;
            case "right":
                value = VoiceBalance.Right;
                return true;
            case "leftwards":
                value = VoiceBalance.Leftwards;
                return true;
            case "rightwards":
                value = VoiceBalance.Rightwards;
                return true;
            default:
                throw new ArgumentException("Argument cannot be null.");
        }
    }
}
