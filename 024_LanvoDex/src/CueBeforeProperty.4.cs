/*
 * Parses cue-before, which accepts either the none keyword or a url. ParseValue reads the
 * resolver's current term. None yields CueBeforeValue.None; a url is passed to UrlParser and
 * stored together with its term. Any other token is rejected, and Default is the none value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class CueBeforeProperty : CssProperty<CueBeforeValue>
{
    internal CueBeforeProperty(CssTerm nameTerm, IList<CssTerm> terms) : base(PropertyType.CueBefore, nameTerm, terms)
    {
    }

    private CueBeforeProperty()
    {
    }

    internal CueBeforeProperty(CueBeforeValue value) : base(PropertyType.CueBefore, value)
    {
    }

    internal override CueBeforeValue ParseValue(IList<CssTerm> terms)
    {
        CssValueResolver resolver = new CssValueResolver(GetNameTerm(), terms);
        var term = resolver.Current();
        // A token that is neither none nor url fails at the property name, while a url that
        // UrlParser cannot read fails at the url term itself.
        if (term.GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
        {
            if (term.GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.Url)
            {
                throw new ParseException(GetNameTerm());
            }
            var parser = new UrlParser();
            if (!parser.TryParse(term, out string url))
            {
                throw new ParseException(term);
            }
            return new CueBeforeValue(term, url);
        }
        return CueBeforeValue.None();
    }

    protected override CssProperty<CueBeforeValue> CreateEmpty()
    {
        return new CueBeforeProperty();
    }

    public static CueBeforeProperty Default()
    {
        return new CueBeforeProperty(CueBeforeValue.None());
    }
}
