/*
 * Turns a cell value into styled display text according to a number-format string. The constructor
 * takes the format, or the context's default from won() when it is null, and passes its characters
 * once to the subclass's ParseFormat. Because this runs in the base constructor, the derived
 * constructor body has not run yet, but the Output field initializer has. FormatValue reuses the
 * single Output buffer and resets it on each call, so the next call overwrites any result already
 * returned. Static scanners walk format tokens (quoted literals, backslash escapes, * and _ pairs,
 * bracketed sections) and copy them, skip them or rewrite characters outside them.
 */
using System;
using System.Text;

internal abstract class CellValueWriter : Evaluator2
{
    protected ColorTagParser Context;

    [System.Runtime.CompilerServices.SpecialName]
    public abstract ValueKind4 GetValueKind();

    public abstract void WriteCell(LocaleFormatter formatter);

    protected abstract void ParseFormat(char[] format, int start, int end);

    protected StyledText Output = new StyledText();

    internal CellValueWriter(ColorTagParser context, string format)
    {
        Context = context;
        if (format == null)
        {
            format = context.won();
        }
        var chars = format.ToCharArray();
        this.ParseFormat(chars, 0, chars.Length);
    }

    /// <summary>
    /// The value must not be null, since its runtime type supplies the TypeCode.
    /// </summary>
    public virtual StyledText FormatValue(ParseSettings formatContext, object value)
    {
        return this.FormatValue(formatContext, Type.GetTypeCode(value.GetType()), value);
    }

    public virtual StyledText FormatValue(ParseSettings formatContext, TypeCode typeCode, object value)
    {
        Output.Reset();
        // Strings recognised as error text are written unchanged as kind 1 and get no color.
        if (typeCode == TypeCode.String && DateConversion.IsErrorText((string)value))
        {
            Output.SetKindAndText((ValueKind4)1, value.ToString());
            return Output;
        }

        // The context's color is applied only when ByteValidator.qdu returns false for it; the
        // base method sets no text otherwise.
        if (!ByteValidator.qdu(Context.woq()))
        {
            Output.SetColor(Context.woq());
        }

        return Output;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorTagParser GetContext()
    {
        return this.Context;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual int[] GetColumnIndexes()
    {
        // The base returns null; overrides may supply indexes.
        return null;
    }

    protected void WriteText(object value, TypeCode typeCode, StyledText output)
    {
        switch (typeCode)
        {
            case TypeCode.Boolean:
            {
                output.SetKindAndText((ValueKind4)1, (bool)value ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19));
                break;
            }

            default:
            {
                output.SetKindAndText((ValueKind4)1, value.ToString());
                break;
            }
        }
    }

    protected void WriteValue(object value, StyledText output)
    {
        if (value is bool)
        {
            output.SetKindAndText((ValueKind4)1, (bool)value ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3));
            return;
        }

        output.SetKindAndText((ValueKind4)1, value.ToString());
    }

    protected DateTime ToDateTime(double value)
    {
        // The conversion depends on the context's GetIsCustom flag, and ToOaDate uses the same
        // flag, so the two conversions stay consistent.
        return DateConversion.OaDateToDateTime(value, Context.wop().GetIsCustom());
    }

    protected double ToOaDate(DateTime value)
    {
        return DateConversion.DateTimeToOaDate(value, Context.wop().GetIsCustom());
    }

    /// <summary>
    /// Copies source's run lengths into target from index onward, shifted by the text length before
    /// the append, then appends the characters and returns the next free index. Example: text
    /// length 5, source runs 2 and 4, index 0 gives target entries 7 and 9 and returns 2.
    /// </summary>
    protected int AppendText(StyledText target, StyledText source, StringBuilder text, int index)
    {
        int r = source.CellCount();
        if (r > 0)
        {
            int aPosition = text.Length;
            for (int nBaseRow = 0; nBaseRow < r; nBaseRow++)
            {
                target.SetRunLength(index, aPosition + source.GetRunLength(nBaseRow));
                index++;
            }
        }

        text.Append(source.Chars());
        return index;
    }

    /// <summary>
    /// Appends one format token as literal text and returns the position just after it. A quoted
    /// literal is copied without its quotes, and an unterminated quote copies to end. '[' is handed
    /// to the context's color-tag parser.
    /// </summary>
    protected virtual int AppendFormatToken(char[] format, int pos, int end, StringBuilder text)
    {
        char ch = format[pos];
        if (ch == '"')
        {
            pos++;
            int aValueStart = pos;
            while (pos < end)
            {
                if (format[pos] == '"')
                {
                    FormatSections.amwz(text, format, aValueStart, pos);
                    return pos + 1;
                }

                pos++;
            }

            FormatSections.amwz(text, format, aValueStart, pos);
            return pos;
        }

        switch (ch)
        {
            case '[':
            {
                return Context.ParseColorTag(format, pos, end, text, true);
            }

            case '\\':
            {
                pos++;
                // A backslash at the very end emits nothing.
                if (pos < end)
                {
                    FormatSections.amwz(text, format[pos]);
                    pos++;
                }

                return pos;
            }

            default:
            {
                FormatSections.amwz(text, format[pos]);
                pos++;
                return pos;
            }
        }
    }

    protected virtual int ReadSegment(char[] format, int pos, int end, StringBuilder text)
    {
        return AppendEscapedToken(format, pos, end, text);
    }

    /// <summary>
    /// Unlike AppendFormatToken, this copies the token verbatim with its quotes, backslash or
    /// brackets. Example: "ab"x at 0 appends "ab" with both quotes and returns 4.
    /// </summary>
    internal static int AppendEscapedToken(char[] format, int pos, int end, StringBuilder text)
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
            // * and _ consume the following character as well, if one exists.
            case '_':
            {
                text.Append(format[pos]);
                pos++;
                if (pos < end)
                {
                    text.Append(format[pos]);
                    pos++;
                }

                return pos;
            }

            case '\\':
            {
                text.Append('\\');
                pos++;
                if (pos < end)
                {
                    text.Append(format[pos]);
                    pos++;
                }

                return pos;
            }

            case '[':
            {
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
            }

            default:
            {
                text.Append(format[pos]);
                pos++;
                return pos;
            }
        }
    }

    /// <summary>
    /// Uses the same token boundaries as AppendEscapedToken but copies nothing. Example: [Red]0 at
    /// 0 returns 5.
    /// </summary>
    internal static int SkipToken(char[] format, int pos, int end)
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
            {
                pos++;
                if (pos < end)
                {
                    pos++;
                }

                return pos;
            }

            case '[':
            {
                pos++;
                while (pos < end && format[pos] != ']')
                {
                    pos++;
                }

                return pos + 1;
            }

            default:
            {
                return pos + 1;
            }
        }
    }

    /// <summary>
    /// Rewrites the array in place, replacing each oldChar outside quotes that does not follow *, \
    /// or _. It returns whether any replacement happened. Example: 0.0"." with '.' to ',' becomes
    /// 0,0"." and returns true.
    /// </summary>
    internal static bool ReplaceUnquoted(char[] format, int pos, int end, char oldChar, char newChar)
    {
        bool res = false;
        while (pos < end)
        {
            char ch = format[pos];
            switch (ch)
            {
                case '"':
                {
                    pos++;
                    while (pos < end && format[pos] != '"')
                    {
                        pos++;
                    }

                    pos++;
                    break;
                }

                case '*':
                case '\\':
                case '_':
                {
                    pos++;
                    if (pos < end)
                    {
                        pos++;
                    }

                    break;
                }

                default:
                {
                    if (format[pos] == oldChar)
                    {
                        res = true;
                        format[pos] = newChar;
                    }

                    pos++;
                    break;
                }
            }
        }

        return res;
    }
}
