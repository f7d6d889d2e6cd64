using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantEastAsianCssParser : ValueParser2<FontVariantEastAsian>
{
    public override string Format(FontVariantEastAsian input)
    {
        switch (input)
        {
            case FontVariantEastAsian.Normal:
                return Specification.KeywordNormal;
            case FontVariantEastAsian.Jis78:
                return Specification.KeywordJis78;
            case FontVariantEastAsian.Jis83:
                return Specification.KeywordJis83;
            case FontVariantEastAsian.Jis90:
                return Specification.KeywordJis90;
            case FontVariantEastAsian.Jis04:
                return Specification.KeywordJis04;
            case FontVariantEastAsian.Simplified:
                return Specification.KeywordSimplified;
            case FontVariantEastAsian.Traditional:
                return Specification.KeywordTraditional;
            case FontVariantEastAsian.FullWidth:
                return Specification.KeywordFullWidth;
            case FontVariantEastAsian.ProportionalWidth:
                return Specification.KeywordProportionalWidth;
            case FontVariantEastAsian.Ruby:
                return Specification.KeywordRuby;
            default:
                break;
        }
        // Any value without its own case ends here and throws ArgumentException with
        // Specification.EOOPS, including a number cast to the enum or a combination of members.
        throw new ArgumentException(Specification.EOOPS);
    }

    public override bool TryParse(string input, out FontVariantEastAsian value)
    {
        // The input is lowercased with culture-sensitive ToLower and then compared with exact ==
        // against the ten keywords in order, and the first match sets the value. A null input
        // throws NullReferenceException here.
        string key = input.ToLower();
        if (key == Specification.KeywordNormal)
        {
            value = FontVariantEastAsian.Normal;
            return true;
        }
        if (key == Specification.KeywordJis78)
        {
            value = FontVariantEastAsian.Jis78;
            return true;
        }
        if (key == Specification.KeywordJis83)
        {
            value = FontVariantEastAsian.Jis83;
            return true;
        }
        if (key == Specification.KeywordJis90)
        {
            value = FontVariantEastAsian.Jis90;
            return true;
        }
        if (key == Specification.KeywordJis04)
        {
            value = FontVariantEastAsian.Jis04;
            return true;
        }
        if (key == Specification.KeywordSimplified)
        {
            value = FontVariantEastAsian.Simplified;
            return true;
        }
        if (key == Specification.KeywordTraditional)
        {
            value = FontVariantEastAsian.Traditional;
            return true;
        }
        if (key == Specification.KeywordFullWidth)
        {
            value = FontVariantEastAsian.FullWidth;
            return true;
        }
        if (key == Specification.KeywordProportionalWidth)
        {
            value = FontVariantEastAsian.ProportionalWidth;
            return true;
        }
        if (key == Specification.KeywordRuby)
        {
            value = FontVariantEastAsian.Ruby;
            return true;
        }
        // This line is reached only when none of the ten keywords matched, so the method returns
        // true or throws and never returns false.
        throw new ArgumentException(Specification.EOOPS);
    }

    public override bool TryParse(Token input, out FontVariantEastAsian value)
    {
        // Only the token's Kind is matched, so the token's text and casing play no part in this
        // overload.
        switch (input.Kind)
        {
            case TokenType.KeywordNormal:
                value = FontVariantEastAsian.Normal;
                return true;
            case TokenType.KeywordJis78:
                value = FontVariantEastAsian.Jis78;
                return true;
            case TokenType.KeywordJis83:
                value = FontVariantEastAsian.Jis83;
                return true;
            case TokenType.KeywordJis90:
                value = FontVariantEastAsian.Jis90;
                return true;
            case TokenType.KeywordJis04:
                value = FontVariantEastAsian.Jis04;
                return true;
            case TokenType.KeywordSimplified:
                value = FontVariantEastAsian.Simplified;
                return true;
            case TokenType.KeywordTraditional:
                value = FontVariantEastAsian.Traditional;
                return true;
            case TokenType.KeywordFullWidth:
                value = FontVariantEastAsian.FullWidth;
                return true;
            case TokenType.KeywordProportionalWidth:
                value = FontVariantEastAsian.ProportionalWidth;
                return true;
            case TokenType.KeywordRuby:
                value = FontVariantEastAsian.Ruby;
                return true;
            default:
                break;
        }
        // Normal fills the out parameter on a miss, and Normal is also a legitimate parsed result,
        // so callers must rely on the false return to detect failure.
        value = FontVariantEastAsian.Normal;
        return false;
    }
}
