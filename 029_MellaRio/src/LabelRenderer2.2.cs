internal partial struct LabelRenderer2
{
    /// <summary>
    /// Draws one closed polygon ring with count corners for each major step and then for each minor
    /// step from minimum to maximum, centred in bounds. The ring radius grows linearly from zero at
    /// minimum to bounds.Width / 2 at maximum; with minimum 0, maximum 100 and majorUnit 20, rings
    /// fall at 20, 40, 60, 80 and 100, which is 0.2 to 1.0 of the radius. The zero-radius ring at
    /// minimum itself is never drawn because each loop starts one unit above it.
    /// </summary>
    internal static void DrawRadialAxis(Canvas context, AxisScale2 scale, System.Drawing.Rectangle bounds, int count)
    {
        if (ChartRenderHelper.IsRectangleEmpty(bounds))
        {
            return;
        }
        // Angle between neighbouring corners; corners are visited clockwise starting from the top
        // (PI / 2), since angle is decreased by this step and screen Y is flipped with a minus
        // sign below.
        double step = 2 * System.Math.PI / count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Integer division happens before the conversion to double, so a width of 101 gives a
        // radius of 50.
        double radius = bounds.Width / 2;

        double maximum;
        double minimum;
        double majorUnit;
        double minorUnit;
        // Only when both conditions hold are the four values read from the fields, each passed
        // through ComputeLog10 when __n3fdba35f04dc8c462986c992 returns true; otherwise the
        // scale's own methods supply them unchanged.
        if (scale.ncy().aemd && (object)scale == (object)scale.ncy().aems())
        {
            maximum = scale.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(scale.nbs) : scale.nbs;
            minimum = scale.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(scale.nbt) : scale.nbt;
            majorUnit = scale.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(scale.nbu) : scale.nbu;
            minorUnit = scale.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(scale.nbv) : scale.nbv;
        }
        else
        {
            maximum = scale.nde();
            minimum = scale.ndf();
            majorUnit = scale.ndg();
            minorUnit = scale.ndh();
        }

        // A zero or negative major unit would make the loop never advance, so major rings are
        // skipped entirely in that case.
        if (majorUnit > 0d)
        {
            for (double value = minimum + majorUnit; value <= maximum; value = ChartRenderHelper.AddWithPrecision(value, majorUnit))
            {
                // If maximum equals minimum, minimum + majorUnit already exceeds maximum and this
                // division is never reached.
                double ringRadius = radius * System.Math.Abs(value - minimum) / (maximum - minimum);
                double angle = System.Math.PI / 2;
                System.Drawing.PointF previous = System.Drawing.PointF.Empty;
                for (int index = 0; index < count; index++)
                {
                    if (scale.nct().avlq())
                    {
                        System.Drawing.PointF current = new System.Drawing.PointF(
                            (float)(centerX + ringRadius * System.Math.Cos(angle)),
                            (float)(centerY - ringRadius * System.Math.Sin(angle)));
                        // For the first corner, previous is set to the corner at angle + step,
                        // which is the last corner of the ring, so the first segment drawn closes
                        // the polygon.
                        if (index == 0)
                        {
                            previous = new System.Drawing.PointF(
                                (float)(centerX + ringRadius * System.Math.Cos(angle + step)),
                                (float)(centerY - ringRadius * System.Math.Sin(angle + step)));
                        }
                        // Segments shorter than one pixel on both axes are not drawn, and previous
                        // is kept, so the next drawn segment starts from the last corner actually
                        // reached and the ring stays connected.
                        if (System.Math.Abs(current.X - previous.X) > 1f || System.Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            LineStyleRenderer.DrawLine(context, current, previous, scale.nct());
                            previous = current;
                        }
                    }
                    // The angle advances even when the line style check fails, so corner positions
                    // do not shift when drawing is switched off.
                    angle -= step;
                }
            }
        }

        // Written as a negated comparison so that a NaN minor unit also returns here, not only
        // zero or negative values.
        if (!(minorUnit > 0d))
        {
            return;
        }
        // Same ring construction as the major loop, but stepped by minorUnit and drawn with the
        // second line style.
        for (double value = minimum + minorUnit; value <= maximum; value = ChartRenderHelper.AddWithPrecision(value, minorUnit))
        {
            double ringRadius = radius * System.Math.Abs(value - minimum) / (maximum - minimum);
            double angle = System.Math.PI / 2;
            System.Drawing.PointF previous = System.Drawing.PointF.Empty;
            for (int index = 0; index < count; index++)
            {
                if (scale.__n4a44dc15364204a80fe80e90().avlq())
                {
                    System.Drawing.PointF current = new System.Drawing.PointF(
                        (float)(centerX + ringRadius * System.Math.Cos(angle)),
                        (float)(centerY - ringRadius * System.Math.Sin(angle)));
                    if (index == 0)
                    {
                        previous = new System.Drawing.PointF(
                            (float)(centerX + ringRadius * System.Math.Cos(angle + step)),
                            (float)(centerY - ringRadius * System.Math.Sin(angle + step)));
                    }
                    if (System.Math.Abs(current.X - previous.X) > 1f || System.Math.Abs(current.Y - previous.Y) > 1f)
                    {
                        LineStyleRenderer.DrawLine(context, current, previous, scale.__n4a44dc15364204a80fe80e90());
                        previous = current;
                    }
                }
                angle -= step;
            }
        }
    }

    /// <summary>
    /// Draws a vertical axis line at x = position, then a text label and a tick via PaintGlyphRun
    /// for each value in scale.nce whose spacing matches majorUnit, and finally positions and
    /// renders the cursor item next to the labels. scale.ncf picks the label side: 1 left of
    /// bounds, 2 right of bounds, 3 beside position, left unless opposite is true; with 0 no text
    /// is drawn but ticks still are.
    /// </summary>
    internal static void DrawAxisLabels(Canvas context, AxisScale2 scale, bool opposite, float position, System.Drawing.Rectangle bounds, DataSeries3 series)
    {
        if (ChartRenderHelper.IsRectangleEmpty(bounds))
        {
            return;
        }
        TokenKind5 formatKind = series.lao();
        TextLabel label = scale.__ne7f6c011776e8db7cd330b54();
        DataPoint3 firstPoint = series.lac().nai(0);
        string numberFormat = firstPoint.__n4523540f1504cd17100c4835();
        bool linkedFormat = firstPoint.__n4ec9599fc203d176a301536c();
        bool useSourceFormat = false;
        // Source number formatting is used only when the label's flag is set and a first data
        // point exists.
        if (label.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        LineStyleRenderer.DrawLineXY(context, position, bounds.Y, position, bounds.Bottom, scale.ndb());
        SpreadsheetCursor cursor = scale.__n4b227777d4dd1fc61c6f884f();
        // Default alignment for labels on the left; it is switched to (Alignment4)7 in the
        // branches that place labels to the right.
        Alignment4 alignment = (Alignment4)8;
        float labelX = 0f;
        float gap = 2 * scale.__nef2d127de37b942baad06145();
        // Half the label height, used to centre each text box vertically on its tick's y.
        float halfHeight = scale.nbz / 2f;

        if (scale.ncf == 1)
        {
            // Labels occupy the nby-wide strip just left of bounds, and the cursor item is moved
            // so its right edge meets the strip's left edge.
            labelX = bounds.X - scale.nby;
            cursor.Engine().aejk.X = (int)labelX - cursor.Engine().aejk.Width;
        }
        else if (scale.ncf == 2)
        {
            alignment = (Alignment4)7;
            labelX = bounds.Right;
            labelX += gap;
            // On the right, text starts gap pixels past the edge and the cursor item is placed
            // beyond the nby-wide label strip.
            cursor.Engine().aejk.X = (int)(labelX + scale.nby);
        }
        else if (scale.ncf == 3)
        {
            if (!opposite)
            {
                labelX = position - scale.nby;
                cursor.Engine().aejk.X = (int)labelX - cursor.Engine().aejk.Width;
            }
            else
            {
                alignment = (Alignment4)7;
                labelX = position;
                labelX += gap;
                cursor.Engine().aejk.X = (int)(labelX + scale.nby);
            }
        }

        // The cursor item's X and Y must be set before the final RenderItem call at the end of the
        // method.
        cursor.Engine().aejk.Y = bounds.Y;
        System.Collections.ArrayList values = scale.nce;
        double maximum = scale.nde();
        double minimum = scale.ndf();
        double majorUnit = scale.ndg();
        scale.ndh();
        double tolerance = 1e-10;

        // The two branches differ in iteration order and in how y is computed; the else branch
        // puts maximum at the top of bounds.
        if (scale.__n2c624232cdd221771294dfbb())
        {
            for (int index = 0; index < values.Count; index++)
            {
                double rawValue = System.Convert.ToDouble(values[index]);
                double value = scale.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.PowerOfTen(rawValue) : rawValue;
                bool irregular;
                // Indices 0 and 1 are checked against the next value, later indices against the
                // previous one; a single value is never flagged. With values 0, 20, 40, 50 and
                // majorUnit 20, index 3 gives |20 - 10| / 20 = 0.5, above tolerance, so 50 is
                // skipped.
                if (index - 1 <= 0)
                {
                    irregular = index + 1 < values.Count
                        && System.Math.Abs(ChartRenderHelper.SubtractWithPrecision(majorUnit, System.Math.Abs(ChartRenderHelper.SubtractWithPrecision(rawValue, System.Convert.ToDouble(values[index + 1]))))) / majorUnit > tolerance;
                }
                else
                {
                    irregular = System.Math.Abs(ChartRenderHelper.SubtractWithPrecision(majorUnit, System.Math.Abs(ChartRenderHelper.SubtractWithPrecision(rawValue, System.Convert.ToDouble(values[index - 1]))))) / majorUnit > tolerance;
                }
                if (irregular)
                {
                    continue;
                }

                // y grows with rawValue across the range between the two scale values, measured
                // from the top of bounds.
                float y = (float)(bounds.Y + (rawValue - scale.__nf5ca38f748a1d6eaf726b8a4()) / (scale.__nb17ef6d19c7a5b1ee83b907c() - scale.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height);
                if (scale.ncf != 0)
                {
                    if (ListHelper.fzh(formatKind))
                    {
                        // The division applies to each label's value, while the replacement of
                        // numberFormat persists for all later iterations.
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                    }
                    if (!scale.__n3fdba35f04dc8c462986c992())
                    {
                        // Shifts the value by a power of ten taken from the cursor state; a state
                        // of 3 multiplies it by 1000.
                        value = value * System.Math.Pow(10d, (double)(int)scale.__n4b227777d4dd1fc61c6f884f().State());
                    }
                    string text;
                    System.Drawing.Color color = label.GetForeColor();
                    if (!useSourceFormat)
                    {
                        text = FormatCellValue(scale, value);
                        color = CellTextLayout.PickColorForValue(value, label.GetText(), color);
                    }
                    else
                    {
                        text = CellTextLayout.FormatValue(scale.ncy().__n0b918943df0962bc7a1824c0(), value, numberFormat, linkedFormat);
                        color = CellTextLayout.PickColorForValue(value, numberFormat, color);
                    }
                    // Text box starts at labelX, is nby - gap wide and nbz high, centred on y;
                    // with nbz 20 and y 100 its top is at 90.
                    System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(labelX, y - halfHeight, scale.nby - gap, scale.nbz);
                    DrawRotatedText(context, System.Drawing.Rectangle.Round(textBounds), text, label.__nef2d127de37b942baad06145(), label.GetFont(), color, alignment, (Alignment4)1);
                }
                // The tick is drawn for every kept value, including when ncf is 0 and no text is
                // drawn.
                PaintGlyphRun(context, scale, opposite, position, y);
            }
        }
        else
        {
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double rawValue = System.Convert.ToDouble(values[index]);
                double value = scale.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.PowerOfTen(rawValue) : rawValue;
                bool irregular;
                if (index - 1 <= 0)
                {
                    irregular = index + 1 < values.Count
                        && System.Math.Abs(ChartRenderHelper.SubtractWithPrecision(majorUnit, System.Math.Abs(ChartRenderHelper.SubtractWithPrecision(rawValue, System.Convert.ToDouble(values[index + 1]))))) / majorUnit > tolerance;
                }
                else
                {
                    irregular = System.Math.Abs(ChartRenderHelper.SubtractWithPrecision(majorUnit, System.Math.Abs(ChartRenderHelper.SubtractWithPrecision(rawValue, System.Convert.ToDouble(values[index - 1]))))) / majorUnit > tolerance;
                }
                if (irregular)
                {
                    continue;
                }

                // With maximum 100, minimum 0, bounds.Y 10 and height 200, a value of 25 lands at
                // 10 + 75 / 100 * 200 = 160.
                float y = (float)(bounds.Y + (maximum - rawValue) / (maximum - minimum) * bounds.Height);
                if (scale.ncf != 0)
                {
                    if (ListHelper.fzh(formatKind))
                    {
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                    }
                    if (!scale.__n3fdba35f04dc8c462986c992())
                    {
                        value = value * System.Math.Pow(10d, (double)(int)scale.__n4b227777d4dd1fc61c6f884f().State());
                    }
                    string text;
                    System.Drawing.Color color = label.GetForeColor();
                    if (!useSourceFormat)
                    {
                        text = FormatCellValue(scale, value);
                        color = CellTextLayout.PickColorForValue(value, label.GetText(), color);
                    }
                    else
                    {
                        text = CellTextLayout.FormatValue(scale.ncy().__n0b918943df0962bc7a1824c0(), value, numberFormat, linkedFormat);
                        color = CellTextLayout.PickColorForValue(value, numberFormat, color);
                    }
                    System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(labelX, y - halfHeight, scale.nby - gap, scale.nbz);
                    DrawRotatedText(context, System.Drawing.Rectangle.Round(textBounds), text, label.__nef2d127de37b942baad06145(), label.GetFont(), color, alignment, (Alignment4)1);
                }
                PaintGlyphRun(context, scale, opposite, position, y);
            }
        }

        // Drawn after all per-value ticks, spanning the full height of bounds.
        PaintGlyphRunAligned(context, scale, opposite, position, (float)bounds.Y, (float)bounds.Bottom);
        // Width and height are given to the cursor's engine only here, after its position was set,
        // and right before it is rendered with scale.ncy().
        cursor.Engine().__nef2d127de37b942baad06145(bounds.Width);
        cursor.Engine().__n6b86b273ff34fce19d6b804e(bounds.Height);
        LayoutRenderer.RenderItem(scale.ncy(), cursor);
    }
}
