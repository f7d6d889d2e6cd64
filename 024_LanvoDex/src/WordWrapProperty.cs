/*
 * Holds the word-wrap CSS property as a WordWrap enum value, either parsed from tokens by
 * EnumProperty or wrapped directly. CreateEmptyInstance supplies blank copies for the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WordWrapProperty : EnumProperty<WordWrap>
{
    #region · Constructor ·

    internal WordWrapProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.WordWrap, token, tokenList)
    {
    }

    internal WordWrapProperty(WordWrap whiteSpace)
        : base(PropertyType.WordWrap, whiteSpace)
    {
    }

    private WordWrapProperty()
    {
    }

    #endregion

    #region · Override Parser Rule ·

    protected override CssProperty<CssValue2<WordWrap>> CreateEmptyInstance()
    {
        return new WordWrapProperty();
    }

    #endregion

    #region · Static · Empty ·

    public static WordWrapProperty InitialWordWrap
    {
        // Each read gives a new instance set to Normal.
        get { return new WordWrapProperty(WordWrap.Normal); }
    }

    #endregion
}
