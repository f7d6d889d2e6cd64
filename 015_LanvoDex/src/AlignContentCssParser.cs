/*
 * Converts between AlignContent values and their CSS keyword text, and also reads the same six
 * values from lexer tokens. Format and both TryParse overloads cover the same six members, and
 * each pairs one enum member with one Specification keyword string and one TokenType. The string
 * overload is strict and throws on unknown text. The token overload instead signals a non-matching
 * token by returning false.
 */
using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AlignContentCssParser : ValueParser2<AlignContent>
{
    public override string Format(AlignContent input)
    {
        switch (input)
        {
            case AlignContent.FlexStart:
                return Specification.KeywordFlexStart;
            case AlignContent.FlexEnd:
                return Specification.KeywordFlexEnd;
            case AlignContent.Center:
                return Specification.KeywordCenter;
            case AlignContent.SpaceBetween:
                return Specification.KeywordSpaceBetween;
            case AlignContent.SpaceAround:
                return Specification.KeywordSpaceAround;
            case AlignContent.Stretch:
                return Specification.KeywordStretch;
            default:
                break;
        }
        // Any value outside the six named members ends here, such as a number cast to
        // AlignContent, and the error text is Specification.EOOPS.
        throw new ArgumentException(Specification.EOOPS);
    }

    public override bool TryParse(string input, out AlignContent value)
    {
        // The input is lowercased with ToLower, which follows the current culture, and is then
        // compared with == against each keyword in turn; a null input throws
        // NullReferenceException here, before any comparison.
        string key = input.ToLower();
        if (key == Specification.KeywordFlexStart)
        {
            value = AlignContent.FlexStart;
            return true;
        }
        if (key == Specification.KeywordFlexEnd)
        {
            value = AlignContent.FlexEnd;
            return true;
        }
        if (key == Specification.KeywordCenter)
        {
            value = AlignContent.Center;
            return true;
        }
        if (key == Specification.KeywordSpaceBetween)
        {
            value = AlignContent.SpaceBetween;
            return true;
        }
        if (key == Specification.KeywordSpaceAround)
        {
            value = AlignContent.SpaceAround;
            return true;
        }
        if (key == Specification.KeywordStretch)
        {
            value = AlignContent.Stretch;
            return true;
        }
        // Text matching none of the six keywords throws instead of returning false, so this
        // overload either returns true or throws.
        throw new ArgumentException(Specification.EOOPS);
    }

    public override bool TryParse(Token input, out AlignContent value)
    {
        // Only the token's Kind is examined, so neither its text nor its casing affects the
        // result.
        switch (input.Kind)
        {
            case TokenType.KeywordFlexStart:
                value = AlignContent.FlexStart;
                return true;
            case TokenType.KeywordFlexEnd:
                value = AlignContent.FlexEnd;
                return true;
            case TokenType.KeywordCenter:
                value = AlignContent.Center;
                return true;
            case TokenType.KeywordSpaceBetween:
                value = AlignContent.SpaceBetween;
                return true;
            case TokenType.KeywordSpaceAround:
                value = AlignContent.SpaceAround;
                return true;
            case TokenType.KeywordStretch:
                value = AlignContent.Stretch;
                return true;
            default:
                break;
        }
        // FlexStart only fills the out parameter, and FlexStart is also a real parsed result, so
        // callers must check the false return before using the value.
        value = AlignContent.FlexStart;
        return false;
    }
}
