/// <summary>
/// Splits a shorthand's token list into four groups by token type and turns each non-empty group
/// into one sub-property. Identifiers and colors go to a text-decoration color,
/// none/underline/overline/line-through/blink to a text-decoration line,
/// dotted/dashed/solid/double/wavy to a border style, and objects/spaces/ink/edges to a background
/// clip. Any other token type, or an empty list, raises CssParseException. GetSubProperties
/// supplies one default per group, and CreateEmpty returns a blank instance of the same type.
/// </summary>
internal class BackgroundShorthand : CssShorthandProperty {
    internal BackgroundShorthand(CssNode node, System.Collections.Generic.IList<CssNode> values):base(LanvoDex.General.Paper.Css.Model.PropertyType.Background,node,values) {
    }

    private BackgroundShorthand() {
    }

    protected override CssPropertyCollection ParseValues(System.Collections.Generic.IList<CssNode> values,CssPropertyCollection properties) {
        // An empty value list cannot be sorted into any group, so it fails at once, with an
        // exception built from ilg() rather than from a single node.
        if(values.Count == 0) {
            throw new CssParseException(ilg());
        }

        System.Collections.Generic.IList<CssNode> colorNodes = new System.Collections.Generic.List<CssNode>();
        System.Collections.Generic.IList<CssNode> lineNodes = new System.Collections.Generic.List<CssNode>();
        System.Collections.Generic.IList<CssNode> styleNodes = new System.Collections.Generic.List<CssNode>();
        System.Collections.Generic.IList<CssNode> clipNodes = new System.Collections.Generic.List<CssNode>();

        // Tokens are only collected here, and nothing is added to properties until the loop ends,
        // so an unknown token anywhere stops the call before any sub-property is appended. Each
        // group keeps input order and keeps repeats; for example, "underline overline" puts both
        // nodes in lineNodes.
        for(int i = 0; i < values.Count; ++i) {
            CssNode value = values[i];
            switch(value.wha()) {
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
                    colorNodes.Add(value);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
                    lineNodes.Add(value);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
                    styleNodes.Add(value);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges:
                    clipNodes.Add(value);
                    break;
                // The exception carries the node that failed to match, not the whole shorthand.
                default:
                    throw new CssParseException(value);
            }
        }

        // Only groups that received at least one token produce a property, so "red solid" yields a
        // color property and a style property and nothing for line or clip.
        if(colorNodes.Count != 0) {
            properties.Add((CssPropertyBase)new TextDecorationColorProperty(ilg(),colorNodes));
        }
        if(lineNodes.Count != 0) {
            properties.Add((CssPropertyBase)new TextDecorationLineProperty(ilg(),lineNodes));
        }
        if(styleNodes.Count != 0) {
            properties.Add((CssPropertyBase)new BorderStyleProperty(ilg(),styleNodes));
        }
        if(clipNodes.Count != 0) {
            properties.Add((CssPropertyBase)new BackgroundClipProperty(ilg(),clipNodes));
        }
        return properties;
    }

    /// <summary>
    /// Returns a new collection on each call, holding four defaults, one for each group above, with
    /// black as the color.
    /// </summary>
    protected override CssPropertyCollection GetSubProperties() {
        CssPropertyCollection subProperties;
        subProperties=new CssPropertyCollection();
        subProperties.Add((CssPropertyBase)TextDecorationColorProperty.CreateBlack());
        subProperties.Add((CssPropertyBase)TextDecorationLineProperty.aiws());
        subProperties.Add((CssPropertyBase)BorderStyleProperty.ahfo());
        subProperties.Add((CssPropertyBase)BackgroundClipProperty.aiwr());
        return subProperties;
    }

    protected override CssProperty<CssPropertyValue> CreateEmpty() {
        return new BackgroundShorthand();
    }
}
