/// <summary>
/// Turns the tokens of a border shorthand into a list of border component values, with one
/// component added per matching type for every token. ParseBorderTokens sorts each token into one
/// of three groups by token type: numeric lengths and width keywords, identifiers and hex colors,
/// or line-style keywords. Each group wraps the token in its own four component types, all sharing
/// the parser's source term. Any other token type stops parsing with CssParseException.
/// CreateDefaultValues supplies one default for each of the twelve component types, and
/// CreateParser hands out a fresh, termless instance.
/// </summary>
internal class BorderPropertyParser : CssPropertyBase
{
    /// <summary>
    /// Fixes the property type to Border and passes the source term and raw terms on to the base.
    /// </summary>
    internal BorderPropertyParser(CssTerm sourceTerm, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Border, sourceTerm, terms)
    { }
    /// <summary>
    /// Builds an instance with no terms; it is used only by CreateParser.
    /// </summary>
    private BorderPropertyParser()
    { }
    /// <summary>
    /// Appends to the caller's list and returns that same list, so an empty token list returns it
    /// unchanged; for example "1px solid" adds four width-group components and then four
    /// style-group components, eight in all.
    /// </summary>
    protected override CssComponentList ParseBorderTokens(System.Collections.Generic.IList<CssTerm> tokens, CssComponentList components)
    {
        foreach (CssTerm term in tokens)
        {
            LanvoDex.General.Paper.Css.Parser.TokenType tokenType = term.GetTokenType();
            switch (tokenType)
            {
                // Plain numbers, every length unit and the thin, medium and thick keywords fall
                // into this group.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Number:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThin:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThick:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
                    // Each component gets a one-element array holding only the current term, so
                    // every token is wrapped on its own.
                    components.Add(new BorderTopWidthProperty(GetSourceTerm(), new[] { term }));
                    components.Add(new BorderWidthSetting(GetSourceTerm(), new[] { term }));
                    components.Add(new BorderWidthKeyword(GetSourceTerm(), new[] { term }));
                    components.Add(new BorderRadiusValue(GetSourceTerm(), new[] { term }));
                    break;
                // Identifiers and hex colors share this group.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                    components.Add(new BorderColorKeyword(GetSourceTerm(), new[] { term }));
                    components.Add(new BorderColorSetting(GetSourceTerm(), new[] { term }));
                    components.Add(new BorderSpacingValue(GetSourceTerm(), new[] { term }));
                    components.Add(new BorderCornerValue(GetSourceTerm(), new[] { term }));
                    break;
                // The ten line-style keywords, from none to outset, fall into this group.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGroove:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRidge:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInset:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOutset:
                    components.Add(new BorderStyleValue(GetSourceTerm(), new[] { term }));
                    components.Add(new BorderColorValue(GetSourceTerm(), new[] { term }));
                    components.Add(new BorderStyleSetting(GetSourceTerm(), new[] { term }));
                    components.Add(new BorderImageValue(GetSourceTerm(), new[] { term }));
                    break;
                // Url goes to the same throw as any unlisted type; components added for earlier
                // tokens are already in the caller's list when the exception leaves.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
                default:
                    throw new CssParseException(term);
            }
        }
        return components;
    }
    protected override CssComponentList CreateDefaultValues()
    {
        // Builds a new list on each call, with each default made by that component type's
        // CreateDefault; this order differs from the order in which parsing adds components.
        CssComponentList defaults = new CssComponentList();
        defaults.Add(BorderTopWidthProperty.CreateDefault());
        defaults.Add(BorderWidthKeyword.CreateDefault());
        defaults.Add(BorderRadiusValue.CreateDefault());
        defaults.Add(BorderWidthSetting.CreateDefault());
        defaults.Add(BorderColorKeyword.CreateDefault());
        defaults.Add(BorderSpacingValue.CreateDefault());
        defaults.Add(BorderCornerValue.CreateDefault());
        defaults.Add(BorderColorSetting.CreateDefault());
        defaults.Add(BorderStyleValue.CreateDefault());
        defaults.Add(BorderStyleSetting.CreateDefault());
        defaults.Add(BorderImageValue.CreateDefault());
        defaults.Add(BorderColorValue.CreateDefault());
        return defaults;
    }
    protected override CssProperty<CssPropertyValue> CreateParser()
    {
        // Uses the private constructor, so the new parser has no source term or terms.
        return new BorderPropertyParser();
    }
}
