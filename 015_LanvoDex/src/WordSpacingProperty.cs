using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
/// <summary>
/// CSS word-spacing, holding a length value.
/// </summary>
internal class WordSpacingProperty : CssPropertyValue<LengthValue2>
{
    internal WordSpacingProperty(Token item, IList<Token> tokens)
        : base(PropertyType.WordSpacing, item, tokens)
    {
    }
    internal WordSpacingProperty(LengthValue2 item)
        : base(PropertyType.WordSpacing, item)
    {
    }

    private WordSpacingProperty()
    {
    }

    protected override CssPropertyValue<LengthValue2> CreateInstance29()
    {
        return new WordSpacingProperty();
    }

    /// <summary>
    /// The default is the normal spacing length.
    /// </summary>
    public static WordSpacingProperty CreateDefault()
    {
        return new WordSpacingProperty(LengthValue2.Normal());
    }

}
