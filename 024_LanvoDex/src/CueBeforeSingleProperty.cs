/*
 * Parses the cue-before property into an InlineSimpleProperty. The value is either the keyword
 * none or a url that resolves to an attribute string. Default is the none form.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CueBeforeSingleProperty : CssPropertyGeneric<InlineSimpleProperty>
{
    private CueBeforeSingleProperty()
    {
        
    }
    internal CueBeforeSingleProperty(CssTerm term, IList<CssTerm> listTerms)
        : base(PropertyType.CueBefore, term, listTerms)
    {

    }

    internal CueBeforeSingleProperty(InlineSimpleProperty inlineSimpleProperty)
        : base(PropertyType.CueBefore, inlineSimpleProperty)
    {

    }

    /// <summary>
    /// Only the resolver's current term is checked. none returns the shared none form at once.
    /// Anything that is not a url fails on the property's Term. A url that CssUrlAttribute cannot
    /// resolve fails on the url term itself.
    /// </summary>
    internal override InlineSimpleProperty Parse(IList<CssTerm> listTerms)
    {
        GeneralResolver generalResolver = new GeneralResolver(Term, listTerms);
        CssTerm term = generalResolver.CurrentTerm;
        if (term.GetTermType() == TokenType.KeywordNone)
            return InlineSimpleProperty.NoneProperty();
        if (term.GetTermType() != TokenType.Url)
            throw new CssParseException(Term);
        string attr;
        CssUrlAttribute cssUrlAttribute = new CssUrlAttribute();
        // The resolved string is kept together with the original term in the result.
        if (cssUrlAttribute.Resolve(term, out attr))
            return new InlineSimpleProperty(term, attr);
        throw new CssParseException(term);
    }

    protected override CssPropertyGeneric<InlineSimpleProperty> CreateInstance()
    {
        return new CueBeforeSingleProperty();
    }

    public static CueBeforeSingleProperty Default
    {
        get { return new CueBeforeSingleProperty(InlineSimpleProperty.NoneProperty()); }
    }
}
