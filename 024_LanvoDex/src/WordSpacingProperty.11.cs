/// <summary>
/// Models the word-spacing CSS property using the letter-spacing value type; instances are built
/// from a parsed term plus inherited terms, from a ready value, or blank through the private
/// constructor that CreateInstance uses.
/// </summary>
internal class WordSpacingProperty : CssProperty<LetterSpacingValue>
{
    internal WordSpacingProperty(CssTerm property, System.Collections.Generic.IList<CssTerm> inheritProperties)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing, property, inheritProperties)
    {
    }

    internal WordSpacingProperty(LetterSpacingValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing, value)
    {
    }

    /// <summary>
    /// Private, so outside code cannot make a blank instance; only CreateInstance in this class
    /// calls it.
    /// </summary>
    private WordSpacingProperty()
        : base()
    {
    }

    /// <summary>
    /// Returns this concrete type, so an instance made through this override is a
    /// WordSpacingProperty rather than another subtype.
    /// </summary>
    protected override CssProperty<LetterSpacingValue> CreateInstance()
    {
        return new WordSpacingProperty();
    }

    public static WordSpacingProperty CreateDefault()
    {
        // The default value comes from LetterSpacingValue.wsg().
        return new WordSpacingProperty(LetterSpacingValue.wsg());
    }
}
