/*
 * Measures and places the text labels of a chart axis. ComputeExtent formats each value in the
 * axis's nce list, either on its own or together with the caption and visibility of the matching
 * picture node, and returns the widest measured text. ComputeItemBounds lays out one label-sized
 * box per kept value along the segment between two chart corners, then merges the boxes into one
 * integer rectangle. Before layout it may call two setters on the axis, and those settings stay in
 * place after it returns.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer2
{
    /// <summary>
    /// Returns the width of the widest label, or 0 when nce is empty. Each value is formatted,
    /// measured with the label font, and kept only if it is wider than the current maximum.
    /// </summary>
    private static float ComputeExtent(Canvas context, AxisScale2 axis, DataSeries3 series)
    {
        ChartData chart = axis.ncy();
        ArrayList values = axis.nce;
        TextLabel label = axis.__ne7f6c011776e8db7cd330b54();
        string caption = "";
        bool showLabel = false;
        bool useNodes = false;
        ArrayList nodes = chart.GetPictures().apav();
        ArrayList[] levels = chart.GetPictures().apaz();

        // Node captions are used only when there is at least one node, and either the label flag
        // is set or the levels array is non-null and non-empty.
        if (label.__n4e07408562bedb8b60ce05c1())
        {
            if (nodes.Count > 0)
            {
                useNodes = true;
            }
        }
        if (levels != null && levels.Length > 0 && nodes.Count > 0)
        {
            useNodes = true;
        }

        float maxWidth = 0f;
        for (int index = 0; index < values.Count; index++)
        {
            string text;
            // When ncz is non-zero, or node captions are off, the value is formatted without a
            // caption.
            if ((int)axis.ncz() != 0 || !useNodes)
            {
                text = FormatCellValue(axis, values[index]);
            }
            else
            {
                // Values past the end of the node list get an empty caption and a false visibility
                // flag. For example, with 5 values and 3 nodes, indexes 3 and 4 are formatted with
                // "" and false.
                if (index < nodes.Count)
                {
                    caption = ((TreeNode3)nodes[index]).get_Label();
                }
                else
                {
                    caption = "";
                }
                if (index < nodes.Count)
                {
                    showLabel = ((TreeNode3)nodes[index]).get_Visible();
                }
                else
                {
                    showLabel = false;
                }
                text = CellTextLayout.FormatValue(axis.ncy().GetPageSetup(), values[index], caption, showLabel);
            }
            float width = TextLayoutHelper.MeasureLongestLine(context, text, label.GetFont());
            if (width > maxWidth)
            {
                maxWidth = width;
            }
        }
        return maxWidth;
    }

    /// <summary>
    /// Returns the union of the label boxes, or Rectangle.Empty if no box is produced. The count
    /// parameter sets the number of divisions only on the category path when the orientation was
    /// not switched.
    /// </summary>
    internal static Rectangle ComputeItemBounds(Canvas context, AxisScale2 axis, int count, bool fixedStep)
    {
        // Only Count and the indexes of this copy are read. No element values are used here.
        ArrayList values = (ArrayList)axis.nce.Clone();
        ChartData chart = axis.ncy();
        chart.GetHeader();
        bool isCategory = true;
        PointF[] corners;
        // A non-zero ncz marks a non-category axis, which uses the outer corners. Otherwise the
        // inner corners are used.
        if ((int)axis.ncz() != 0)
        {
            corners = ChartLayout.GetOuterCorners(chart);
            isCategory = false;
        }
        else
        {
            corners = ChartLayout.GetInnerCorners(chart);
        }

        bool switchedOrientation = false;
        // For a category axis whose orientation reads 2, the axis is changed to orientation 1. The
        // division count is then taken from a date difference instead of from count.
        if (isCategory && axis.__n4e07408562bedb8b60ce05c1() == (Orientation2)2)
        {
            switchedOrientation = true;
            axis.__nd4735e3a265e16eee03f5971(false);
            axis.__n4e07408562bedb8b60ce05c1(1);
        }

        AxisScale2 crossAxis = chart.GetRightSection();
        double maximum = crossAxis.nde();
        double minimum = crossAxis.ndf();
        // The cross value is turned into a distance from the top (reversed) or bottom of the cross
        // axis's range, then scaled to pixels. Example: min 0, max 100, cross 25, fzz 200 gives an
        // offset of 50 when not reversed, and (100-25)/100*200 = 150 when reversed.
        double crossValue = crossAxis.__nd4735e3a265e16eee03f5971();
        bool crossesAtEdge = false;
        if (crossAxis.__nf5ca38f748a1d6eaf726b8a4() == crossAxis.__n5f9c4ab08cac7457e9111a30())
        {
            crossesAtEdge = true;
        }
        if (crossAxis.__n2c624232cdd221771294dfbb())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }
        int offset = (int)(crossValue / (maximum - minimum) * chart.GetHeader().fzz());
        // The corners move up by the offset only for orientation 2. Other orientations keep them
        // where they are.
        if (axis.__n6f4b6612125fb3a0daecd279() == (Orientation)2)
        {
            corners[0].Y -= offset;
            corners[1].Y -= offset;
        }

        chart.GetPictures();
        axis.__ne7f6c011776e8db7cd330b54();
        chart.GetPictures().apav();
        chart.GetPictures().apaz();
        float spacing = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();

        bool centered;
        // A centered layout puts each label in the middle of its slot. A non-centered one puts
        // labels on the slot boundaries.
        if (axis.__n5feceb66ffc86f38d952786c())
        {
            centered = true;
        }
        else
        {
            centered = chart.GetIsAutoScale();
        }

        // With count 5, a centered layout makes 5 slots. A non-centered one makes 4 intervals
        // between 5 boundary ticks, and never fewer than 1.
        int divisions;
        if (!isCategory)
        {
            divisions = values.Count;
        }
        else if (!switchedOrientation)
        {
            if (centered)
            {
                divisions = count;
            }
            else
            {
                divisions = count - 1;
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
        }
        else
        {
            int baseUnit = (int)chart.GetTopSection().__nb17ef6d19c7a5b1ee83b907c();
            int majorUnit = (int)chart.GetTopSection().__nf5ca38f748a1d6eaf726b8a4();
            ScaleInfo scale = axis.__n86e50149658661312a9e0b35();
            if (centered)
            {
                divisions = DiffDatesByUnit(scale, baseUnit, majorUnit, axis.ncy().GetIsLocked()) + 1;
            }
            else
            {
                divisions = DiffDatesByUnit(scale, baseUnit, majorUnit, axis.ncy().GetIsLocked());
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
        }

        // The step is the per-division change along the corner segment. Example: corners at X 0
        // and 400 with 4 divisions give stepX 100.
        float stepX = (corners[1].X - corners[0].X) / divisions;
        float stepY = (corners[1].Y - corners[0].Y) / divisions;
        // With a fixed step on a category axis, labels stack vertically. The fzz height is split
        // evenly and X does not advance.
        if (isCategory && fixedStep)
        {
            stepX = 0f;
            stepY = (float)(chart.GetHeader().fzz() / divisions);
        }

        double angle;
        // A vertical segment is treated as 90 degrees. This avoids dividing by a zero X
        // difference.
        if (corners[1].X == corners[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }
        int degrees = ChartRenderHelper.RoundToNearestInt(angle * 180d / Math.PI);
        bool isShallow = false;
        // Angles up to HeaderRowHeight degrees count as shallow. Shallow labels are placed
        // straight off the line, while steeper ones are pushed sideways.
        if (!(degrees > ChartRenderHelper.HeaderRowHeight))
        {
            isShallow = true;
        }

        ArrayList boxes = new ArrayList();
        for (int index = 0; index < values.Count; index++)
        {
            int position = index;
            // The reversed position is used only for the interval test. Box coordinates still
            // advance by index.
            if (axis.__n2c624232cdd221771294dfbb())
            {
                position = values.Count - 1 - index;
            }
            // Orientation 3 skips every value, so the method returns Rectangle.Empty.
            if (axis.__n6f4b6612125fb3a0daecd279() == (Orientation)3)
            {
                continue;
            }
            // Only positions that are multiples of the interval get a box. For example, an
            // interval of 2 keeps positions 0, 2, 4 and so on.
            if (position % axis.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF box = RectangleF.Empty;
            // A non-negative margin places boxes on the increasing-Y side of the line.
            if (chart.GetMargin() >= 0)
            {
                if (corners[0].Y == corners[1].Y)
                {
                    // Example: corners[0].X 0, stepX 100, index 1 and nby 40 give 0+100+50-20 =
                    // 130. The non-centered shift then moves the box to 80, centring it on the
                    // tick at 100.
                    box.X = corners[0].X + index * stepX + stepX / 2f - axis.nby / 2f;
                    box.Y = corners[0].Y + spacing;
                    if (!centered)
                    {
                        box.X -= stepX / 2f;
                    }
                    box.Width = axis.nby;
                    box.Height = axis.nbz;
                }
                else if (isShallow)
                {
                    box.X = corners[0].X + index * stepX + stepX / 2f - axis.nby / 2f;
                    box.Y = corners[0].Y + index * stepY + stepY / 2f;
                    box.Y += spacing;
                    box.Width = axis.nby;
                    box.Height = axis.nbz;
                    if (!centered)
                    {
                        box.X -= stepX / 2f;
                        box.Y -= stepY / 2f;
                    }
                }
                else
                {
                    // On a steep line the box is moved sideways by half its height divided by
                    // tan(angle), plus spacing divided by sin(angle). The signs of stepX and stepY
                    // choose which side of the line the box goes on.
                    float gap = (float)(axis.nbz / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                    if (stepX > 0f && stepY > 0f)
                    {
                        box.X = corners[0].X + index * stepX + stepX / 2f - gap - axis.nby;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        box.X = corners[0].X + index * stepX + stepX / 2f + gap;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        box.X = corners[0].X + index * stepX + stepX / 2f - gap - axis.nby;
                    }
                    else
                    {
                        box.X = corners[0].X + index * stepX + stepX / 2f + gap;
                    }
                    box.Y = corners[0].Y + index * stepY + stepY / 2f - axis.nbz / 2f;
                    box.Width = axis.nby;
                    box.Height = axis.nbz;
                    if (!centered)
                    {
                        box.X -= stepX / 2f;
                        box.Y -= stepY / 2f;
                    }
                }
            }
            else if (!crossesAtEdge && axis.__n6f4b6612125fb3a0daecd279() == (Orientation)2)
            {
                if (corners[0].Y == corners[1].Y)
                {
                    box.X = corners[0].X + index * stepX + stepX / 2f - axis.nby / 2f;
                    box.Y = corners[0].Y - axis.nbz - spacing;
                    if (!centered)
                    {
                        box.X -= stepX / 2f;
                    }
                    box.Width = axis.nby;
                    box.Height = axis.nbz;
                }
                else if (isShallow)
                {
                    box.X = corners[0].X + index * stepX + stepX / 2f - axis.nby / 2f;
                    box.Y = corners[0].Y + index * stepY + stepY / 2f;
                    box.Y -= spacing;
                    box.Y -= axis.nbz;
                    box.Width = axis.nby;
                    box.Height = axis.nbz;
                    if (!centered)
                    {
                        box.X -= stepX / 2f;
                        box.Y -= stepY / 2f;
                    }
                }
                else
                {
                    // This mirrors the steep case above. The sign pairs are flipped so the box
                    // lands on the opposite side of the line.
                    float gap = (float)(axis.nbz / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                    if (stepX > 0f && stepY < 0f)
                    {
                        box.X = corners[0].X + index * stepX + stepX / 2f - gap - axis.nby;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        box.X = corners[0].X + index * stepX + stepX / 2f + gap;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        box.X = corners[0].X + index * stepX + stepX / 2f - gap - axis.nby;
                    }
                    else
                    {
                        box.X = corners[0].X + index * stepX + stepX / 2f + gap;
                    }
                    box.Y = corners[0].Y + index * stepY + stepY / 2f - axis.nbz / 2f;
                    box.Width = axis.nby;
                    box.Height = axis.nbz;
                    if (!centered)
                    {
                        box.X -= stepX / 2f;
                        box.Y -= stepY / 2f;
                    }
                }
            }

            // Boxes that are empty or have no area are never added to the union.
            if (!box.IsEmpty && box.Width > 0f && box.Height > 0f)
            {
                boxes.Add(box);
            }
        }

        Rectangle bounds = Rectangle.Empty;
        // The first box sets the bounds. Each later box widens or heightens them toward any edge
        // it passes, and coordinates are truncated to whole pixels.
        for (int k = 0; k < boxes.Count; k++)
        {
            RectangleF item = (RectangleF)boxes[k];
            if (bounds.IsEmpty)
            {
                bounds = new Rectangle((int)item.X, (int)item.Y, (int)item.Width, (int)item.Height);
            }
            else
            {
                if (item.X < bounds.X)
                {
                    bounds.Width += (int)(bounds.X - item.X);
                    bounds.X = (int)item.X;
                }
                if (item.Y < bounds.Y)
                {
                    bounds.Height += (int)(bounds.Y - item.Y);
                    bounds.Y = (int)item.Y;
                }
                if (item.Right > bounds.Right)
                {
                    bounds.Width += (int)(item.Right - bounds.Right);
                }
                if (item.Bottom > bounds.Bottom)
                {
                    bounds.Height += (int)(item.Bottom - bounds.Bottom);
                }
            }
        }
        return bounds;
    }
}
