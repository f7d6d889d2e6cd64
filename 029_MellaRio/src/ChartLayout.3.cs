/*
 * Measures, places and draws the label and legend blocks of a chart. Measuring methods ask the
 * canvas for the text extents of row strings, point labels or pending legend entries, and combine
 * them by maximum or by sum. The sizing methods turn those extents into a block size: a wrapping
 * horizontal band, or a column with one entry per line, depending on the layout mode. The
 * placement methods then write the block's position and size into the model's iqc rectangle and
 * shrink the caller's plot rectangle on the side the block takes. ComputeLayoutSize also sets the
 * auto-size flag that DrawLegendEntries later reads. The drawing methods work inside the model's
 * iqb rectangle, recompute columns, rows and spacing there, and draw a marker glyph followed by
 * text for each item.
 */
using System;

using System.Drawing;

using System.Drawing.Drawing2D;

using System.Collections;

using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

/// <summary>
/// Every member is static, so the struct holds only layout routines and its two tunables, and no
/// instance state.
/// </summary>
internal struct ChartLayout
{
    /// <summary>
    /// Padding subtracted from available widths and added above and below label blocks. It is
    /// static and not readonly, so changing it affects every later layout call.
    /// </summary>
    internal static int CellPadding = 4;
    /// <summary>
    /// Fraction of a cell's height given to a point marker. One minus this value (0.6) limits how
    /// far rows may overlap and how much of a cell must fit before drawing stops.
    /// </summary>
    internal static float ItemScale = 0.4f;

    /// <summary>
    /// Finds the largest text extent among the preview's rows. Each row string is measured with
    /// context.__n5feceb66ffc86f38d952786c and the model's __n670671cd97404156226e5079() value.
    /// Width and height are maximised separately, so the result can pair one row's width with
    /// another row's height. No rows gives (0, 0).
    /// </summary>
    private static SizeF MeasureMaxLabelSize(Canvas context, SpriteLayout layout)
    {
        SizeF size = default(SizeF);
        DataPoint series;
        RowCollection rows;
        SizeF maxSize;
        int index;

        rows = layout.GetModel().iqp().GetRowCollection();
        maxSize = new SizeF(0, 0);
        for (index = 0; index < rows.Count; index++)
        {
            series = rows.omj(index);
            size = context.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b(), layout.GetModel().__n670671cd97404156226e5079());
            if (maxSize.Width < size.Width)
                maxSize.Width = size.Width;
            if (maxSize.Height < size.Height)
                maxSize.Height = size.Height;
        }

        return maxSize;
    }

    /// <summary>
    /// Same measurement as MeasureMaxLabelSize, but the widths are summed as for rows laid side by
    /// side, while the height stays that of the tallest row. No rows gives (0, 0).
    /// </summary>
    internal static SizeF MeasureStackedSize(Canvas context, SpriteLayout layout)
    {
        SizeF size = default(SizeF);
        DataPoint series;
        RowCollection rows;
        SizeF totalSize;
        int index;

        rows = layout.GetModel().iqp().GetRowCollection();
        totalSize = new SizeF(0, 0);
        for (index = 0; index < rows.Count; index++)
        {
            series = rows.omj(index);
            size = context.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b(), layout.GetModel().__n670671cd97404156226e5079());
            totalSize.Width += size.Width;
            if (totalSize.Height < size.Height)
                totalSize.Height = size.Height;
        }
        return totalSize;
    }

    /// <summary>
    /// Returns true as soon as one row has both alck().aarh() and aldc() true, and the scan stops
    /// there. An empty collection gives false.
    /// </summary>
    private static bool HasLineAreaSeries(RowCollection rows)
    {
        DataPoint series;
        bool found = false;
        for (int index = 0; index < rows.Count; index++)
        {
            series = rows.omj(index);
            if (series.alck().aarh() && series.aldc())
            {
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Size of the marker slot placed before each label. It is derived from the widest and tallest
    /// row text rather than from the point labels.
    /// </summary>
    internal static SizeF MeasureCellSize(Canvas context, SpriteLayout layout)
    {
        SizeF labelSize = MeasureMaxLabelSize(context, layout);
        float width;
        float height;

        bool hasLineArea = HasLineAreaSeries(layout.GetModel().iqp().GetRowCollection());
        // A measured label width makes the cell's width the label height scaled by
        // LayoutConstants.irh. That width is replaced by irg below when a line series is present.
        if (labelSize.Width != 0)
        {
            width = labelSize.Height * LayoutConstants.irh;
            height = labelSize.Height;
        }
        else if (hasLineArea)
            return new SizeF(LayoutConstants.irg, layout.GetModel().irc());
        else
            return new SizeF(layout.ComputeWidth(), layout.GetModel().irc());
        // A line series overrides only the width; the label-derived height is kept.
        if (hasLineArea)
        {
            width = LayoutConstants.irg;
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// Re-centres the already sized block at iqc within bounds along one axis only, chosen by the
    /// layout mode; the other coordinate is not changed.
    /// </summary>
    internal static void AlignContentInRect(SpriteLayout layout, Rectangle bounds)
    {
        Size size = layout.GetModel().iqc.Size;
        int height = bounds.Height;
        int width = bounds.Width;
        switch (layout.GetMode())
        {
            case LabelPosition.Bottom:
                // Example: bounds X 10, width 200 and content width 50 give X = 10 + 75 = 85.
                // Integer division drops a half unit, and content wider than bounds gives an X
                // left of bounds.X.
                layout.GetModel().iqc.X = bounds.X + (width - size.Width) / 2;
                break;
            // Corner and Custom positions are left exactly as placed earlier.
            case LabelPosition.Corner:
            case LabelPosition.Custom:
                break;
            case LabelPosition.Left:
            case LabelPosition.Right:
                layout.GetModel().iqc.Y = bounds.Y + (height - size.Height) / 2;
                break;
            case LabelPosition.Top:
                layout.GetModel().iqc.X = bounds.X + (width - size.Width) / 2;
                break;
        }
    }

    /// <summary>
    /// Draws one series glyph in bounds. It is a circle, a square, or a line with an optional point
    /// marker, tested in that order.
    /// </summary>
    internal static void DrawMarker(Canvas context, RectangleF bounds, DataPoint series)
    {
        float centerX, centerY, markerSize, maxSize;

        series.__n8527a891e224136950ff32ca();
        // The width clamp below is applied to the Clone() result, not to series.alck() itself.
        PathBuilder pen = (PathBuilder)series.alck().Clone();
        int lineWidth = pen.__n6b86b273ff34fce19d6b804e();
        // Caps the outline width at 2 whatever the series width is; widths of 2 or less pass
        // unchanged.
        if (lineWidth > 2)
            lineWidth = 2;

        pen.aarf().__n5feceb66ffc86f38d952786c(lineWidth);
        // Circle case: a square of side bounds.Width, centred vertically in bounds, holds the
        // ellipse. The path goes to series.alcl() and then to the cloned pen, and nothing else is
        // drawn.
        if (series.aldl())
        {
            float side = bounds.Width;
            RectangleF circleBounds = new RectangleF(bounds.X, bounds.Y +
                (bounds.Height - side) / 2, side, side);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circleBounds);
            series.alcl().__n5feceb66ffc86f38d952786c(path);
            pen.aarg(path);
            return;
        }
        // When aldc() is false, a square of the same size is used instead. Both this case and the
        // circle case return before the line and marker steps.
        if (!series.aldc())
        {
            float side = bounds.Width;
            RectangleF squareBounds = new RectangleF(bounds.X, bounds.Y +
                (bounds.Height - side) / 2, side, side);
            series.alcl().__n5feceb66ffc86f38d952786c(squareBounds);
            pen.aarg(squareBounds);
            return;
        }
        // Otherwise a horizontal stroke through the vertical middle is drawn when alck().aarh()
        // holds. An optional point marker is then drawn on top of it.
        if (series.alck().aarh())
        {
            pen.aarg(new PointF(bounds.X, bounds.Y + bounds.Height / 2),
                        new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2));
        }
        if (series.alcm().aitw())
        {
            centerX = bounds.X + bounds.Width / 2;
            centerY = bounds.Y + bounds.Height / 2;
            // The marker size is capped at the cell height times LayoutConstants.irh; smaller
            // sizes are kept as they are.
            maxSize = bounds.Height * LayoutConstants.irh;
            markerSize = series.alcm().__nd4735e3a265e16eee03f5971();
            if (markerSize > maxSize)
                markerSize = maxSize;
            series.alcm().aitt(centerX, centerY, markerSize);
        }
    }

    /// <summary>
    /// Maps a point index to a marker style, with two special cases tested before the cycling rule.
    /// </summary>
    internal static CommandKind ResolveShapeKind(DataPoint series, int index)
    {
        // -1 maps straight to Style3 before the modulo. Other negative indexes give a negative
        // remainder in C#: for example, -5 % 9 + 2 = -3, which falls through to None.
        if (index == -1)
        {
            return CommandKind.Style3;
        }

        // A series of kind Kind12 always gets Style7, whatever the index.
        if (series.__n8527a891e224136950ff32ca() == TokenKind.Kind12)
        {
            return CommandKind.Style7;
        }
        // Cycles through nine styles: index 0 gives Style2, 8 gives Style10, and 9 gives Style2
        // again.
        index = index % 9;
        index = index + 2;
        int kind = index;
        switch (kind)
        {
            case 2:
                return CommandKind.Style2;
            case 3:
                return CommandKind.Style3;
            case 4:
                return CommandKind.Style4;
            case 5:
                return CommandKind.Style5;
            case 6:
                return CommandKind.Style6;
            case 7:
                return CommandKind.Style7;
            case 8:
                return CommandKind.Style8;
            case 9:
                return CommandKind.Style9;
            case 10:
                return CommandKind.Style10;
        }
        return CommandKind.None;
    }

    /// <summary>
    /// Decides whether a single-series preview has a listed kind and points that do not all share
    /// one format.
    /// </summary>
    internal static bool ContainsSupportedFormat(SheetPreview preview)
    {
        // Only a preview with exactly one row can qualify; zero rows or several rows return false.
        if (preview.GetRowCollection().Count != 1)
            return false;
        DataPoint series = preview.GetRowCollection().omj(0);
        TokenKind[] supportedKinds = { TokenKind.Kind14, TokenKind.Kind16,
            TokenKind.Kind17, TokenKind.Kind20,
            TokenKind.Kind18, TokenKind.Kind19,
            TokenKind.Kind15, TokenKind.Kind6,
            TokenKind.Kind8, TokenKind.Kind11,
            TokenKind.Kind9, TokenKind.Kind7,
            TokenKind.Kind37, TokenKind.Kind39,
            TokenKind.Kind42, TokenKind.Kind43,
            TokenKind.Kind38, TokenKind.Kind41,
            TokenKind.Kind40, TokenKind.Kind60,
            TokenKind.Kind61, TokenKind.Kind62,
            TokenKind.Kind63, TokenKind.Kind64,
            TokenKind.Kind57, TokenKind.Kind59,
            TokenKind.Kind58, TokenKind.Kind12,
            TokenKind.Kind13, TokenKind.Kind28,
            TokenKind.Kind30, TokenKind.Kind31,
            TokenKind.Kind33, TokenKind.Kind32,
            TokenKind.Kind34, TokenKind.Kind29,
            TokenKind.Kind21, TokenKind.Kind23,
            TokenKind.Kind22, TokenKind.Kind24,
            TokenKind.Kind26, TokenKind.Kind25,
            TokenKind.Kind27, TokenKind.Kind50,
            TokenKind.Kind52, TokenKind.Kind53,
            TokenKind.Kind55, TokenKind.Kind54,
            TokenKind.Kind56, TokenKind.Kind51};

        int index;
        PointList points;
        // Linear search: leaving the loop with index equal to the array length means the series
        // kind is not in the list.
        for (index = 0; index < supportedKinds.Length; index++)
        {
            if (series.__n8527a891e224136950ff32ca() == supportedKinds[index])
                break;
        }
        if (index == supportedKinds.Length)
            return false;

        points = series.alco();
        series.__n8527a891e224136950ff32ca();
        // When __nb17ef6d19c7a5b1ee83b907c() holds, the answer is true without looking at the
        // points.
        if (series.__nb17ef6d19c7a5b1ee83b907c())
            return true;
        // No points gives false. With points, the result is true only when at least one point
        // differs from the first by PointsShareFormat's comparison.
        if (points.Count <= 0)
            return false;
        if (PointsShareFormat(points))
            return false;
        return true;
    }

    /// <summary>
    /// Returns true when every point matches point 0 on its canvas, style set and marker
    /// comparisons; zero points or one point also gives true.
    /// </summary>
    private static bool PointsShareFormat(PointList points)
    {
        for (int index = 1; index < points.Count; index++)
        {
            // All three comparisons must hold for a point to match, and the first mismatch ends
            // the scan with false.
            if (points.afzb(0).GetCanvas().__n5feceb66ffc86f38d952786c(points.afzb(index).GetCanvas()) &&
                points.afzb(0).GetStyleSet().aarg(points.afzb(index).GetStyleSet()) &&
                points.afzb(0).__n4b227777d4dd1fc61c6f884f().aitt(points.afzb(index).__n4b227777d4dd1fc61c6f884f()))
                continue;
            else
                return false;

        }
        return true;
    }

    /// <summary>
    /// Draws each point of the series as a marker cell followed by its label inside the model area
    /// iqb. It uses a wrapping grid, or a single row when everything fits on one line.
    /// </summary>
    internal static void DrawSeriesLabels(Canvas context, SpriteLayout layout, DataPoint series)
    {
        int columns, rows, totalWidth, index;
        float spacingX, spacingY, x, y, textWidth, textHeight;
        ArrayList labels;
        string text;
        SizeF textSize, legendSize;
        RectangleF markerBounds, textBounds;

        layout.GetModel().iqy();
        SheetPreview preview = layout.GetModel().iqp();
        preview.ViewMode();
        PointList points = series.alco();
        preview.GetHorizontalScroll().__n2c624232cdd221771294dfbb();
        layout.GetModel().irf();
        // cellSize is the marker slot and labelSize the widest and tallest label text; together
        // they make one grid item.
        SizeF cellSize = MeasureCellSize(context, layout);
        SizeF labelSize = MeasureLabelBounds(context, layout, series);
        int itemWidth = (int)(cellSize.Width + labelSize.Width);
        int areaWidth = layout.GetModel().iqb.Width;
        int areaHeight = layout.GetModel().iqb.Height;
        // A zero item width would divide by zero, so one column is used then. The integer division
        // can also give zero or a negative count in a narrow area, which is raised to one below.
        if (itemWidth == 0)
            columns = 1;
        else
            columns = (areaWidth - CellPadding) / itemWidth;
        if (columns <= 0)
            columns = 1;
        // rows comes from MathHelper.xpn applied to the points per column.
        rows = MathHelper.xpn((float)points.Count / (float)columns);
        // The division is done on ints before being stored as a float, so fractional spacing is
        // lost. Area 203, item 50 and 4 columns give (203 - 200) / 4 = 0.
        spacingX = (areaWidth - itemWidth * columns) / columns;
        if (spacingX < 0)
            spacingX = 0;
        // Vertical gap between rows, truncated to int. It may be negative, letting rows overlap,
        // but by no more than 60% of a cell height (12 for a cell 20 high).
        spacingY = (int)((areaHeight - 2 * CellPadding - labelSize.Height * rows) / rows);
        if (spacingY < 0 && -spacingY > cellSize.Height * (1 - ItemScale))
            spacingY = -cellSize.Height * (1 - ItemScale);
        legendSize = MeasureLegendSize(context, layout, series);
        totalWidth = (int)(cellSize.Width * points.Count + legendSize.Width);
        // If the markers plus the summed widths of all labels fit in the padded area, the grid is
        // replaced by one row and the free width is shared among the points.
        if (totalWidth <= areaWidth - CellPadding)
        {
            columns = 1;
            rows = 1;
            spacingX = (areaWidth - CellPadding - totalWidth) / points.Count;
            // With rows forced to 1, this is the whole free height, and halving it below centres
            // the row. Area height 30 and label height 14 give spacing 16, so the row starts 8
            // below the top.
            spacingY = (int)((areaHeight - labelSize.Height * rows) / rows);
        }
        // The first item starts after CellPadding plus half the horizontal gap, so the run has
        // half a gap at its left edge.
        x = layout.GetModel().iqb.X + CellPadding;
        y = layout.GetModel().iqb.Y;
        x += spacingX / 2;
        y += spacingY / 2;
        // Category-axis series take their labels from omg(), others from omi(); MeasureLabelBounds
        // and MeasureLegendSize make the same choice.
        if (series.alcy() == AxisKind.Category)
            labels = preview.GetRowCollection().omg();
        else
            labels = preview.GetRowCollection().omi();

        // The counter is 1-based because it is also the default label text and the counter for
        // wrapping columns.
        for (index = 1; index <= points.Count; index++)
        {
            // Drawing stops at the first point whose upper 60% of cell would reach past the area
            // bottom, and the remaining points are not drawn.
            if (y + cellSize.Height * (1 - ItemScale) > layout.GetModel().iqb.Y + layout.GetModel().iqb.Height)
                return;
            markerBounds = new RectangleF(x, y, cellSize.Width, cellSize.Height);
            DrawDataPoint(context, markerBounds, series, index - 1);
            // With no labels, the text is the 1-based point number. When labels exist but run out,
            // a fixed text from CellsColor.b replaces the number.
            text = index.ToString();
            if (index - 1 < labels.Count)
                text = GetFullLabelText(preview, (CellValue2)labels[index - 1], preview.ShowHeaders());
            else if (labels.Count != 0)
                text = CellsColor.b("", 19);

            // Each label box gets an equal share of the padded area width. In single-row mode
            // columns is 1, so the box spans that whole width.
            textWidth = (areaWidth - CellPadding) / columns;
            textHeight = labelSize.Height;
            // If the cell extends past the area bottom, the text box height is cut by the overflow
            // so the text stays inside the area.
            if (y + cellSize.Height > layout.GetModel().iqb.Y + layout.GetModel().iqb.Height)
                textHeight -= y + cellSize.Height - (layout.GetModel().iqb.Y + layout.GetModel().iqb.Height);
            textBounds = new RectangleF(x + cellSize.Width, y, textWidth, textHeight);
            textSize = context.__n5feceb66ffc86f38d952786c(text, layout.GetModel().__n670671cd97404156226e5079());
            context.__n5feceb66ffc86f38d952786c(text, layout.GetModel().__n670671cd97404156226e5079(), new SolidBrush(layout.GetModel().__n4e07408562bedb8b60ce05c1()), textBounds);
            // Grid mode advances by the fixed item width and wraps after every `columns` items.
            // Single-row mode advances by the measured text width, so labels of uneven length pack
            // tightly.
            if (totalWidth > areaWidth - CellPadding)
            {
                x += itemWidth;
                x += spacingX;
                if (index % columns == 0)
                {
                    x = layout.GetModel().iqb.X + CellPadding + spacingX / 2;
                    y += labelSize.Height;
                    y += spacingY;
                }
            }
            else
            {
                x += cellSize.Width + textSize.Width;
                x += spacingX;
            }
        }
    }

    /// <summary>
    /// Draws the glyph for one point, like DrawMarker, but with the point's own drawing element and
    /// with marker sizing based on ItemScale.
    /// </summary>
    internal static void DrawDataPoint(Canvas context, RectangleF bounds, DataPoint series, int pointIndex)
    {
        float centerX, centerY, markerSize, ratio;
        DrawingElement element;
        series.__n8527a891e224136950ff32ca();
        element = series.alco().afzb(pointIndex);
        // A missing per-point element falls back to series.alce(), so every point has an element
        // to draw with.
        if (element == null)
            element = series.alce();
        if (series.aldl())
        {
            // The circle's side comes from series.alcg().GetFrozenPanes().ComputeWidth(), not from
            // bounds as in DrawMarker.
            float side = series.alcg().GetFrozenPanes().ComputeWidth();
            RectangleF circleBounds = new RectangleF(bounds.X, bounds.Y +
                (bounds.Height - side) / 2, side, side);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circleBounds);
            element.GetCanvas().__n5feceb66ffc86f38d952786c(path);
            element.GetStyleSet().aarg(path);
            return;
        }
        if (!series.aldc())
        {
            // The square case uses bounds.Width for both sides, centred on the vertical middle of
            // bounds.
            float squareWidth = bounds.Width;
            float squareHeight = bounds.Width;

            RectangleF squareBounds = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2 -
                squareHeight / 2, squareWidth, squareHeight);
            element.GetCanvas().__n5feceb66ffc86f38d952786c(squareBounds);
            element.GetStyleSet().aarg(squareBounds);
            return;
        }
        // The stroke is drawn with the element's style set, while the flag that enables it is read
        // from series.alck().
        if (series.alck().aarh())
            element.GetStyleSet().aarg(bounds.X, bounds.Y + bounds.Height / 2, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2);
        if (element.__n4b227777d4dd1fc61c6f884f().aitw())
        {
            centerX = bounds.X + bounds.Width / 2;
            centerY = bounds.Y + bounds.Height / 2;
            // Sizing rules with cell height h: a zero series size gives 0.4h, and a size up to
            // 0.4h is used as is. A larger size grows 0.4h by its ratio to the sheet view value,
            // capped at 1, so the result lies between 0.4h and 0.8h.
            if (series.alcm().__nd4735e3a265e16eee03f5971() != 0)
            {
                if (series.alcm().__nd4735e3a265e16eee03f5971() <= bounds.Height * ItemScale)
                {
                    markerSize = series.alcm().__nd4735e3a265e16eee03f5971();
                }
                else
                {
                    // Example: h = 20, size 12 and a view value of 48 give a ratio of 0.25 and a
                    // marker of 8 × 1.25 = 10.
                    ratio = series.alcm().__nd4735e3a265e16eee03f5971() / series.alcg().GetSheetView().__n535fa30d7e25dd8a49f15367();
                    if (ratio > 1)
                        ratio = 1;
                    markerSize = bounds.Height * ItemScale * (1 + ratio);
                }
            }
            else
            {
                markerSize = bounds.Height * ItemScale;
            }
            // The size is read from series.alcm(), but the marker is drawn through the element's
            // own object.
            element.__n4b227777d4dd1fc61c6f884f().aitt(centerX, centerY, markerSize);
        }
    }

    /// <summary>
    /// Largest label extent over the series' points, used as the text part of one grid item.
    /// </summary>
    internal static SizeF MeasureLabelBounds(Canvas context, SpriteLayout layout, DataPoint series)
    {
        SizeF size = default(SizeF);
        SheetPreview preview;
        PointList points;
        SizeF bounds;
        string text;
        ArrayList labels;
        int index, number;
        points = series.alco();
        bounds = new SizeF(0, 0);
        preview = layout.GetModel().iqp();
        if (series.alcy() == AxisKind.Category)
        {
            labels = preview.GetRowCollection().omg();
        }
        else
        {
            labels = preview.GetRowCollection().omi();
        }
        if (labels.Count > 0)
        {
            for (index = 0; index < points.Count; index++)
            {
                // With fewer labels than points, every point is measured with the same fixed text,
                // so the loop yields that text's size. Otherwise each point's full label is
                // measured.
                if (labels.Count < points.Count)
                {
                    size = context.__n5feceb66ffc86f38d952786c(CellsColor.b("", 3), layout.GetModel().__n670671cd97404156226e5079());
                }
                else
                {
                    text = GetFullLabelText(preview, (CellValue2)labels[index], preview.ShowHeaders());
                    size = context.__n5feceb66ffc86f38d952786c(text, layout.GetModel().__n670671cd97404156226e5079());
                }
                if (bounds.Width < size.Width)
                    bounds.Width = size.Width;
                if (bounds.Height < size.Height)
                    bounds.Height = size.Height;
            }
        }
        else
        {
            // Without labels, the numbers 1 to Count are measured, matching the fallback text that
            // DrawSeriesLabels draws.
            for (number = 1; number <= points.Count; number++)
            {
                size = context.__n5feceb66ffc86f38d952786c(number.ToString(), layout.GetModel().__n670671cd97404156226e5079());
                if (bounds.Width < size.Width)
                    bounds.Width = size.Width;
                if (bounds.Height < size.Height)
                    bounds.Height = size.Height;
            }
        }
        // A zero width, as with no points, still returns the model line height irc(), so rows keep
        // a height.
        if (bounds.Width == 0)
            return new SizeF(0, layout.GetModel().irc());
        return bounds;
    }

    /// <summary>
    /// Formats a label cell and, when it links to another cell, puts that cell's text in front.
    /// </summary>
    private static string GetFullLabelText(SheetPreview preview, CellValue2 cell, bool dateSystemFlag)
    {
        string text;

        text = FormatLabelText(preview, cell, dateSystemFlag);
        // The linked cell's formatted text is joined to this cell's text with a separator from
        // CellsColor.b. Only one level of linking is followed.
        if (cell.__ne7f6c011776e8db7cd330b54() != null)
        {
            cell = cell.__ne7f6c011776e8db7cd330b54();
            text = FormatLabelText(preview, cell, dateSystemFlag) +
                CellsColor.b("", 18) + text;
        }

        return text;
    }

    /// <summary>
    /// Formats a cell value with the cell's own format string through TextFormatter2.xvu and the
    /// preview's PrintSetup().
    /// </summary>
    private static string FormatLabelText(SheetPreview preview, CellValue2 cell, bool dateSystemFlag)
    {
        string format = cell.__nd4735e3a265e16eee03f5971();
        if (cell.__n4e07408562bedb8b60ce05c1())
        {
            double serial = Convert.ToDouble(cell.__n5feceb66ffc86f38d952786c());
            DateTime date = MathHelper.xpm(serial, dateSystemFlag);
            return TextFormatter2.xvu(preview.PrintSetup(), date, format);
        }
        else
            return TextFormatter2.xvu(preview.PrintSetup(), cell.__n5feceb66ffc86f38d952786c(), format);
    }

    /// <summary>
    /// Total width of all labels laid on one line, with the tallest label's height. Callers use it
    /// to test whether the single-row layout fits.
    /// </summary>
    internal static SizeF MeasureLegendSize(Canvas context, SpriteLayout layout, DataPoint series)
    {
        SizeF size = default(SizeF);
        SheetPreview preview;
        PointList points;
        SizeF totalSize;
        string text;
        ArrayList labels;
        int index, number;

        preview = layout.GetModel().iqp();
        points = series.alco();
        totalSize = new SizeF(0, 0);
        if (series.alcy() == AxisKind.Category)
        {
            labels = preview.GetRowCollection().omg();
        }
        else
        {
            labels = preview.GetRowCollection().omi();
        }
        if (labels.Count > 0)
        {
            // This branch iterates over the labels, not the points, so extra labels are counted
            // and missing ones are not.
            for (index = 0; index < labels.Count; index++)
            {
                // With fewer labels than points, each label is measured as one fixed text instead
                // of its real text.
                if (labels.Count < points.Count)
                {
                    size = context.__n5feceb66ffc86f38d952786c(CellsColor.b("", 4), layout.GetModel().__n670671cd97404156226e5079());
                }
                else
                {
                    text = GetFullLabelText(preview, (CellValue2)labels[index], preview.ShowHeaders());
                    size = context.__n5feceb66ffc86f38d952786c(text, layout.GetModel().__n670671cd97404156226e5079());
                }
                totalSize.Width += size.Width;
                if (totalSize.Height < size.Height)
                    totalSize.Height = size.Height;
            }
        }
        else
        {
            for (number = 1; number <= points.Count; number++)
            {
                size = context.__n5feceb66ffc86f38d952786c(number.ToString(), layout.GetModel().__n670671cd97404156226e5079());
                totalSize.Width += size.Width;
                if (totalSize.Height < size.Height)
                    totalSize.Height = size.Height;
            }
        }
        // Unlike MeasureLabelBounds, there is no line-height fallback: no labels and no points
        // give (0, 0).
        return totalSize;
    }

    /// <summary>
    /// Width of all pending legend entries laid side by side, each with padding and measured within
    /// area; the height is that of the tallest entry.
    /// </summary>
    internal static SizeF MeasureStackedRows(Canvas context, SpriteLayout layout, SizeF area)
    {
        SizeF itemSize;
        string text;
        Bucket entries;
        SizeF totalSize;
        int padding, index;
        layout.GetModel().iqp();
        entries = layout.GetPending();
        totalSize = new SizeF(0, 0);
        padding = layout.ComputeColumns();
        for (index = 0; index < entries.Count; index++)
        {
            text = entries.xrx(index).aasa();
            // Entries for which __ne7f6c011776e8db7cd330b54() holds are skipped and take no width.
            if (entries.xrx(index).__ne7f6c011776e8db7cd330b54())
                continue;
            itemSize = TextMeasurer.akzp(context, text, layout.GetModel().__n670671cd97404156226e5079(), area);
            // Each entry gets the ComputeColumns() padding on both sides, so 2 × padding is added
            // per entry.
            itemSize.Width += 2 * padding;
            totalSize.Width += itemSize.Width;
            if (totalSize.Height < itemSize.Height)
                totalSize.Height = itemSize.Height;
        }
        return totalSize;
    }

    /// <summary>
    /// Marker slot size for legend entries: the layout's stored size when GetPending().xry() holds,
    /// otherwise ComputeWidth() by the model line height irc().
    /// </summary>
    internal static SizeF GetDefaultSize(Canvas context, SpriteLayout layout)
    {
        if (layout.GetPending().xry())
        {
            return layout.GetSize();

        }
        return new SizeF(layout.ComputeWidth(), layout.GetModel().irc());
    }

    /// <summary>
    /// Widest and tallest pending entry, measured within area and padded as in MeasureStackedRows.
    /// Skipped entries do not count, and no measured entries give (0, 0).
    /// </summary>
    internal static SizeF FitContentSize(Canvas context, SpriteLayout layout, SizeF area)
    {
        SizeF maxSize;
        ItemEntry entry;
        SizeF itemSize;
        Bucket entries;
        int padding, index;

        area = new SizeF(area.Width, area.Height);
        entries = layout.GetPending();
        maxSize = new SizeF(0, 0);
        padding = layout.ComputeColumns();
        for (index = 0; index < entries.Count; index++)
        {
            entry = entries.xrx(index);
            if (entry.__ne7f6c011776e8db7cd330b54())
                continue;
            itemSize = TextMeasurer.akzp(context, entry.aasa(), layout.GetModel().__n670671cd97404156226e5079(), area);
            itemSize.Width += 2 * padding;
            if (maxSize.Width < itemSize.Width)
                maxSize.Width = itemSize.Width;
            if (maxSize.Height < itemSize.Height)
                maxSize.Height = itemSize.Height;
        }
        return maxSize;
    }

    /// <summary>
    /// Draws the legend entries inside the model area iqb: in one row when everything fits,
    /// otherwise in a grid of equal cells.
    /// </summary>
    internal static void DrawLegendEntries(Canvas context, SpriteLayout layout, bool fitToArea, DataPoint series)
    {
        layout.GetModel().iqy();
        ArrayList entries = layout.GetPending().xry(layout.GetAutoSize(), fitToArea);
        int entryCount = entries.Count;
        SheetPreview preview = layout.GetModel().iqp();
        layout.GetModel().irf();
        // In grid mode, text height is limited to a third of the preview height.
        float maxTextHeight = preview.Height() / 3f;
        SizeF markerSize = GetDefaultSize(context, layout);
        int offset = layout.ComputeOffset();
        int gap = layout.ComputeColumns();
        float spacing = layout.ComputeSpacing();
        float margin = layout.ComputeMargin();
        int lineCount = 1;
        int areaWidth = layout.GetModel().iqb.Width;
        int areaHeight = layout.GetModel().iqb.Height;
        float spacingX = 0;
        float spacingY = 0;
        SizeF textSize = SizeF.Empty;
        int entryWidth = 0;
        SizeF textArea = SizeF.Empty;
        // All entries laid end to end, measured from the pending bucket rather than from the
        // returned list.
        SizeF rowsSize = MeasureStackedRows(context, layout, new SizeF(preview.__n5feceb66ffc86f38d952786c(), preview.Height()));

        // totalWidth is the single-row width: one marker per entry plus every entry's text.
        int totalWidth = (int)(markerSize.Width * entryCount + rowsSize.Width);
        bool singleRow = false;
        int columns, rows, availableWidth, fittedColumns;
        float posX, posY;
        // Too wide for one row, so a grid is used, whose item width is one marker plus the widest
        // text.
        if (totalWidth > areaWidth - offset)
        {
            availableWidth = layout.GetModel().iqb.Width - offset;
            int textWidth = availableWidth - (int)markerSize.Width;
            textArea = new SizeF(textWidth, maxTextHeight);
            textSize = FitContentSize(context, layout, textArea);
            entryWidth = (int)(markerSize.Width + textSize.Width);
            // At least one column is kept, even when a single entry is wider than the area.
            columns = MathHelper.xpo((float)availableWidth / (float)entryWidth);
            if (columns < 1)
                columns = 1;
            rows = MathHelper.xpn((float)entryCount / (float)columns);
            // Balances the grid: when there are more columns than rows, columns shrink to the
            // fewest that still hold every entry in the same number of rows. Example: 7 entries in
            // 2 rows with 5 columns give Math.Ceiling(7 / 2) = 4 columns.
            if (rows > 1 && columns > rows)
            {
                fittedColumns = (int)Math.Ceiling((float)entryCount / (float)rows);
                if (fittedColumns < columns)
                    columns = fittedColumns;
            }
            // This is float division, so leftover width is spread exactly; negative results are
            // clamped to 0 below.
            spacingX = (float)(availableWidth - entryWidth * columns) / (float)columns;
            spacingY = (areaHeight - textSize.Height * rows) / rows;
            // lineCount is the number of text lines per entry, from the text height over the model
            // line height irc().
            lineCount = MathHelper.xpn(textSize.Height / layout.GetModel().irc());
        }
        else
        {
            // Single row: each entry gets an equal share of the free width, and the vertical
            // spacing centres one line height in the area.
            columns = entryCount;
            rows = 1;
            spacingX = (float)(areaWidth - offset - totalWidth) / (float)columns;
            spacingY = (areaHeight - layout.GetModel().irc() * rows) / rows;
            singleRow = true;
        }
        if (spacingX < 0)
            spacingX = 0;
        // Minimum vertical spacing is ComputeMargin() when entries wrap onto several lines, and
        // ComputeSpacing() otherwise.
        if (lineCount > 1)
        {
            if (spacingY < margin)
                spacingY = margin;
        }
        else if (spacingY < spacing)
        {
            spacingY = spacing;
        }

        posX = layout.GetModel().iqb.X;
        posY = layout.GetModel().iqb.Y;
        posX += offset;
        posX += spacingX / 2;
        posY += spacingY / 2;
        // The canvas state from __n4b227777d4dd1fc61c6f884f() is captured here and handed back to
        // context after the loop, bracketing the drawing in this method.
        var state = context.__n4b227777d4dd1fc61c6f884f();
        context.__ne7f6c011776e8db7cd330b54();
        context.__n4e07408562bedb8b60ce05c1(layout.GetModel().iqb);
        var format = new StringFormat(StringFormat.GenericTypographic);

        for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
        {
            ItemEntry entry = (ItemEntry)entries[entryIndex];
            // An entry whose top is below the area bottom ends the loop, and the later entries are
            // not drawn.
            if (posY > layout.GetModel().iqb.Bottom)
                break;
            RectangleF markerBounds = new RectangleF(posX, posY, markerSize.Width, markerSize.Height);
            DrawLegendMarker(context, layout, markerBounds, entry);
            string text = entry.aasa();
            // Text starts ComputeColumns() units after the marker.
            PointF textOrigin = new PointF(posX + markerSize.Width +
                gap, posY);
            if (singleRow)
            {
                context.__n5feceb66ffc86f38d952786c(
                    text,
                    entry.__n6b86b273ff34fce19d6b804e(),
                    new SolidBrush(entry.__nd4735e3a265e16eee03f5971()),
                    textOrigin.X, textOrigin.Y, format);
                // The measuring area is the model area, but at least irc() + 1 tall after
                // MathHelper.xpp, so a short area still measures one line.
                Size measureArea = layout.GetModel().iqb.Size;
                if (measureArea.Height < layout.GetModel().irc())
                    measureArea.Height = MathHelper.xpp(layout.GetModel().irc() + 1f);
                SizeF drawnSize = TextMeasurer.akzp(context, text, entry.__n6b86b273ff34fce19d6b804e(), measureArea);
                // The advance covers the marker, the drawn text, a gap on each side of the text,
                // and the shared spacing.
                posX += markerSize.Width + drawnSize.Width + 2 * gap;
                posX += spacingX;
            }
            else
            {
                // In grid mode every text box has the same size: the text area width, which
                // excludes the marker, and the capped height, both passed through MathHelper.xpn.
                float rectWidth = MathHelper.xpn(textArea.Width);
                float rectHeight = MathHelper.xpn(textArea.Height);
                RectangleF textBounds = new RectangleF(textOrigin.X, textOrigin.Y, rectWidth, rectHeight);
                context.__n5feceb66ffc86f38d952786c(text, entry.__n6b86b273ff34fce19d6b804e(),
                    new SolidBrush(entry.__nd4735e3a265e16eee03f5971()),
                    textBounds, format);
                posX += entryWidth;
                posX += spacingX;
                // After every `columns` entries, drawing returns to the left edge and moves down
                // one text height plus the spacing.
                if ((entryIndex + 1) % columns == 0)
                {
                    posX = layout.GetModel().iqb.X + offset + spacingX / 2;
                    posY += textSize.Height;
                    posY += spacingY;
                }
            }
        }

        context.__n5feceb66ffc86f38d952786c(state);
    }

    /// <summary>
    /// Draws the marker part of one legend entry in bounds, with its stroke width capped by
    /// GetLineWidth.
    /// </summary>
    internal static void DrawLegendMarker(Canvas context, SpriteLayout layout, RectangleF bounds, ItemEntry entry)
    {
        float centerX, centerY, markerSize;
        int lineWidth = GetLineWidth(layout);

        // Line entries draw only a horizontal stroke across the middle of bounds, using a clone of
        // entry.aasc().olq().
        if (entry.aasb() == CellKind2.Line)
        {
            PointF start = new PointF(bounds.X, bounds.Y + bounds.Height / 2);
            PointF end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2);
            PathBuilder linePen = (PathBuilder)entry.aasc().olq().Clone();
            if (linePen.__n6b86b273ff34fce19d6b804e() > lineWidth)
                linePen.aarf().__n5feceb66ffc86f38d952786c(lineWidth);
            linePen.aarg(start, end);
            return;
        }
        // Entries that are neither Line nor Marker draw nothing.
        if (entry.aasb() != CellKind2.Marker)
            return;

        DataPoint series = entry.__n5feceb66ffc86f38d952786c();
        PathBuilder pen = (PathBuilder)series.alck().Clone();
        if (pen.__n6b86b273ff34fce19d6b804e() > lineWidth)
            pen.aarf().__n5feceb66ffc86f38d952786c(lineWidth);
        // The circle's side is layout.ComputeWidth(), independent of bounds, and its left edge
        // sits at bounds.X rather than being centred.
        if (series.aldl())
        {
            float side = layout.ComputeWidth();
            RectangleF circleBounds = new RectangleF(bounds.X, bounds.Y +
                (bounds.Height - side) / 2, side, side);

            GraphicsPath path = new GraphicsPath();

            path.AddEllipse(circleBounds);
            series.alcl().__n5feceb66ffc86f38d952786c(path);
            pen.aarg(path);
            return;
        }
        if (!series.aldc())
        {
            // The non-aldc case draws a box as wide as bounds but ComputeWidth() tall, centred
            // vertically.
            float squareWidth = bounds.Width;
            float squareHeight = layout.ComputeWidth();
            RectangleF squareBounds = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2 - squareHeight / 2, squareWidth, squareHeight);
            series.alcl().__n5feceb66ffc86f38d952786c(squareBounds);
            pen.aarg(squareBounds);
            return;
        }
        if (pen.aarh())
            pen.aarg(bounds.X, bounds.Y + bounds.Height / 2, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2);
        // A marker kind of None means only the optional stroke is drawn.
        if (series.alcm().__n4e07408562bedb8b60ce05c1() == CommandKind.None)
            return;
        centerX = bounds.X + bounds.Width / 2;
        centerY = bounds.Y + bounds.Height / 2;
        // The marker size is the series size capped at bounds.Height × LayoutConstants.irh; a
        // series size of zero uses the cap.
        if (series.alcm().__nd4735e3a265e16eee03f5971() != 0)
        {
            if (series.alcm().__nd4735e3a265e16eee03f5971() <= bounds.Height * LayoutConstants.irh)
                markerSize = series.alcm().__nd4735e3a265e16eee03f5971();
            else
                markerSize = bounds.Height * LayoutConstants.irh;
        }
        else
        {
            markerSize = bounds.Height * LayoutConstants.irh;
        }
        series.alcm().aitt(centerX, centerY, markerSize);
    }

    /// <summary>
    /// Stroke width for legend glyphs, growing with the model's size value above 8.
    /// </summary>
    private static int GetLineWidth(SpriteLayout layout)
    {
        int excess;
        int width, remainder;
        // Line heights irc() of 8 or less always give width 1.
        if (layout.GetModel().irc() <= 8)
            return 1;
        // excess is how far the model value's Size, passed through MathHelper.xpp, lies above 8.
        // It is read from a different member than the irc() test above.
        excess = MathHelper.xpp(layout.GetModel().__n670671cd97404156226e5079().Size) - 8;
        width = MathHelper.xpn(excess / 5d) * 2;
        // A remainder of 1 or 2 keeps width, while 0, 3 or 4 adds one. A negative excess gives a
        // remainder of 0 or below, which also adds one.
        remainder = excess % 5;

        switch (remainder)
        {
            case 1:
            case 2:
                return width;
            default:
                return width + 1;

        }

    }

    /// <summary>
    /// Size of the series label block: a wrapping horizontal band for Top and Bottom, and a column
    /// with one point per line for the other modes.
    /// </summary>
    internal static Size ComputeChartSize(Canvas context, SpriteLayout layout, DataPoint series)
    {
        PointList points;
        SizeF labelSize, cellSize, boundsSize, legendSize;
        int width, height, itemWidth, availableWidth, columns, totalWidth, rows, perRow;

        // When the model flag is false, the model's stored size iqu() is returned without
        // measuring.
        if (!layout.GetModel().__n4fc82b26aecb47d2868c4efb())
            return layout.GetModel().iqu();
        points = series.alco();
        if (layout.GetMode() == LabelPosition.Top || layout.GetMode() == LabelPosition.Bottom)
        {
            cellSize = MeasureCellSize(context, layout);
            boundsSize = MeasureLabelBounds(context, layout, series);
            itemWidth = (int)(cellSize.Width + boundsSize.Width) + 1;
            // The available width is the sheet view width minus two LayoutEngine.aiss margins and
            // CellPadding. The +1 on itemWidth and totalWidth adds one unit after the float sizes
            // are truncated to int.
            availableWidth = layout.GetModel().iqp().GetSheetView().__n4523540f1504cd17100c4835() - 2 * LayoutEngine.aiss - CellPadding;
            columns = availableWidth / itemWidth;
            // A zero column count, when one item is wider than the space, is raised to one.
            if (columns == 0)
                columns = 1;
            legendSize = MeasureLegendSize(context, layout, series);
            totalWidth = (int)(cellSize.Width * series.alco().Count + legendSize.Width) + 1;
            // Wrapping case: rows and items per row come from MathHelper.xpn. The box height is
            // one legend line per row plus CellPadding above and below.
            if (totalWidth > availableWidth)
            {
                rows = MathHelper.xpn((double)series.alco().Count / (double)columns);
                perRow = MathHelper.xpn((double)series.alco().Count / (double)rows);
                width = CellPadding + perRow * itemWidth;
                height = rows * (int)legendSize.Height + 2 * CellPadding;
            }
            else
            {
                // Single line: the box is the summed width plus the left padding.
                width = CellPadding + totalWidth;
                height = (int)legendSize.Height + 2 * CellPadding;
            }
        }
        else
        {
            // Side modes stack one point per line, so height = label height × point count + 2 ×
            // CellPadding. For example, 5 points at 14 give 70 + 8 = 78, and no points leave only
            // the 8 of padding.
            cellSize = MeasureCellSize(context, layout);
            labelSize = MeasureLabelBounds(context, layout, series);
            width = (int)(CellPadding + cellSize.Width + labelSize.Width) + 1;
            height = (int)(labelSize.Height + 2 * CellPadding + (points.Count - 1) * labelSize.Height);
            // Width is capped at preview.__n5feceb66ffc86f38d952786c().
            if (width > layout.GetModel().iqp().__n5feceb66ffc86f38d952786c())
                width = layout.GetModel().iqp().__n5feceb66ffc86f38d952786c();
        }
        // Every mode caps the height at the sheet view height less two aiss margins.
        if (height > layout.GetModel().iqp().GetSheetView().__n535fa30d7e25dd8a49f15367() - 2 * LayoutEngine.aiss)
            height = layout.GetModel().iqp().GetSheetView().__n535fa30d7e25dd8a49f15367() - 2 * LayoutEngine.aiss;
        return new Size(width, height);
    }

    /// <summary>
    /// Places the series label block for the current mode, writes its position and size into iqc,
    /// and takes its room out of plotArea.
    /// </summary>
    internal static Point PlaceLabelInRect(Canvas context, SpriteLayout layout, DataPoint series, ref Rectangle plotArea)
    {
        SheetPreview preview = layout.GetModel().iqp();
        float x = 0, y = 0;
        Size size = ComputeChartSize(context, layout, series);
        int margin = LayoutEngine.aiss;
        int gap = LayoutEngine.aist;
        Rectangle bounds;
        // The size is stored before the switch. Each case then sets x and y and shrinks the by-ref
        // plot rectangle by the block plus the aist gap on the side the block takes.
        layout.GetModel().iqc.Size = size;
        switch (layout.GetMode())
        {
            case LabelPosition.Bottom:
                {
                    // The block is centred across the preview width and placed against the content
                    // rectangle's bottom margin; only the plot height shrinks.
                    x = (preview.__n5feceb66ffc86f38d952786c() - size.Width) / 2;
                    bounds = preview.ContentRectangle();
                    y = bounds.Bottom - margin - size.Height;
                    plotArea.Height -= size.Height + gap;
                }
                break;
            case LabelPosition.Corner:
                {
                    bounds = preview.ContentRectangle();
                    x = bounds.Right - margin - size.Width;
                    // In the corner, the block sits below the rco() element's rectangle when rcq()
                    // holds, otherwise at the top margin; the plot loses width on the right.
                    if (preview.GetCellFormats().rcq())
                    {
                        bounds = preview.ContentRectangle();
                        y = bounds.Y + margin + layout.GetModel().iqp().GetCellFormats().rco().iqc.Height + gap;
                    }
                    else
                    {
                        bounds = preview.ContentRectangle();
                        y = bounds.Y + margin;
                    }
                    plotArea.Width -= size.Width + gap;
                }
                break;
            case LabelPosition.Left:
                {
                    bounds = preview.ContentRectangle();
                    x = bounds.X + margin;
                    // Side modes centre vertically on the full preview height, not on the content
                    // rectangle.
                    y = (preview.Height() - size.Height) / 2;
                    plotArea.X += size.Width + gap;
                    plotArea.Width -= size.Width + gap;
                }
                break;
            // Custom treats the model offsets as units of 1/4000 of the content rectangle, in
            // integer arithmetic: left 2000 on a width of 800 gives x = 400. The plot rectangle is
            // left unchanged and the method returns early.
            case LabelPosition.Custom:
                {
                    int left = layout.GetModel().__ne7f6c011776e8db7cd330b54();
                    bounds = preview.ContentRectangle();
                    x = left * bounds.Width / 4000;
                    int top = layout.GetModel().__n7902699be42c8a8e46fbbb45();
                    bounds = preview.ContentRectangle();
                    y = top * bounds.Height / 4000;
                    layout.GetModel().iqc.X = (int)x;
                    layout.GetModel().iqc.Y = (int)y;
                    layout.GetModel().iqc.Size = size;
                    return new Point(layout.GetModel().iqc.X, layout.GetModel().iqc.Y);
                }
            case LabelPosition.Right:
                {
                    bounds = preview.ContentRectangle();
                    x = bounds.Right - margin - size.Width;
                    y = (preview.Height() - size.Height) / 2;
                    // Right only narrows the plot; its X stays where it is because the block is on
                    // the far side.
                    plotArea.Width -= size.Width + gap;
                }
                break;
            case LabelPosition.Top:
                {
                    x = (preview.__n5feceb66ffc86f38d952786c() - size.Width) / 2;
                    bounds = preview.ContentRectangle();
                    // Top always places the block below the rco() element's rectangle, without the
                    // rcq() test that Corner makes.
                    y = bounds.Y + margin + layout.GetModel().iqp().GetCellFormats().rco().iqc.Height + gap;
                    plotArea.Y += size.Height + gap;
                    plotArea.Height -= size.Height + gap;
                }
                break;
            default:
                // Unknown modes narrow the plot but leave the block at (0, 0).
                plotArea.Width -= size.Width + gap;
                break;

        }
        layout.GetModel().iqc.X = (int)x;
        layout.GetModel().iqc.Y = (int)y;
        layout.GetModel().iqc.Size = size;

        return new Point(layout.GetModel().iqc.X, layout.GetModel().iqc.Y);
    }

    /// <summary>
    /// Places the legend block sized by ComputeLayoutSize and takes its room out of plotArea.
    /// </summary>
    internal static Point PlaceTitle(Canvas context, SpriteLayout layout, ref Rectangle plotArea)
    {
        float x, y;
        Size size;
        int previewHeight, previewWidth, margin, gap;

        x = 0;
        y = 0;
        // Follows the same scheme as PlaceLabelInRect, but positions are measured against the
        // whole preview instead of its content rectangle.
        size = ComputeLayoutSize(context, layout);
        previewHeight = layout.GetModel().iqp().Height();
        previewWidth = layout.GetModel().iqp().__n5feceb66ffc86f38d952786c();
        margin = LayoutEngine.aiss;
        gap = LayoutEngine.aist;
        switch (layout.GetMode())
        {
            case LabelPosition.Bottom:
                x = (previewWidth - size.Width) / 2;
                y = previewHeight - margin - size.Height;
                plotArea.Height -= size.Height + gap;
                break;
            case LabelPosition.Corner:
                x = previewWidth - margin - size.Width;
                if (layout.GetModel().iqp().GetCellFormats().rcq())
                    y = margin + layout.GetModel().iqp().GetCellFormats().rco().iqc.Height + gap;
                else
                    y = margin;
                plotArea.Width -= size.Width + gap;
                // In the corner, the plot also moves down by the block height plus the gap, but
                // only when the plot is more than three block heights tall.
                if (plotArea.Height > size.Height * 3)
                {
                    plotArea.Y += size.Height + gap;
                    plotArea.Height -= size.Height + gap;
                }
                break;
            case LabelPosition.Left:
                x = margin;
                y = (previewHeight - size.Height) / 2;
                plotArea.X += size.Width + gap;
                plotArea.Width -= size.Width + gap;
                break;
            case LabelPosition.Custom:
                // Custom takes the position directly from iqw() and iqx() and leaves the plot
                // untouched.
                x = layout.GetModel().iqw();
                y = layout.GetModel().iqx();
                layout.GetModel().iqc.X = (int)x;
                layout.GetModel().iqc.Y = (int)y;
                layout.GetModel().iqc.Size = size;
                return new Point(layout.GetModel().iqc.X, layout.GetModel().iqc.Y);
            case LabelPosition.Right:
                x = previewWidth - margin - size.Width;
                y = (previewHeight - size.Height) / 2;
                plotArea.Width -= size.Width + gap;
                break;
            case LabelPosition.Top:
                x = (previewWidth - size.Width) / 2;
                y = margin + layout.GetModel().iqp().GetCellFormats().rco().iqc.Height + gap;
                plotArea.Y += size.Height + gap;
                plotArea.Height -= size.Height + gap;
                break;
            // The default case leaves the plot untouched and the block at (0, 0).
            default:
                break;
        }

        layout.GetModel().iqc.X = (int)x;
        layout.GetModel().iqc.Y = (int)y;
        layout.GetModel().iqc.Size = size;

        return new Point(layout.GetModel().iqc.X, layout.GetModel().iqc.Y);
    }

    /// <summary>
    /// Size of the legend block for the current mode. It also sets the layout's auto-size flag,
    /// which DrawLegendEntries passes to GetPending().xry().
    /// </summary>
    internal static Size ComputeLayoutSize(Canvas context, SpriteLayout layout)
    {
        Size size;
        int offset, columnGap, width = 0, height = 0, itemCount;
        SizeF available, itemSize;
        int itemWidth, usableWidth, perRow;
        SizeF rowsSize;
        int rowsWidth, maxHeight, rowHeight, shown, limitHeight, limitWidth;

        SizeF entrySize = GetDefaultSize(context, layout);
        SheetPreview preview = layout.GetModel().iqp();
        LayoutState model = layout.GetModel();
        // Fixed-size path: the stored size is returned, and only the auto-size flag is set. It is
        // false for Top and Bottom, true for Corner, Left and Right, and follows GetEnabled() for
        // Custom.
        if (!model.__n4fc82b26aecb47d2868c4efb())
        {
            size = model.iqu();
            SizeF contentSize = FitContentSize(context, layout, new SizeF(preview.__n5feceb66ffc86f38d952786c(), preview.Height()));
            MathHelper.xpn(entrySize.Width + contentSize.Width);
            switch (layout.GetMode())
            {
                case LabelPosition.Bottom:
                case LabelPosition.Top:
                    layout.SetAutoSize(false);
                    break;
                case LabelPosition.Corner:
                case LabelPosition.Left:
                case LabelPosition.Right:
                    layout.SetAutoSize(true);
                    break;
                case LabelPosition.Custom:
                    layout.SetAutoSize(layout.GetEnabled());
                    break;
                default:
                    break;
            }
            return size;
        }

        offset = layout.ComputeOffset();
        columnGap = layout.ComputeColumns();
        layout.GetModel().iqp().GetRowCollection();
        itemCount = layout.GetPending().__nd4735e3a265e16eee03f5971();
        // Horizontal layout applies to Top, Bottom, and Custom when GetEnabled() is false; every
        // other mode falls through to the vertical layout at the end.
        if (layout.GetMode() == LabelPosition.Top || layout.GetMode() == LabelPosition.Bottom ||
            (layout.GetMode() == LabelPosition.Custom && !layout.GetEnabled()))
        {
            // Entries may use the preview width less two margins, and half the sheet view height
            // less one margin.
            available = new SizeF(layout.GetModel().iqp().__n5feceb66ffc86f38d952786c() - 2 * LayoutEngine.aiss,
                layout.GetModel().iqp().GetSheetView().__n535fa30d7e25dd8a49f15367() / 2 - LayoutEngine.aiss);
            itemSize = FitContentSize(context, layout, available);
            itemWidth = MathHelper.xpn(entrySize.Width + itemSize.Width);
            usableWidth = MathHelper.xpp(available.Width) - offset;
            // perRow is how many items of the widest entry's width fit in the usable width, with a
            // minimum of one.
            perRow = usableWidth / itemWidth;
            if (perRow == 0)
                perRow = 1;
            rowsSize = MeasureStackedRows(context, layout, available);
            rowsWidth = MathHelper.xpn(entrySize.Width * itemCount + rowsSize.Width);
            // If the entries do not all fit on one line, they wrap into rows of perRow items. Each
            // row is one item height plus columnGap tall, with offset added above and below.
            if (rowsWidth > usableWidth)
            {
                layout.SetAutoSize(false);
                width = offset + perRow * itemWidth + columnGap;
                height = MathHelper.xpn((float)itemCount / (float)perRow) * (MathHelper.xpn(itemSize.Height) + columnGap) + 2 * offset;
                maxHeight = preview.GetSheetView().__n535fa30d7e25dd8a49f15367() / 2 - LayoutEngine.aiss;
                if (height > maxHeight)
                {
                    rowHeight = 0;
                    shown = 0;
                    // Finds a height made of whole rows within maxHeight. rowHeight is computed
                    // for `shown` items before `shown` advances by perRow, so on exit rowHeight
                    // belongs to shown - perRow items.
                    while (rowHeight <= maxHeight && shown <= itemCount)
                    {
                        rowHeight = MathHelper.xpn((float)shown / (float)perRow) * (MathHelper.xpn(itemSize.Height) + columnGap) + 2 * offset;
                        shown += perRow;
                    }
                    // If all items were reached, the computed height is taken, and an exact hit on
                    // maxHeight is kept. An overshoot has one row height subtracted.
                    if (shown >= itemCount)
                        height = rowHeight;
                    else if (rowHeight == maxHeight)
                        height = rowHeight;
                    else if (rowHeight > maxHeight)
                        height = rowHeight - (MathHelper.xpn(itemSize.Height) + columnGap);
                }
            }
            else
            {
                // One line: the width is the summed entry widths plus offset and columnGap, and
                // the height is the tallest entry plus offset above and below.
                layout.SetAutoSize(false);
                width = offset + rowsWidth + columnGap;
                height = MathHelper.xpn(rowsSize.Height + 2 * offset);
            }
            // Both horizontal cases cap the height at the sheet view height less two margins.
            if (height > preview.GetSheetView().__n535fa30d7e25dd8a49f15367() - 2 * LayoutEngine.aiss)
                height = preview.GetSheetView().__n535fa30d7e25dd8a49f15367() - 2 * LayoutEngine.aiss;
            return new Size(width, height);
        }

        // Vertical layout puts one entry per line, with width limited to a third of the preview
        // and height to the sheet view less two margins. Example before MathHelper.xpn: offset 5,
        // 4 entries 12 tall and columnGap 3 give a height of 10 + 4 × 15 = 70.
        layout.SetAutoSize(true);
        limitHeight = preview.GetSheetView().__n535fa30d7e25dd8a49f15367() - 2 * LayoutEngine.aiss;
        limitWidth = preview.__n5feceb66ffc86f38d952786c() / 3;
        available = new SizeF(limitWidth, limitHeight);
        itemSize = FitContentSize(context, layout, available);
        width = MathHelper.xpn(offset + entrySize.Width + itemSize.Width);
        height = MathHelper.xpn(2 * offset + itemCount * (itemSize.Height + columnGap));
        if (width > limitWidth)
            width = limitWidth;
        if (height > limitHeight)
            height = limitHeight;
        return new Size(width, height);
    }

    /// <summary>
    /// Sizes a point cell from its label: the width is the label height times ItemScale, so a label
    /// 15 high gives a cell 6 wide and 15 high. A zero label width, as with no points, falls back
    /// to ComputeWidth() by the model line height irc().
    /// </summary>
    internal static SizeF MeasureSquareItem(Canvas context, SpriteLayout layout, DataPoint series)
    {
        SizeF labelSize;

        labelSize = MeasureLabelBounds(context, layout, series);
        if (labelSize.Width == 0)
            return new SizeF(layout.ComputeWidth(), layout.GetModel().irc());
        else
        {
            float width, height;

            width = labelSize.Height * ItemScale;
            height = labelSize.Height;
            return new SizeF(width, height);
        }
    }
}
