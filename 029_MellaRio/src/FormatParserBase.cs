/*
 * Parses a format pattern once, at construction, and formats values into a single reusable
 * MarkedTextBuffer. The constructor passes the pattern's characters, or the context's Label when
 * the pattern is null, to the abstract Parse. The Format overloads reset Output, return strings
 * that ExcelDateConverter.IsKnownToken accepts as plain text, and otherwise apply the context
 * tint. The static scanners share one rule: text in double quotes, and the character after a
 * backslash, asterisk or underscore, are handled as a unit.
 */
using System;

internal abstract class FormatParserBase : ExpressionEvaluator
{
    protected ColorParser Context;

    public abstract ValueKind6 GetKind();

    public abstract void Accept(ColorPalette A_0);

    protected abstract void Parse(char[] A_0, int A_1, int A_2);

    /// <summary>
    /// Format returns this same buffer, so each Format call overwrites the previous result; copy
    /// anything that must outlive the next call.
    /// </summary>
    protected MarkedTextBuffer Output = new MarkedTextBuffer();

    internal FormatParserBase(ColorParser A_0, string A_1)
    {
        Context = A_0;
        // Parse runs from this base constructor, so a derived constructor's body has not yet run
        // when Parse is called.
        if (A_1 == null)
        {
            A_1 = A_0.Label;
        }
        char[] array = A_1.ToCharArray();
        this.Parse(array, 0, array.Length);
    }

    public virtual MarkedTextBuffer Format(FormatContext A_0, object A_1)
    {
        // The value must be non-null, because its runtime type supplies the TypeCode.
        return this.Format(A_0, Type.GetTypeCode(A_1.GetType()), A_1);
    }

    public virtual MarkedTextBuffer Format(FormatContext A_0, TypeCode A_1, object A_2)
    {
        Output.Reset();
        // A string accepted by IsKnownToken is returned as Text, and the tint is not applied to
        // it.
        if (A_1 == TypeCode.String && ExcelDateConverter.IsKnownToken((string)A_2))
        {
            Output.SetKindAndText(ValueKind6.Text, A_2.ToString());
            return Output;
        }
        // The tint is copied only when ColorHelper.adjm returns false for it.
        if (!ColorHelper.adjm(Context.Tint))
        {
            Output.SetTint(Context.Tint);
        }
        return Output;
    }

    public ColorParser GetContext()
    {
        return Context;
    }

    internal virtual int[] Positions()
    {
        return null;
    }

    protected void WriteLiteral(object A_0, TypeCode A_1, MarkedTextBuffer A_2)
    {
        switch (A_1)
        {
            case TypeCode.Boolean:
                A_2.SetKindAndText(ValueKind6.Text, (bool)A_0 ? "TRUE" : "FALSE");
                return;

            default:
                A_2.SetKindAndText(ValueKind6.Text, A_0.ToString());
                return;
        }
    }

    protected void WriteLiteral(object A_0, MarkedTextBuffer A_1)
    {
        if (A_0 is bool)
        {
            A_1.SetKindAndText(ValueKind6.Text, (bool)A_0 ? "TRUE" : "FALSE");
            return;
        }
        A_1.SetKindAndText(ValueKind6.Text, A_0.ToString());
    }

    protected DateTime ConvertToDate(double A_0)
    {
        // Both date conversions take their second argument from Context.Palette.mlk(), so they
        // follow the same palette value.
        return ExcelDateConverter.ToDateTime(A_0, Context.Palette.mlk());
    }

    protected double ConvertToSerial(DateTime A_0)
    {
        return ExcelDateConverter.ToSerialDays(A_0, Context.Palette.mlk());
    }

    protected int AppendBuffer(MarkedTextBuffer A_0, MarkedTextBuffer A_1, System.Text.StringBuilder A_2, int A_3)
    {
        // Copies each of A_1's marked positions into A_0 at consecutive slots, starting at A_3.
        // Each position is shifted by the builder's length before A_1's text is appended, and the
        // next free slot is returned. Example: builder length 5, A_1 positions 0 and 2, A_3 = 3
        // gives slots 3 and 4 the values 5 and 7, and the method returns 5.
        int num = A_1.Length();
        if (num > 0)
        {
            int length = A_2.Length;
            int num2 = 0;
            while (num2 < num)
            {
                A_0.SetHighBits(A_3, length + A_1.GetHighBits(num2));
                A_3++;
                num2++;
            }
        }
        A_2.Append(A_1.Buffer());
        return A_3;
    }

    protected virtual int ParseLiteral(char[] A_0, int A_1, int A_2, System.Text.StringBuilder A_3)
    {
        char c = A_0[A_1];
        // A quoted run passes only the characters between the quotes to rqj and returns the index
        // after the closing quote. For example, "ab"c at index 0 passes indices 1 to 2 and returns
        // 4. An unclosed quote takes the rest of the span and returns A_2.
        if (c == '"')
        {
            A_1++;
            int startIndex = A_1;
            while (A_1 < A_2)
            {
                if (A_0[A_1] == '"')
                {
                    FormatPatternSource.rqj(A_3, A_0, startIndex, A_1);
                    return A_1 + 1;
                }
                A_1++;
            }
            FormatPatternSource.rqj(A_3, A_0, startIndex, A_1);
            return A_1;
        }
        switch (c)
        {
            case '[':
                return Context.ParseColorName(A_0, A_1, A_2, A_3, true);

            case '\\':
                // The escaped character is passed on as it is; a trailing backslash is consumed
                // and nothing is emitted.
                A_1++;
                if (A_1 >= A_2)
                {
                    return A_1;
                }
                FormatPatternSource.rqj(A_3, A_0[A_1]);
                return A_1 + 1;

            default:
                FormatPatternSource.rqj(A_3, A_0[A_1]);
                return A_1 + 1;
        }
    }

    protected virtual int ParseToken(char[] A_0, int A_1, int A_2, System.Text.StringBuilder A_3)
    {
        return FormatParserBase.ReadEscapedSegment(A_0, A_1, A_2, A_3);
    }

    internal static int ReadEscapedSegment(char[] A_0, int A_1, int A_2, System.Text.StringBuilder A_3)
    {
        // Unlike ParseLiteral, this copies each segment verbatim, delimiters included, and returns
        // the index after it. An unclosed quote or bracket copies up to A_2. A backslash, asterisk
        // or underscore also takes the next character, so _) copies both characters and advances
        // by 2.
        char c = A_0[A_1];
        switch (c)
        {
            case '"':
                A_3.Append('"');
                A_1++;
                while (A_1 < A_2)
                {
                    A_3.Append(A_0[A_1]);
                    if (A_0[A_1] == '"')
                    {
                        return A_1 + 1;
                    }
                    A_1++;
                }
                return A_1;

            case '[':
                A_3.Append('[');
                A_1++;
                while (A_1 < A_2)
                {
                    A_3.Append(A_0[A_1]);
                    if (A_0[A_1] == ']')
                    {
                        return A_1 + 1;
                    }
                    A_1++;
                }
                return A_1;

            case '\\':
            case '*':
            case '_':
                A_3.Append(A_0[A_1]);
                A_1++;
                if (A_1 >= A_2)
                {
                    return A_1;
                }
                A_3.Append(A_0[A_1]);
                return A_1 + 1;

            default:
                A_3.Append(A_0[A_1]);
                return A_1 + 1;
        }
    }

    internal static int SkipQuotedSegment(char[] A_0, int A_1, int A_2)
    {
        // Advances exactly as ReadEscapedSegment does over a closed quote or bracket, or over an
        // escape pair, without copying anything.
        char c = A_0[A_1];
        switch (c)
        {
            case '"':
                A_1++;
                while (A_1 < A_2 && A_0[A_1] != '"')
                {
                    A_1++;
                }
                return A_1 + 1;

            case '[':
                A_1++;
                while (A_1 < A_2 && A_0[A_1] != ']')
                {
                    A_1++;
                }
                return A_1 + 1;

            case '*':
            case '\\':
            case '_':
                A_1++;
                if (A_1 >= A_2)
                {
                    return A_1;
                }
                return A_1 + 1;

            default:
                return A_1 + 1;
        }
    }

    internal static bool ReplaceMarker(char[] A_0, int A_1, int A_2, char A_3, char A_4)
    {
        bool result = false;
        // Replaces each A_3 that lies outside double-quoted text and does not follow a backslash,
        // asterisk or underscore, editing A_0 in place. Square brackets are not skipped here.
        // Example: replacing '.' with ',' in 0."x.". yields 0,"x.", and returns true.
        while (A_1 < A_2)
        {
            char c = A_0[A_1];
            switch (c)
            {
                case '"':
                    A_1++;
                    while (A_1 < A_2 && A_0[A_1] != '"')
                    {
                        A_1++;
                    }
                    A_1++;
                    break;

                case '*':
                case '\\':
                case '_':
                    A_1 += 2;
                    break;

                default:
                    if (c == A_3)
                    {
                        result = true;
                        A_0[A_1] = A_4;
                    }
                    A_1++;
                    break;
            }
        }
        return result;
    }
}
