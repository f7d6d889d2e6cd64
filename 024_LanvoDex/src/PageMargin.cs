/*
 * Holds a page margin as a horizontal part and a vertical part built from one or two CSS terms.
 * The keywords left/right and top/bottom fix the axis. Other terms fill horizontal first and then
 * vertical. Any axis still unset falls back to spr4926.yse(). CreateDefault builds the all-default
 * value directly.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

internal class PageMargin : spr3868
{
    private spr4926 horizontal;
    private spr4926 vertical;

    internal PageMargin(IList<CssTerm> terms) : base(terms[0])
    {
        // One term sets one axis. Three or more terms raise CssParseException, reported at the
        // third term.
        if (terms.Count == 1)
        {
            this.AddComponent(terms[0]);
        }
        else if (terms.Count != 2)
        {
            throw new CssParseException(terms[2]);
        }
        else
        {
            this.AddComponent(terms[0]);
            this.AddComponent(terms[1]);
        }

        if (this.horizontal == null)
        {
            this.horizontal = spr4926.yse();
        }

        if (this.vertical == null)
        {
            this.vertical = spr4926.yse();
        }
    }

    private static bool IsHorizontalKeyword(CssTerm term)
    {
        return ((term.yrc() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft) ||
            (term.yrc() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight));
    }

    private static bool IsVerticalKeyword(CssTerm term)
    {
        return ((term.yrc() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop) ||
            (term.yrc() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom));
    }

    private void AddComponent(CssTerm term)
    {
        // "10 20" gives horizontal 10 and vertical 20. "top 10" gives vertical top, then
        // horizontal 10. "left 10" gives horizontal left, then vertical 10. A later keyword
        // overwrites an earlier value on the same axis.
        if (IsHorizontalKeyword(term))
        {
            horizontal = new spr4926(term);
        }
        else if (IsVerticalKeyword(term))
        {
            vertical = new spr4926(term);
        }
        else
        {
            if (this.horizontal == null)
            {
                horizontal = new spr4926(term);
            }
            else
            {
                vertical = new spr4926(term);
            }
        }
    }

    /// <summary>
    /// Used by CreateDefault. The base gets CssTerm.yre() because there is no source term.
    /// </summary>
    private PageMargin(spr4926 horizontal, spr4926 vertical) : base(CssTerm.yre())
    {
        this.horizontal = horizontal;
        this.vertical = vertical;
    }

    [SpecialName]
    protected override string Format()
    {
        StringBuilder builder = new StringBuilder();
        // The two parts are written back to back with no separator.
        builder.AppendFormat("{0}{1}", Horizontal(), Vertical());
        return builder.ToString();
    }

    [SpecialName]
    public spr4926 Horizontal()
    {
        return this.horizontal;
    }

    [SpecialName]
    public spr4926 Vertical()
    {
        return this.vertical;
    }

    [SpecialName]
    public static PageMargin CreateDefault()
    {
        return new PageMargin(spr4926.yse(), spr4926.yse());
    }
}
