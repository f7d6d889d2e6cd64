using System;
using System.Drawing;
using System.Text;

// Written from its users: the base of the number-format section writers of the A rendering
// (CellFormatWriter, GeneralNumberFormat, PiecewiseFunction, ScaledNumberWriter, DateTimeFormatter; made by FormulaParser5.CreateWriter
// and kept as IPtgFactory there, cast to by Cell.ValueKind2.cs:246 and CellFormatWriter.cs:150). Members and bodies follow the B rendering's
// base CellValueWriter (CellValueWriter.cs, out), named as the A callers call them: the IPtgFactory members Parser (the section
// kind; GeneralNumberFormat.cs:31, FormulaParser5.cs:552, PiecewiseFunction.cs:46), TagParser and Register (PiecewiseFunction.cs:204,
// ArrayNode.cs:656); Format (Cell.ValueKind2.cs:246, GeneralNumberFormat.cs:120, WikiTextParser.cs:70), ParseFormat, GetColumnIndexes, the field context,
// WriteValue (GeneralNumberFormat.cs:96 = NumberFormatter2.2.cs:90), ToSerialNumber (DateTimeFormatter.cs:69, GeneralNumberFormat.cs:93), AppendToken
// (DateTimeFormatter.AppendToken calls base.AppendToken), AppendPlainText (DateTimeFormatter.cs:388; ArrayNode.cs:167 at
// NumberFormatParser.2.cs:170 ReadSegment), AppendNumberText (WikiTextParser.cs:70), SkipQuotedSegment (ArrayNode.cs:89 at
// NumberFormatParser.2.cs:81 SkipToken), ReadQuotedSegment (FormulaParser5.cs:55) and ReplaceChar (FormulaParser5.cs:675).
internal abstract class ValueWriterBase : IPtgFactory
{
    protected ColorTagParser context;

    protected StyledText output = new StyledText();

    protected abstract void ParseFormat(char[] format, int start, int end);

    internal ValueWriterBase(ColorTagParser context, string format)
    {
        this.context = context;
        if (format == null)
        {
            format = context.Title;
        }
        char[] chars = format.ToCharArray();
        this.ParseFormat(chars, 0, chars.Length);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public abstract ProtectionLevel Parser();

    public abstract void Register(FormatContext formatContext);

    [System.Runtime.CompilerServices.SpecialName]
    public ColorTagParser TagParser()
    {
        return context;
    }

    public virtual StyledText Create(ParseSettings settings, object value)
    {
        return this.Format(settings, Type.GetTypeCode(value.GetType()), value);
    }

    // IPtgFactory's three-argument Create is this base's Format (B: FormatValue, CellValueWriter.cs:33)
    StyledText IPtgFactory.Create(ParseSettings settings, TypeCode typeCode, object value)
    {
        return this.Format(settings, typeCode, value);
    }

    public virtual StyledText Format(ParseSettings settings, TypeCode typeCode, object value)
    {
        output.Reset();
        if (typeCode == TypeCode.String && DateConversion.IsErrorText((string)value))
        {
            output.SetText((ProtectionLevel)1, value.ToString());
            return output;
        }
        // no colour tag leaves the colour empty (FormulaParser5.cs:649 tests the tag the same way)
        if (!object.Equals(Color.Empty, context.ColorValue))
        {
            output.SetBackColor(context.ColorValue);
        }
        return output;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual int[] GetColumnIndexes()
    {
        return null;
    }

    protected void WriteValue(object value, TypeCode typeCode, StyledText output)
    {
        switch (typeCode)
        {
            case TypeCode.Boolean:
            {
                output.SetText((ProtectionLevel)1, (bool)value ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19));
                break;
            }

            default:
            {
                output.SetText((ProtectionLevel)1, value.ToString());
                break;
            }
        }
    }

    // the serial number as a date by the book's 1904 setting (B ToDateTime, CellValueWriter.cs:91; called by DateTimeFormatter.cs:85)
    protected DateTime ToDateTime(double value)
    {
        return DateConversion.OaDateToDateTime(value, context.Source.IsEnabled());
    }

    // the date as a serial number by the book's 1904 setting (B ToOaDate; Context.wop().GetIsCustom() = Source.IsEnabled(), TextSink.cs:125 at PiecewiseFunction.cs:135)
    protected double ToSerialNumber(DateTime value)
    {
        return DateConversion.DateTimeToOaDate(value, context.Source.IsEnabled());
    }

    protected int AppendNumberText(StyledText target, StyledText source, StringBuilder text, int index)
    {
        int count = source.Length();
        if (count > 0)
        {
            int start = text.Length;
            for (int i = 0; i < count; i++)
            {
                target.SetStyleBits(index, start + source.GetStyleBits(i));
                index++;
            }
        }
        text.Append(source.Chars());
        return index;
    }

    protected virtual int AppendToken(char[] format, int pos, int end, StringBuilder text)
    {
        char ch = format[pos];
        if (ch == '"')
        {
            pos++;
            int start = pos;
            while (pos < end)
            {
                if (format[pos] == '"')
                {
                    DateTimeHelper.AppendQuotedRange(text, format, start, pos);
                    return pos + 1;
                }
                pos++;
            }
            DateTimeHelper.AppendQuotedRange(text, format, start, pos);
            return pos;
        }
        switch (ch)
        {
            case '[':
                return context.ParseColorTag(format, pos, end, text, true);
            case '\\':
                pos++;
                if (pos < end)
                {
                    DateTimeHelper.AppendQuotedChar(text, format[pos]);
                    pos++;
                }
                return pos;
            default:
                DateTimeHelper.AppendQuotedChar(text, format[pos]);
                pos++;
                return pos;
        }
    }

    protected virtual int AppendPlainText(char[] format, int pos, int end, StringBuilder text)
    {
        return ReadQuotedSegment(format, pos, end, text);
    }

    internal static int ReadQuotedSegment(char[] format, int pos, int end, StringBuilder text)
    {
        char ch = format[pos];
        if (ch == '"')
        {
            text.Append('"');
            pos++;
            while (pos < end)
            {
                text.Append(format[pos]);
                if (format[pos] == '"')
                {
                    return pos + 1;
                }
                pos++;
            }
            return pos;
        }
        switch (ch)
        {
            case '*':
            case '_':
            case '\\':
                text.Append(format[pos]);
                pos++;
                if (pos < end)
                {
                    text.Append(format[pos]);
                    pos++;
                }
                return pos;
            case '[':
                text.Append('[');
                pos++;
                while (pos < end)
                {
                    text.Append(format[pos]);
                    if (format[pos] == ']')
                    {
                        return pos + 1;
                    }
                    pos++;
                }
                return pos;
            default:
                text.Append(format[pos]);
                pos++;
                return pos;
        }
    }

    internal static int SkipQuotedSegment(char[] format, int pos, int end)
    {
        char ch = format[pos];
        if (ch == '"')
        {
            pos++;
            while (pos < end && format[pos] != '"')
            {
                pos++;
            }
            return pos + 1;
        }
        switch (ch)
        {
            case '*':
            case '\\':
            case '_':
                pos++;
                if (pos < end)
                {
                    pos++;
                }
                return pos;
            case '[':
                pos++;
                while (pos < end && format[pos] != ']')
                {
                    pos++;
                }
                return pos + 1;
            default:
                return pos + 1;
        }
    }

    internal static bool ReplaceChar(char[] format, int pos, int end, char oldChar, char newChar)
    {
        bool replaced = false;
        while (pos < end)
        {
            switch (format[pos])
            {
                case '"':
                    pos++;
                    while (pos < end && format[pos] != '"')
                    {
                        pos++;
                    }
                    pos++;
                    break;
                case '*':
                case '\\':
                case '_':
                    pos++;
                    if (pos < end)
                    {
                        pos++;
                    }
                    break;
                default:
                    if (format[pos] == oldChar)
                    {
                        replaced = true;
                        format[pos] = newChar;
                    }
                    pos++;
                    break;
            }
        }
        return replaced;
    }
}
