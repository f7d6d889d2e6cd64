/*
 * Draws a vertical value axis on a Canvas: a line rising from an anchor point, then a label and a
 * short mark for each tick value, then a run of evenly spaced minor marks. RenderCell maps each
 * tick value to a y position from the layout's range values and hands that y to DrawUnderline. It
 * then calls DrawBorderEdges once over the whole axis span. Both helpers put marks on one side of
 * the line or the other, and they swap sides when the axis lies right of the grid's CenterX.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3
{
    /// <summary>
    /// Returns without drawing anything when the plot area reports HasValidBounds() as true.
    /// </summary>
    internal static void RenderCell(Canvas x, ChartLayout renderer)
    {
        if (renderer.Model().GetPlotArea().HasValidBounds())
            return;

        ChartView axis = renderer.Model();
        PatternKind2 font = axis.GetChartType();
        ViewRenderer rect = axis.GetGridStyle();
        PointF standLineStart = ChartLabelLayout.GetAnchorPoint(axis);
        // The axis line runs upward from the anchor by the grid's Margin(), so Margin() is the
        // axis height in canvas units; later tick positions are scaled against it.
        LineStyleRenderer.DrawLineCoords(x, standLineStart.X, standLineStart.Y, standLineStart.X,
            standLineStart.Y - rect.Margin(), renderer.PrimaryAxis());
        TextStyle majorTick = renderer.Renderer();
        ChartSeriesGroup firstSheet = axis.GetDataSeries().ElementAt(0);
        ShapeElement format = firstSheet.GetPoints().GetShape(0);
        string formatStr = format.GetSubtitleText();
        bool isRightToLeft = format.GetIsEnabled();
        bool useSourceFormat = false;
        // When set, labels use the first series point's subtitle format and enabled flag;
        // otherwise FormatAxisLabel and the tick style's Caption() format them.
        if (majorTick.IsActive() && format != null)
            useSourceFormat = true;

        PatternKind rot = PatternKind.Right;
        float posX;
        // Labels sit on the side away from the grid centre: right of centre they start
        // LabelPrecision past the line, otherwise a tickWidth box ends LabelPrecision before it.
        if (standLineStart.X > axis.GetGridStyle().CenterX())
        {
            rot = PatternKind.Left;
            posX = standLineStart.X;
            posX += renderer.LabelPrecision();
        }
        else
        {
            posX = standLineStart.X - renderer.tickWidth;
            posX -= renderer.LabelPrecision();
        }

        ArrayList majors = renderer.tickValues;
        // When IsUpdating() is true, the range and step pass through DrawingUtils.Log10Value, so
        // they are compared with tick values in that same space.
        double max = renderer.IsUpdating() ? DrawingUtils.Log10Value(renderer.LeftMargin()) : renderer.LeftMargin();
        double min = renderer.IsUpdating() ? DrawingUtils.Log10Value(renderer.BottomMargin()) : renderer.BottomMargin();
        double interval = renderer.IsUpdating() ? DrawingUtils.Log10Value(renderer.TopMargin()) : renderer.TopMargin();

        for (int i = 0; i < renderer.tickValues.Count; i++)
        {
            double value = (double)renderer.tickValues[i];
            double tempValue = renderer.IsUpdating() ? DrawingUtils.PowerOfTen(value) : value;

            // A tick is skipped when its gap to a neighbour differs exactly from interval: the
            // previous value for i of 2 or more, the next value for i of 0 or 1.
            if (i - 1 > 0)
            {
                if (Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(majors[i - 1]))) != interval)
                    continue;
            }
            else if (i + 1 < majors.Count &&
                Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(majors[i + 1]))) != interval)
            {
                continue;
            }

            // Example: min 0, max 100, Margin() 200, value 25 gives an offset of 50. Without
            // FitToPage the y is 50 above the anchor; with it, it is 50 below the axis top.
            float posY = (float)((value - min) / (max - min) * axis.GetGridStyle().Margin());
            if (renderer.FitToPage())
                posY = standLineStart.Y - rect.Margin() + posY;
            else
                posY = standLineStart.Y - posY;

            // Labels are drawn only when Scaling() is not None, but the tick mark below is drawn
            // either way.
            if (renderer.Scaling() != Alignment6.None)
            {
                if (AxisScaleSolver.IsOperatorCode(font))
                {
                    tempValue /= 100d;
                    formatStr = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0);
                }

                // Outside the IsUpdating() mode, the printed value is multiplied by ten to the
                // power of the legend panel's Status().
                if (!renderer.IsUpdating())
                    tempValue = tempValue * Math.Pow(10d, (int)renderer.LegendPanel().Status());

                Color bkColor = majorTick.ForeColor();
                string label;
                if (useSourceFormat)
                {
                    label = CellRenderer2.FormatValue(renderer.Model().RendererHost(), tempValue, formatStr, isRightToLeft);
                    bkColor = CellRenderer2.PickColor(tempValue, formatStr, bkColor);
                }
                else
                {
                    label = FormatAxisLabel(renderer, tempValue);
                    bkColor = CellRenderer2.PickColor(tempValue, majorTick.Caption(), bkColor);
                }

                // The label box is tickWidth by tickHeight and vertically centred on the tick's y.
                RectangleF bounds = new RectangleF(posX, posY - renderer.tickHeight / 2f, renderer.tickWidth, renderer.tickHeight);
                DrawAlignedText(x, Rectangle.Round(bounds), label, majorTick.GetDepth(), majorTick.TextFont(), bkColor, rot, PatternKind.Center);
            }

            DrawUnderline(x, renderer, standLineStart.X, posY);
        }

        DrawBorderEdges(x, renderer,
               standLineStart.X, standLineStart.Y - rect.Margin(), standLineStart.Y);
    }

    /// <summary>
    /// Draws one horizontal mark of length LabelPrecision at y: the outside mark runs right of the
    /// line, the inside mark runs left, and Cross draws both.
    /// </summary>
    private static void DrawUnderline(Canvas x, ChartLayout renderer, float standStart, float standEnd)
    {
        if (renderer.Fill() == PaneKind.None)
            return;
        if (!renderer.PrimaryAxis().IsVisible())
            return;

        ChartView axis = renderer.Model();
        bool bOutSide = false, bInside = false;

        switch (renderer.Fill())
        {
            case PaneKind.Cross:
                bInside = true;
                bOutSide = true;
                break;
            case PaneKind.Outside:
                bOutSide = true;
                // For an axis right of the grid centre, the sides swap, so outside still points
                // away from the grid.
                if (standStart > axis.GetGridStyle().CenterX())
                {
                    bOutSide = false;
                    bInside = true;
                }
                break;
            case PaneKind.None:
                break;
            case PaneKind.Inside:
                bInside = true;
                if (standStart > axis.GetGridStyle().CenterX())
                {
                    bInside = false;
                    bOutSide = true;
                }
                break;
        }

        if (bOutSide)
        {
            LineStyleRenderer.DrawLineCoords(x, standStart, standEnd, standStart + renderer.LabelPrecision(), standEnd, renderer.PrimaryAxis());
        }

        if (bInside)
        {
            LineStyleRenderer.DrawLineCoords(x, standStart - renderer.LabelPrecision(), standEnd, standStart, standEnd, renderer.PrimaryAxis());
        }
    }

    /// <summary>
    /// Draws marks of length LabelDigits at regular steps between fY and fY2, choosing sides the
    /// same way DrawUnderline does but from PrintRange().
    /// </summary>
    private static void DrawBorderEdges(Canvas ppPath, ChartLayout renderer, float fX, float fY, float fY2)
    {
        if (renderer.PrintRange() == PaneKind.None)
            return;

        var fSep = renderer.PrimaryAxis();
        if (!fSep.IsVisible())
            return;

        ChartView axis = renderer.Model();
        var mt = renderer.PrintRange();
        bool isTopOrLeftMinor = false, isTopOrLeftMajor = false;
        switch (mt)
        {
            case PaneKind.Cross:
                isTopOrLeftMinor = isTopOrLeftMajor = true;
                break;
            case PaneKind.Outside:
                isTopOrLeftMajor = true;
                if (fX > axis.GetGridStyle().CenterX())
                {
                    isTopOrLeftMajor = false;
                    isTopOrLeftMinor = true;
                }
                break;
            case PaneKind.None:
                break;
            case PaneKind.Inside:
                isTopOrLeftMinor = true;
                if (fX > axis.GetGridStyle().CenterX())
                {
                    isTopOrLeftMinor = false;
                    isTopOrLeftMajor = true;
                }
                break;
        }

        // Step in canvas units is RightMargin as a share of the range times the axis height.
        // Example: range 0 to 100, RightMargin 10, height 200 gives a step of 20, which places 11
        // marks.
        float fYNew = (float)(renderer.RightMargin() /
            (renderer.LeftMargin() - renderer.BottomMargin()) * (fY2 - fY));
        float fYt;
        // With FitToPage, marks start at the top and step down; otherwise they start at the bottom
        // and the step is negated to move up.
        if (renderer.FitToPage())
        {
            fYt = fY;
        }
        else
        {
            fYt = fY2;
            fYNew = -fYNew;
        }

        // The do-while always draws at least one mark, then stops once fYt leaves the closed span
        // from fY to fY2.
        do
        {
            if (isTopOrLeftMajor)
                LineStyleRenderer.DrawLineCoords(ppPath, fX, fYt, fX + renderer.LabelDigits(), fYt, fSep);
            if (isTopOrLeftMinor)
                LineStyleRenderer.DrawLineCoords(ppPath, fX - renderer.LabelDigits(), fYt, fX, fYt, fSep);
            fYt += fYNew;
        }
        while (fY <= fYt && fYt <= fY2);
    }
}
