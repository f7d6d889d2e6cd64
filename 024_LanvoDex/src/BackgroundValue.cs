/// <summary>
/// Turns the token list of a background declaration into a ComponentList by the type yla() reports
/// for each token. Identifier, hex-color and color tokens become ColorComponent, while string
/// tokens and the listed keywords become ImageComponent. Left, right, below and above keywords
/// become a PositionComponent together with the token after them. An empty list or any other token
/// type raises TokenException. CreateDefaultComponents gives the fallback list, and CreateParser
/// gives a blank instance from the private constructor.
/// </summary>
internal class BackgroundValue : CssListProperty
{
    internal BackgroundValue(ComponentValue2 A_0, System.Collections.Generic.IList<ComponentValue2> A_1) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, A_0, A_1) {
    }

    private BackgroundValue() {
    }

    /// <summary>
    /// Appends to the list passed in and returns that same list, so anything already in it stays
    /// first. E.g. [Color, KeywordLeft, X] gives a ColorComponent, then a PositionComponent of
    /// KeywordLeft and X, and the loop ends after index 2.
    /// </summary>
    protected override ComponentList ParseBackgroundLayers(System.Collections.Generic.IList<ComponentValue2> values, ComponentList components) {
        // With no token to name, the exception is built from jai() instead.
        if (values.Count == 0) {
            throw new TokenException(jai());
        }
        for (int index = 0; index < values.Count; index++) {
            ComponentValue2 value = values[index];
            LanvoDex.General.Paper.Css.Parser.TokenType type = value.yla();
            switch (type) {
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
                    components.Add(new ColorComponent(jai(), new ComponentValue2[] {value}));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.String:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCircle:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDot:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDoubleCircle:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFilled:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOpen:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSesame:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTriangle:
                    components.Add(new ImageComponent(jai(), new ComponentValue2[] {value}));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBelow:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAbove:
                    // A position keyword also takes the token after it, and index is advanced past
                    // that token. If the keyword is the last value, parsing aborts, naming the
                    // keyword.
                    if (index + 1 >= values.Count) {
                        throw new TokenException(value);
                    }
                    components.Add(new PositionComponent(jai(), new ComponentValue2[] {value, values[index = index + 1]}));
                    break;
                // Any unlisted type, e.g. a number token, ends the parse at that token, and
                // components added before it remain in the list.
                default:
                    throw new TokenException(value);
            }
        }
        return components;
    }

    /// <summary>
    /// Defaults are added as color, position, image, each from a static factory on its component
    /// type.
    /// </summary>
    protected override ComponentList CreateDefaultComponents() {
        ComponentList a = new ComponentList();
        a.Add(ColorComponent.sfj());
        a.Add(PositionComponent.wnj());
        a.Add(ImageComponent.uny());
        return a;
    }

    protected override PropertyBase<BackgroundValue2> CreateParser() {
        return new BackgroundValue();
    }
}
