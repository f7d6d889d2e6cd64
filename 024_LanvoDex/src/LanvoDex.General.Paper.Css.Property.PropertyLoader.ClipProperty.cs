/// <summary>
/// Parses the clip property into a ClipValue with four sides in top, right, bottom, left order. The
/// first token must be either auto, which fills every side, or a shape token. A shape token's text
/// goes through CssValueFactory into a token enumerator, and four reads in a row fill the sides,
/// each taking auto or a length from CssExpressionParser. An empty list, any other first token, or
/// a side that is neither auto nor a length raises ParseException2. DefaultClip builds the all-auto
/// value.
/// </summary>
internal class ClipProperty : PropertyBase<ClipValue> {
    internal ClipProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Clip, name, tokens) {
    }
    internal ClipProperty(ClipValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Clip, value) {
    }
    private ClipProperty() {
    }
    internal override ClipValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
        // With no tokens there is nothing to blame, so the error is raised on the property's name
        // token.
        if (tokens.Count == 0)
        {
            throw new ParseException2(NameToken());
        }
        CssToken token = tokens[0];
        // Only the first token is examined. With auto, that same token object is stored as all
        // four sides.
        if (token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            ClipValue autoClip = new ClipValue();
            autoClip.SetTop(token);
            autoClip.SetRight(token);
            autoClip.SetBottom(token);
            autoClip.SetLeft(token);
            return autoClip;
        }
        if (token.GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordShape)
        {
            throw new ParseException2(NameToken());
        }
        ClipValue result = new ClipValue();
        // The shape token's own text is split into tokens read as lengths. CurrentToken is read
        // only after MoveNext, so each side block starts by advancing.
        TokenEnumerator shapeTokens = CssValueFactory.CreateNumeric(token.Text(), CssValueFactory.NumberType.Length);
        CssLength length;

        // All four side blocks share one pattern. Auto stores the component token alone, a parsed
        // length stores the token with its CssLength, and anything else throws on that component
        // token.
        shapeTokens.MoveNext();
        if (shapeTokens.CurrentToken().GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            result.SetTop(shapeTokens.CurrentToken());
        }
        else if (new CssExpressionParser().TryParse(shapeTokens.CurrentToken(), out length))
        {
            result.SetTop(shapeTokens.CurrentToken(), length);
        }
        else
        {
            throw new ParseException2(shapeTokens.CurrentToken());
        }

        shapeTokens.MoveNext();
        if (shapeTokens.CurrentToken().GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            result.SetRight(shapeTokens.CurrentToken());
        }
        else if (new CssExpressionParser().TryParse(shapeTokens.CurrentToken(), out length))
        {
            result.SetRight(shapeTokens.CurrentToken(), length);
        }
        else
        {
            throw new ParseException2(shapeTokens.CurrentToken());
        }

        shapeTokens.MoveNext();
        if (shapeTokens.CurrentToken().GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            result.SetBottom(shapeTokens.CurrentToken());
        }
        else if (new CssExpressionParser().TryParse(shapeTokens.CurrentToken(), out length))
        {
            result.SetBottom(shapeTokens.CurrentToken(), length);
        }
        else
        {
            throw new ParseException2(shapeTokens.CurrentToken());
        }

        shapeTokens.MoveNext();
        if (shapeTokens.CurrentToken().GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            result.SetLeft(shapeTokens.CurrentToken());
        }
        else if (new CssExpressionParser().TryParse(shapeTokens.CurrentToken(), out length))
        {
            result.SetLeft(shapeTokens.CurrentToken(), length);
        }
        else
        {
            throw new ParseException2(shapeTokens.CurrentToken());
        }
        return result;
    }
    protected override PropertyBase<ClipValue> CreateInstance() {
        return new ClipProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static ClipProperty DefaultClip() {
        return new ClipProperty(ClipValue.Auto());
    }
}
