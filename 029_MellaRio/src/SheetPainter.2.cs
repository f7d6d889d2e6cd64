/*
 * Draws a data table under a chart and measures the space it needs. Category captions run across
 * equal-width columns, and each series gets one row with an optional legend key, its name at the
 * left and one formatted value per column. Multi-level category labels are drawn below the
 * captions by a walk that shifts left or right by each node's leaf span. DrawSheet reads the row
 * sizes that MeasureGrid stores in each series' kzn field. It also reads the caption band height
 * that MeasureHeight stores through painter.Padding, so both measurements must run on the same
 * items before drawing.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Only static methods, so no instance state is shared between calls.
/// </summary>
internal struct SheetPainter
{
    /// <summary>
    /// Takes into account rotation, stacking.
    /// </summary>
    internal static void DrawSheet(Canvas context, TextPainter painter, bool reversed)
    {
        // Returns before anything is drawn or the text hint is touched when auto-scale is off or
        // the outline's aekj flag is set.
        if (!painter.Owner().GetIsAutoScale() || painter.Owner().GetOutline().aekj())
        {
            return;
        }
        ChartData chart = painter.Owner();
        // The current text rendering hint is saved here and restored at the end under the same
        // condition that may switch it to AntiAlias.
        TextRenderingHint savedHint = chart.__nd59eced1ded07f84c145592f().__n4523540f1504cd17100c4835();
        if (chart.GetDrawing().aejy().__nd4735e3a265e16eee03f5971())
        {
            chart.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
        }
        chart.__n4a44dc15364204a80fe80e90();
        // This flag reverses the column order for both the category captions and the row values.
        bool isReversed = chart.GetTopSection().__n2c624232cdd221771294dfbb();
        int left = painter.Bounds.X;
        int top = painter.Bounds.Y;
        int width = painter.Bounds.Width;
        Size headerSize = painter.Size();
        // The table band is the header height plus the spacing, for example 20 + 4 = 24.
        int tableHeight = headerSize.Height + painter.Spacing();
        CellRenderer2.MeasureAxisSize(context, painter.Owner().GetPrinter());
        ArrayList rows = painter.Items().naf(true, reversed);
        Rectangle tableRect = new Rectangle(left, top, width, tableHeight);
        // The rows rectangle starts one header width left of the table so series names sit beside
        // the value columns. For example, left 100 with header width 60 starts it at 40 and widens
        // it by 60.
        Rectangle rowsRect = new Rectangle(left - headerSize.Width, top + painter.Spacing(), width + headerSize.Width, headerSize.Height);

        if (painter.Transparent())
        {
            LineStyleRenderer.DrawRectangle(context, tableRect, painter.Renderer());
            LineStyleRenderer.DrawRectangle(context, rowsRect, painter.Renderer());
        }

        // Horizontal separators go between rows only: the loop stops one short of the last row.
        // Each line lands at the running sum of row heights, so heights 20, 25, 20 give lines at
        // top+20 and top+45.
        if (painter.__nef2d127de37b942baad06145())
        {
            float lineY = rowsRect.Top;
            for (int row = 0; row < rows.Count - 1; row++)
            {
                ChartItem rowItem = (ChartItem) rows[row];
                DataSeries3 rowSeries = rowItem.__n5feceb66ffc86f38d952786c();
                float lineStartX = rowsRect.Left;
                lineY += rowSeries.kzn.Height;
                float lineEndX = rowsRect.Right;
                float lineEndY = lineY;
                LineStyleRenderer.DrawLineXY(context, lineStartX, lineY, lineEndX, lineEndY, painter.Renderer());
            }
        }

        int columnCount = chart.GetPictures().apbb();
        Font font = painter.__n5feceb66ffc86f38d952786c();
        using (Brush textBrush = new SolidBrush(painter.ForeColor()))
        {
            // Columns share the width equally, for example 300 / 4 = 75 per column.
            float columnWidth = (float) width / (float) columnCount;
            for (int column = 0; column < columnCount; column++)
            {
                // When enabled, a tick is drawn at each column's left edge, reaching down by the
                // caption band height.
                if (painter.Enabled())
                {
                    float lineX = left + columnWidth * column;
                    float lineTop = tableRect.Top;
                    LineStyleRenderer.DrawLineXY(context, lineX, lineTop, lineX, lineTop + painter.Padding(), painter.Renderer());
                }

                int categoryIndex = column;
                // Reversed order mirrors the index: with 4 columns, column 1 shows category 2 and
                // column 0 shows category 3.
                if (isReversed)
                {
                    categoryIndex = columnCount - column - 1;
                }

                string caption;
                // A column beyond the end of the category list gets a blank caption instead of an
                // indexing error.
                if (categoryIndex > chart.GetPictures().apav().Count - 1)
                {
                    caption = "";
                }
                else
                {
                    caption = ((TreeNode3) chart.GetPictures().apav()[categoryIndex]).__n5feceb66ffc86f38d952786c().ToString();
                }

                // The caption box is inset from the table top by MeasureHeight and shortened by
                // the same amount, so text stays inside the Padding band.
                RectangleF captionRect = new RectangleF(left + column * columnWidth, (float) (top + painter.MeasureHeight()), columnWidth, (float) (painter.Padding() - painter.MeasureHeight()));
                StringFormat captionFormat = new StringFormat(StringFormat.GenericTypographic);
                captionFormat.LineAlignment = StringAlignment.Near;
                captionFormat.Alignment = StringAlignment.Center;
                context.__n5feceb66ffc86f38d952786c(caption, font, textBrush, captionRect, captionFormat);
            }

            ArrayList[] levels = chart.GetPictures().apaz();
            // Multi-level category labels are drawn only when level lists exist and there is at
            // least one category.
            if (levels != null && levels.Length > 0 && chart.GetPictures().apav().Count > 0)
            {
                AxisScale2 axis = chart.GetTopSection();
                float levelGap = painter.MeasureHeight();
                IList firstLevel = levels[0];
                TreeNode3 firstNode = (TreeNode3) firstLevel[0];
                string firstText = CellTextLayout.FormatValue(chart.GetPageSetup(), firstNode.__n5feceb66ffc86f38d952786c(), firstNode.get_Label(), firstNode.get_Visible());
                TextLayoutHelper.MeasureRotatedTextFromSize(axis.ncy().__nd59eced1ded07f84c145592f(), firstText, 0, font, new Size(width, painter.Spacing()), Alignment4.Center, Alignment4.Center);
                float lineStart = top;
                bool isNear = false;
                float levelTop = rowsRect.Top;
                // When reversed, the walk starts at the right edge because DrawCategoryLevels then
                // steps leftward by each node's span.
                float startX = isReversed ? tableRect.Right : tableRect.Left;
                DrawCategoryLevels(context, levels, startX, levelTop, levelGap, isNear, axis, (double) columnWidth, painter, Alignment4.Center, lineStart, tableRect, false);
            }

            // Rows are painted top-down. rowTop advances by each series' stored row height, so it
            // needs the sizes written by MeasureGrid.
            float rowTop = rowsRect.Top;
            for (int row = 0; row < rows.Count; row++)
            {
                ChartItem rowItem = (ChartItem) rows[row];
                DataSeries3 series = rowItem.__n5feceb66ffc86f38d952786c();
                PointF textOrigin = new PointF((float) (rowsRect.Left + painter.MeasureBaseline()), rowTop + painter.MeasureHeight());
                float textWidth = series.kzn.Width;
                float textHeight = series.kzn.Height;
                // With a visible key, the key is drawn first and the name is shifted right and
                // narrowed by descent plus key width, so the two do not overlap.
                if (painter.Visible())
                {
                    RectangleF keyRect = new RectangleF((float) (rowsRect.Left + painter.MeasureDescent()), rowTop + painter.MeasureHeight(), (float) painter.GetPadding(), painter.__n4e07408562bedb8b60ce05c1());
                    DrawCell(context, painter, keyRect, series);
                    textOrigin.X += painter.MeasureDescent() + painter.GetPadding();
                    textWidth -= painter.MeasureDescent() + painter.GetPadding();
                }

                string seriesName = series.__n19581e27de7ced00ff1ce50b();
                RectangleF nameRect = new RectangleF(textOrigin.X, textOrigin.Y, textWidth, textHeight);
                StringFormat nameFormat = new StringFormat(StringFormat.GenericTypographic);
                context.__n5feceb66ffc86f38d952786c(seriesName, font, textBrush, nameRect, nameFormat);

                for (int point = 0; point < series.lac().Count; point++)
                {
                    // Vertical separators are drawn after every value cell except the last, at the
                    // right edge of the current column.
                    if (painter.Enabled() && point < series.lac().Count - 1)
                    {
                        float lineX = left + (point + 1) * columnWidth;
                        float lineTop = rowTop;
                        float lineBottom = rowTop + series.kzn.Height;
                        LineStyleRenderer.DrawLineXY(context, lineX, lineTop, lineX, lineBottom, painter.Renderer());
                    }

                    int pointIndex = point;
                    // Reversed rows read points from the end, matching the mirrored caption order
                    // above.
                    if (isReversed)
                    {
                        pointIndex = series.lac().Count - point - 1;
                    }

                    DataPoint3 dataPoint = series.lac().nai(pointIndex);
                    // Points with this flag set leave their cell empty, but the column position
                    // still advances with the loop.
                    if (!dataPoint.__n5feceb66ffc86f38d952786c())
                    {
                        string numberFormat = dataPoint.__n4523540f1504cd17100c4835();
                        bool isLinked = dataPoint.__n4ec9599fc203d176a301536c();
                        string valueText = CellTextLayout.FormatValue(chart.GetPageSetup(), (object) dataPoint.__n8527a891e224136950ff32ca(), numberFormat, isLinked);
                        // The value box spans one column and loses MeasureHeight at both top and
                        // bottom of the row.
                        RectangleF valueRect = new RectangleF(left + point * columnWidth, rowTop + painter.MeasureHeight(), columnWidth, (float) (series.kzn.Height - 2 * painter.MeasureHeight()));
                        StringFormat valueFormat = new StringFormat(StringFormat.GenericTypographic);
                        valueFormat.Alignment = StringAlignment.Center;
                        valueFormat.LineAlignment = StringAlignment.Near;
                        context.__n5feceb66ffc86f38d952786c(valueText, font, textBrush, valueRect, valueFormat);
                    }
                }

                rowTop += series.kzn.Height;
            }
        }

        // The saved hint is restored only when it may have been changed above.
        if (chart.GetDrawing().aejy().__nd4735e3a265e16eee03f5971())
        {
            chart.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(savedHint);
        }
    }

    /// <summary>
    /// Draws a series' legend key inside bounds. Rectangle and Square kinds get a filled, outlined
    /// square. Series for which las() is false get a full-width bar. All others get an optional
    /// horizontal line and a marker at the centre.
    /// </summary>
    internal static void DrawCell(Canvas context, TextPainter painter, RectangleF bounds, DataSeries3 series)
    {
        if (series.__n8527a891e224136950ff32ca() == TokenKind5.Rectangle || series.__n8527a891e224136950ff32ca() == TokenKind5.Square)
        {
            float keySize = painter.GetFontScale();
            // The square is vertically centred: Y 10, height 20 and side 8 give a top of 10 + (20
            // − 8) / 2 = 16.
            RectangleF keyRect = new RectangleF(bounds.X, bounds.Y + (bounds.Height - keySize) / 2f, keySize, keySize);
            using (Brush brush = BrushFactory2.CreateBrush(series.kzz(), keyRect))
            {
                context.__n5feceb66ffc86f38d952786c(brush, keyRect);
            }
            using (Pen pen = LineStyleRenderer.CreatePen(series.kzy()))
            {
                context.__n5feceb66ffc86f38d952786c(pen, keyRect);
            }
            return;
        }

        if (!series.las())
        {
            float barWidth = bounds.Width;
            float barHeight = painter.GetFontScale();
            // The bar keeps the full width but uses the font scale as its height, centred on the
            // middle of bounds.
            RectangleF barRect = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - barHeight / 2f, barWidth, barHeight);
            BrushFactory2.PaintRectangle(context, barRect, series.kzz());
            LineStyleRenderer.DrawRectangle(context, barRect, series.kzy());
            return;
        }

        // The line is drawn only when the line style's avlq check passes. The marker below is
        // decided separately.
        if (series.kzy().avlq())
        {
            LineStyleRenderer.DrawLineXY(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.kzy());
        }

        // A marker kind of None leaves only the line.
        if (series.laa().__n4e07408562bedb8b60ce05c1() == LabelKind.None)
        {
            return;
        }

        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        if (series.laa().__nd4735e3a265e16eee03f5971() != 0)
        {
            // The series' line value is multiplied by 72 and divided by the canvas value, and the
            // result is truncated to an int before the comparison.
            int lineWidth = (int) (series.__n2c624232cdd221771294dfbb().__nd4735e3a265e16eee03f5971() * 72 / context.__n7902699be42c8a8e46fbbb45());
            // The marker keeps its own size while the line fits within the ratio of the row
            // height. Otherwise the marker grows with the line, by at most double, because part is
            // clamped to 1.
            if (lineWidth <= bounds.Height * CellRenderer2.LineHeightRatio)
            {
                markerSize = series.laa().__nd4735e3a265e16eee03f5971();
            }
            else
            {
                float part = lineWidth / series.kzu().aemn().__n535fa30d7e25dd8a49f15367();
                if (part > 1f)
                {
                    part = 1f;
                }
                markerSize = bounds.Height * CellRenderer2.LineHeightRatio * (1f + part);
                // The grown size is scaled back by the canvas value over 72 and rounded to the
                // nearest whole number by adding 0.5 and truncating.
                markerSize = (int) (markerSize * context.__n7902699be42c8a8e46fbbb45() / 72f + 0.5);
            }
        }
        else
        {
            // A zero marker size means the marker is sized from the row height alone.
            markerSize = bounds.Height * CellRenderer2.LineHeightRatio;
        }

        CellRenderer2.DrawMarker(context, centerX, centerY, series.laa(), markerSize, true);
    }

    /// <summary>
    /// Takes into account rotation.
    /// </summary>
    private static void DrawCategoryLevels(Canvas context, ArrayList[] levels, float startX, float startY, float levelGap,
        bool isNear, AxisScale2 axis, double columnWidth, TextPainter painter, Alignment4 verticalAlignment, float lineStart, Rectangle tableBounds,
        bool isValue)
    {
        // Walks each category level in turn and centres every node's label over the columns its
        // leaves cover. It draws boundary and child separator lines when the axis line check
        // passes, then moves to the next level by the gap plus that level's label height.
        ChartData chart = painter.Owner();
        int rotation = 0;
        float axisY = startY;
        // Labels are measured against one column's width and half the table height.
        SizeF cellSize = new SizeF((float) columnWidth, tableBounds.Height / 2f);
        for (int levelIndex = 0; levelIndex < levels.Length; levelIndex++)
        {
            IList nodes = levels[levelIndex];
            // Every label in a level uses the same box, sized to the widest and tallest label of
            // that level.
            Size levelSize = MeasureItems(context, nodes, rotation, painter, cellSize);

            float axisX = startX;
            for (int i = 0; i < nodes.Count; i++)
            {
                TreeNode3 node = (TreeNode3) nodes[i];
                string text = CellTextLayout.FormatValue(chart.GetPageSetup(), node.__n5feceb66ffc86f38d952786c(), node.get_Label(), node.get_Visible());
                int leafCount = LabelRenderer2.CountLeafNodes(node);
                // A node spans its leaf count times the column width, for example 3 leaves × 75 =
                // 225.
                float span = (float) (leafCount * columnWidth);

                float textX;
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    // Reversed axes centre the label to the left of axisX: 400 − 112.5 − 25 =
                    // 262.5 for span 225 and label width 50. Non-reversed from 100 gives 100 +
                    // 112.5 − 25 = 187.5.
                    textX = axisX - span / 2f - levelSize.Width / 2;
                }
                else
                {
                    textX = axisX + span / 2f - levelSize.Width / 2;
                }

                // When isNear is false, the label sits above axisY. The caller in this file always
                // passes false.
                float textY = isNear ? axisY : axisY - levelSize.Height;
                RectangleF rect = new RectangleF(textX, textY, (float) levelSize.Width, (float) levelSize.Height);
                LabelRenderer2.DrawRotatedText(context, Rectangle.Round(rect), text, rotation, painter.__n5feceb66ffc86f38d952786c(), painter.ForeColor(), Alignment4.Center, verticalAlignment);

                // This line marks the node's starting edge, from lineStart to the current level's
                // Y.
                if (axis.ncy().__n5f9c4ab08cac7457e9111a30().__n4b227777d4dd1fc61c6f884f())
                {
                    LineStyleRenderer.DrawLineXY(context, axisX, lineStart, axisX, axisY, painter.Renderer());
                }

                if (axis.ncy().__n5f9c4ab08cac7457e9111a30().__n4b227777d4dd1fc61c6f884f())
                {
                    float separatorEnd;
                    if (isNear)
                    {
                        separatorEnd = axisY + (levelGap + levelSize.Height);
                    }
                    else
                    {
                        separatorEnd = axisY - (levelGap + levelSize.Height);
                    }
                    // The child separators extend one level further, by the gap plus the label
                    // height, in the direction of the walk.
                    DrawLevelSeparators(context, node.__nef2d127de37b942baad06145(), axisX, lineStart, separatorEnd, isNear, axis, columnWidth);
                }

                if (axis.__n2c624232cdd221771294dfbb())
                {
                    axisX -= span;
                }
                else
                {
                    axisX += span;
                }
            }

            // After the last node, a closing line is drawn at the final edge of the level.
            if (axis.ncy().__n5f9c4ab08cac7457e9111a30().__n4b227777d4dd1fc61c6f884f())
            {
                LineStyleRenderer.DrawLineXY(context, axisX, lineStart, axisX, axisY, painter.Renderer());
            }

            if (isNear)
            {
                axisY += levelGap + levelSize.Height;
            }
            else
            {
                axisY -= levelGap + levelSize.Height;
            }
        }
    }

    /// <summary>
    /// Returns the largest width and the largest height independently, so they may come from
    /// different nodes. An empty list gives 0 × 0.
    /// </summary>
    internal static Size MeasureItems(Canvas context, IList nodes, int rotation, TextPainter painter, SizeF cellSize)
    {
        int maxWidth = 0;
        int maxHeight = 0;
        for (int i = 0; i < nodes.Count; i++)
        {
            TreeNode3 node = (TreeNode3) nodes[i];
            string text = CellTextLayout.FormatValue(painter.Owner().GetPageSetup(), node.__n5feceb66ffc86f38d952786c(), node.get_Label(), node.get_Visible());
            Size textSize = TextLayoutHelper.MeasureRotatedText(context, text, rotation, painter.__n5feceb66ffc86f38d952786c(), cellSize, Alignment4.Center, Alignment4.Center);
            if (textSize.Width > maxWidth)
            {
                maxWidth = textSize.Width;
            }
            if (textSize.Height > maxHeight)
            {
                maxHeight = textSize.Height;
            }
        }
        return new Size(maxWidth, maxHeight);
    }

    private static void DrawLevelSeparators(Canvas context, IEntryList entries, float startX, float lineTop, float lineBottom,
        bool isNear, AxisScale2 axis, double columnWidth)
    {
        float lineX = startX;
        // The first separator falls at the end of the first child, not at startX, and each later
        // one adds that child's span.
        for (int i = 0; i < entries.Count; i++)
        {
            TreeNode3 node = (TreeNode3) (object) entries[i];
            int leafCount = LabelRenderer2.CountLeafNodes(node);
            float span = (float) (leafCount * columnWidth);
            if (axis.__n2c624232cdd221771294dfbb())
            {
                lineX -= span;
            }
            else
            {
                lineX += span;
            }
            LineStyleRenderer.DrawLineXY(context, lineX, lineTop, lineX, lineBottom,
                axis.ncy().__ne7f6c011776e8db7cd330b54().avmt());
        }
    }

    internal static Size MeasureGrid(Canvas context, TextPainter painter, Rectangle bounds)
    {
        // With auto-scale off, the grid takes no space.
        if (!painter.Owner().GetIsAutoScale())
        {
            return new Size(0, 0);
        }

        // Each name may wrap within a third of the bounds, for example 200 × 100 for 600 × 300,
        // less the key area when the key is shown.
        SizeF maxTextSize = new SizeF((float) (bounds.Width / 3), (float) (bounds.Height / 3));
        int keyWidth = painter.GetPadding();
        if (painter.Visible())
        {
            maxTextSize.Width -= painter.MeasureDescent() + keyWidth;
        }

        SizeF totalSize = new SizeF(0f, 0f);
        ColumnSet items = painter.Items();
        for (int i = 0; i < items.Count; i++)
        {
            ChartItem item = items.naf(i);
            DataSeries3 series = item.__n5feceb66ffc86f38d952786c();
            string name = series.__n19581e27de7ced00ff1ce50b();
            SizeF rowSize = TextLayoutHelper.MeasureWrappedTextBounds(context, name, painter.__n5feceb66ffc86f38d952786c(), maxTextSize);
            // Margins are added on both sides: MeasureBaseline left and right, MeasureHeight top
            // and bottom.
            rowSize.Width += 2 * painter.MeasureBaseline();
            rowSize.Height += 2 * painter.MeasureHeight();
            if (painter.Visible())
            {
                rowSize.Width += painter.MeasureDescent() + keyWidth;
            }
            // The ceiling of each row size is stored on the series for DrawSheet. The total uses
            // unrounded sizes, so two rows of 20.4 store 21 + 21 but give a total height of 41.
            series.kzn = new Size(ChartRenderHelper.CeilingToInt(rowSize.Width), ChartRenderHelper.CeilingToInt(rowSize.Height));
            if (totalSize.Width < rowSize.Width)
            {
                totalSize.Width = rowSize.Width;
            }
            totalSize.Height += rowSize.Height;
        }

        return new Size(ChartRenderHelper.CeilingToInt(totalSize.Width), ChartRenderHelper.CeilingToInt(totalSize.Height));
    }

    /// <summary>
    /// Returns the height needed above the rows: the caption band plus, when levels exist, each
    /// level's tallest label and one MeasureHeight per level. It also stores the band height
    /// through painter.Padding.
    /// </summary>
    internal static int MeasureHeight(Canvas context, TextPainter painter, Rectangle bounds)
    {
        int sampleTextId = 14;
        // A sample string fetched by id gives the reference size used to cap caption height.
        Size sampleSize = TextLayoutHelper.MeasureTextSize(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", sampleTextId), painter.__n5feceb66ffc86f38d952786c());
        int height = 0;
        Font font = painter.__n5feceb66ffc86f38d952786c();
        ChartData chart = painter.Owner();
        ArrayList categories = chart.GetPictures().apav();
        ArrayList[] levels = chart.GetPictures().apaz();
        // Captions are measured against one category's share of the width and half the bounds
        // height.
        float columnWidth = (float) bounds.Width / (float) categories.Count;
        SizeF cellSize = new SizeF(columnWidth, bounds.Height / 2f);
        Size captionSize = new Size(0, 0);

        // With no categories, the sample string stands in for the caption size.
        if (categories.Count > 0)
        {
            for (int i = 0; i < categories.Count; i++)
            {
                TreeNode3 node = (TreeNode3) categories[i];
                string text = CellTextLayout.FormatValue(painter.Owner().GetPageSetup(), node.__n5feceb66ffc86f38d952786c(), node.get_Label(), node.get_Visible());
                Size textSize = TextLayoutHelper.MeasureRotatedText(context, text, 0, font, cellSize, Alignment4.Center, Alignment4.Center);
                if (textSize.Width > captionSize.Width)
                {
                    captionSize.Width = textSize.Width;
                }
                if (textSize.Height > captionSize.Height)
                {
                    captionSize.Height = textSize.Height;
                }
            }
        }
        else
        {
            captionSize = TextLayoutHelper.MeasureRotatedText(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", sampleTextId), 0, font, cellSize, Alignment4.Center, Alignment4.Center);
        }

        // Captions are capped at two sample heights, for example 40 becomes 24 when the sample is
        // 12.
        if (captionSize.Height > sampleSize.Height * 2)
        {
            captionSize.Height = sampleSize.Height * 2;
        }

        // The caption band adds a MeasureHeight margin above and below, for example 24 + 2 × 3 =
        // 30, and DrawSheet reads it back for ticks and caption boxes.
        painter.Padding(captionSize.Height + painter.MeasureHeight() * 2);
        height += painter.Padding();

        int levelsHeight = 0;
        if (levels != null && levels.Length > 0 && categories.Count > 0)
        {
            // Two levels with label heights 14 and 16 and a MeasureHeight of 3 give 30 + 6 + 30 =
            // 66.
            height += painter.MeasureHeight() * levels.Length;
            for (int levelIndex = 0; levelIndex < levels.Length; levelIndex++)
            {
                IList nodes = levels[levelIndex];
                Size levelSize = MeasureItems(context, nodes, 0, painter, cellSize);
                levelsHeight += levelSize.Height;
            }
        }

        height += levelsHeight;
        return height;
    }
}
