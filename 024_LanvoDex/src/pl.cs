/*
 * Defines CSS condition filters and keyword converters. The filters either compare a length from
 * their parsed value, converted to pixels, against the viewport or content width in an
 * EvaluationContext, or compare a parsed count against the target's count. AndFilter combines two
 * filters by evaluating the left one first and the right one only if the left one matched. The
 * converters map TextTransform, MarqueeSpeed and DropInitialBeforeAdjust values to text in Format,
 * and back again from either a token type or raw text. Text parsing lowercases its input first;
 * unrecognized text throws ArgumentException, while an unrecognized token returns false with a
 * default result.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Condition that compares a parsed length with the viewport width; the subclasses below reuse its
/// constructor and override only IsWidthEqual.
/// </summary>
internal class WidthEqualFilter : LengthConditionBase, ICssFilter
{
    public WidthEqualFilter(CssTokenReader name, CssTokenReader value)
        : base(name, value)
    {
    }

    /// <summary>
    /// Exact pixel equality on the converted length, so a length of 800px matches only a viewport
    /// that is exactly 800 pixels wide.
    /// </summary>
    public override bool IsWidthEqual(EvaluationContext context)
    {
        return GetLength().ToPixels() == context.GetViewportSize().Width;
    }
}


internal class ChildCountFilter : CountConditionBase, ICssFilter
{
    /// <summary>
    /// Negative counts are rejected while parsing, with a ParseException that carries the value
    /// reader.
    /// </summary>
    public ChildCountFilter(CssTokenReader name, CssTokenReader value)
        : base(name, value)
    {
        if (GetValue() < 0)
        {
            throw new ParseException(value);
        }
    }

    /// <summary>
    /// Form with no value, which passes 0 to the base so that IsCountMatch takes its zero branch.
    /// </summary>
    public ChildCountFilter(CssTokenReader name)
        : base(name, 0)
    {
    }

    public override bool IsCountMatch(EvaluationContext context)
    {
        // A count of 0, including the valueless form, matches any target with at least one item: a
        // target count of 3 gives 3 > 0, true, and a count of 0 gives false.
        if (GetValue() == 0)
        {
            return context.GetTarget().GetCount() > GetValue();
        }

        // Any other value must match exactly, so a value of 2 matches only a target count of 2.
        return context.GetTarget().GetCount() == GetValue();
    }
}


internal class WidthAtMostFilter : WidthEqualFilter
{
    public WidthAtMostFilter(CssTokenReader name, CssTokenReader value)
        : base(name, value)
    {
    }

    /// <summary>
    /// Matches when the length in pixels is no larger than the viewport width: 600px against an
    /// 800-pixel viewport gives 600 &lt;= 800, true, while against a 500-pixel viewport it gives
    /// false.
    /// </summary>
    public override bool IsWidthEqual(EvaluationContext context)
    {
        return GetLength().ToPixels() <= context.GetViewportSize().Width;
    }
}


internal class WidthAtLeastFilter : WidthEqualFilter
{
    public WidthAtLeastFilter(CssTokenReader name, CssTokenReader value)
        : base(name, value)
    {
    }

    /// <summary>
    /// Matches when the length is at least the viewport width: 600px against a 500-pixel viewport
    /// is true, and against an 800-pixel viewport it is false. Equal widths match here and in
    /// WidthAtMostFilter alike.
    /// </summary>
    public override bool IsWidthEqual(EvaluationContext context)
    {
        return GetLength().ToPixels() >= context.GetViewportSize().Width;
    }
}


internal class ContentWidthAtLeastFilter : TargetWidthCondition
{
    public ContentWidthAtLeastFilter(CssTokenReader name, CssTokenReader value)
        : base(name, value)
    {
    }

    /// <summary>
    /// Same comparison as WidthAtLeastFilter, but made against the content size from the context
    /// instead of the viewport size.
    /// </summary>
    public override bool IsContentWidthAtLeast(EvaluationContext context)
    {
        return GetLength().ToPixels() >= context.GetContentSize().Width;
    }
}


internal class AndFilter : CompositeFilterBase, ICssFilter
{
    public AndFilter(ICssFilter left, ICssFilter right)
    {
        Left = left;
        Right = right;
    }

    /// <summary>
    /// Short-circuits: when Left fails, Right.Evaluate is never called, so any work done by Right
    /// is skipped.
    /// </summary>
    public override bool Matches(EvaluationContext context)
    {
        if (Left.Evaluate(context))
        {
            return Right.Evaluate(context);
        }

        return false;
    }

    public override string ToString()
    {
        int key = 7;
        // string.Concat on objects calls ToString on each operand, so nested filters render
        // recursively, with the string PdfNamedAction.DecryptString returns for key 7 placed
        // between the two sides.
        return string.Concat((object)Left, (object)PdfNamedAction.DecryptString("", key), (object)Right);
    }
}

/// <summary>
/// Converts between TextTransform values and their keyword text or CSS tokens.
/// </summary>
internal class TextTransformConverter : KeywordConverterBase<TextTransform>
{
    /// <summary>
    /// Each of the five known values returns the string DecryptString gives for key 1; any other
    /// value falls through to the ArgumentException.
    /// </summary>
    public override string Format(TextTransform value)
    {
        int key = 1;
        switch (value)
        {
            case TextTransform.Capitalize:
                return PdfNamedAction.DecryptString("", key);
            case TextTransform.Uppercase:
                return PdfNamedAction.DecryptString("", key);
            case TextTransform.Lowercase:
                return PdfNamedAction.DecryptString("", key);
            case TextTransform.None:
                return PdfNamedAction.DecryptString("", key);
            case TextTransform.FullWidth:
                return PdfNamedAction.DecryptString("", key);
        }

        throw new ArgumentException(PdfNamedAction.DecryptString("", key));
    }

    public override bool TryParseText(string text, out TextTransform result)
    {
        int key = 17;
        // ToLower uses the current culture, and null text throws NullReferenceException here
        // before any comparison is made.
        string lower = text.ToLower();
        // Checks run in order and return at the first equal string.
        if (lower == PdfNamedAction.DecryptString("", key))
        {
            result = TextTransform.Capitalize;
            return true;
        }

        if (lower == PdfNamedAction.DecryptString("", key))
        {
            result = TextTransform.Lowercase;
            return true;
        }

        if (lower == PdfNamedAction.DecryptString("", key))
        {
            result = TextTransform.None;
            return true;
        }

        if (lower == PdfNamedAction.DecryptString("", key))
        {
            result = TextTransform.Uppercase;
            return true;
        }

        if (lower == PdfNamedAction.DecryptString("", key))
        {
            result = TextTransform.FullWidth;
            return true;
        }

        // No match throws instead of returning false, so callers must handle ArgumentException for
        // unknown text.
        throw new ArgumentException(PdfNamedAction.DecryptString("", key));
    }

    public override bool TryParseToken(CssTokenReader reader, out TextTransform result)
    {
        // Only the type of the reader's current token is inspected, not its text.
        TokenType type = reader.GetTokenType();
        switch (type)
        {
            case TokenType.KeywordNone:
                result = TextTransform.None;
                return true;
            case TokenType.KeywordCapitalize:
                result = TextTransform.Capitalize;
                return true;
            case TokenType.KeywordUppercase:
                result = TextTransform.Uppercase;
                return true;
            case TokenType.KeywordLowercase:
                result = TextTransform.Lowercase;
                return true;
            case TokenType.KeywordFullWidth:
                result = TextTransform.FullWidth;
                return true;
        }

        // An unrecognized token returns false and leaves result as Capitalize, so callers must
        // check the return value before using result.
        result = TextTransform.Capitalize;
        return false;
    }
}


internal class MarqueeSpeedConverter : KeywordConverterBase<MarqueeSpeed>
{
    /// <summary>
    /// Format maps the three speeds to strings from DecryptString with key 8, and any other value
    /// throws ArgumentException.
    /// </summary>
    public override string Format(MarqueeSpeed value)
    {
        int key = 8;
        switch (value)
        {
            case MarqueeSpeed.Slow:
                return PdfNamedAction.DecryptString("", key);
            case MarqueeSpeed.Normal:
                return PdfNamedAction.DecryptString("", key);
            case MarqueeSpeed.Fast:
                return PdfNamedAction.DecryptString("", key);
        }

        throw new ArgumentException(PdfNamedAction.DecryptString("", key));
    }

    public override bool TryParseToken(CssTokenReader reader, out MarqueeSpeed result)
    {
        TokenType type = reader.GetTokenType();
        switch (type)
        {
            case TokenType.KeywordNormal:
                result = MarqueeSpeed.Normal;
                return true;
            case TokenType.KeywordSlow:
                result = MarqueeSpeed.Slow;
                return true;
            case TokenType.KeywordFast:
                result = MarqueeSpeed.Fast;
                return true;
        }

        // An unrecognized token returns false and leaves result as Slow.
        result = MarqueeSpeed.Slow;
        return false;
    }

    public override bool TryParseText(string text, out MarqueeSpeed result)
    {
        int key = 6;
        // Like the other converters, this lowercases the text first and throws ArgumentException
        // when none of the three checks matches.
        string lower = text.ToLower();
        if (lower == PdfNamedAction.DecryptString("", key))
        {
            result = MarqueeSpeed.Slow;
            return true;
        }

        if (lower == PdfNamedAction.DecryptString("", key))
        {
            result = MarqueeSpeed.Normal;
            return true;
        }

        if (lower == PdfNamedAction.DecryptString("", key))
        {
            result = MarqueeSpeed.Fast;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.DecryptString("", key));
    }
}


internal class DropInitialBeforeAdjustConverter : KeywordConverterBase<DropInitialBeforeAdjust>
{
    /// <summary>
    /// Built on the first TryParseText call and shared by every instance afterwards; it maps
    /// lowercase text to an index from 0 to 5, which the switch below turns into an enum value.
    /// </summary>
    private static Dictionary<string, int> textLookup;

    public override string Format(DropInitialBeforeAdjust value)
    {
        int key = 18;
        switch (value)
        {
            case DropInitialBeforeAdjust.BeforeEdge:
                return PdfNamedAction.DecryptString("", key);
            case DropInitialBeforeAdjust.TextBeforeEdge:
                return PdfNamedAction.DecryptString("", key);
            case DropInitialBeforeAdjust.Central:
                return PdfNamedAction.DecryptString("", key);
            case DropInitialBeforeAdjust.Middle:
                return PdfNamedAction.DecryptString("", key);
            case DropInitialBeforeAdjust.Hanging:
                return PdfNamedAction.DecryptString("", key);
            case DropInitialBeforeAdjust.Mathematical:
                return PdfNamedAction.DecryptString("", key);
        }

        throw new ArgumentException(PdfNamedAction.DecryptString("", key));
    }

    public override bool TryParseText(string text, out DropInitialBeforeAdjust result)
    {
        int key = 4;
        string lower = text.ToLower();
        // Built only once; later calls reuse the cached table instead of rebuilding it.
        if (textLookup == null)
        {
            Dictionary<string, int> lookup = new Dictionary<string, int>(6);
            lookup.Add(PdfNamedAction.DecryptString("", key), 0);
            lookup.Add(PdfNamedAction.DecryptString("", key), 1);
            lookup.Add(PdfNamedAction.DecryptString("", key), 2);
            lookup.Add(PdfNamedAction.DecryptString("", key), 3);
            lookup.Add(PdfNamedAction.DecryptString("", key), 4);
            lookup.Add(PdfNamedAction.DecryptString("", key), 5);
            textLookup = lookup;
        }

        int index;
        // Indexes follow the order of the Add calls above, from 0 for BeforeEdge through 5 for
        // Mathematical; a lookup miss falls through to the ArgumentException.
        if (textLookup.TryGetValue(lower, out index))
        {
            switch (index)
            {
                case 0:
                    result = DropInitialBeforeAdjust.BeforeEdge;
                    return true;
                case 1:
                    result = DropInitialBeforeAdjust.TextBeforeEdge;
                    return true;
                case 2:
                    result = DropInitialBeforeAdjust.Central;
                    return true;
                case 3:
                    result = DropInitialBeforeAdjust.Middle;
                    return true;
                case 4:
                    result = DropInitialBeforeAdjust.Hanging;
                    return true;
                case 5:
                    result = DropInitialBeforeAdjust.Mathematical;
                    return true;
            }
        }

        throw new ArgumentException(PdfNamedAction.DecryptString("", key));
    }

    public override bool TryParseToken(CssTokenReader reader, out DropInitialBeforeAdjust result)
    {
        // The cases are listed in a different order from the enum, which does not matter because
        // each case returns on its own.
        TokenType type = reader.GetTokenType();
        switch (type)
        {
            case TokenType.KeywordMiddle:
                result = DropInitialBeforeAdjust.Middle;
                return true;
            case TokenType.KeywordHanging:
                result = DropInitialBeforeAdjust.Hanging;
                return true;
            case TokenType.KeywordMathematical:
                result = DropInitialBeforeAdjust.Mathematical;
                return true;
            case TokenType.KeywordCentral:
                result = DropInitialBeforeAdjust.Central;
                return true;
            case TokenType.KeywordTextBeforeEdge:
                result = DropInitialBeforeAdjust.TextBeforeEdge;
                return true;
            case TokenType.KeywordBeforeEdge:
                result = DropInitialBeforeAdjust.BeforeEdge;
                return true;
        }

        // An unrecognized token returns false and leaves result as BeforeEdge, so the return value
        // must be checked first.
        result = DropInitialBeforeAdjust.BeforeEdge;
        return false;
    }
}
