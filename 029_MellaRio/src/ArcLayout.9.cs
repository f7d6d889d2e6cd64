/*
 * Paints a layered surface onto the canvas in three passes over rows. Each row is an IList of
 * PointF[] edges, and each edge holds two points, [0] and [1]. The first pass walks adjacent
 * columns and fills faces between the last and first rows: either split at the points FindCrossing
 * reports, or as a single last-row face when LiesAbove holds. The second pass adds one side wall
 * per pair of rows, and the third fills a closed band per pair of rows. Pens and fills for row
 * pair r come from points[r - 1], so points needs at least rows.Count - 1 entries.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ArcLayout
{
    private static void DrawSurfaceBands(Canvas context, PlotContext plot, DataPoint3[] points, IList rows)
    {
        // Fewer than two rows form no pair, so nothing is drawn; an empty list also returns here.
        if (rows.Count < 2)
        {
            return;
        }

        IList firstRow = (IList)rows[0];
        IList secondRow = (IList)rows[1];
        IList lastRow = (IList)rows[rows.Count - 1];

        // Column starts at 1 because each face joins edge column - 1 to edge column of a row.
        for (int column = 1; column < firstRow.Count; column++)
        {
            // When the first plot query is negative, the second query on rfo() is still invoked
            // and the column gets no face.
            if (plot.__n5f9c4ab08cac7457e9111a30() < 0)
            {
                plot.rfo().__n2c624232cdd221771294dfbb();
                continue;
            }

            int lastIndex = rows.Count - 1;
            // Every column face uses the style of the last row pair, points[rows.Count - 2]; with
            // three rows that is points[1].
            DataPoint3 lastPoint = points[lastIndex - 1];
            FillSpec fill = lastPoint.lry();
            using (Pen pen = LineStyles.CreateStylePen(lastPoint.lrz()))
            {
                PointF[] crossing;
                // crosses is decided by the [0] points only, while crossing[0] and crossing[1]
                // come from the [0] and [1] points respectively.
                bool crosses = FindCrossing(lastRow, firstRow, column, out crossing);
                // The rfo() query, not crosses, picks between the split faces and the single face;
                // in this branch a column without a crossing gets nothing.
                if (plot.rfo().__n2c624232cdd221771294dfbb())
                {
                    if (!crosses)
                    {
                        continue;
                    }

                    // outerRow is the same list as lastRow, and FindCrossing returned true only if
                    // it has more than column entries, so outerRow[column] below is in range.
                    IList outerRow = (IList)rows[lastIndex];
                    PointF[] quad = new PointF[4];
                    PointF[] outer = (PointF[])outerRow[column - 1];
                    // GDI+ Y grows downward, so a crossing at or below the last row's edge takes
                    // the first row's edge, otherwise the last row's; e.g. crossing Y 120 against
                    // edge Y 100 uses the first row.
                    if (crossing[0].Y >= outer[0].Y)
                    {
                        PointF[] inner = (PointF[])firstRow[column - 1];
                        quad[0] = inner[0];
                        quad[1] = inner[1];
                    }
                    else
                    {
                        quad[0] = outer[0];
                        quad[1] = outer[1];
                    }
                    // The quad runs edge [0] to edge [1], then crossing [1] back to crossing [0],
                    // so the [0] points and the [1] points are each joined to each other.
                    quad[2] = crossing[1];
                    quad[3] = crossing[0];
                    // The brush is sized from the path through DimensionReader.npy with scale
                    // 0.6666667f; the path is filled first and then outlined with the same pen.
                    GraphicsPath startPath = new GraphicsPath();
                    startPath.AddPolygon(quad);
                    using (Brush startBrush = BrushFactory.CreateBrushScaled(fill, DimensionReader.npy(startPath), 0.6666667f))
                    {
                        context.FillPath(startBrush, startPath);
                    }
                    context.DrawPath(pen, startPath);

                    // The same test repeats for edge column, giving a second quad that meets the
                    // first at the crossing points.
                    outer = (PointF[])outerRow[column];
                    if (crossing[0].Y >= outer[0].Y)
                    {
                        PointF[] inner = (PointF[])firstRow[column];
                        quad[0] = inner[0];
                        quad[1] = inner[1];
                    }
                    else
                    {
                        quad[0] = outer[0];
                        quad[1] = outer[1];
                    }
                    quad[2] = crossing[1];
                    quad[3] = crossing[0];
                    GraphicsPath endPath = new GraphicsPath();
                    endPath.AddPolygon(quad);
                    using (Brush endBrush = BrushFactory.CreateBrushScaled(fill, DimensionReader.npy(endPath), 0.6666667f))
                    {
                        context.FillPath(endBrush, endPath);
                    }
                    context.DrawPath(pen, endPath);
                }
                else if (LiesAbove(lastRow, firstRow, column))
                {
                    // LiesAbove also returns true when the last row has too few edges, so the
                    // Count check below is what skips such columns.
                    IList outerRow = (IList)rows[lastIndex];
                    if (outerRow.Count > column)
                    {
                        // A single face spanning the last row's edges column - 1 and column, using
                        // both points of each.
                        PointF[] quad = new PointF[4];
                        PointF[] edge = (PointF[])outerRow[column - 1];
                        quad[0] = edge[0];
                        quad[1] = edge[1];
                        edge = (PointF[])outerRow[column];
                        quad[2] = edge[1];
                        quad[3] = edge[0];
                        GraphicsPath path = new GraphicsPath();
                        path.AddPolygon(quad);
                        using (Brush brush = BrushFactory.CreateBrushScaled(fill, DimensionReader.npy(path), 0.6666667f))
                        {
                            context.FillPath(brush, path);
                        }
                        context.DrawPath(pen, path);
                    }
                }
            }
        }

        for (int row = 1; row < rows.Count; row++)
        {
            // Side wall between rows row - 1 and row, styled by points[row - 1]; with three rows
            // the walls use points[0] and points[1].
            DataPoint3 point = points[row - 1];
            FillSpec sideFill = point.lry();
            using (Pen sidePen = LineStyles.CreateStylePen(point.lrz()))
            {
                IList previous = (IList)rows[row - 1];
                IList current = (IList)rows[row];
                PointF[] start;
                PointF[] end;
                // Above 180 the wall sits at the first edge of each row, otherwise at the last;
                // 180 itself picks the last edge.
                if (plot.__n785f3ec7eb32f30b90cd0fcf() > 180)
                {
                    start = (PointF[])previous[0];
                    end = (PointF[])current[0];
                }
                else
                {
                    start = (PointF[])previous[previous.Count - 1];
                    end = (PointF[])current[current.Count - 1];
                }

                GraphicsPath side = new GraphicsPath();
                PointF[] corners = new PointF[4];
                corners[0] = start[0];
                corners[1] = start[1];
                corners[2] = end[1];
                corners[3] = end[0];
                side.AddPolygon(corners);
                // Side walls use scale 0.5f, lower than the 0.6666667f of the column faces.
                using (Brush sideBrush = BrushFactory.CreateBrushScaled(sideFill, DimensionReader.npy(side), 0.5f))
                {
                    context.FillPath(sideBrush, side);
                }
                context.DrawPath(sidePen, side);
            }
        }

        for (int row = 1; row < rows.Count; row++)
        {
            DataPoint3 point = points[row - 1];
            FillSpec bandFill = point.lry();
            using (Pen bandPen = LineStyles.CreateStylePen(point.lrz()))
            {
                IList previous = (IList)rows[row - 1];
                IList current = (IList)rows[row];
                // The outline runs forward along previous and back along current, two slots per
                // edge of current; with 3 edges, index 0 fills slots 0 and 5 and index 2 fills
                // slots 2 and 3.
                int length = current.Count * 2;
                PointF[] outline = new PointF[length];
                for (int index = 0; index < previous.Count; index++)
                {
                    // Edges of previous beyond current's count are skipped; their slots would
                    // overwrite mirrored ones or run past the array.
                    if (current.Count <= index)
                    {
                        continue;
                    }

                    PointF[] lower = (PointF[])previous[index];
                    PointF[] upper = (PointF[])current[index];
                    // Picks which point of each edge forms the band: up to 90, exactly 360, and
                    // between 270 and 360 use [0]; above 90 up to 270 and above 360 use [1]. For
                    // example, 200 uses [1] and 300 uses [0].
                    if (plot.__n785f3ec7eb32f30b90cd0fcf() <= 90 || plot.__n785f3ec7eb32f30b90cd0fcf() == 360)
                    {
                        outline[index] = lower[0];
                        outline[length - index - 1] = upper[0];
                    }
                    else if (plot.__n785f3ec7eb32f30b90cd0fcf() <= 270 || plot.__n785f3ec7eb32f30b90cd0fcf() >= 360)
                    {
                        outline[index] = lower[1];
                        outline[length - index - 1] = upper[1];
                    }
                    else
                    {
                        outline[index] = lower[0];
                        outline[length - index - 1] = upper[0];
                    }
                }

                GraphicsPath band = new GraphicsPath();
                band.AddPolygon(outline);
                // Bands use the unscaled CreateBrush, unlike the side walls and column faces.
                using (Brush bandBrush = BrushFactory.CreateBrush(bandFill, DimensionReader.npy(band)))
                {
                    context.FillPath(bandBrush, band);
                }
                context.DrawPath(bandPen, band);
            }
        }
    }

    /// <summary>
    /// True only when the [0] points of upperRow at columns column - 1 and column both have smaller
    /// Y, higher on screen, than lowerRow's; an upperRow with column or fewer edges also returns
    /// true.
    /// </summary>
    private static bool LiesAbove(IList upperRow, IList lowerRow, int column)
    {
        if (upperRow.Count <= column)
        {
            return true;
        }

        PointF upperStart = ((PointF[])upperRow[column - 1])[0];
        PointF upperEnd = ((PointF[])upperRow[column])[0];
        PointF lowerStart = ((PointF[])lowerRow[column - 1])[0];
        PointF lowerEnd = ((PointF[])lowerRow[column])[0];
        return upperStart.Y < lowerStart.Y && upperEnd.Y < lowerEnd.Y;
    }

    /// <summary>
    /// Returns what aneg reports for the [0] segments of both rows between columns column - 1 and
    /// column; for the [1] segments only the out point is kept. A firstRow with column or fewer
    /// edges returns false, leaving crossing as two default points.
    /// </summary>
    private static bool FindCrossing(IList firstRow, IList secondRow, int column, out PointF[] crossing)
    {
        crossing = new PointF[2];
        if (firstRow.Count <= column)
        {
            return false;
        }

        PointF firstStart = ((PointF[])firstRow[column - 1])[0];
        PointF firstEnd = ((PointF[])firstRow[column])[0];
        PointF secondStart = ((PointF[])secondRow[column - 1])[0];
        PointF secondEnd = ((PointF[])secondRow[column])[0];
        PointF lowCrossing;
        PointF highCrossing;
        bool crosses = aneg(firstStart, firstEnd, secondStart, secondEnd, out lowCrossing);
        firstStart = ((PointF[])firstRow[column - 1])[1];
        firstEnd = ((PointF[])firstRow[column])[1];
        secondStart = ((PointF[])secondRow[column - 1])[1];
        secondEnd = ((PointF[])secondRow[column])[1];
        aneg(firstStart, firstEnd, secondStart, secondEnd, out highCrossing);
        crossing[0] = lowCrossing;
        crossing[1] = highCrossing;
        return crosses;
    }
}
