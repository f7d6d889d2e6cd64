/*
 * Holds small data carriers and helpers for drawing, number formatting, text measurement and event
 * data. PenWithCaps and ImageSaveOptions only bundle related values: a pen with its start and end
 * caps, and an image with its compression type and encoder parameters. ScaledNumberWriter parses a
 * number format into a RenderSettings state holding scale, decimal count and grouping, and its
 * Format override multiplies incoming values by that scale before passing them to the derived
 * Format. FontCacheKey identifies a font by name, size and style, and measures text with a
 * measurer that may be shared from the key built before it or created on first use. The
 * event-argument classes are built through static factories that fix the EventKind and fill only
 * the fields that kind uses.
 */
using System;

/// <summary>
/// Plain holder; nothing ties the caps to the pen, so callers must apply StartCap and EndCap
/// themselves.
/// </summary>
internal class PenWithCaps
{
    private System.Drawing.Pen pen;
    private System.Drawing.Drawing2D.CustomLineCap startCap;
    private System.Drawing.Drawing2D.CustomLineCap endCap;

    internal PenWithCaps()
    {
    }

    internal System.Drawing.Pen Pen
    {
        get { return pen; }
        set { pen = value; }
    }

    internal System.Drawing.Drawing2D.CustomLineCap StartCap
    {
        get { return startCap; }
        set { startCap = value; }
    }

    internal System.Drawing.Drawing2D.CustomLineCap EndCap
    {
        get { return endCap; }
        set { endCap = value; }
    }
}

/// <summary>
/// Being a struct, assigning or passing it copies the three fields, so setting a property on a copy
/// leaves the original unchanged.
/// </summary>
internal struct ImageSaveOptions
{
    private System.Drawing.Image image;
    private CompressionType encoder;
    private System.Drawing.Imaging.EncoderParameters encoderParameters;

    public System.Drawing.Image Image
    {
        get { return image; }
        set { image = value; }
    }

    public CompressionType Encoder
    {
        get { return encoder; }
        set { encoder = value; }
    }

    public System.Drawing.Imaging.EncoderParameters EncoderParameters
    {
        get { return encoderParameters; }
        set { encoderParameters = value; }
    }
}

/// <summary>
/// Number writer whose output depends on a scale derived from the format: thousands commas after
/// digits divide by 1000 each, and a percent sign multiplies by 100.
/// </summary>
internal abstract class ScaledNumberWriter : ValueWriterBase
{
    /// <summary>
    /// Replaced by a new RenderSettings on each ParseNumberFormat call; ScaleRoundTrip and Format
    /// read its scale, so they rely on a format having been parsed.
    /// </summary>
    protected RenderSettings state;

    internal ScaledNumberWriter(ColorTagParser parser, string format) : base(parser, format)
    {
    }

    /// <summary>
    /// Transform applied by ScaleRoundTrip to a value already multiplied by the scale.
    /// </summary>
    protected abstract double __n5feceb66ffc86f38d952786c(double value);

    internal abstract void Format(ParseSettings settings, double value, StyledText result);

    /// <summary>
    /// Moves the value into scaled units, transforms it, then divides back. With scale 0.001 and
    /// 1234567, the transform sees 1234.567 and its result is multiplied back by 1000.
    /// </summary>
    internal double ScaleRoundTrip(double value)
    {
        return __n5feceb66ffc86f38d952786c(value * state.GetScale()) / state.GetScale();
    }

    internal RenderSettings State
    {
        get { return state; }
    }

    /// <summary>
    /// Only results the base marks as Numeric are rescaled; anything else the base produced is
    /// returned untouched.
    /// </summary>
    public override StyledText Format(ParseSettings settings, System.TypeCode typeCode, object value)
    {
        StyledText result = base.Format(settings, typeCode, value);
        if (result.Mode() != ProtectionLevel.Numeric)
        {
            return result;
        }
        // Int32 values are widened to double by the multiplication, so scaled integers reach the
        // same Format overload as doubles.
        if (typeCode == System.TypeCode.Int32)
        {
            Format(settings, (int)value * state.GetScale(), result);
            return result;
        }
        switch (typeCode)
        {
            case System.TypeCode.Double:
                Format(settings, (double)value * state.GetScale(), result);
                return result;
            // Dates are turned into a serial number by the base before scaling, so a date is
            // formatted like any other number.
            case System.TypeCode.DateTime:
                Format(settings, base.ToSerialNumber((System.DateTime)value) * state.GetScale(), result);
                return result;
            // Types other than Int32, Double and DateTime skip scaling and are written by the base
            // writer.
            default:
                base.WriteValue(value, typeCode, result);
                return result;
        }
    }

    /// <summary>
    /// Runs two passes: ParseNumberFormat rewrites the format into output while recording state,
    /// then the rewritten text is copied back out token by token through AppendToken.
    /// </summary>
    protected void ExpandFormatText(char[] format, int index, int end, System.Text.StringBuilder output)
    {
        ParseNumberFormat(format, index, end, output);
        // The parameters are reused for the second pass; the caller's array and indexes are not
        // changed, since they were passed by value.
        format = output.ToString().ToCharArray();
        output.Length = 0;
        index = 0;
        end = format.Length;
        while (index < end)
        {
            index = AppendToken(format, index, end, output);
        }
    }

    /// <summary>
    /// Walks the format once, copying it to output but dropping scaling commas, and records in
    /// state the decimal-point position, the exponent position, the scale and the decimal digit
    /// count.
    /// </summary>
    protected void ParseNumberFormat(char[] format, int index, int end, System.Text.StringBuilder output)
    {
        int textKey = 11;
        state = new RenderSettings();
        int decimalDigits = 0;
        bool isPercent = false;
        bool afterDecimalPoint = false;
        int digitCount = 0;
        // Sized to the format length because each character adds at most one integer digit
        // position.
        int[] digitPositions = new int[end - index];
        while (index < end)
        {
            char ch = format[index];
            switch (ch)
            {
                case '#':
                case '?':
                    // A non-negative priority means a decimal point was already seen, so the digit
                    // is fractional; otherwise its output position is kept as an integer digit for
                    // later grouping.
                    if (state.GetPriority() >= 0)
                    {
                        if (afterDecimalPoint)
                        {
                            decimalDigits++;
                        }
                    }
                    else
                    {
                        // A scale below 1 here means commas just came between digits, so they are
                        // grouping separators, not a trailing divide-by-1000.
                        if (state.GetScale() < 1d)
                        {
                            state.SetFlagFour(true);
                        }
                        digitPositions[digitCount] = output.Length;
                        digitCount++;
                    }
                    // Resetting the scale to 1 after each digit means only commas that end the
                    // digit run keep dividing the value.
                    state.SetScale(1d);
                    output.Append(format[index]);
                    index++;
                    break;
                case '0':
                    if (afterDecimalPoint)
                    {
                        decimalDigits++;
                        state.SetFlagTwo(false);
                    }
                    else if (state.GetPriority() < 0)
                    {
                        state.SetFlagOne(false);
                        if (state.GetScale() < 1d)
                        {
                            state.SetFlagFour(true);
                        }
                        digitPositions[digitCount] = output.Length;
                        digitCount++;
                    }
                    state.SetScale(1d);
                    output.Append(format[index]);
                    index++;
                    break;
                case '%':
                    isPercent = true;
                    output.Append(format[index]);
                    index++;
                    break;
                case 'E':
                case 'e':
                    // The exponent marker's output position is recorded, and digits after it are
                    // no longer treated as fractional or percent-scaled.
                    state.SetOrder(output.Length);
                    isPercent = false;
                    afterDecimalPoint = false;
                    output.Append(format[index]);
                    index++;
                    break;
                case '/':
                    isPercent = false;
                    afterDecimalPoint = false;
                    output.Append(format[index]);
                    index++;
                    break;
                case '.':
                    // Only the first '.' sets the priority; later dots are copied as plain
                    // characters.
                    if (state.GetPriority() < 0)
                    {
                        state.SetPriority(output.Length);
                        afterDecimalPoint = true;
                    }
                    output.Append(format[index]);
                    index++;
                    break;
                // A comma after '#' or '0' is removed from output and divides the scale by 1000
                // per comma, so "0,," scales by 0.000001. Any other comma goes through
                // AppendPlainText.
                case ',':
                    {
                        if (index <= 0)
                        {
                            output.Append(format[index]);
                            index++;
                            break;
                        }
                        char previous = format[index - 1];
                        if (previous == '#' || previous == '0')
                        {
                            index++;
                            state.SetScale(state.GetScale() * 0.001);
                            while (index < end && format[index] == ',')
                            {
                                state.SetScale(state.GetScale() * 0.001);
                                index++;
                            }
                        }
                        else
                        {
                            index = AppendPlainText(format, index, end, output);
                            output.Append(format[index]);
                            index++;
                        }
                        break;
                    }
                default:
                    index = AppendPlainText(format, index, end, output);
                    break;
            }
        }

        // Percent is applied after the comma scaling, so "0,%" ends at 0.001 × 100 = 0.1.
        if (isPercent)
        {
            state.SetScale(state.GetScale() * 100d);
        }
        state.SetLevel(decimalDigits);
        // Without a grouping comma between digits, the output is left as written.
        if (!state.GetFlagFour())
        {
            return;
        }
        // Commas are reinserted from the rightmost group leftward so earlier positions stay valid.
        // With seven integer digits, commas go before positions 4 and then 1, giving "#,###,###".
        if (digitCount >= 4)
        {
            digitCount -= 3;
            while (digitCount > 0)
            {
                output.Insert(digitPositions[digitCount], ',');
                digitCount -= 3;
            }
            return;
        }
        // Fewer than four integer digits: the string returned by RecordTableEnumerator.b is
        // inserted before the first recorded digit instead of separators.
        string groupPrefix;
        switch (digitCount)
        {
            case 1:
                groupPrefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey);
                break;
            case 2:
                groupPrefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey);
                break;
            default:
                groupPrefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey);
                break;
        }
        output.Insert(digitPositions[0], groupPrefix);
    }

    /// <summary>
    /// Copies number symbols straight to output and hands everything else to the base. Among
    /// characters above '0', only 'E' and 'e' are copied, so digits 1–9 go to the base.
    /// </summary>
    protected override int AppendToken(char[] format, int index, int end, System.Text.StringBuilder output)
    {
        char ch = format[index];
        bool copy;
        if (ch > '0')
        {
            copy = ch == 'E' || ch == 'e';
        }
        else
        {
            switch (ch)
            {
                case '#':
                case '+':
                case ',':
                case '-':
                case '.':
                case '0':
                    copy = true;
                    break;
                default:
                    copy = false;
                    break;
            }
        }
        if (!copy)
        {
            return base.AppendToken(format, index, end, output);
        }
        output.Append(format[index]);
        index++;
        return index;
    }

    /// <summary>
    /// Identifies this writer as the scaled kind, in contrast to the Numeric mode that Format
    /// checks.
    /// </summary>
    public override ProtectionLevel Parser()
    {
        return ProtectionLevel.Scaled;
    }
}

/// <summary>
/// Font identity plus a lazily created measurer, used to measure string and character widths.
/// </summary>
internal class FontCacheKey
{
    private readonly bool createMeasurer;
    private readonly string fontName;
    private readonly int size;
    private readonly System.Drawing.FontStyle style;
    private TextMeasurer measurer;

    /// <summary>
    /// Reuses the previous key's measurer when name and style match. Size is not compared because
    /// every measuring call passes size separately.
    /// </summary>
    internal FontCacheKey(string fontName, int size, System.Drawing.FontStyle style, bool createMeasurer, FontCacheKey previous)
    {
        this.fontName = fontName;
        this.size = size;
        this.style = style;
        this.createMeasurer = createMeasurer;
        if (previous != null && fontName == previous.fontName && style == previous.style)
        {
            measurer = previous.measurer;
        }
    }

    /// <summary>
    /// Key with a measurer given up front; createMeasurer is false, so a null measurer means
    /// measuring through the font each time.
    /// </summary>
    internal FontCacheKey(string fontName, int size, System.Drawing.FontStyle style, TextMeasurer measurer)
    {
        this.fontName = fontName;
        this.size = size;
        this.style = style;
        createMeasurer = false;
        this.measurer = measurer;
    }

    /// <summary>
    /// Equal when the same instance or when size, style and name all match. The cheaper integer and
    /// enum checks run before the string comparison.
    /// </summary>
    internal bool IsSameKey(FontCacheKey other)
    {
        if ((object)this == (object)other)
        {
            return true;
        }
        if (size != other.size)
        {
            return false;
        }
        if (style != other.style)
        {
            return false;
        }
        return fontName == other.fontName;
    }

    internal bool MatchesFont(string name, int fontSize, System.Drawing.FontStyle fontStyle)
    {
        if (fontSize != size)
        {
            return false;
        }
        if (fontStyle != style)
        {
            return false;
        }
        return name == fontName;
    }

    /// <summary>
    /// Ignores size, matching the rule the first constructor uses to share a measurer.
    /// </summary>
    internal bool MatchesNameAndStyle(string name, System.Drawing.FontStyle fontStyle)
    {
        if (fontStyle == style)
        {
            return name == fontName;
        }
        return false;
    }

    /// <summary>
    /// Returns a width using a measurer that already exists or one created now and kept for later
    /// calls. With createMeasurer false, it measures through the font name on every call.
    /// </summary>
    internal int GetFont(string text)
    {
        if (measurer != null)
        {
            return GraphicsUtilities.MeasureStringWidth(text, measurer, size);
        }
        if (!createMeasurer)
        {
            return GraphicsUtilities.MeasureStringWidthWithFont(text, fontName, size, style);
        }
        measurer = GraphicsUtilities.CreateTextFont(fontName, style);
        return GraphicsUtilities.MeasureStringWidth(text, measurer, size);
    }

    /// <summary>
    /// Same measurer choice as GetFont, but for one character with a float width.
    /// </summary>
    internal float GetCharWidth(char ch)
    {
        if (measurer != null)
        {
            return GraphicsUtilities.MeasureCharWidth(ch, measurer, size);
        }
        if (!createMeasurer)
        {
            return GraphicsUtilities.MeasureCharWidthWithFont(ch, fontName, size, style);
        }
        measurer = GraphicsUtilities.CreateTextFont(fontName, style);
        return GraphicsUtilities.MeasureCharWidth(ch, measurer, size);
    }

    internal string FontName
    {
        get { return fontName; }
    }

    internal int Size
    {
        get { return size; }
    }

    internal System.Drawing.FontStyle Style
    {
        get { return style; }
    }

    internal TextMeasurer Font
    {
        get { return measurer; }
    }
}

/// <summary>
/// Shared event data; which fields are filled depends on Kind, as set by the subclass factories.
/// </summary>
internal class DataEventArgs : System.EventArgs
{
    private int index;
    private bool isHandled;
    private ArchiveEntry source;
    private EventKind kind;
    private string text;
    private long startOffset;
    private long endOffset;

    internal DataEventArgs()
    {
    }

    internal DataEventArgs(string text, EventKind kind)
    {
        this.text = text;
        this.kind = kind;
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public ArchiveEntry Source
    {
        get { return source; }
        set { source = value; }
    }

    /// <summary>
    /// Once true it stays true: the setter ORs the new value in, so a later false cannot clear a
    /// handled event.
    /// </summary>
    public bool IsHandled
    {
        get { return isHandled; }
        set { isHandled = isHandled || value; }
    }

    public EventKind Kind
    {
        get { return kind; }
        set { kind = value; }
    }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public long StartOffset
    {
        get { return startOffset; }
        set { startOffset = value; }
    }

    public long EndOffset
    {
        get { return endOffset; }
        set { endOffset = value; }
    }
}

/// <summary>
/// The private text-and-kind constructor means typed instances come from the static factories, each
/// fixing its EventKind.
/// </summary>
internal class ValueEventArgs : DataEventArgs
{
    internal ValueEventArgs()
    {
    }

    private ValueEventArgs(string text, EventKind kind) : base(text, kind)
    {
    }

    internal static ValueEventArgs CreateIndexed(string text, int index)
    {
        ValueEventArgs a = new ValueEventArgs(text, EventKind.ValueIndexed);
        a.Index = index;
        return a;
    }

    internal static ValueEventArgs CreateFromSource(string text, ArchiveEntry source, int index)
    {
        ValueEventArgs a = new ValueEventArgs(text, EventKind.ValueFromSource);
        a.Index = index;
        a.Source = source;
        return a;
    }

    internal static ValueEventArgs CreateMessage(string text)
    {
        return new ValueEventArgs(text, EventKind.ValueMessage);
    }

    /// <summary>
    /// The range factory records source and offsets but no index.
    /// </summary>
    internal static ValueEventArgs CreateRange(string text, ArchiveEntry source, long startOffset, long endOffset)
    {
        ValueEventArgs a = new ValueEventArgs(text, EventKind.ValueRange);
        a.Source = source;
        a.StartOffset = startOffset;
        a.EndOffset = endOffset;
        return a;
    }

    internal static ValueEventArgs CreateSimple(string text)
    {
        return new ValueEventArgs(text, EventKind.ValueSimple);
    }
}

/// <summary>
/// Row events follow the same pattern: private constructor, factories choosing the kind.
/// </summary>
internal class RowEventArgs : DataEventArgs
{
    internal RowEventArgs()
    {
    }

    private RowEventArgs(string text, EventKind kind) : base(text, kind)
    {
    }

    internal static RowEventArgs CreateForSource(string text, ArchiveEntry source, int index)
    {
        RowEventArgs a = new RowEventArgs(text, EventKind.RowFromSource);
        a.Index = index;
        a.Source = source;
        return a;
    }

    internal static RowEventArgs CreateEmpty(string text)
    {
        return new RowEventArgs(text, EventKind.RowEmpty);
    }

    internal static RowEventArgs CreateBasic(string text)
    {
        return new RowEventArgs(text, EventKind.RowBasic);
    }
}

/// <summary>
/// Unlike the other subclasses, the text-and-kind constructor is internal, so callers can choose
/// any kind directly.
/// </summary>
internal class StyleEventArgs : DataEventArgs
{
    private int styleIndex;

    internal StyleEventArgs()
    {
    }

    internal StyleEventArgs(string text, EventKind kind) : base(text, kind)
    {
    }

    /// <summary>
    /// Fills source and the start and end offsets besides the text.
    /// </summary>
    internal static StyleEventArgs CreateRanged(string text, ArchiveEntry source, long startOffset, long endOffset)
    {
        StyleEventArgs a = new StyleEventArgs(text, EventKind.StyleRanged);
        a.Text = text;
        a.Source = source;
        a.StartOffset = startOffset;
        a.EndOffset = endOffset;
        return a;
    }

    internal static StyleEventArgs CreateFromName(string text)
    {
        return new StyleEventArgs(text, EventKind.StyleFromName);
    }

    internal static StyleEventArgs CreateSimpleStyle(string text)
    {
        return new StyleEventArgs(text, EventKind.StyleSimple);
    }

    public int StyleIndex
    {
        get { return styleIndex; }
    }
}
