using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents a condition on the aspect ratio of the viewport.
/// </summary>
internal class AspectRatioCondition : AspectConditionBase, IMatchCondition
{
    #region constructors

    /// <summary>
    /// Initializes a new instance of the AspectRatioCondition class from the CSS syntax.
    /// </summary>
    /// <param name="feature">The token that names the media feature.</param>
    /// <param name="term">The instance of <see cref="CssToken"/> that represents the ratio of the condition.</param>
    public AspectRatioCondition(CssToken feature, CssToken term)
        : base(feature, term)
    {
        if (term.GetTokenType() != TokenType.AspectRatio)
        {
            throw new CssParseException(term);
        }

        using (TokenEnumerator enumerator = TokenSource.Tokenize(term.GetChildren(), TokenSource.NumberType.Number))
        {
            enumerator.MoveNext();
            this.ratioNumerator = new CssLengthMatcher(true).Match(enumerator.GetCurrent()).GetNumber();
            enumerator.MoveNext();
            this.ratioDenominator = new CssLengthMatcher(true).Match(enumerator.GetCurrent()).GetNumber();
        }
    }

    #endregion

    #region methods

    public override bool Matches(LayoutContext2 context)
    {
        return (this.ratioNumerator / this.ratioDenominator
            == (float)context.GetViewportSize().Width / (float)context.GetViewportSize().Height);
    }
    #endregion

    #region fields
    private double ratioNumerator;

    private double ratioDenominator;
    #endregion
}
