/// <summary>
/// Holds the text orientation CSS property as a TextOrientation keyword tagged with
/// PropertyType.TextOrientation, built either from a token and its token list or straight from a
/// value.
/// </summary>
internal class TextOrientationProperty : CssProperty<LanvoDex.General.Paper.Css.Model.TextOrientation>
{
    internal TextOrientationProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextOrientation, token, tokens) { }
    internal TextOrientationProperty(LanvoDex.General.Paper.Css.Model.TextOrientation value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextOrientation, value) { }
    private TextOrientationProperty() { }
    /// <summary>
    /// Gives an empty instance from the private constructor, with no type or value set.
    /// </summary>
    protected override CssPropertyBase2<CssKeywordValue<LanvoDex.General.Paper.Css.Model.TextOrientation>> __n6b86b273ff34fce19d6b804e()
    {
		return new TextOrientationProperty();
    }
    /// <summary>
    /// Each call builds a new property set to MixedRight.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static TextOrientationProperty ska() { return new TextOrientationProperty(LanvoDex.General.Paper.Css.Model.TextOrientation.MixedRight); }
}
