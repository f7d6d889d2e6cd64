using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal struct CellTextRenderer
{
    internal static int Padding = 2;

    // The cell-text measuring and drawing of the second chart page renderer (AxisScale3/PageRenderer2 axes over its series list);
    // that renderer is out of the build and no built file calls these three methods.
#if MELLARIO_CELLTEXT_PAGERENDERER2
    internal static SizeF MeasureCellContent(Canvas context, AxisScale3 scale, SegmentCollection segments, int seriesIndex, int pointIndex, int maxWidth)
    {
        DataSeries2 series = segments.SeriesAt(seriesIndex);
        PageRenderer2 renderer = series.Renderer();
        DataPoint point = series.Points().GetPoint(pointIndex);
        LabelElement label = point.Label();
        if (!label.IsVisible())
        {
            return new SizeF(0f, 0f);
        }
        bool hasItems = false;
        ArrayList values;
        ArrayList formatSource;
        if ((int)scale.AxisKind() != 0)
        {
            hasItems = renderer.Sheets().isLocked;
            values = renderer.Sheets().SecondaryValues();
            formatSource = values;
            if (!renderer.RightMargin().IsSet() && hasItems)
            {
                formatSource = renderer.Sheets().CategoryValues();
            }
        }
        else
        {
            hasItems = renderer.Sheets().isDirty;
            values = renderer.Sheets().PrimaryValues();
            formatSource = values;
        }
        string numberFormat = label.NumberFormat();
        bool formatFlag = label.ShowLegendKey();
        bool sourceLinked = label.IsSourceLinked();
        string seriesName = series.Name();
        string categoryText = "";
        if (IsSpecialBreak(series.ChartType()))
        {
            object category = point.Category();
            categoryText = FormatValue(renderer.PrintOptions(), category, numberFormat, formatFlag);
            if (sourceLinked)
            {
                categoryText = FormatValue(renderer.PrintOptions(), category, point.CategoryFormat(), point.CategoryFormatFlag());
            }
        }
        else if (hasItems)
        {
            string itemFormat;
            if (pointIndex < values.Count)
            {
                itemFormat = ((LabelItem)formatSource[pointIndex]).NumberFormat();
            }
            else
            {
                itemFormat = "";
            }
            bool itemFlag;
            if (pointIndex < values.Count)
            {
                itemFlag = ((LabelItem)formatSource[pointIndex]).FormatFlag();
            }
            else
            {
                itemFlag = false;
            }
            if (sourceLinked)
            {
                numberFormat = itemFormat;
                formatFlag = itemFlag;
            }
            if (pointIndex < values.Count)
            {
                object itemValue = ((LabelItem)values[pointIndex]).Value();
                int index = LayoutSolver.ConvertToInt(itemValue, renderer.IsPrintable());
                object formatValue = ((LabelItem)formatSource[pointIndex]).Value();
                if (index != -1)
                {
                    categoryText = FormatValue(renderer.PrintOptions(), formatValue, numberFormat, formatFlag);
                }
                else
                {
                    categoryText = "";
                }
            }
            else
            {
                categoryText = "";
            }
        }
        else if (pointIndex < scale.Values.Count)
        {
            categoryText = FormatValue(renderer.PrintOptions(), scale.Values[pointIndex], numberFormat, formatFlag);
        }
        else
        {
            categoryText = "";
        }
        AxisScale3 valueScale = AxisGridPainter.ResolveCellStyle(scale);
        double value = point.Value();
        if (valueScale.IsLogarithmic())
        {
            value = valueScale.ToLogScale(value);
        }
        if (!valueScale.IsLogarithmic())
        {
            value = value * Math.Pow(10.0, (double)(int)valueScale.DisplayUnit().Exponent());
        }
        string valueText = FormatValue(renderer.PrintOptions(), value, numberFormat, formatFlag);
        if (sourceLinked)
        {
            valueText = FormatValue(renderer.PrintOptions(), value, point.ValueFormat(), point.ValueFormatFlag());
        }
        string percentText = FormatValue(renderer.PrintOptions(), point.Percentage(), numberFormat, formatFlag);
        if (sourceLinked)
        {
            percentText = FormatValue(renderer.PrintOptions(), point.Percentage(), point.PercentageFormat(), point.PercentageFormatFlag());
        }
        string separator = FormatHorizontalAlignment(label.SeparatorKind());
        Font font = label.Frame().Font();
        int rotation = label.Rotation();
        Alignment4 textAlignment = label.TextAlignment();
        Alignment4 lineAlignment = label.LineAlignment();
        SizeF legendKeySize = new SizeF(0f, 0f);
        if (label.ShowLegendKey())
        {
            legendKeySize = new SizeF((float)label.LegendKeyWidth(), (float)label.LegendKeyHeight());
        }
        string text = "";
        if (label.CustomText() != null)
        {
            text = label.CustomText();
        }
        else
        {
            if (label.ShowSeriesName())
            {
                text += seriesName;
            }
            if (label.ShowCategoryName())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }
            if (label.ShowValue())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }
            if (label.ShowPercentage())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentText;
            }
        }
        float width = maxWidth;
        Rectangle pageBounds = renderer.PageBounds();
        SizeF maxSize = new SizeF(width, pageBounds.Height * 0.5f);
        Size size = TextMeasurer2.MeasureText(context, text, rotation, font, maxSize, textAlignment, lineAlignment);
        if (text == "")
        {
            return new SizeF(0f, 0f);
        }
        if (!label.ShowLegendKey())
        {
            return new SizeF((float)size.Width, (float)size.Height);
        }
        return new SizeF(size.Width + legendKeySize.Width, (float)size.Height);
    }

    internal static void DrawCellContent(Canvas context, AxisScale3 scale, SegmentCollection segments, int seriesIndex, int pointIndex, Rectangle bounds)
    {
        RectangleF area = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        DrawCellText(context, scale, segments, seriesIndex, pointIndex, area);
    }

    internal static void DrawCellText(Canvas context, AxisScale3 scale, SegmentCollection segments, int seriesIndex, int pointIndex, RectangleF area)
    {
        DataSeries2 series = segments.SeriesAt(seriesIndex);
        PageRenderer2 renderer = series.Renderer();
        DataPoint point = series.Points().GetPoint(pointIndex);
        LabelElement label = point.Label();
        if (!label.IsVisible() && series.LabelPrefixes() == null)
        {
            return;
        }
        renderer.ClampToPage(ref area);
        bool hasItems = false;
        ArrayList values;
        ArrayList formatSource;
        if ((int)scale.AxisKind() != 0)
        {
            hasItems = renderer.Sheets().isLocked;
            values = renderer.Sheets().SecondaryValues();
            formatSource = values;
            if (!renderer.RightMargin().IsSet() && hasItems)
            {
                formatSource = renderer.Sheets().CategoryValues();
            }
        }
        else
        {
            hasItems = renderer.Sheets().isDirty;
            values = renderer.Sheets().PrimaryValues();
            formatSource = values;
        }
        string numberFormat = label.NumberFormat();
        bool formatFlag = label.ShowLegendKey();
        bool sourceLinked = label.IsSourceLinked();
        string seriesName = series.Name();
        string categoryText = "";
        bool negativeCategory = false;
        if (IsSpecialBreak(series.ChartType()))
        {
            object category = point.Category();
            categoryText = FormatValue(renderer.PrintOptions(), category, numberFormat, formatFlag);
            if (sourceLinked)
            {
                categoryText = FormatValue(renderer.PrintOptions(), category, point.CategoryFormat(), point.CategoryFormatFlag());
                negativeCategory = HasNegativeNumberFormat(category, point.CategoryFormat());
            }
        }
        else if (hasItems)
        {
            string itemFormat;
            if (pointIndex < values.Count)
            {
                itemFormat = ((LabelItem)formatSource[pointIndex]).NumberFormat();
            }
            else
            {
                itemFormat = "";
            }
            bool itemFlag;
            if (pointIndex < values.Count)
            {
                itemFlag = ((LabelItem)formatSource[pointIndex]).FormatFlag();
            }
            else
            {
                itemFlag = false;
            }
            if (sourceLinked)
            {
                numberFormat = itemFormat;
                formatFlag = itemFlag;
            }
            if (pointIndex < values.Count)
            {
                object itemValue = ((LabelItem)values[pointIndex]).Value();
                int index = LayoutSolver.ConvertToInt(itemValue, renderer.IsPrintable());
                object formatValue = ((LabelItem)formatSource[pointIndex]).Value();
                if (index != -1)
                {
                    categoryText = FormatValue(renderer.PrintOptions(), formatValue, numberFormat, formatFlag);
                }
                else
                {
                    categoryText = "";
                }
                if (sourceLinked)
                {
                    negativeCategory = HasNegativeNumberFormat(itemValue, numberFormat);
                }
            }
            else
            {
                categoryText = "";
            }
        }
        else
        {
            if (pointIndex < scale.Values.Count)
            {
                categoryText = FormatValue(renderer.PrintOptions(), scale.Values[pointIndex], numberFormat, formatFlag);
            }
            else
            {
                categoryText = "";
            }
            if (pointIndex < scale.Values.Count && sourceLinked)
            {
                negativeCategory = HasNegativeNumberFormat(scale.Values[pointIndex], numberFormat);
            }
        }
        AxisScale3 valueScale = AxisGridPainter.ResolveCellStyle(scale);
        double value = point.Value();
        if (valueScale.IsLogarithmic())
        {
            value = valueScale.ToLogScale(value);
        }
        if (!valueScale.IsLogarithmic())
        {
            value = value * Math.Pow(10.0, (double)(int)valueScale.DisplayUnit().Exponent());
        }
        string valueText = FormatValue(renderer.PrintOptions(), value, numberFormat, formatFlag);
        bool negativeValue = false;
        if (sourceLinked)
        {
            valueText = FormatValue(renderer.PrintOptions(), value, point.ValueFormat(), point.ValueFormatFlag());
            negativeValue = HasNegativeNumberFormat(value, point.ValueFormat());
        }
        string percentText = FormatValue(renderer.PrintOptions(), point.Percentage(), numberFormat, formatFlag);
        if (sourceLinked)
        {
            percentText = FormatValue(renderer.PrintOptions(), point.Percentage(), point.PercentageFormat(), point.PercentageFormatFlag());
        }
        string separator = FormatHorizontalAlignment(label.SeparatorKind());
        Font font = label.Frame().Font();
        Color color = label.Frame().FontColor();
        int rotation = label.Rotation();
        Alignment4 textAlignment = label.TextAlignment();
        Alignment4 lineAlignment = label.LineAlignment();
        SizeF legendKeySize = new SizeF((float)label.LegendKeyWidth(), (float)label.LegendKeyHeight());
        int x = (int)area.X;
        int y = (int)area.Y;
        int width = (int)area.Width;
        int height = (int)area.Height;
        int frameX;
        if (label.ShowLegendKey())
        {
            frameX = x - Padding;
        }
        else
        {
            frameX = x;
        }
        int frameY = y - Padding;
        int frameWidth;
        if (label.ShowLegendKey())
        {
            frameWidth = width + 2 * Padding;
        }
        else
        {
            frameWidth = width;
        }
        int frameHeight = height + 2 * Padding;
        label.Frame().bounds = new Rectangle(frameX, frameY, frameWidth, frameHeight);
        if (label.Frame().bounds.Width > 0 && label.Frame().bounds.Height > 0)
        {
            label.Frame().Format().SetBounds(label.Frame().bounds);
            label.Frame().Layout().Arrange(label.Frame().bounds);
        }
        int offsetX = label.Frame().bounds.X - frameX;
        int offsetY = label.Frame().bounds.Y - frameY;
        x += offsetX;
        y += offsetY;
        if (label.ShowLegendKey())
        {
            RectangleF keyBounds = new RectangleF(area.X, area.Y, legendKeySize.Width, legendKeySize.Height);
            GraphicsHelper.DrawLegendKey(context, keyBounds, series);
            x += (int)legendKeySize.Width;
            width -= (int)legendKeySize.Width;
        }
        string text = "";
        if (label.CustomText() != null)
        {
            text = label.CustomText();
        }
        else
        {
            if (label.ShowSeriesName())
            {
                text += seriesName;
            }
            if (label.ShowCategoryName())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }
            if (label.ShowValue())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }
            if (label.ShowPercentage())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentText;
            }
        }
        if (series.LabelPrefixes() != null && label.CustomText() == null && series.LabelPrefixes().Count > pointIndex)
        {
            if (text.Trim() == "")
            {
                text = series.LabelPrefixes()[pointIndex];
            }
            else
            {
                text = string.Concat(series.LabelPrefixes()[pointIndex], separator, text);
            }
            SizeF textSize = context.MeasureString(text, font);
            int oldWidth = width;
            int oldHeight = height;
            width = (int)textSize.Width + 1;
            height = (int)textSize.Height + 1;
            if ((int)series.LayoutKind() != 6)
            {
                x -= (width - oldWidth) / 2;
            }
            y -= (height - oldHeight) / 2;
        }
        Rectangle textBounds = new Rectangle(x, y, width, height);
        if (negativeCategory || negativeValue)
        {
            color = Color.Red;
        }
        TextRenderingHint savedHint = renderer.Context().GetTextRenderingHint();
        if (renderer.Display().Format().IsAntiAliased() && label.Frame().Format().IsAntiAliased())
        {
            renderer.Context().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }
        DrawRotatableText(context, label, textBounds, text, rotation, font, color, textAlignment, lineAlignment);
        if (series.ShowLeaderLines())
        {
            if ((int)series.Renderer().ElementKindValue() == 6 || (int)series.Renderer().ElementKindValue() == 8 || (int)series.Renderer().ElementKindValue() == 7)
            {
                LabelLayout2.DrawConnectors(point, textBounds, context);
            }
        }
        if (renderer.Display().Format().IsAntiAliased() && label.Frame().Format().IsAntiAliased())
        {
            renderer.Context().SetTextRenderingHint(savedHint);
        }
    }
#endif

    internal static string FormatHorizontalAlignment(HorizontalAlignment2 alignment)
    {
        string text = "";
        switch (alignment)
        {
        case HorizontalAlignment2.General:
        case HorizontalAlignment2.Center:
            text = RecordTableEnumerator.DecodeString("", 1);
            break;
        case HorizontalAlignment2.Left:
            text = RecordTableEnumerator.DecodeString("", 1);
            break;
        case HorizontalAlignment2.Right:
            text = RecordTableEnumerator.DecodeString("", 1);
            break;
        case HorizontalAlignment2.Fill:
            text = RecordTableEnumerator.DecodeString("", 1);
            break;
        case HorizontalAlignment2.Justify:
            text = RecordTableEnumerator.DecodeString("", 1);
            break;
        }
        return text;
    }

    internal static string GetCellText(LabelElement label)
    {
        HorizontalAlignment2 kind = label.SeparatorKind();
        string text = "";
        switch (kind)
        {
        case HorizontalAlignment2.General:
            if (label.ShowCategoryName() && label.ShowBubbleSize() && !label.ShowSeriesName() && !label.ShowValue())
            {
                text = RecordTableEnumerator.DecodeString("", 9);
            }
            else
            {
                text = RecordTableEnumerator.DecodeString("", 9);
            }
            break;
        case HorizontalAlignment2.Left:
            text = RecordTableEnumerator.DecodeString("", 9);
            break;
        case HorizontalAlignment2.Center:
            text = RecordTableEnumerator.DecodeString("", 9);
            break;
        case HorizontalAlignment2.Right:
            text = RecordTableEnumerator.DecodeString("", 9);
            break;
        case HorizontalAlignment2.Fill:
            text = RecordTableEnumerator.DecodeString("", 9);
            break;
        case HorizontalAlignment2.Justify:
            text = RecordTableEnumerator.DecodeString("", 9);
            break;
        }
        return text;
    }

    internal static string FormatValue(ColorPalette palette, object value, string format, bool linked)
    {
        if (value == null)
        {
            return "";
        }
        if (format == null)
        {
            return value.ToString();
        }
        string text = "";
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (IsDateFormat(format) && (typeCode == TypeCode.Double || typeCode == TypeCode.Int32))
        {
            if (typeCode == TypeCode.Int32)
            {
                double serial = (int)value;
                DateTime dateTime = FromSerialDate(serial);
                return ValueFormatter2.FormatWithEngine(palette, dateTime, format);
            }
            if (typeCode == TypeCode.Double)
            {
                double serial = (double)value;
                DateTime dateTime = FromSerialDate(serial);
                return ValueFormatter2.FormatWithEngine(palette, dateTime, format);
            }
        }
        text = ValueFormatter2.FormatWithEngine(palette, value, format);
        return text;
    }

    internal static Color ChooseTextColor(object value, string format, Color defaultColor)
    {
        if (format == null)
        {
            return defaultColor;
        }
        if (format == "")
        {
            return defaultColor;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
        {
            return defaultColor;
        }
        if (format.ToLower().IndexOf(RecordTableEnumerator.DecodeString("", 6)) <= 0)
        {
            return defaultColor;
        }
        if (Convert.ToDouble(value) < 0.0)
        {
            return Color.Red;
        }
        return defaultColor;
    }

    internal static bool HasNegativeNumberFormat(object value, string format)
    {
        if (format == null)
        {
            return false;
        }
        if (format == "")
        {
            return false;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
        {
            return false;
        }
        if (format.ToLower().IndexOf(RecordTableEnumerator.DecodeString("", 8)) <= 0)
        {
            return false;
        }
        return Convert.ToDouble(value) < 0.0;
    }

    private static bool IsDateFormat(string format)
    {
        string[] array = new string[]
        {
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13),
            RecordTableEnumerator.DecodeString("", 13)
        };
        int i = 0;
        while (i < array.Length)
        {
            if (format.IndexOf(array[i]) != -1)
            {
                return true;
            }
            if (format.ToUpper().IndexOf(array[i]) != -1)
            {
                return true;
            }
            i++;
        }
        return false;
    }

    private static DateTime FromSerialDate(double serial)
    {
        DateTime dateTime = new DateTime(1899, 12, 30, 0, 0, 1);
        if (serial < 0.0)
        {
            return dateTime;
        }
        if (serial > 2958465.99)
        {
            return new DateTime(9999, 12, 31, 23, 59, 59);
        }
        if (serial < 60.0)
        {
            serial += 1.0;
        }
        return dateTime.Add(TimeSpan.FromDays(serial));
    }

    internal static bool IsSpecialBreak(TokenKind5 kind)
    {
        return (int)kind == 60 || (int)kind == 12;
    }

    internal static LabelPosition4 MapTypeCategory(TokenKind5 kind)
    {
        switch ((int)kind)
        {
        case 12:
        case 13:
        case 37:
        case 38:
        case 39:
        case 40:
        case 41:
        case 42:
        case 43:
        case 60:
        case 61:
        case 62:
        case 63:
        case 64:
            return LabelPosition4.Outside;
        case 6:
        case 9:
        case 14:
        case 17:
        case 18:
        case 21:
        case 24:
        case 27:
        case 28:
        case 31:
        case 34:
        case 50:
        case 53:
        case 56:
            return LabelPosition4.Inside;
        case 44:
        case 45:
        case 46:
        case 47:
        case 48:
        case 49:
            return LabelPosition4.Inside;
        case 0:
        case 1:
        case 2:
        case 3:
        case 4:
        case 5:
        case 7:
        case 8:
        case 10:
        case 11:
        case 15:
        case 16:
        case 19:
        case 20:
        case 22:
        case 23:
        case 25:
        case 26:
        case 29:
        case 30:
        case 32:
        case 33:
        case 35:
        case 36:
        case 51:
        case 52:
        case 54:
        case 55:
            return LabelPosition4.Default;
        case 57:
        case 58:
        case 59:
            return LabelPosition4.Default;
        default:
            return LabelPosition4.Default;
        }
    }

    public static void DrawRotatableText(Canvas context, LabelElement label, Rectangle bounds, string text, int angle, Font font, Color color, Alignment4 alignment, Alignment4 lineAlignment)
    {
        int num = Math.Abs(angle);
        StringFormat stringFormat = new StringFormat();
        stringFormat.Alignment = TextMeasurer2.ToStringAlignment(alignment);
        stringFormat.LineAlignment = TextMeasurer2.ToStringAlignment(lineAlignment);
        bool flag = false;
        TextRenderingHint textRenderingHint = context.TextRenderingHint();
        if (label.Frame().Owner().Display().Format().IsAntiAliased() && label.Frame().Format().IsAntiAliased())
        {
            flag = true;
            context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }
        if (num == 90)
        {
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-(float)angle));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                context.DrawString(text, font, textBrush, bounds, stringFormat);
            }
            context.ResetTransform();
        }
        else if (num != 0)
        {
            double num2 = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
            stringFormat.FormatFlags = StringFormatFlags.NoWrap;
            SizeF sizeF = context.MeasureString(text, font, (int)num2, stringFormat);
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-(float)angle));
            RectangleF rect = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                context.DrawString(text, font, textBrush, rect, stringFormat);
            }
            context.ResetTransform();
        }
        else
        {
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                context.DrawString(text, font, textBrush, bounds, stringFormat);
            }
        }
        stringFormat.Dispose();
        if (flag)
        {
            context.SetTextRenderingHint(textRenderingHint);
        }
    }
}
