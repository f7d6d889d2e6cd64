/*
 * Turns a cell's stored value into display strings and plain numbers. Values are first unwrapped,
 * a ResourceEntry to its Origin and an AnchorTag to its Label, and then an ExpressionEvaluator is
 * picked from the root SheetShape: by LevelByte() through mlr when the shape's Text() is null or
 * empty, otherwise by passing Text() to mlk. The evaluator fills a MarkedTextBuffer, and each text
 * method trims, pads or patches that buffer according to its IsStarted state and its marked
 * positions. ConvertToDouble, ConvertToInt and ConvertToSingle accept only Int32, Double and
 * DateTime values and throw a TypeMismatch RecordException for anything else.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell3
{
    public string GetDisplayText()
    {
        // The raw Value is tested before unwrapping; a ResourceEntry whose Origin is null, or an
        // AnchorTag with a null Label, is caught by the second null check instead.
        if (Value == null)
        {
            return "";
        }

        object value = GetUnwrappedValue();

        if (value == null)
        {
            return "";
        }

        if (value is string)
        {
            return (string)value;
        }

        SheetShape shape = GetRoot();
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        ExpressionEvaluator evaluator = null;

        // This is the same evaluator choice that ResolveToken makes for the root shape.
        if (shape.Text() == null || shape.Text() == "")
        {
            evaluator = Sheet().jso().acyd().xhh().mlr(shape.LevelByte());
        }
        else
        {
            evaluator = Sheet().jso().acyd().xhh().mlk(shape.Text(), true);
        }

        MarkedTextBuffer buffer = evaluator.__n5feceb66ffc86f38d952786c(Sheet().jso().acyd().xhh().mlr(), typeCode, value);

        // A buffer that reports IsStarted yields a fixed text rather than its formatted content.
        if (buffer.IsStarted())
        {
            return RecordTableEnumerator.b("", 19);
        }

        int length = buffer.Length();

        if (length <= 0)
        {
            return buffer.Text();
        }

        // The scan runs from the end and returns on the first hit, so only the highest marked
        // index is used; a buffer with no marked index falls through to Text().
        for (int i = length - 1; i > -1; i--)
        {
            if (!buffer.IsMarked(i))
            {
                continue;
            }

            char[] chars = buffer.Buffer();

            if (chars == null)
            {
                return buffer.GetCharAt(i).ToString();
            }

            // The result is one char longer than Buffer(). For example, with 5 chars and position
            // 2, chars[0..1] are copied, the marked char goes to index 2 and chars[2..4] move to
            // indexes 3..5. Array.Copy throws if position lies outside 0..chars.Length.
            char[] result = new char[chars.Length + 1];
            int position = buffer.GetHighBits(i);

            Array.Copy(chars, result, position);
            result[position] = buffer.GetCharAt(i);
            Array.Copy(chars, position, result, position + 1, chars.Length - position);

            return new string(result);
        }

        return buffer.Text();
    }

    /// <summary>
    /// A null shape means the cell's root shape. An empty format text selects the evaluator by
    /// LevelByte(); any other text is handed to mlk along with true.
    /// </summary>
    internal ExpressionEvaluator ResolveToken(SheetShape shape)
    {
        if (shape == null)
        {
            shape = GetRoot();
        }

        if (shape.Text() == null || shape.Text() == "")
        {
            return Sheet().jso().acyd().xhh().mlr(shape.LevelByte());
        }

        return Sheet().jso().acyd().xhh().mlk(shape.Text(), true);
    }

    internal ExpressionEvaluator CreateDefaultEvaluator()
    {
        return ResolveToken(null);
    }

    /// <summary>
    /// A null unwrapped value returns an empty MarkedTextBuffer without resolving any evaluator.
    /// </summary>
    internal MarkedTextBuffer BuildReader(FormatContext context, SheetShape shape)
    {
        object value = GetUnwrappedValue();

        if (value == null)
        {
            return new MarkedTextBuffer();
        }

        ExpressionEvaluator evaluator = ResolveToken(shape);

        return evaluator.__n5feceb66ffc86f38d952786c(context, value);
    }

    internal MarkedTextBuffer BuildReader(FormatContext context)
    {
        return BuildReader(context, null);
    }

    /// <summary>
    /// Int32 values are widened to double, and Double and DateTime values pass through
    /// ResolveNumber, with a DateTime first converted by DateConverter.asia using xga(). Decimal
    /// and every other type come back unchanged, so numeric results are boxed doubles.
    /// </summary>
    internal object ResolveValue2()
    {
        object value = GetUnwrappedValue();

        if (value == null)
        {
            return null;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());

        if (typeCode == TypeCode.Int32)
        {
            return ResolveNumber((double)(int)value);
        }

        switch (typeCode)
        {
            case TypeCode.Double:
                return ResolveNumber((double)value);

            case TypeCode.Decimal:
                return value;

            case TypeCode.DateTime:
                return ResolveNumber(DateConverter.asia((DateTime)value, Sheet().jso().acyd().xga()));

            default:
                return value;
        }
    }

    /// <summary>
    /// Unlike ResolveToken, a non-empty Text() is checked first, and when there is no text and
    /// LevelByte() is 0 the number is returned unchanged without creating an evaluator.
    /// </summary>
    private double ResolveNumber(double number)
    {
        SheetShape shape = GetRoot();

        if (shape.Text() != null && shape.Text() != "")
        {
            return ResolveNumber(Sheet().jso().acyd().xhh().mlk(shape.Text(), true), number);
        }

        if (shape.LevelByte() != 0)
        {
            return ResolveNumber(Sheet().jso().acyd().xhh().mlr(shape.LevelByte()), number);
        }

        return number;
    }

    /// <summary>
    /// Number, Percent and Scientific evaluators are cast to ScaledNumberParser and Lookup
    /// evaluators to LookupValueConverter. The casts go through object, so an evaluator of another
    /// runtime type throws InvalidCastException. General and any other kind leave the number
    /// unchanged.
    /// </summary>
    private double ResolveNumber(ExpressionEvaluator evaluator, double number)
    {
        switch (evaluator.GetKind())
        {
            case ValueKind6.Number:
            case ValueKind6.Percent:
            case ValueKind6.Scientific:
                return ((ScaledNumberParser)(object)evaluator).TransformScaled(number);

            case ValueKind6.General:
                return number;

            case ValueKind6.Lookup:
                return ((LookupValueConverter)(object)evaluator).__n5feceb66ffc86f38d952786c(number);

            default:
                return number;
        }
    }

    internal string ConvertToText()
    {
        object value = GetUnwrappedValue();

        if (value == null)
        {
            return "";
        }

        FormatContext context = new FormatContext();
        // The width is cast to int, which truncates: 8.7 becomes 8 and is passed with true, while
        // 20 is capped at 11 and passed with false.
        int width = (int)Workbook.GetColumnWidth(Column);

        if (width <= 11)
        {
            context.alww(new PositionCriterion(width, true));
        }
        else
        {
            context.alww(new PositionCriterion(11, false));
        }

        MarkedTextBuffer buffer = null;

        // Double and int values use the mls parser with their explicit TypeCode and the width
        // criterion. Other values go through the default evaluator with the mlr context, which
        // ignores the width criterion.
        if (value is double)
        {
            buffer = ((FormatParserBase)Sheet().jso().acyd().xhh().mls()).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
        }
        else if (value is int)
        {
            buffer = ((FormatParserBase)Sheet().jso().acyd().xhh().mls()).__n5feceb66ffc86f38d952786c(context, TypeCode.Int32, value);
        }
        else
        {
            buffer = CreateDefaultEvaluator().__n5feceb66ffc86f38d952786c(Sheet().jso().acyd().xhh().mlr(), value);
        }

        return buffer.FormatText(1, false);
    }

    /// <summary>
    /// A started buffer is formatted only when width exceeds 1; width 0 or 1 gives a fixed text. A
    /// buffer that is not started is formatted for any non-negative width, and a negative width
    /// returns its raw Text().
    /// </summary>
    internal string FormatLabel(int width, bool padded)
    {
        object value = GetUnwrappedValue();

        if (value == null)
        {
            return "";
        }

        ColorPalette palette = Sheet().jso().acyd().xhh();
        MarkedTextBuffer buffer = CreateDefaultEvaluator().__n5feceb66ffc86f38d952786c(palette.mlr(), value);

        if (buffer.IsStarted())
        {
            if (width > 1)
            {
                return buffer.FormatText(width, padded);
            }

            return RecordTableEnumerator.b("", 16);
        }

        if (width >= 0)
        {
            return buffer.FormatText(width, padded);
        }

        return buffer.Text();
    }

    /// <summary>
    /// At most one ResourceEntry is unwrapped. Because the checks run in sequence, an AnchorTag
    /// held as the entry's Origin also resolves to its Label, and a null Origin yields null.
    /// </summary>
    internal object GetUnwrappedValue()
    {
        object value = Value;

        if (value is ResourceEntry)
        {
            value = ((ResourceEntry)value).Origin;
        }

        if (value is AnchorTag)
        {
            return ((AnchorTag)value).Label;
        }

        return value;
    }

    public string GetFormulaText()
    {
        object value = GetUnwrappedValue();

        if (value == null)
        {
            return "";
        }

        Sheet().jso().acyd().xhh();

        FormatContext context = new FormatContext();
        // The measurer is bound to this cell and placed in the context, so the evaluator and the
        // fitting checks below measure against the same cell.
        TextMeasurer measurer = new TextMeasurer(this);

        context.alww(measurer);

        MarkedTextBuffer buffer = CreateDefaultEvaluator().__n5feceb66ffc86f38d952786c(context, value);

        // For a started buffer, shapes rotated 90 degrees fall back to ConvertCellText. Otherwise
        // the measurer, queried with null text and '#', returns a count, and the result is that
        // many '#' characters, or empty when the count is below 1.
        if (buffer.IsStarted())
        {
            SheetShape shape = GetRoot();

            if (shape != null && shape.Angle() == 90)
            {
                return ConvertCellText();
            }

            int count = measurer.__n5feceb66ffc86f38d952786c((string)null, '#');

            if (count >= 1)
            {
                return new string('#', count);
            }

            return "";
        }

        // Unlike GetDisplayText, the scan moves on when a marked index gives a fit of 0 or less.
        // Only the first positive fit, working from the end, decides the width, and with no such
        // fit the text is formatted with 0.
        for (int i = buffer.Length() - 1; i > -1; i--)
        {
            if (!buffer.IsMarked(i))
            {
                continue;
            }

            int fit = measurer.__n5feceb66ffc86f38d952786c(buffer.Text(), buffer.GetCharAt(i));

            if (fit > 0)
            {
                return buffer.FormatText(fit, true);
            }
        }

        return buffer.FormatText(0, true);
    }

    /// <summary>
    /// The shape is fetched before the null check, and the Int32, Double and String branches use
    /// it. This method unwraps Value on its own instead of calling GetUnwrappedValue.
    /// </summary>
    internal string ConvertCellText()
    {
        SheetShape shape = GetRoot();

        if (Value == null)
        {
            return "";
        }

        object value = Value;

        if (value is ResourceEntry)
        {
            value = ((ResourceEntry)value).Origin;

            if (value == null)
            {
                return "";
            }
        }

        if (value is AnchorTag)
        {
            return ((AnchorTag)value).Label;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        string text;

        if (typeCode == TypeCode.Boolean)
        {
            if ((bool)value)
            {
                return RecordTableEnumerator.b("", 5);
            }

            return RecordTableEnumerator.b("", 5);
        }

        // Without a numeric format, the value goes through FormatValue and falls back to
        // int.ToString(). With one, a negative value gives a fixed text, and any other value is
        // treated as a serial number, converted to a DateTime with the workbook's xga() setting
        // and then formatted.
        if (typeCode == TypeCode.Int32)
        {
            if (!shape.HasNumericFormat())
            {
                text = FormatValue(shape, value);

                if (text != null)
                {
                    return text;
                }

                return ((int)value).ToString();
            }

            if ((int)value < 0)
            {
                return RecordTableEnumerator.b("", 5);
            }

            value = DateConverter.asia((double)(int)value, Workbook.Workbook.rdq().acyd().xga());
            text = FormatValue(shape, value);

            if (text != null)
            {
                return text;
            }

            return ((DateTime)value).ToString();
        }

        switch (typeCode)
        {
            // Doubles follow the same rules as Int32 above, except that the fallback without a
            // numeric format is double.ToString with a format string.
            case TypeCode.Double:
                if (!shape.HasNumericFormat())
                {
                    text = FormatValue(shape, value);

                    if (text != null)
                    {
                        return text;
                    }

                    return ((double)value).ToString(RecordTableEnumerator.b("", 5));
                }

                if ((double)value < 0d)
                {
                    return RecordTableEnumerator.b("", 5);
                }

                value = DateConverter.asia((double)value, Workbook.Workbook.rdq().acyd().xga());
                text = FormatValue(shape, value);

                if (text != null)
                {
                    return text;
                }

                return ((DateTime)value).ToString();

            case TypeCode.Decimal:
                return "";

            case TypeCode.DateTime:
                text = FormatValue(shape, value);

                if (text != null)
                {
                    return text;
                }

                return ((DateTime)value).ToString();

            // The string is replaced only when the format text has at least four ';'-separated
            // sections. For example, "0;-0;0" has three, so the value is returned as is. The
            // fourth section, index 3, is split and its first part used; the chained Replace calls
            // strip two tokens and put the cell's string in place of the third.
            case TypeCode.String:
                if (shape.Text() == null || shape.Text() == "")
                {
                    return (string)value;
                }

                string[] sections = shape.Text().Split(';');

                if (sections.Length < 4)
                {
                    return (string)value;
                }

                ArrayOperation operation = shape.Drawing().rdq().acyd();
                object[] parts = NumberFormatter.SplitFormatSection(sections[3], operation.xhi(), operation.xef);
                string section = (string)parts[0];

                if (section == null || section == "")
                {
                    return (string)value;
                }

                return section.Replace(RecordTableEnumerator.b("*", 5), "").Replace(RecordTableEnumerator.b("_", 5), "").Replace(RecordTableEnumerator.b("\\", 5), (string)value);

            default:
                return "";
        }
    }

    /// <summary>
    /// Both bounds are inclusive, and the cast truncates toward zero, so 3.9 gives 3 and -3.9 gives
    /// -3. NaN fails both comparisons and throws.
    /// </summary>
    public int ConvertToInt()
    {
        double number = ConvertToDouble();

        if (number <= 2.147483647e9 && number >= -2.147483648e9)
        {
            return (int)number;
        }

        throw new RecordException(ErrorCode.TypeMismatch, RecordTableEnumerator.b("_m2E", 13));
    }

    /// <summary>
    /// Only a ResourceEntry is unwrapped here, so an AnchorTag value reaches the default case and
    /// throws. Every error message has Address() appended except the one for a type mismatch from
    /// ConvertToInt or ConvertToSingle.
    /// </summary>
    public double ConvertToDouble()
    {
        if (Value == null)
        {
            throw new RecordException(ErrorCode.TypeMismatch, RecordTableEnumerator.b("_m2E", 2) + Address());
        }

        object value = Value;

        if (value is ResourceEntry)
        {
            value = ((ResourceEntry)value).Origin;

            if (value == null)
            {
                throw new RecordException(ErrorCode.TypeMismatch, RecordTableEnumerator.b("_m2E", 2) + Address());
            }
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());

        if (typeCode == TypeCode.Int32)
        {
            return (int)value;
        }

        switch (typeCode)
        {
            case TypeCode.Double:
                return (double)value;

            case TypeCode.DateTime:
                return DateConverter.asia((DateTime)value, Workbook.Workbook.rdq().acyd().xga());

            default:
                throw new RecordException(ErrorCode.TypeMismatch, RecordTableEnumerator.b("_m2E", 2) + Address());
        }
    }

    public float ConvertToSingle()
    {
        double number = ConvertToDouble();

        // The bounds are strict, so exactly float.MaxValue or its negative throws, as do
        // infinities and NaN.
        if (number < 3.4028234663852886e+38 && number > -3.4028234663852886e+38)
        {
            return (float)number;
        }

        throw new RecordException(ErrorCode.TypeMismatch, RecordTableEnumerator.b("_m2E", 3));
    }
}
