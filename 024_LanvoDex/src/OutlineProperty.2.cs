/// <summary>
/// Parses the outline shorthand into an AnimationValueList of component values. Each token is
/// sorted by its type into a length, color or border-style value, and the defaults list supplies
/// medium, invert and none in that order. ParseOutline appends to the list it is given and returns
/// that same list, so entries the caller already placed stay in front. CreateEmpty builds a blank
/// instance through the private constructor.
/// </summary>
internal class OutlineProperty : CssPropertyBase
{
    internal OutlineProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Outline, A_0, A_1)
    {
    }

    private OutlineProperty()
    {
    }

    protected override AnimationValueList ParseOutline(System.Collections.Generic.IList<CssToken> A_0, AnimationValueList A_1)
    {
        // An empty token list fails at once, reporting the property type, since there is nothing
        // to sort.
        if (A_0.Count == 0)
        {
            throw new CssParseException(GetPropertyType());
        }
        // Tokens are handled in source order with no limit on count or repeats. For example,
        // tokens of types ValuePx, KeywordDotted and Hexcolor append a length, a border-style and
        // a color value in that order, and two width tokens add two length values.
        foreach (CssToken c in A_0)
        {
            switch (c.GetTokenType())
            {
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
                    {
                        // Each component value wraps a one-element array holding only this token.
                        A_1.Add(new CssLengthValue(GetPropertyType(), new CssToken[] { c }));
                        break;
                    }
                // Ident tokens are taken as colors, while the border-style keywords arrive as
                // their own token types below.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInvert:
                    {
                        A_1.Add(new CssColorValue(GetPropertyType(), new CssToken[] { c }));
                        break;
                    }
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
                    {
                        A_1.Add(new CssBorderStyleValue(GetPropertyType(), new CssToken[] { c }));
                        break;
                    }
                default:
                    {
                        // The first token of any other type aborts parsing with that token, and
                        // values already appended remain in the passed list.
                        throw new CssParseException(c);
                    }
            }
        }
        return A_1;
    }

    protected override AnimationValueList CreateDefaultValues()
    {
        AnimationValueList a = new AnimationValueList();
        a.Add(CssLengthValue.Medium());
        a.Add(CssColorValue.Invert());
        a.Add(CssBorderStyleValue.None());
        return (a);
    }

    protected override PropertyBase<CssValue> CreateEmpty()
    {
        return new OutlineProperty();
    }
}
