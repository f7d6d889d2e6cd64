/*
 * Draws a vertical value axis: the axis line, a label and tick at each major value, and evenly
 * spaced marks along the line. RenderCellContent finds the anchor point and which side of the
 * header band the axis sits on. It converts the axis limits into the same, possibly logarithmic,
 * space as the stored values. It then walks those values, labeling only the ones spaced exactly
 * one interval from a neighbour. DrawHorizontalRule and DrawBoxEdges share the same side rules,
 * driven by TickAlignment and PrintRange respectively, and both draw with the major axis line.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelRenderer
{
    #region Methods Internal
    internal static void RenderCellContent(Canvas canvas, LogarithmicAxis axis)
    {
        int formatKey = 4;

        // Nothing is drawn when the overlay host has empty bounds.
        if (axis.Owner2().OverlayHost().IsBoundsEmpty())
        {
            return;
        }

        PagePreview preview = axis.Owner2();
        PatternKind2 viewMode = preview.ViewModeValue();
        ShapeStyle header = preview.HeaderBandHost();
        PointF origin = LayoutPlanner.ComputeAnchorPoint(preview);
        // The axis line runs upward from the anchor by the header band's inset, which is also the
        // full height used to position labels below.
        axis.MajorAxis().DrawLine(origin.X, origin.Y, origin.X, origin.Y - header.Inset());

        ItemTextFormat textFormat = axis.Painter();
        ChartSeries2 series = preview.PageListHost().SegmentAt(0);
        LayoutNode firstPoint = series.Points().GetSample(0);
        string numberFormat = firstPoint.GetSubtitleText();
        bool isEnabled = firstPoint.GetIsEnabled();
        bool useSourceFormat = false;
        // The first point's subtitle text is used as the number format only when automatic text is
        // on.
        if (textFormat.IsAutoText && firstPoint != null)
        {
            useSourceFormat = true;
        }

        float labelLeft = 0f;
        PatternKind alignment = PatternKind.Far;
        // An anchor right of the band centre puts labels to its right, near-aligned and past the
        // tick length; otherwise they sit in a leftMargin-wide box left of the tick, far-aligned.
        if (origin.X > preview.HeaderBandHost().CenterX())
        {
            alignment = PatternKind.Near;
            labelLeft = origin.X;
            labelLeft += axis.ColumnCount();
        }
        else
        {
            labelLeft = origin.X - axis.leftMargin;
            labelLeft -= axis.ColumnCount();
        }

        ArrayList values = axis.values;
        // When auto scaled, the stored values are in log space, so the limits and interval go
        // through ToLog to match them.
        double maximum = axis.IsAutoScaled() ? axis.ToLog(axis.LeftMargin()) : axis.LeftMargin();
        double minimum = axis.IsAutoScaled() ? axis.ToLog(axis.BottomMargin()) : axis.BottomMargin();
        double interval = axis.IsAutoScaled() ? axis.ToLog(axis.TopMargin()) : axis.TopMargin();

        for (int index = 0; index < axis.values.Count; index++)
        {
            double position = (double)axis.values[index];
            double labelValue = axis.IsAutoScaled() ? axis.FromLog(position) : position;

            bool isMajor;
            // Indexes 0 and 1 are tested against the next value and later ones against the
            // previous value; a lone value counts as major. With values 0, 10, 20 and interval 10,
            // index 0 gives |0-10| = 10, so it is labeled. The test is exact equality on the
            // SubtractWithPrecision result.
            if (index - 1 <= 0)
            {
                isMajor = index + 1 >= values.Count
                    || Math.Abs(RenderHelpers.SubtractWithPrecision(position, Convert.ToDouble(values[index + 1]))) == interval;
            }
            else
            {
                isMajor = Math.Abs(RenderHelpers.SubtractWithPrecision(position, Convert.ToDouble(values[index - 1]))) == interval;
            }
            if (!isMajor)
            {
                continue;
            }

            // Position maps linearly onto the inset height: minimum 0, maximum 100, position 25
            // and inset 200 give 50, so the label sits 50 above the anchor, or 50 below the top
            // with FitToPage.
            float labelY = (float)((position - minimum) / (maximum - minimum) * preview.HeaderBandHost().Inset());
            if (axis.FitToPage())
            {
                labelY = origin.Y - header.Inset() + labelY;
            }
            else
            {
                labelY = origin.Y - labelY;
            }

            if (axis.Scaling() != Alignment6.None)
            {
                // In this view mode the value is divided by 100 and the number format is replaced
                // by the string fetched with formatKey.
                if (ArrayConstantReader.IsOperatorToken(viewMode))
                {
                    labelValue /= 100d;
                    numberFormat = RecordTableEnumerator.GetString("", formatKey);
                }

                // Without auto scaling the value is multiplied by ten to the power of the cursor
                // status, so status 3 turns 2 into 2000.
                double displayValue = axis.IsAutoScaled()
                    ? labelValue
                    : labelValue * Math.Pow(10d, (int)axis.Cursor().Status);
                Color color = textFormat.ForeColor();
                string text;
                if (useSourceFormat)
                {
                    text = CellTextRenderer.FormatValue(preview.RendererHost(), displayValue, numberFormat, isEnabled);
                    color = CellTextRenderer.PickHighlightColor(displayValue, numberFormat, color);
                }
                else
                {
                    text = FormatAxisValue(axis, displayValue);
                    color = CellTextRenderer.PickHighlightColor(displayValue, textFormat.Caption(), color);
                }

                // The label box is topMargin tall and centred vertically on labelY.
                RectangleF bounds = new RectangleF(labelLeft, labelY - axis.topMargin / 2f, axis.leftMargin, axis.topMargin);
                DrawRotatedText(canvas, Rectangle.Round(bounds), text, textFormat.Depth(), textFormat.Font(), color, alignment, PatternKind.Center);
            }

            // A tick is drawn at every major value, even when Scaling is None and no label is
            // drawn.
            DrawHorizontalRule(canvas, axis, origin.X, labelY);
        }

        DrawBoxEdges(canvas, axis, origin.X, origin.Y - header.Inset(), origin.Y);
    }

    /// <summary>
    /// Draws a ColumnCount-long tick at one value. Inside points toward the band centre, Outside
    /// points away from it, and Cross points both ways.
    /// </summary>
    private static void DrawHorizontalRule(Canvas canvas, LogarithmicAxis axis, float x, float y)
    {
        if (axis.TickAlignment() == PaneKind.None)
        {
            return;
        }
        if (!axis.MajorAxis().HasVisibleLine())
        {
            return;
        }

        PagePreview preview = axis.Owner2();
        preview.HeaderBandHost();
        bool drawRight = false;
        bool drawLeft = false;
        switch (axis.TickAlignment())
        {
            case PaneKind.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case PaneKind.Inside:
                drawRight = true;
                if (x > preview.HeaderBandHost().CenterX())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case PaneKind.Outside:
                drawLeft = true;
                if (x > preview.HeaderBandHost().CenterX())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        if (drawRight)
        {
            axis.MajorAxis().DrawLine(x, y, x + axis.ColumnCount(), y);
        }
        if (drawLeft)
        {
            axis.MajorAxis().DrawLine(x - axis.ColumnCount(), y, x, y);
        }
    }

    /// <summary>
    /// Draws RowCount-long marks between top and bottom at a fixed pixel step, using the same side
    /// rules with the mode taken from PrintRange.
    /// </summary>
    private static void DrawBoxEdges(Canvas canvas, LogarithmicAxis axis, float x, float top, float bottom)
    {
        if (axis.PrintRange() == PaneKind.None)
        {
            return;
        }
        if (!axis.MajorAxis().HasVisibleLine())
        {
            return;
        }

        PagePreview preview = axis.Owner2();
        preview.HeaderBandHost();
        bool drawRight = false;
        bool drawLeft = false;
        switch (axis.PrintRange())
        {
            case PaneKind.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case PaneKind.Inside:
                drawRight = true;
                if (x > preview.HeaderBandHost().CenterX())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case PaneKind.Outside:
                drawLeft = true;
                if (x > preview.HeaderBandHost().CenterX())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        // RightMargin, as a fraction of the raw LeftMargin minus BottomMargin range, is scaled to
        // the pixel height. RightMargin 5, range 0 to 100 and height 200 give a step of 10, which
        // yields 21 marks.
        float step = (float)(axis.RightMargin() / (axis.LeftMargin() - axis.BottomMargin()) * (bottom - top));
        float start;
        // With FitToPage the walk goes down from the top; otherwise the step is negated so the
        // walk goes up from the bottom.
        if (axis.FitToPage())
        {
            start = top;
        }
        else
        {
            start = bottom;
            step = -step;
        }

        float position = start;
        do
        {
            if (drawRight)
            {
                axis.MajorAxis().DrawLine(x, position, x + axis.RowCount(), position);
            }
            if (drawLeft)
            {
                axis.MajorAxis().DrawLine(x - axis.RowCount(), position, x, position);
            }
            position += step;
        }
        while (step != 0f && top <= position && position <= bottom);
    }
    #endregion
}
