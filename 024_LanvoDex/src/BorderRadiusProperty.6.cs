/*
 * Expands a border-radius shorthand into four per-corner declarations. ApplyBorderRadius splits
 * the terms at one slash into horizontal and vertical radii and expands each side to four with
 * ExpandToFour. When there is no slash part, the horizontal radii are used for both sides.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRadiusProperty : CssListPropertyBase
{
    internal BorderRadiusProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.BorderRadius, term, terms)
    {
    }

    private BorderRadiusProperty()
    {
    }

    /// <summary>
    /// Each corner declaration gets a pair of horizontal and vertical radius at the same index. For
    /// example, 10px 20px / 5px expands to horizontal [10px, 20px, 10px, 20px] and vertical [5px,
    /// 5px, 5px, 5px], so the second declaration gets (10px, 5px).
    /// </summary>
    protected override DeclarationList ApplyBorderRadius(IList<CssTerm> terms, DeclarationList declarations)
    {
        if (terms.Count == 0)
        {
            throw new CssParseException(jea());
        }
        IList<CssTerm> horizontal = new List<CssTerm>();
        IList<CssTerm> vertical = new List<CssTerm>();
        bool beforeSlash = true;
        foreach (CssTerm term in terms)
        {
            // Only the first slash switches to vertical radii; a second slash throws at that term.
            if (term.yqj() == TokenType.OperatorDevide)
            {
                if (beforeSlash)
                {
                    beforeSlash = false;
                    continue;
                }
                throw new CssParseException(term);
            }
            if (beforeSlash)
            {
                horizontal.Add(term);
            }
            else
            {
                vertical.Add(term);
            }
        }
        // The fifth term on either side is the one reported, so at most four radii reach
        // ExpandToFour and CopyTo fits its four-slot array.
        if (horizontal.Count > 4)
        {
            throw new CssParseException(horizontal[4]);
        }
        if (vertical.Count > 4)
        {
            throw new CssParseException(vertical[4]);
        }
        horizontal = ExpandToFour(horizontal);
        if (vertical.Count == 0)
        {
            // Both sides then share one list, so every corner gets equal horizontal and vertical
            // radii.
            vertical = horizontal;
        }
        else
        {
            vertical = ExpandToFour(vertical);
        }
        declarations.Add(new spr3265(jea(), new CssTerm[] { horizontal[0], vertical[0] }));
        declarations.Add(new spr3547(jea(), new CssTerm[] { horizontal[1], vertical[1] }));
        declarations.Add(new spr6721(jea(), new CssTerm[] { horizontal[2], vertical[2] }));
        declarations.Add(new spr2666(jea(), new CssTerm[] { horizontal[3], vertical[3] }));
        return declarations;
    }

    /// <summary>
    /// Fills the missing slots by the box-side pattern: one value gives [a, a, a, a], two give [a,
    /// b, a, b], three give [a, b, c, b], and four are copied unchanged.
    /// </summary>
    private static IList<CssTerm> ExpandToFour(IList<CssTerm> values)
    {
        var array = new CssTerm[4];
        values.CopyTo(array, 0);
        switch (values.Count)
        {
            case 1:
                CssTerm term = values[0];
                array[3] = (array[2] = (array[1] = term));
                break;
            case 2:
                array[2] = values[0];
                array[3] = values[1];
                break;
            case 3:
                array[3] = values[1];
                break;
        }
        return array;
    }

    protected override DeclarationList GetDefaultDeclarations()
    {
        return new DeclarationList()
        {
            spr3265.amzd(),
            spr3547.skk(),
            spr6721.alcb(),
            spr2666.alcc()
        };
    }

    protected override CssPropertyGeneric<CssPropertyValue> CreateInstance()
    {
        return new BorderRadiusProperty();
    }
}
