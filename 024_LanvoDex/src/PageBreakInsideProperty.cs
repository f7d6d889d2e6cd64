/*
 * Holds the page-break-inside value as an enum property whose default is PageBreak.Auto. It
 * overrides ParseValue2 so that only the auto and avoid keywords are accepted.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PageBreakInsideProperty : StructCssProperty<PageBreak>
{
    internal PageBreakInsideProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.PageBreakInside, token, tokens)
    {
    }

    internal PageBreakInsideProperty(PageBreak value) : base(PropertyType.PageBreakInside, value)
    {
    }

    private PageBreakInsideProperty() : base()
    {
    }

    internal override EnumPropertyValue<PageBreak> ParseValue2(IList<CssTokenReader> tokens)
    {
        TokenReader reader = new TokenReader(jrp(), tokens);
        reader.adwl();
        // jrq runs before any check, so it sees adwk's result even when the token is later
        // rejected.
        jrq(reader.adwk());
        TokenType tokenType = reader.adwj().zcw();
        // The token type filter comes first: any token other than the auto or avoid keyword throws
        // before enum resolution is tried.
        if (tokenType != TokenType.KeywordAuto && tokenType != TokenType.KeywordAvoid)
        {
            throw new UrlParseException(reader.adwj());
        }
        PageBreak pageBreak;
        // Resolution into PageBreak can still fail for an allowed token type, and that case also
        // throws UrlParseException.
        if (!new ValueTypeResolver<PageBreak>().__n5feceb66ffc86f38d952786c(reader.adwj(), out pageBreak))
        {
            throw new UrlParseException(reader.adwj());
        }
        return new EnumPropertyValue<PageBreak>(reader.adwj(), pageBreak);
    }

    protected override TypedCssProperty<EnumPropertyValue<PageBreak>> CreateEmpty9()
    {
        return new PageBreakInsideProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static PageBreakInsideProperty CreateAutoPageBreak()
    {
        return new PageBreakInsideProperty(PageBreak.Auto);
    }
}
