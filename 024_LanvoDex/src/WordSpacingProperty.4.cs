using System.Collections.Generic;

/// <summary>
/// Represents the word-spacing style property.
/// </summary>
internal class WordSpacingProperty : PropertyBase2<LengthOrNormal>
{
    internal WordSpacingProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing, token, tokens)
    {
    }

    internal WordSpacingProperty(LengthOrNormal value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing, value)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WordSpacingProperty"/> class.
    /// </summary>
    private WordSpacingProperty()
    {
    }

    protected override PropertyBase2<LengthOrNormal> CreateClone()
    {
        return new WordSpacingProperty();
    }

    /// <summary>
    /// Creates the default property.
    /// </summary>
    /// <returns></returns>
    public static WordSpacingProperty CreateDefault()
    {
        return new WordSpacingProperty(LengthOrNormal.CreateNormal());
    }
}
