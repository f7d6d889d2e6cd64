/// <summary>
/// Parses the clip property into a ClipRect. The value is either the auto keyword, which makes all
/// four sides keywords, or a shape token. A shape's inner entries are read as four sides in top,
/// right, bottom, left order, and each side is either auto or a length.
/// </summary>
internal class ClipProperty : PropertyBase<ClipRect>
{
    internal ClipProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Clip, nameToken, values) { }
    internal ClipProperty(ClipRect value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Clip, value) { }
    private ClipProperty() { }
    /// <summary>
    /// Throws TokenException at the property name when no values are given; only values[0] is
    /// examined and later entries are ignored.
    /// </summary>
    internal override ClipRect Parse(
        System.Collections.Generic.IList<ComponentValue2> values)
    {
        if (values.Count == 0)
            throw new TokenException(NameToken());
        ComponentValue2 first = values[0];
        // A single auto token stands for every side, so the same component is stored as the
        // keyword of all four.
        if (first.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            var autoRect = new ClipRect();
            autoRect.SetTopKeyword(first);
            autoRect.SetRightKeyword(first);
            autoRect.SetBottomKeyword(first);
            autoRect.SetLeftKeyword(first);
            return autoRect;
        }
        // Anything other than auto or a shape token is rejected and reported at the property name.
        if (first.GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordShape)
            throw new TokenException(NameToken());

        var rect = new ClipRect();
        CssLength length;
        // The shape's text is tokenized again as a number pattern that accepts integers, reals and
        // dimensions, and the four sides are then read one MoveNext at a time.
        TokenSequence tokens = TokenPatterns.CreateNumberPattern(first.GetText(),
            TokenPatterns.NumberType.Integer | TokenPatterns.NumberType.Real | TokenPatterns.NumberType.Dimension);

        // Each side follows the same rule: an auto token becomes a keyword side, a token that
        // ExpressionReader reads as a length becomes a length side, and anything else throws at
        // that token. For example, entries length, auto, length, length give lengths for top,
        // bottom and left and a keyword for right.
        tokens.MoveNext();
        if (tokens.GetCurrent().GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
            rect.SetTopKeyword(tokens.GetCurrent());
        else if (new ExpressionReader().TryReadLength(tokens.GetCurrent(), out length))
            rect.SetTopLength(tokens.GetCurrent(), length);
        else
            throw new TokenException(tokens.GetCurrent());

        tokens.MoveNext();
        if (tokens.GetCurrent().GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
            rect.SetRightKeyword(tokens.GetCurrent());
        else if (new ExpressionReader().TryReadLength(tokens.GetCurrent(), out length))
            rect.SetRightLength(tokens.GetCurrent(), length);
        else
            throw new TokenException(tokens.GetCurrent());

        tokens.MoveNext();
        if (tokens.GetCurrent().GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
            rect.SetBottomKeyword(tokens.GetCurrent());
        else if (new ExpressionReader().TryReadLength(tokens.GetCurrent(), out length))
            rect.SetBottomLength(tokens.GetCurrent(), length);
        else
            throw new TokenException(tokens.GetCurrent());

        tokens.MoveNext();
        if (tokens.GetCurrent().GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
            rect.SetLeftKeyword(tokens.GetCurrent());
        else if (new ExpressionReader().TryReadLength(tokens.GetCurrent(), out length))
            rect.SetLeftLength(tokens.GetCurrent(), length);
        else
            throw new TokenException(tokens.GetCurrent());

        return rect;
    }
    /// <summary>
    /// Returns a blank instance through the private constructor.
    /// </summary>
    protected override PropertyBase<ClipRect> CreateNew()
    {
        return
        new ClipProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    static public ClipProperty CreateInitial()
    {
        // The initial value is ClipRect.CreateDefault, where every side is a keyword.
        return
        new ClipProperty(ClipRect.CreateDefault());
    }
}
