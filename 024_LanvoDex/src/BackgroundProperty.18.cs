/// <summary>
/// Parses a background shorthand by sorting each token, by its token type, into four buckets:
/// colour-like tokens, line keywords, style keywords and skip keywords. Any other token type aborts
/// the parse. After the loop, the method appends one component per non-empty bucket to the caller's
/// result list, in a fixed bucket order. GetDefaultComponents supplies one default component per
/// bucket in that same order. The parameterless Parse returns a fresh instance built through the
/// private constructor.
/// </summary>
internal class BackgroundProperty : CssPropertyBase
{
    internal BackgroundProperty(ComponentValue value, System.Collections.Generic.IList<ComponentValue> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, value, values) { }
    private BackgroundProperty() { }

    /// <summary>
    /// Input order only matters within a bucket. For example, tokens [Underline, Hexcolor, Solid]
    /// give color=[Hexcolor], line=[Underline] and style=[Solid], so the result gains
    /// ObjectComponent, then ListComponent, then InkComponent.
    /// </summary>
    protected override ComponentList Parse(System.Collections.Generic.IList<ComponentValue> tokens, ComponentList result) {
        // An empty token list throws here, before any bucket is created, so the result is never
        // returned unchanged.
        if (tokens.Count == 0) 
        {
            throw new CssSyntaxException(isz());
        }
        System.Collections.Generic.IList<ComponentValue> color = new System.Collections.Generic.List<ComponentValue>();
        System.Collections.Generic.IList<ComponentValue> line = new System.Collections.Generic.List<ComponentValue>();
        System.Collections.Generic.IList<ComponentValue> style = new System.Collections.Generic.List<ComponentValue>();
        System.Collections.Generic.IList<ComponentValue> skip = new System.Collections.Generic.List<ComponentValue>();
        int i = 0;
        while (i < tokens.Count) 
        {
            ComponentValue token = tokens[i];
            LanvoDex.General.Paper.Css.Parser.TokenType type = token.wwz();
            switch (type) 
            {
                // Ident tokens share the bucket with hex and named colour tokens.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
                    color.Add(token);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
                    line.Add(token);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
                    style.Add(token);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges:
                    skip.Add(token);
                    break;
                // The first unrecognised token throws. Nothing has been added to result yet, so a
                // failed parse leaves it untouched.
                default:
                    throw new CssSyntaxException(token);
            }
            i++;
        }
        // Every token that survives the loop sits in some bucket, so a successful parse adds
        // between one and four components.
        if (color.Count != 0) 
        {
            result.Add(new ObjectComponent(isz(), color));
        }
        if (line.Count != 0) 
        {
            result.Add(new ListComponent(isz(), line));
        }
        if (style.Count != 0) 
        {
            result.Add(new InkComponent(isz(), style));
        }
        if (skip.Count != 0) 
        {
            result.Add(new ValueComponent(isz(), skip));
        }
        return result;
    }
    /// <summary>
    /// Each default is added in the same bucket order that Parse uses.
    /// </summary>
    protected override ComponentList GetDefaultComponents() {
        ComponentList extendable = new ComponentList();
        extendable.Add(ObjectComponent.aesc());
        extendable.Add(ListComponent.ajww());
        extendable.Add(InkComponent.aicw());
        extendable.Add(ValueComponent.ajwv());
        return extendable;
    }
    /// <summary>
    /// Builds an empty instance that has no type or tokens set by this constructor.
    /// </summary>
    protected override CssProperty<BackgroundStyle> Parse() {
        return new BackgroundProperty();
    }
}
