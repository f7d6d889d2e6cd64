/*
 * Renders axis decorations for a chart. DrawSpan steps evenly spaced tick marks along a horizontal
 * line. DrawLevels lays out a vertical axis: the axis line, one label per value slot, periodic
 * calls to PaintGlyphRun and DrawHorizontalItems, and, when multi-level category data exist,
 * stacked columns of group labels; a Vertical orientation is handed to DrawVerticalItems instead.
 * All spacing, lengths, directions and reversal flags come from the AxisScale2 passed in, and
 * nothing is kept between calls. For group labels DrawLevels passes a start edge and slot height
 * to DrawLabelColumn, which draws one column per level and calls DrawRowLabels for child
 * separators, with CountLeafNodes turning each node into a span of slots.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer2
{
    /// <summary>
    /// 绘制横坐标刻度线
    /// </summary>
    private static void DrawSpan(Canvas A_0, AxisScale2 A_1, bool A_2, float A_3, float A_4, float A_5, Rectangle A_6)
    {
        // None means no tick marks at all; the method returns before any geometry is computed.
        if (A_1.__n4523540f1504cd17100c4835() == Direction.None)
            return;

        AxisScale2 style = ResolveStyle(A_1);
        bool drawBefore = false;
        bool drawAfter = false;
        // drawBefore draws from A_3 toward smaller y and drawAfter toward larger y; Cross draws
        // both. For Inside and Outside, A_2 flips the default side and style.nch flips the result
        // once more, so Inside with A_2 false draws before, but with nch set draws after.
        switch (A_1.__n4523540f1504cd17100c4835())
        {
            case Direction.Cross:
                drawBefore = true;
                drawAfter = true;
                break;
            case Direction.Inside:
                drawBefore = true;
                if (A_2)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                if (style.nch)
                {
                    if (!A_2)
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                    else
                    {
                        drawBefore = true;
                        drawAfter = false;
                    }
                }
                break;
            case Direction.Outside:
                drawAfter = true;
                if (A_2)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (style.nch)
                {
                    if (A_2)
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                    else
                    {
                        drawBefore = true;
                        drawAfter = false;
                    }
                }
                break;
        }

        // Pixel step = first scale value / (difference of the next two) * (A_5 - A_4); a value of
        // 10 over a difference of 100 across 200 pixels gives 20, so marks fall at 0, 20, …, 200.
        float step = (float)(A_1.__n4ec9599fc203d176a301536c() / (A_1.__nb17ef6d19c7a5b1ee83b907c() - A_1.__nf5ca38f748a1d6eaf726b8a4()) * (A_5 - A_4));
        float start;
        // When set, marks start at A_5 and walk back toward A_4 with a negated step; the loop's
        // range test works for either direction.
        if (A_1.__n2c624232cdd221771294dfbb())
        {
            start = A_5;
            step = -step;
        }
        else
        {
            start = A_4;
        }

        float position = start;
        // The loop is a do-while, so the start mark is always drawn, even if it lies outside
        // A_4..A_5. Marks stop at the first step that leaves that range, or after the first mark
        // when the step is zero.
        do
        {
            if (drawBefore)
                LineStyleRenderer.DrawLineXY(A_0, position, A_3, position, A_3 - A_1.ndi(), A_1.ndb());
            if (drawAfter)
                LineStyleRenderer.DrawLineXY(A_0, position, A_3, position, A_3 + A_1.ndi(), A_1.ndb());
            position += step;
        }
        while (step != 0f && A_4 <= position && position <= A_5);
    }

    /// <summary>
    /// 绘制纵坐标刻度标签
    /// </summary>
    internal static void DrawLevels(Canvas A_0, AxisScale2 A_1, bool A_2, float A_3, Rectangle A_4, int A_5)
    {
        // An empty plot rectangle draws nothing, not even the axis line.
        if (ChartRenderHelper.IsRectangleEmpty(A_4))
            return;

        // Vertical orientation is handed off entirely; the rest lays out a vertical axis line at x
        // = A_3 with labels stacked along y.
        if (A_1.__n4e07408562bedb8b60ce05c1() == Orientation2.Vertical)
        {
            DrawVerticalItems(A_0, A_1, A_2, A_3, A_4);
            return;
        }

        LineStyleRenderer.DrawLineXY(A_0, A_3, A_4.Y, A_3, A_4.Bottom, A_1.ndb());
        ChartData chartData = A_1.ncy();
        float labelX = 0f;
        float textX = 0f;
        // Gap between axis and label text: a scale value plus tick length plus a text-label value;
        // it also spaces the multi-level label columns below.
        float offset = A_1.__nef2d127de37b942baad06145() + A_1.ndi() + A_1.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        float halfHeight = A_1.nbz / 2f;
        Alignment4 alignment = Alignment4.Right;
        float textExtent = 0f;

        // textExtent is the label dimension along y for the rotation: nbz at 0 degrees, nby at
        // ±90, 0 for other angles, which keeps right alignment. Labels longer than 1.5 font
        // heights are centered.
        if (A_1.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0)
            textExtent = A_1.nbz;
        else if (Math.Abs(A_1.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) == 90)
            textExtent = A_1.nby;

        if (textExtent > A_1.__ne7f6c011776e8db7cd330b54().GetFont().Height * 1.5f)
            alignment = Alignment4.Center;

        // ncf places labels: 1 left of the plot, right-aligned; 2 right of the plot, left-aligned;
        // 3 beside the axis line at A_3, side chosen by A_2. With 0 no labels of either kind are
        // drawn; any other value leaves labelX and textX at 0.
        if (A_1.ncf == 1)
        {
            labelX = A_4.X - A_1.ncb - offset;
            textX = A_4.X - offset;
        }
        else if (A_1.ncf == 2)
        {
            labelX = A_4.Right + offset;
            textX = A_4.Right + offset;
            alignment = Alignment4.Left;
        }
        else if (A_1.ncf == 3)
        {
            if (A_2)
            {
                labelX = A_3 + offset;
                textX = A_3 + offset;
                alignment = Alignment4.Left;
            }
            else
            {
                labelX = A_3 - offset - A_1.ncb;
                textX = A_3 - offset;
            }
        }

        int tickCount;
        // In category mode (the first flag or auto scale) each of the A_5 values owns a slot;
        // otherwise values sit on slot boundaries, giving A_5 - 1 intervals, never fewer than 1.
        // Height 200 with A_5 = 5 gives slots of 40 or intervals of 50.
        if (A_1.__n5feceb66ffc86f38d952786c() || chartData.GetIsAutoScale())
        {
            tickCount = A_5;
        }
        else
        {
            tickCount = A_5 - 1;
            if (tickCount == 0)
                tickCount = 1;
        }

        double tickHeight = (double)A_4.Height / (double)tickCount;
        TextLabel textLabel = A_1.__ne7f6c011776e8db7cd330b54();
        ArrayList labels;
        ArrayList[] levels;
        // ncz() picks which pair of lists is read: a flat list supplying per-index format and
        // visibility, and per-level lists for the group columns.
        if (A_1.ncz() == 0)
        {
            labels = chartData.GetPictures().apav();
            levels = chartData.GetPictures().apaz();
        }
        else
        {
            labels = chartData.GetPictures().apax();
            levels = chartData.GetPictures().apay();
        }

        bool useCategoryLabels = false;
        if (textLabel.__n4e07408562bedb8b60ce05c1() && labels.Count > 0)
            useCategoryLabels = true;

        for (int index = 0; index < A_5; index++)
        {
            // The extra half slot in category mode centers the label in its slot. Not reversed, Y
            // = 0, height 200, slot 40: index 0 gets labelY = 200 - 60 + 40 = 180, the middle of
            // 160..200; in value mode with 50 it gets 200, the bottom edge.
            double bottomOffset = (index + 1) * tickHeight;
            if (A_1.__n5feceb66ffc86f38d952786c() || A_1.ncy().GetIsAutoScale())
                bottomOffset += tickHeight / 2d;

            float tickY;
            float labelY;
            float pointY;
            // tickY is the far boundary of slot index (its top when not reversed); the reversed
            // branch mirrors all three positions from the top edge.
            if (!A_1.__n2c624232cdd221771294dfbb())
            {
                tickY = (float)(A_4.Y + A_4.Height - (index + 1) * tickHeight);
                labelY = (float)(A_4.Y + A_4.Height - bottomOffset + tickHeight);
                pointY = (float)(A_4.Y + A_4.Height - bottomOffset + tickHeight);
            }
            else
            {
                tickY = (float)(A_4.Y + (index + 1) * tickHeight);
                labelY = (float)(A_4.Y + bottomOffset - tickHeight);
                pointY = (float)(A_4.Y + bottomOffset - tickHeight);
            }

            // Labels go on every interval-th index that has a value in nce; a zero interval makes
            // the modulo throw DivideByZeroException.
            if (A_1.ncf != 0 && index % A_1.__n535fa30d7e25dd8a49f15367() == 0 && index < A_1.nce.Count)
            {
                string text = "";
                Color color = textLabel.GetForeColor();
                if (useCategoryLabels)
                {
                    // Indices beyond the flat list fall back to an empty format and a hidden flag.
                    string format = index < labels.Count ? ((TreeNode3)labels[index]).get_Label() : "";
                    bool visible = index < labels.Count ? ((TreeNode3)labels[index]).get_Visible() : false;
                    text = CellTextLayout.FormatValue(A_1.ncy().GetPageSetup(), A_1.nce[index], format, visible);
                    color = CellTextLayout.PickColorForValue(A_1.nce[index], format, color);
                }
                else
                {
                    text = FormatCellValue(A_1, A_1.nce[index]);
                    color = CellTextLayout.PickColorForValue(A_1.nce[index], textLabel.GetText(), color);
                }

                RectangleF bounds = new RectangleF(labelX, labelY - halfHeight, A_1.ncb, A_1.nca);
                // Only exact angles 0 and 90 use a box of height nca centered on labelY; every
                // other angle, including -90, is drawn from the anchor point with the nby by nbz
                // size.
                if (textLabel.__nef2d127de37b942baad06145() == 0 || textLabel.__nef2d127de37b942baad06145() == 90)
                    DrawRotatedText(A_0, Rectangle.Round(bounds), text, textLabel.__nef2d127de37b942baad06145(), textLabel.GetFont(), color, alignment, Alignment4.Center);
                else
                    DrawTrimmedText(A_0, text, new PointF(textX, pointY), new SizeF(A_1.nby, A_1.nbz), textLabel.__nef2d127de37b942baad06145(), textLabel.GetFont(), color, A_1.ncs());
            }

            // The first pass also handles the axis's starting edge, which no (index + 1) boundary
            // reaches.
            if (index == 0)
            {
                float firstY = A_1.__n2c624232cdd221771294dfbb() ? A_4.Y : A_4.Bottom;
                if (firstY >= A_4.Y && firstY <= A_4.Y + A_4.Height)
                    PaintGlyphRun(A_0, A_1, A_2, A_3, firstY);

                // The middle point sits half a group (group size times slot height) from the edge
                // and is used only if it falls inside the rectangle.
                float firstMiddle = firstY;
                if (A_1.__n2c624232cdd221771294dfbb())
                    firstMiddle -= (float)(tickHeight * A_1.__nb7a56873cd771f2c446d369b() / 2d);
                else
                    firstMiddle += (float)(tickHeight * A_1.__nb7a56873cd771f2c446d369b() / 2d);

                if (firstMiddle >= A_4.Y && firstMiddle <= A_4.Y + A_4.Height)
                    DrawHorizontalItems(A_0, A_1, A_2, A_3, firstMiddle, A_4);
            }

            // Every group-size slots, PaintGlyphRun runs at the boundary and DrawHorizontalItems
            // half a group back toward the start; a group size of zero makes this modulo throw.
            if ((index + 1) % A_1.__nb7a56873cd771f2c446d369b() == 0)
            {
                if (tickY >= A_4.Y && tickY <= A_4.Y + A_4.Height)
                    PaintGlyphRun(A_0, A_1, A_2, A_3, tickY);

                float middleY = tickY;
                if (A_1.__n2c624232cdd221771294dfbb())
                    middleY -= (float)(tickHeight * A_1.__nb7a56873cd771f2c446d369b() / 2d);
                else
                    middleY += (float)(tickHeight * A_1.__nb7a56873cd771f2c446d369b() / 2d);

                if (middleY >= A_4.Y && middleY <= A_4.Y + A_4.Height)
                    DrawHorizontalItems(A_0, A_1, A_2, A_3, middleY, A_4);
            }
        }

        // Group columns need both lists non-empty and a label position other than 0.
        if (levels == null || levels.Length <= 0 || labels.Count <= 0 || A_1.ncf == 0)
            return;

        // Columns start beyond the single-level labels, one offset per level plus one: offset 6
        // with two levels puts them 18 pixels plus nby from the plot edge or axis. alignLeft true
        // means columns advance in +x from labelX, false in -x.
        float levelOffset = offset * (levels.Length + 1);
        bool alignLeft = false;
        float lineX = A_4.X;
        if (A_1.ncf == 1)
        {
            labelX = A_4.X - A_1.nby - levelOffset;
            alignLeft = true;
            lineX = A_4.X;
        }
        else if (A_1.ncf == 2)
        {
            labelX = A_4.Right + levelOffset + A_1.nby;
            alignLeft = false;
            lineX = A_4.Right;
        }
        else if (A_1.ncf == 3)
        {
            if (A_2)
            {
                labelX = A_3 + levelOffset + A_1.nby;
                alignLeft = false;
            }
            else
            {
                labelX = A_3 - levelOffset - A_1.nby;
                alignLeft = true;
            }
            lineX = A_3;
        }

        // Node spans start from the same edge as the first tick: the top when reversed, else the
        // bottom.
        float startY = A_1.__n2c624232cdd221771294dfbb() ? A_4.Y : A_4.Bottom;
        DrawLabelColumn(A_0, levels, alignLeft, A_1, textLabel, tickHeight, A_4, offset, lineX, labelX, startY);
    }

    /// <summary>
    /// 绘制多级分类标签
    /// </summary>
    private static void DrawLabelColumn(Canvas A_0, ArrayList[] A_1, bool A_2, AxisScale2 A_3, TextLabel A_4, double A_5, Rectangle A_6, float A_7, float A_8, float A_9, float A_10)
    {
        // A_10 doubles as the running y cursor, so its start is kept to reset it before each
        // level.
        float startY = A_10;
        for (int level = 0; level < A_1.Length; level++)
        {
            Size textSize = new Size(0, 0);
            IList nodes = A_1[level];
            for (int index = 0; index < nodes.Count; index++)
            {
                TreeNode3 node = (TreeNode3)nodes[index];
                // A node spans its leaf count times the slot height, so groups line up with the
                // leaf slots.
                int leafCount = CountLeafNodes(node);
                float span = (float)(leafCount * A_5);
                string text = CellTextLayout.FormatValue(A_3.ncy().GetPageSetup(), node.__n5feceb66ffc86f38d952786c(), node.get_Label(), node.get_Visible());
                // Measured at 90 degrees, textSize.Width is the column's thickness and
                // textSize.Height its length along the axis.
                textSize = TextLayoutHelper.MeasureRotatedText(A_3.ncy().__nd59eced1ded07f84c145592f(), text, 90, A_4.GetFont(), new SizeF(A_6.Size.Width, A_6.Size.Height), Alignment4.Center, Alignment4.Center);

                float textX = A_2 ? A_9 : A_9 - textSize.Width;
                float textY;
                // Centers text in the span: A_10 = 200 not reversed, 3 leaves of 40 and text
                // height 50 give textY = 200 - 60 - 25 = 115, centered at 140 in 80..200. Height /
                // 2 is integer division.
                if (A_3.__n2c624232cdd221771294dfbb())
                    textY = A_10 + span / 2f - textSize.Height / 2;
                else
                    textY = A_10 - span / 2f - textSize.Height / 2;

                RectangleF bounds = new RectangleF(textX, textY, textSize.Width, textSize.Height);
                DrawRotatedText(A_0, Rectangle.Round(bounds), text, 90, A_4.GetFont(), A_4.GetForeColor(), Alignment4.Center, Alignment4.Justify);
                // Separator at the node's starting edge, from lineX out to this column's x.
                LineStyleRenderer.DrawLineXY(A_0, A_8, A_10, A_9, A_10, A_3.ndb());

                // Child separators reach from lineX to just past this column's text.
                if (A_3.__n3fdba35f04dc8c462986c992() != Direction.None)
                {
                    float childX;
                    if (A_2)
                        childX = A_9 + (A_7 + textSize.Width);
                    else
                        childX = A_9 - (A_7 + textSize.Width);
                    DrawRowLabels(A_0, node.__nef2d127de37b942baad06145(), A_8, childX, A_10, A_3, A_5);
                }

                if (A_3.__n2c624232cdd221771294dfbb())
                    A_10 += span;
                else
                    A_10 -= span;
            }

            // Closing separator after the last node; the next column then moves by the last node's
            // measured width plus the gap, or by the gap alone when the level is empty.
            LineStyleRenderer.DrawLineXY(A_0, A_8, A_10, A_9, A_10, A_3.ndb());
            A_10 = startY;
            if (A_2)
                A_9 = A_9 + textSize.Width + A_7;
            else
                A_9 = A_9 - textSize.Width - A_7;
        }
    }

    /// <summary>
    /// 绘制分类之间的分隔线
    /// </summary>
    private static void DrawRowLabels(Canvas A_0, IEntryList A_1, float A_2, float A_3, float A_4, AxisScale2 A_5, double A_6)
    {
        // Starting at the parent's edge A_4, each child's leaf span is added before its line is
        // drawn, so lines mark every child's far edge.
        float position = A_4;
        for (int index = 0; index < A_1.get_Count(); index++)
        {
            TreeNode3 node = (TreeNode3)(object)A_1[index];
            int leafCount = CountLeafNodes(node);
            float span = (float)(leafCount * A_6);
            if (A_5.__n2c624232cdd221771294dfbb())
                position += span;
            else
                position -= span;
            LineStyleRenderer.DrawLineXY(A_0, A_2, position, A_3, position, A_5.ndb());
        }
    }
}
