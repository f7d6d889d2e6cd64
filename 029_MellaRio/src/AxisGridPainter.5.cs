internal partial struct AxisGridPainter
{
    /// <summary>
    /// Draws one minor tick at (x, y) as up to two vertical halves: the "from" half runs from y
    /// minus TickLength to y, and the "to" half runs from y to y plus TickLength. MinorTickMark,
    /// isUpper and the style's IsOpposite flag decide which halves are drawn. For example, Inside
    /// on a lower axis with IsOpposite false sets only hasFrom, so the line spans y - TickLength to
    /// y.
    /// </summary>
    private static void RenderCells(Canvas context, AxisScale3 axis, bool isUpper, float x, float y, System.Drawing.Rectangle bounds)
    {
        AxisScale3 style = null;
        bool hasFrom = false;
        bool hasTo = false;
        Direction edge = Direction.Cross;
        // The resolved style is consulted only for IsOpposite, which mirrors the Inside and
        // Outside choices.
        style = ResolveCellStyle(axis);
        hasFrom = false;
        hasTo = false;
        edge = axis.MinorTickMark();
        switch (edge)
        {
            // Cross draws both halves; None leaves both flags false, so nothing is drawn.
            case Direction.Cross:
                hasFrom = true;
                hasTo = true;
                break;
            // Inside draws the from half for a lower axis and the to half for an upper axis.
            // IsOpposite swaps these, and it overrides whatever the isUpper branch just set.
            case Direction.Inside:
                hasFrom = true;
                if (isUpper)
                {
                    hasFrom = false;
                    hasTo = true;
                }

                if (style.IsOpposite)
                {
                    if (isUpper)
                    {
                        hasFrom = true;
                        hasTo = false;
                    }
                    else
                    {
                        hasFrom = false;
                        hasTo = true;
                    }
                }
                break;
            case Direction.None:
                break;
            // Outside is the mirror of Inside: to half for a lower axis, from half for an upper
            // axis, swapped again when IsOpposite is true.
            case Direction.Outside:
                hasTo = true;
                if (isUpper)
                {
                    hasTo = false;
                    hasFrom = true;
                }

                if (style.IsOpposite)
                {
                    if (isUpper)
                    {
                        hasFrom = false;
                        hasTo = true;
                    }
                    else
                    {
                        hasFrom = true;
                        hasTo = false;
                    }
                }
                break;
        }

        if (hasFrom)
            axis.LinePainter().DrawLine(x, y - axis.TickLength(), x, y);

        if (hasTo)
            axis.LinePainter().DrawLine(x, y, x, y + axis.TickLength());
    }

    /// <summary>
    /// Draws the axis line, then a label and a major tick for each entry in Values, then walks
    /// minor ticks across the bounds. Every x position comes from CountMonthsBetween results
    /// multiplied by a per-unit width, so labels, major ticks and minor ticks share one scale.
    /// </summary>
    private static void RenderCells(Canvas context, AxisScale3 axis, bool isUpper, float axisY, System.Drawing.Rectangle bounds)
    {
        System.Collections.ArrayList values = null;
        PageRenderer2 renderer = null;
        float labelTop = 0;
        float offset = 0;
        float textY = 0;
        LabelStyle labelStyle = null;
        System.Collections.ArrayList labelItems = null;
        System.Collections.ArrayList[] labelGroups = null;
        bool useLabelItems = false;
        int intervalCount = 0;
        int maximum = 0;
        int minimum = 0;
        ScaleInfo baseScale = null;
        double unit = 0;
        float majorWidth = 0;
        float labelX = 0;
        float textX = 0;
        float tickPoint = 0;
        System.Drawing.SizeF labelSize = default(System.Drawing.SizeF);
        int index = 0;
        int value = 0;
        int distance = 0;
        float widthPoint = 0;
        string text = null;
        System.Drawing.Color textColor = default(System.Drawing.Color);
        string numberFormat = null;
        bool isLinked = false;
        float textHeight = 0;
        System.Drawing.Size measured = default(System.Drawing.Size);
        System.Drawing.RectangleF rect = default(System.Drawing.RectangleF);
        float minorPoint = 0;
        bool drawMinor = false;
        int previous = 0;
        int nextMajor = 0;
        int current = 0;
        float step = 0;

        values = axis.Values;
        renderer = axis.Renderer();
        axis.LinePainter().DrawLine((float)bounds.X, axisY, (float)bounds.Right, axisY);
        labelTop = 0f;
        // Label offset grows by LabelGap only when labels are shown; position 0 leaves labelTop
        // and textY at 0 and skips the label block in the loop.
        offset = axis.TickLabels().Offset();
        if (axis.LabelPosition != 0)
            offset += axis.LabelGap();

        textY = 0f;
        // Position 1 places labels below the bounds and position 2 above them, with labelTop
        // raised by LabelHeight so the box ends offset pixels above the top. Position 3 places
        // them beside the axis line, on the side chosen by isUpper.
        switch (axis.LabelPosition)
        {
            case 1:
                {
                    labelTop = bounds.Bottom + offset;
                    textY = bounds.Bottom + offset;
                    break;
                }
            case 2:
                {
                    labelTop = bounds.Y - offset - axis.LabelHeight;
                    textY = bounds.Y - offset;
                    break;
                }
            case 3:
                {
                    if (isUpper)
                    {
                        labelTop = axisY - offset - axis.LabelHeight;
                        textY = axisY - offset;
                    }
                    else
                    {
                        labelTop = axisY + offset;
                        textY = axisY + offset;
                    }
                    break;
                }
        }

        labelStyle = axis.TickLabels();
        // A non-zero AxisGroup takes its label items from the secondary lists, otherwise the
        // primary ones.
        if ((int)axis.AxisGroup() != 0)
        {
            labelItems = renderer.Sheets().SecondaryLabels();
            labelGroups = renderer.Sheets().SecondaryLabelGroups();
        }
        else
        {
            labelItems = renderer.Sheets().PrimaryLabels();
            labelGroups = renderer.Sheets().PrimaryLabelGroups();
        }

        // Per-item formats are used when labels are source-linked or label groups exist, and in
        // both cases only if there is at least one item.
        useLabelItems = false;
        if (labelStyle.IsSourceLinked() && labelItems.Count > 0)
            useLabelItems = true;

        if (labelGroups != null && labelGroups.Length > 0 && labelItems.Count > 0)
            useLabelItems = true;

        intervalCount = 0;
        maximum = (int)axis.Maximum();
        minimum = (int)axis.Minimum();
        baseScale = axis.BaseScale();
        // With the left margin enabled or a dirty layout, one extra interval is added, which
        // leaves room for the half-unit shift below. Otherwise the count is raised to at least 1
        // so the division that follows has a non-zero divisor.
        if (renderer.LeftMargin().IsEnabled() || renderer.IsLayoutDirty())
        {
            intervalCount = CountMonthsBetween(baseScale, maximum, minimum, axis.Renderer().IsPrintable()) + 1;
        }
        else
        {
            intervalCount = CountMonthsBetween(baseScale, maximum, minimum, axis.Renderer().IsPrintable());
            if (intervalCount == 0)
                intervalCount = 1;
        }

        // Pixels per counted unit. For example, a width of 600 over 12 intervals gives 50.
        unit = (double)bounds.Width / (double)intervalCount;
        majorWidth = 0f;
        labelX = 0f;
        textX = 0f;
        tickPoint = 0f;
        // Positions run from the left edge, or from the right edge when the axis is reversed.
        if (axis.IsReversed())
            tickPoint = bounds.X + bounds.Width;
        else
            tickPoint = bounds.X;

        labelSize = new System.Drawing.SizeF(axis.LabelWidth, axis.LabelHeight);
        for (index = 0; index < values.Count; index++)
        {
            value = System.Convert.ToInt32(axis.Values[index]);
            // With unit 50, a value 3 units past the minimum gives widthPoint 150;
            // between-categories or a dirty layout adds 25, giving 175. majorWidth is the span
            // from the value to one major unit later.
            distance = CountMonthsBetween(baseScale, value, minimum, axis.Renderer().IsPrintable());
            widthPoint = (float)(unit * distance);
            majorWidth = (float)(unit * CountMonthsBetween(baseScale, AddDateInterval(axis.BaseScale(), axis.MajorUnitScale(), (int)axis.MajorUnit(), value, axis.Renderer().IsPrintable()), value, axis.Renderer().IsPrintable()));
            if (axis.IsBetweenCategories() || renderer.IsLayoutDirty())
                widthPoint += (float)(unit / 2d);

            // tickPoint advances before it is tested, so each major tick falls at the end of its
            // value's major interval rather than at the label.
            if (axis.IsReversed())
            {
                labelX = bounds.X + bounds.Width - widthPoint;
                textX = labelX;
                tickPoint -= majorWidth;
            }
            else
            {
                labelX = bounds.X + widthPoint;
                textX = labelX;
                tickPoint += majorWidth;
            }

            // Index 0 is always labelled; after that only every TickLabelInterval-th value gets a
            // label.
            if (axis.LabelPosition != 0 && index % axis.TickLabelInterval() == 0)
            {
                text = "";
                textColor = labelStyle.TextColor();
                if (useLabelItems)
                {
                    numberFormat = "";
                    isLinked = false;
                    // Values beyond the label item list fall back to an empty format and to not
                    // linked.
                    if (index < labelItems.Count)
                        numberFormat = ((LabelItem)labelItems[index]).NumberFormat();
                    else
                        numberFormat = "";

                    if (index < labelItems.Count)
                        isLinked = ((LabelItem)labelItems[index]).IsLinked();
                    else
                        isLinked = false;

                    text = CellTextRenderer.FormatValue(renderer.PrintOptions(), axis.Values[index], numberFormat, isLinked);
                    textColor = CellTextRenderer.ChooseTextColor(axis.Values[index], numberFormat, textColor);
                }
                else
                {
                    text = FormatCellValue(axis, axis.Values[index]);
                    textColor = CellTextRenderer.ChooseTextColor(axis.Values[index], labelStyle.NumberFormat(), textColor);
                }

                // The label box height shrinks to the measured text height when the text is
                // shorter than LabelHeight.
                textHeight = axis.LabelHeight;
                measured = TextMeasurer2.MeasureText(context, text, labelStyle.Rotation(), labelStyle.Font(), labelSize, Alignment4.Center, Alignment4.Center);
                if (measured.Height < axis.LabelHeight)
                    textHeight = measured.Height;

                // The box is centred horizontally on labelX.
                rect = new System.Drawing.RectangleF((float)(labelX - axis.LabelWidth / 2f), labelTop, axis.LabelWidth, textHeight);
                // Text at 0 or ±90 degrees is drawn trimmed into the rounded box; any other angle
                // is drawn by DrawAngledText anchored at (textX, textY).
                if (labelStyle.Rotation() == 0 || labelStyle.Rotation() == 90 || labelStyle.Rotation() == -90)
                    DrawTrimmedText(context, System.Drawing.Rectangle.Round(rect), text, labelStyle.Rotation(), labelStyle.Font(), textColor, Alignment4.Center, Alignment4.Center);
                else
                    DrawAngledText(context, text, new System.Drawing.PointF(textX, textY), new System.Drawing.SizeF(axis.LabelWidth, textHeight), labelStyle.Rotation(), labelStyle.Font(), textColor, axis.LabelFormat());
            }

            // Major ticks are drawn only on every TickMarkInterval-th value and only while inside
            // the horizontal bounds.
            if (index % axis.TickMarkInterval() == 0 && tickPoint >= bounds.X && tickPoint <= bounds.X + bounds.Width)
                DrawMajorTick(context, axis, isUpper, tickPoint, axisY, bounds);
        }

        if (axis.IsReversed())
            minorPoint = bounds.X + bounds.Width;
        else
            minorPoint = bounds.X;

        // The minor walk restarts at the minimum, with nextMajor set to the first major boundary
        // after it.
        previous = minimum;
        nextMajor = AddDateInterval(axis.BaseScale(), axis.MajorUnitScale(), (int)axis.MajorUnit(), minimum, axis.Renderer().IsPrintable());
        do
        {
            drawMinor = true;
            current = AddDateInterval(axis.BaseScale(), axis.MinorUnitScale(), (int)axis.MinorUnit(), previous, axis.Renderer().IsPrintable());
            // A minor step that lands exactly on a major boundary is not drawn, and the boundary
            // moves on one major unit.
            if (current == nextMajor)
            {
                drawMinor = false;
                nextMajor = AddDateInterval(axis.BaseScale(), axis.MajorUnitScale(), (int)axis.MajorUnit(), nextMajor, axis.Renderer().IsPrintable());
            }

            // When a minor step passes a major boundary without landing on it, nextMajor moves
            // forward so it stays ahead. For major 3 and minor 2 from 0: 2 is drawn; 4 moves
            // nextMajor to 6; 6 is skipped and nextMajor becomes 9.
            if (current >= nextMajor)
                nextMajor = AddDateInterval(axis.BaseScale(), axis.MajorUnitScale(), (int)axis.MajorUnit(), nextMajor, axis.Renderer().IsPrintable());

            // Each step's pixel length is unit times the count between the previous and current
            // values.
            step = (float)(unit * CountMonthsBetween(baseScale, current, previous, axis.Renderer().IsPrintable()));
            if (axis.IsReversed())
                minorPoint -= step;
            else
                minorPoint += step;

            // Minor ticks go through the five-argument overload above.
            if (drawMinor && minorPoint >= bounds.X && minorPoint <= bounds.X + bounds.Width)
                RenderCells(context, axis, isUpper, minorPoint, axisY, bounds);

            // The do-while always takes at least one step. It stops once minorPoint leaves the
            // bounds, or when unit is not positive.
            previous = current;
        }
        while (unit > 0 && minorPoint >= bounds.X && minorPoint <= bounds.X + bounds.Width);
    }
}
