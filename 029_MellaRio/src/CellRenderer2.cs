/*
 * Builds, measures and paints the text labels attached to chart data points, and supplies the
 * value formatting they use. MeasureCell and PaintCellBounds follow the same path. Each looks up
 * the series group, point and label by index, picks a category source from the layout and data
 * series, formats the category, value and extra texts through FormatValue, and joins the enabled
 * parts with the separator from ToDisplayText. MeasureCell then sizes the string, while
 * PaintCellBounds clips the bounds, draws a frame and optional key, and hands the text to
 * DrawCellText. The two methods must build the same string so that the measured size fits what is
 * painted, and the static CellMargin is the only state they share.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct CellRenderer2
{
    /// <summary>
    /// Padding around the painted label frame in PaintCellBounds. It is always added above and
    /// below, and on the left and right only when the label is collapsed. It is a mutable static,
    /// so a change applies to every label painted afterwards.
    /// </summary>
    internal static int CellMargin = 3;

    /// <summary>
    /// Returns the separator placed between label parts. Auto and Semicolon share one case, and a
    /// kind with no case keeps the initial empty string, so its parts are joined with nothing
    /// between them.
    /// </summary>
    internal static string ToDisplayText(ModeKind kind)
    {
        string text = "";
        switch (kind)
        {
            case ModeKind.Auto:
            case ModeKind.Semicolon:
            {
                text = RecordTableEnumerator.Decode("", 19);
            }
            break;

            case ModeKind.Comma:
            {
                text = RecordTableEnumerator.Decode("", 19);
            }
            break;

            case ModeKind.Period:
            {
                text = RecordTableEnumerator.Decode("", 19);
            }
            break;

            case ModeKind.NewLine:
            {
                text = RecordTableEnumerator.Decode("", 19);
            }
            break;

            case ModeKind.Space:
            {
                text = RecordTableEnumerator.Decode("", 19);
            }
            break;
        }
        return text;
    }

    /// <summary>
    /// Chooses the label text from the label's fill style. For Auto the first branch is taken as
    /// soon as any one of the four flag tests holds: not pinned, not dirty, busy or locked. Any
    /// kind without a case returns the empty string.
    /// </summary>
    internal static string ResolveCellText(PageOverlay label)
    {
        ModeKind kind = label.GetFillStyle();
        string text = "";

        switch (kind)
        {
            case ModeKind.Auto:
            {
                if (!label.GetIsPinned() || !label.GetIsDirty() || label.GetIsBusy() || label.GetIsLocked())
                {
                    text = RecordTableEnumerator.Decode("", 5);
                }
                else
                {
                    text = RecordTableEnumerator.Decode("", 5);
                }
            }
            break;

            case ModeKind.Comma:
            {
                text = RecordTableEnumerator.Decode("", 5);
            }
            break;

            case ModeKind.Semicolon:
            {
                text = RecordTableEnumerator.Decode("", 5);
            }
            break;

            case ModeKind.Period:
            {
                text = RecordTableEnumerator.Decode("", 5);
            }
            break;

            case ModeKind.NewLine:
            {
                text = RecordTableEnumerator.Decode("", 5);
            }
            break;

            case ModeKind.Space:
            {
                text = RecordTableEnumerator.Decode("", 5);
            }
            break;
        }
        return text;
    }

    /// <summary>
    /// Formats one label part. A null value gives the empty string and a null format gives
    /// value.ToString(). A date format with an Int32 or Double value is read as a day serial and
    /// formatted as a date. Every other combination goes to NumberFormatter with the given context.
    /// </summary>
    internal static string FormatValue(FormatContext context, object value, string format, bool flag)
    {
        if (value == null)
            return "";

        if (format == null)
        {
            return value.ToString();
        }

        string result = "";
        // The type code decides the date path. Only Int32 and Double qualify, so a date format on
        // a Decimal, Single or Int64 value is passed to NumberFormatter unchanged.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());

        if (IsDateFormat(format) && (typeCode == TypeCode.Double || typeCode == TypeCode.Int32))
        {
            double serial;
            // Unboxing must name the exact boxed type, which is why the Int32 and Double cases are
            // cast separately before being widened to double.
            if (typeCode == TypeCode.Int32)
            {
                serial = (int)value;
            }
            else
            {
                serial = (double)value;
            }
            // For example, serial 61 with a date format becomes 1 March 1900 before it is
            // formatted.
            DateTime date = SerialToDate(serial);
            return NumberFormatter.FormatWithContext(context, date, format);
        }

        result = NumberFormatter.FormatWithContext(context, value, format);
        return result;
    }

    #region static Color PickColor(object value, string format, Color defaultColor)
    // This method returns the color to be applied when the given object
    // contains the specified formatting string.
    internal static Color PickColor(object value, string format, Color defaultColor)
    {
        // A null or empty format keeps the default color and returns before the value is
        // inspected.
        if (format == null || format == "")
        {
            return defaultColor;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Int32 || typeCode == TypeCode.Double)
        {
            // The test is IndexOf greater than zero on the lowercased format, so an r anywhere
            // except the first character counts, in either case. With value -5, format "0R" gives
            // Red and "r0" gives the default; with value 5, "0R" gives the default.
            if (format.ToLower().IndexOf("r") > 0)
            {
                if (Convert.ToDouble(value) < 0)
                {
                    return Color.Red;
                }
            }
        }

        return defaultColor;
    }
    #endregion

    #region static bool IsNonNegativeNumber(object value, string format)
    // Determines if the given format string contains the "R" value. "R" is for red.
    // This method also determines if a given value is a negative number.
    internal static bool IsNonNegativeNumber(object value, string format)
    {
        // Returns true only when all four conditions hold: the format is non-empty, the value is
        // an Int32 or a Double, the lowercased format has an r after its first character, and the
        // value is below zero. For example, -3 with "#,##0R" gives true, and 0 with the same
        // format gives false. PaintCellBounds turns a true result into red text.
        if (format == null || format == "")
            return false;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode != TypeCode.Int32 && typeCode != TypeCode.Double)
        {
            return false;
        }

        // If the given value is a number and it's negative
        // then check to see if the format string has an
        // "R" meaning that the number that's negative should be 
        // showed with a color of red
        if (format.ToLower().IndexOf("r") > 0)
        {
            if (Convert.ToDouble(value) >= 0)
            {
                return false;
            }
            // since the value is a number and it's negative
            // return true to specify that the value is both
            // negative and the format string has "R"
            return true;
        }
        return false;
    }
    #endregion

    #region bool IsDateFormat(string format)
    /// <summary>
    /// Reports whether the format contains any of the decoded tokens, returning at the first hit.
    /// Each token is searched in the format as written and again in its upper-cased form, so a
    /// token held in upper case also matches a lower- or mixed-case format. The match is by
    /// substring, and the token array is rebuilt on every call.
    /// </summary>
    private static bool IsDateFormat(string format)
    {
        string[] tokens = new string[]
        {
            RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16),
            RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16),
            RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16),
            RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16),
            RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16),
            RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16),
            RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16),
            RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16),
            RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16),
            RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16),
            RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16)
        };

        for (int index = 0; index < tokens.Length; index++)
        {
            if (format.IndexOf(tokens[index]) != -1 || format.ToUpper().IndexOf(tokens[index]) != -1)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region DateTime SerialToDate(double value)
    // Converts from a numeric value to a date
    private static DateTime SerialToDate(double value)
    {
        // The base is 30 December 1899 at one second past midnight, so every result carries that
        // extra second, including the result returned for negative input.
        DateTime day = new DateTime(1899, 12, 30, 0, 0, 1);
        DateTime dt;

        // Negative serials are not mapped to days before the base; they return the base itself.
        if (value < 0)
        {
            return day;
        }
        else if (value > 2958465.99)
        {
            // Serials above the limit clamp to the last second of 9999, so the later addition
            // never runs past DateTime.MaxValue.
            return new DateTime(9999, 12, 31, 23, 59, 59);
        }
        else
        {
            // Serials below 60 are moved one day later, so serial 1 becomes 2 and gives 1 January
            // 1900. Serial 60 is not moved and gives 28 February 1900, the same day as serial 59.
            // From 61 on, the unshifted count applies, for example 61 gives 1 March 1900. This
            // matches the 1900 spreadsheet date system, in which serial 60 stands for a 29
            // February 1900 that does not exist.
            if (value < 60)
            {
                value++;
            }
            // The fraction of the serial becomes the time of day; for example, 2.5 adds 2 days and
            // 12 hours to the base.
            dt = day + TimeSpan.FromDays(value);
            return dt;
        }
    }
    #endregion

    /// <summary>
    /// True only for Kind60 and Kind12. MeasureCell and PaintCellBounds use it to take the category
    /// from the point's cached value instead of from tick values or groups.
    /// </summary>
    internal static bool IsFakeLeapDay(PatternKind2 type)
    {
        return (type == PatternKind2.Kind60 || type == PatternKind2.Kind12);
    }

    /// <summary>
    /// Maps a base type to a label position. Kind44 to Kind49 and Kind57 to Kind59 sit in case
    /// lists of their own but return the same positions as the larger lists. Any kind not named,
    /// including a value outside the enum, reaches the final return and gets Inside.
    /// </summary>
    internal static LabelPosition GetValueGroup(PatternKind2 type)
    {
        switch (type)
        {
            case PatternKind2.Kind0:
            case PatternKind2.Kind1:
            case PatternKind2.Kind2:
            case PatternKind2.Kind3:
            case PatternKind2.Kind4:
            case PatternKind2.Kind5:
            case PatternKind2.Kind7:
            case PatternKind2.Kind8:
            case PatternKind2.Kind10:
            case PatternKind2.Kind11:
            case PatternKind2.Kind15:
            case PatternKind2.Kind16:
            case PatternKind2.Kind19:
            case PatternKind2.Kind20:
            case PatternKind2.Kind22:
            case PatternKind2.Kind23:
            case PatternKind2.Kind25:
            case PatternKind2.Kind26:
            case PatternKind2.Kind29:
            case PatternKind2.Kind30:
            case PatternKind2.Kind32:
            case PatternKind2.Kind33:
            case PatternKind2.Kind35:
            case PatternKind2.Kind36:
            case PatternKind2.Kind51:
            case PatternKind2.Kind52:
            case PatternKind2.Kind54:
            case PatternKind2.Kind55:
                return LabelPosition.Inside;

            case PatternKind2.Kind6:
            case PatternKind2.Kind9:
            case PatternKind2.Kind14:
            case PatternKind2.Kind17:
            case PatternKind2.Kind18:
            case PatternKind2.Kind21:
            case PatternKind2.Kind24:
            case PatternKind2.Kind27:
            case PatternKind2.Kind28:
            case PatternKind2.Kind31:
            case PatternKind2.Kind34:
            case PatternKind2.Kind50:
            case PatternKind2.Kind53:
            case PatternKind2.Kind56:
                return LabelPosition.Outside;

            case PatternKind2.Kind44:
            case PatternKind2.Kind45:
            case PatternKind2.Kind46:
            case PatternKind2.Kind47:
            case PatternKind2.Kind48:
            case PatternKind2.Kind49:
                return LabelPosition.Outside;

            case PatternKind2.Kind60:
            case PatternKind2.Kind61:
            case PatternKind2.Kind62:
            case PatternKind2.Kind63:
            case PatternKind2.Kind64:
            case PatternKind2.Kind37:
            case PatternKind2.Kind38:
            case PatternKind2.Kind39:
            case PatternKind2.Kind40:
            case PatternKind2.Kind41:
            case PatternKind2.Kind42:
            case PatternKind2.Kind43:
            case PatternKind2.Kind12:
            case PatternKind2.Kind13:
                return LabelPosition.BestFit;

            case PatternKind2.Kind57:
            case PatternKind2.Kind58:
            case PatternKind2.Kind59:
                return LabelPosition.Inside;
        }
        return LabelPosition.Inside;
    }

    /// <summary>
    /// Draws text in bounds, with the alignments taken from the two pattern kinds and a rotation of
    /// angle degrees. The absolute value of angle picks one of three drawing paths, and its sign
    /// sets the direction of the rotation.
    /// </summary>
    public static void DrawCellText(Canvas canvas, PageOverlay label, Rectangle bounds, string text, int angle, Font font, Color color,
                            PatternKind horizontal, PatternKind vertical)
    {
        // Antialiasing is forced only when both the chart area's text flow and the label
        // document's text flow are transparent. The old hint is captured first so it can be
        // restored at the end.
        bool hintChanged = false;
        System.Drawing.Text.TextRenderingHint previousHint = canvas.TextRenderingHint();

        if (label.GetDocument().GetSheet().GetChartArea().GetTextFlow().IsTransparent && label.GetDocument().GetTextFlow().IsTransparent)
        {
            hintChanged = true;
            canvas.SetTextRenderingHint(System.Drawing.Text.TextRenderingHint.AntiAlias);
        }

        StringFormat format = new StringFormat();
        format.Alignment = TextMeasure.ToStringAlignment(horizontal);
        format.LineAlignment = TextMeasure.ToStringAlignment(vertical);
        int absoluteAngle = Math.Abs(angle);

        // At zero degrees the text is laid out and wrapped inside bounds directly, with no
        // transform.
        if (absoluteAngle == 0)
        {
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, format);
            }
        }
        else if (absoluteAngle == 90)
        {
            // The rotation pivots on the center of bounds. The integer divisions round down, so a
            // width of 51 gives an offset of 25.
            canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            canvas.RotateTransform((-angle));
            // After a quarter turn the layout box swaps width and height and is centered on the
            // new origin. For example, a 40 by 12 box becomes (-6, -20, 12, 40).
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, format);
            }
            // ResetTransform sets the canvas back to the identity transform, not to whatever
            // transform was in effect before this call.
            canvas.ResetTransform();
        }
        else
        {
            // For other angles the text is measured on a single line no wider than the diagonal of
            // bounds; for example, a 30 by 40 box allows 50. The measured box is centered on the
            // pivot, so it can extend past bounds.
            double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
            format.FormatFlags = StringFormatFlags.NoWrap;
            SizeF textSize = canvas.MeasureString(text, font, (int)diagonal, format);
            canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            canvas.RotateTransform((-angle));
            RectangleF textBounds = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, textBounds, format);
            }
            canvas.ResetTransform();
        }
        // The StringFormat is created without a using block, so it is disposed here on every path.
        format.Dispose();

        if (hintChanged)
        {
            // Only a hint changed above is written back, so in all other cases the canvas hint is
            // left untouched.
            canvas.SetTextRenderingHint(previousHint);
        }
    }

    /// <summary>
    /// Returns the size needed by the label of one point. It repeats the text building of
    /// PaintCellBounds, so any change to how parts are chosen or joined must be made in both
    /// places.
    /// </summary>
    internal static SizeF MeasureCell(Canvas canvas, ChartLayout layout, ElementList series, int seriesIndex, int pointIndex, int maxWidth)
    {
        ChartSeriesGroup group = series.ElementAt(seriesIndex);
        ChartView chart = group.GetChart();
        ShapeElement point = group.GetPoints().ItemAt(pointIndex);
        PageOverlay label = point.ChildShapes();

        // A label for which IsSourceEmpty is false is not shown and measures as zero.
        if (!label.IsSourceEmpty())
        {
            return new SizeF(0f, 0f);
        }

        ArrayList values;
        ArrayList names;
        bool useGroups = false;
        // A nonzero Connection selects the second groups and the isLocked flag. When the Y axis is
        // hidden and groups are in use, names come from Pending while the keys still come from
        // SecondGroups. Otherwise the first groups and the isSorted flag are used, and names and
        // keys are the same list.
        if (layout.Connection() != 0)
        {
            useGroups = chart.GetDataSeries().isLocked;
            values = chart.GetDataSeries().SecondGroups();
            names = values;
            if (!chart.GetYAxis().IsVisible() && useGroups)
            {
                names = chart.GetDataSeries().Pending();
            }
        }
        else
        {
            useGroups = chart.GetDataSeries().isSorted;
            values = chart.GetDataSeries().FirstGroups();
            names = values;
        }

        // The label's separator string serves as the default format, and its collapsed flag as the
        // default flag, for every part formatted below.
        string format = label.GetSeparator();
        bool flag = label.GetIsCollapsed();
        bool useSourceFormat = label.GetIsActive();
        string seriesName = group.Name();
        string categoryText = "";

        // Category text has three sources: the cached value for the Kind60 and Kind12 types, the
        // layout tick value at pointIndex when groups are off, and otherwise the group node at
        // pointIndex. An index past the end of the tick list or the group list gives empty
        // category text.
        if (IsFakeLeapDay(group.GetBaseType()))
        {
            object category = point.GetCachedValue();
            categoryText = FormatValue(chart.RendererHost(), category, format, flag);
            // When the label is active, the point's title text and visibility flag replace the
            // label's format and flag for the category.
            if (useSourceFormat)
            {
                categoryText = FormatValue(chart.RendererHost(), category, point.GetTitleText(), point.GetIsVisible());
            }
        }
        else if (!useGroups)
        {
            if (pointIndex >= layout.tickValues.Count)
            {
                categoryText = "";
            }
            else
            {
                categoryText = FormatValue(layout.Model().RendererHost(), layout.tickValues[pointIndex], format, flag);
            }
        }
        else
        {
            // In the group path, an active label takes its format and flag from the name node.
            // This replacement also carries over to the value and extra texts formatted later in
            // the method.
            string groupName = pointIndex < values.Count ? ((TreeNode3)names[pointIndex]).GetName() : "";
            bool groupFlag = pointIndex < values.Count ? ((TreeNode3)names[pointIndex]).HasValue() : false;
            if (useSourceFormat)
            {
                format = groupName;
                flag = groupFlag;
            }

            if (pointIndex >= values.Count)
            {
                categoryText = "";
            }
            else
            {
                object key = ((TreeNode3)values[pointIndex]).Value;
                // The key is converted using the chart's dirty flag. A result of -1 leaves the
                // category empty even though a name node exists.
                int index = AxisScaleSolver.ConvertToInt(key, chart.IsDirty());
                object nameValue = ((TreeNode3)names[pointIndex]).Value;
                if (index != -1)
                {
                    categoryText = FormatValue(chart.RendererHost(), nameValue, format, flag);
                }
                else
                {
                    categoryText = "";
                }
            }
        }

        ChartLayout styleSource = CellRenderer3.ResolveStyleSource(layout);
        double value = point.GetWidthValue();
        // When the style source is updating, the value goes through PowerOfTen. Otherwise it is
        // multiplied by ten to the power of the legend panel status, so a status of 3 turns 1.25
        // into 1250 and a status of 0 leaves it unchanged.
        value = styleSource.IsUpdating() ? DrawingUtils.PowerOfTen(value) : value;
        if (!styleSource.IsUpdating())
        {
            value = value * Math.Pow(10d, (int)styleSource.LegendPanel().Status());
        }

        string valueText = FormatValue(styleSource.Model().RendererHost(), value, format, flag);
        if (useSourceFormat)
        {
            valueText = FormatValue(styleSource.Model().RendererHost(), value, point.GetSubtitleText(), point.GetIsEnabled());
        }

        string extraText = FormatValue(chart.RendererHost(), point.GetMinimumValue(), format, flag);
        if (useSourceFormat)
        {
            extraText = FormatValue(point.Workbook().RendererHost(), point.GetMinimumValue(), point.GetLabelText(), point.GetIsSelected());
        }

        // A point with content shows its tag object's text instead of the formatted value,
        // overriding any source format.
        if (point.HasContent())
        {
            valueText = point.GetTagObject().ToString();
        }

        string separator = ToDisplayText(label.GetFillStyle());
        Font font = label.GetDocument().CellFont();
        int angle = label.GetIndex();
        PatternKind horizontal = label.GetHorizontalAlign();
        PatternKind vertical = label.GetVerticalAlign();
        SizeF keySize = new SizeF(0f, 0f);
        // A collapsed label reserves room for a key, sized by ComputeLayoutRank for width and
        // ComputeBaseSize for height. Only the key width is added to the returned size.
        if (label.GetIsCollapsed())
        {
            keySize = new SizeF((float)label.ComputeLayoutRank(), (float)label.ComputeBaseSize());
        }

        // A non-null caption replaces all parts. Otherwise the parts are appended in a fixed order
        // (series name, category, value, extra), each gated by the busy, pinned, locked or
        // highlighted flag. A separator is inserted only when the text so far is non-empty, so
        // busy and locked with name "S1" and value "12" give "S1", the separator, then "12".
        string text = "";
        if (label.GetCaption() != null)
        {
            text = label.GetCaption();
        }
        else
        {
            if (label.GetIsBusy())
            {
                text += seriesName;
            }
            if (label.GetIsPinned())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }
            if (label.GetIsLocked())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }
            if (label.GetIsHighlighted())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += extraText;
            }
        }

        // Measurement is bounded by maxWidth across and by half the chart height down.
        SizeF available = new SizeF(maxWidth, chart.get_Height() * 0.5f);
        Size size = TextMeasure.MeasureRotatedSize(canvas, text, angle, font, available, horizontal, vertical);

        // Empty text returns zero even for a collapsed label, so no room is reserved for the key.
        if (text == "")
        {
            return new SizeF(0f, 0f);
        }
        if (label.GetIsCollapsed())
        {
            return new SizeF(size.Width + keySize.Width, size.Height);
        }
        return new SizeF((float)size.Width, (float)size.Height);
    }

    /// <summary>
    /// Converts the integer bounds to floating point and delegates the painting to PaintCellBounds.
    /// </summary>
    internal static void PaintCellRect(Canvas canvas, ChartLayout layout, ElementList series, int seriesIndex, int pointIndex, Rectangle bounds)
    {
        RectangleF boundsF = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        PaintCellBounds(canvas, layout, series, seriesIndex, pointIndex, boundsF);
    }

    /// <summary>
    /// Paints the frame, the optional key and the text of one point's label. It must build the same
    /// text as MeasureCell and additionally tracks negative values, which turn the text red.
    /// </summary>
    internal static void PaintCellBounds(Canvas canvas, ChartLayout layout, ElementList series, int seriesIndex, int pointIndex, RectangleF bounds)
    {
        ChartSeriesGroup group = series.ElementAt(seriesIndex);
        ChartView chart = group.GetChart();
        ShapeElement point = group.GetPoints().ItemAt(pointIndex);
        PageOverlay label = point.ChildShapes();
        // Clipping runs before the visibility check and moves bounds in place, so the frame, key
        // and text all use the clipped position.
        ClipToPage(ref bounds, chart);

        if (!label.IsSourceEmpty())
        {
            return;
        }

        ArrayList values;
        ArrayList names;
        bool useGroups = false;
        if (layout.Connection() != 0)
        {
            useGroups = chart.GetDataSeries().isLocked;
            values = chart.GetDataSeries().SecondGroups();
            names = values;
            if (!chart.GetYAxis().IsVisible() && useGroups)
            {
                names = chart.GetDataSeries().Pending();
            }
        }
        else
        {
            useGroups = chart.GetDataSeries().isSorted;
            values = chart.GetDataSeries().FirstGroups();
            names = values;
        }

        string format = label.GetSeparator();
        bool flag = label.GetIsCollapsed();
        bool useSourceFormat = label.GetIsActive();
        string seriesName = group.Name();
        string categoryText = "";
        // These flags collect IsNonNegativeNumber results for the category and the value; if
        // either is true, the text is painted red.
        bool categoryNegative = false;

        if (IsFakeLeapDay(group.GetBaseType()))
        {
            object category = point.GetCachedValue();
            categoryText = FormatValue(chart.RendererHost(), category, format, flag);
            if (useSourceFormat)
            {
                categoryText = FormatValue(chart.RendererHost(), category, point.GetTitleText(), point.GetIsVisible());
                // The negative check uses the same title format that produced the category text,
                // so red appears only when that format carries the r marker.
                categoryNegative = IsNonNegativeNumber(category, point.GetTitleText());
            }
        }
        else if (!useGroups)
        {
            if (pointIndex >= layout.tickValues.Count)
            {
                categoryText = "";
            }
            else
            {
                categoryText = FormatValue(layout.Model().RendererHost(), layout.tickValues[pointIndex], format, flag);
            }
            // In the tick path the check runs only for an active label, and it uses the label
            // format, since no source format replaces it here.
            if (pointIndex < layout.tickValues.Count && useSourceFormat)
            {
                categoryNegative = IsNonNegativeNumber(layout.tickValues[pointIndex], format);
            }
        }
        else
        {
            string groupName = pointIndex < values.Count ? ((TreeNode3)names[pointIndex]).GetName() : "";
            bool groupFlag = pointIndex < values.Count ? ((TreeNode3)names[pointIndex]).HasValue() : false;
            if (useSourceFormat)
            {
                format = groupName;
                flag = groupFlag;
            }

            if (pointIndex >= values.Count)
            {
                categoryText = "";
            }
            else
            {
                object key = ((TreeNode3)values[pointIndex]).Value;
                int index = AxisScaleSolver.ConvertToInt(key, chart.IsDirty());
                object nameValue = ((TreeNode3)names[pointIndex]).Value;
                if (index != -1)
                {
                    categoryText = FormatValue(chart.RendererHost(), nameValue, format, flag);
                }
                else
                {
                    categoryText = "";
                }
                if (useSourceFormat)
                {
                    // In the group path the check reads the key, while the text shows the name
                    // value, and it uses the format taken from the name node.
                    categoryNegative = IsNonNegativeNumber(key, format);
                }
            }
        }

        ChartLayout styleSource = CellRenderer3.ResolveStyleSource(layout);
        double value = point.GetWidthValue();
        value = styleSource.IsUpdating() ? DrawingUtils.PowerOfTen(value) : value;
        if (!styleSource.IsUpdating())
        {
            value = value * Math.Pow(10d, (int)styleSource.LegendPanel().Status());
        }

        // Unlike MeasureCell, the value and extra texts here are formatted with the chart's
        // renderer host.
        string valueText = FormatValue(chart.RendererHost(), value, format, flag);
        bool valueNegative = false;
        if (useSourceFormat)
        {
            valueText = FormatValue(chart.RendererHost(), value, point.GetSubtitleText(), point.GetIsEnabled());
            valueNegative = IsNonNegativeNumber(value, point.GetSubtitleText());
        }

        if (point.HasContent())
        {
            valueText = point.GetTagObject().ToString();
        }

        string extraText = FormatValue(chart.RendererHost(), point.GetMinimumValue(), format, flag);
        if (useSourceFormat)
        {
            extraText = FormatValue(chart.RendererHost(), point.GetMinimumValue(), point.GetLabelText(), point.GetIsSelected());
        }

        string separator = ToDisplayText(label.GetFillStyle());
        Font font = label.GetDocument().CellFont();
        Color color = label.GetDocument().FontColor();
        int angle = label.GetIndex();
        PatternKind horizontal = label.GetHorizontalAlign();
        PatternKind vertical = label.GetVerticalAlign();
        // The key size is computed for every label here, but it is used only when the label is
        // collapsed.
        SizeF keySize = new SizeF((float)label.ComputeLayoutRank(), (float)label.ComputeBaseSize());
        int left = (int)bounds.X;
        int top = (int)bounds.Y;
        int width = (int)bounds.Width;
        int height = (int)bounds.Height;

        // Example: bounds (10, 20, 40, 12) give a frame of (7, 17, 46, 18) when collapsed and (10,
        // 17, 40, 18) when not, with CellMargin at 3.
        int frameLeft = label.GetIsCollapsed() ? left - CellMargin : left;
        int frameTop = top - CellMargin;
        int frameWidth = label.GetIsCollapsed() ? width + 2 * CellMargin : width;
        int frameHeight = height + 2 * CellMargin;
        // The frame is stored in the document bounds first, because the fill and outline calls
        // read it back from there.
        label.GetDocument().Bounds(new Rectangle(frameLeft, frameTop, frameWidth, frameHeight));
        BrushFactory3.FillRectangle(canvas, GraphicsUtilities.ToRectangleF(label.GetDocument().GetBounds()), label.GetDocument().GetTextFlow());
        LineStyleRenderer.DrawRectangleOutline(canvas, GraphicsUtilities.ToRectangleF(label.GetDocument().GetBounds()), label.GetDocument().GetFormatSettings());

        // The key is drawn at the top-left of the clipped bounds, and the text area starts after
        // it. For example, a width of 80 with a key 16 wide leaves 64 for the text, starting 16
        // further right.
        if (label.GetIsCollapsed())
        {
            RectangleF keyBounds = new RectangleF(bounds.X, bounds.Y, keySize.Width, keySize.Height);
            SheetLayout2.DrawItemLine(canvas, keyBounds, group);
            left += (int)keySize.Width;
            width -= (int)keySize.Width;
        }

        string text = "";
        if (label.GetCaption() != null)
        {
            text = label.GetCaption();
        }
        else
        {
            if (label.GetIsBusy())
            {
                text += seriesName;
            }
            if (label.GetIsPinned())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }
            if (label.GetIsLocked())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }
            if (label.GetIsHighlighted())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += extraText;
            }
        }

        Rectangle textBounds = new Rectangle(left, top, width, height);
        // Red overrides the document's font color whenever either negative check succeeded.
        if (categoryNegative || valueNegative)
        {
            color = Color.Red;
        }
        DrawCellText(canvas, label, textBounds, text, angle, font, color, horizontal, vertical);
    }

    /// <summary>
    /// Moves bounds, without resizing them, so that the rectangle lies at least LargeGap inside the
    /// chart edges. Left and top are fixed first, then right and bottom. Because the later steps
    /// win, a rectangle wider or taller than the chart minus both gaps ends with X or Y below
    /// LargeGap. If LargeGap were 5, with a chart width of 100, bounds at X 90 and 20 wide would
    /// move to X 75.
    /// </summary>
    public static void ClipToPage(ref RectangleF bounds, ChartView chart)
    {
        if (bounds.X < AxisScaleSolver.LargeGap)
        {
            bounds.X = AxisScaleSolver.LargeGap;
        }
        if (bounds.Y < AxisScaleSolver.LargeGap)
        {
            bounds.Y = AxisScaleSolver.LargeGap;
        }
        if (bounds.Right > chart.Width - AxisScaleSolver.LargeGap)
        {
            bounds.X = chart.Width - AxisScaleSolver.LargeGap - bounds.Width;
        }
        if (bounds.Bottom > chart.get_Height() - AxisScaleSolver.LargeGap)
        {
            bounds.Y = chart.get_Height() - AxisScaleSolver.LargeGap - bounds.Height;
        }
    }
}
