/*
 * Expands the rest shorthand into a RestBeforeProperty and a RestAfterProperty. ParseValues takes
 * one or two terms. CreateDefaultValues builds the pair from each longhand's own default factory.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RestProperty : ShorthandPropertyBase
{
    internal RestProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Rest, term, terms)
    {
    }

    private RestProperty()
    {
    }

    /// <summary>
    /// An empty term list throws CssParseException. One term is copied to both longhands. Two terms
    /// split in order, before then after. A third term throws CssParseException for that term.
    /// </summary>
    protected override CssDeclarationList ParseValues(IList<CssTerm> terms, CssDeclarationList declarations)
    {
        if (terms.Count == 0)
            throw new CssParseException(ivk());

        if (terms.Count == 1)
        {
            declarations.Add(new RestBeforeProperty(ivk(), new CssTerm[] { terms[0] }));
            declarations.Add(new RestAfterProperty(ivk(), new CssTerm[] { terms[0] }));
        }
        else if (terms.Count == 2)
        {
            declarations.Add(new RestBeforeProperty(ivk(), new CssTerm[] { terms[0] }));
            declarations.Add(new RestAfterProperty(ivk(), new CssTerm[] { terms[1] }));
        }
        else
        {
            throw new CssParseException(terms[2]);
        }

        return declarations;
    }

    protected override CssDeclarationList CreateDefaultValues()
    {
        CssDeclarationList declarations = new CssDeclarationList();
        declarations.Add(RestBeforeProperty.ivy());
        declarations.Add(RestAfterProperty.ajiq());
        return declarations;
    }

    protected override CssPropertyBase<IPropertyBase> CreateEmpty()
    {
        return new RestProperty();
    }
}
