/*
 * An enum-valued style property for word wrapping. It is built from tokens, from a given value, or
 * through the private constructor used by CreateInstance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WordWrapProperty : EnumProperty<WordWrap>
{
    internal WordWrapProperty(TokenReader tokenizer, IList<TokenReader> jumpTo)
        : base(PropertyType.WordWrap, tokenizer, jumpTo)
    {
    }

    internal WordWrapProperty(WordWrap type)
        : base(PropertyType.WordWrap, type)
    {
    }

    private WordWrapProperty()
    {
    }

    protected override TypedStyleProperty<EnumPropertyValue<WordWrap>> CreateInstance()
    {
        return new WordWrapProperty();
    }

    /// <summary>
    /// Builds a new instance set to Normal on every access, so no instance is shared.
    /// </summary>
    public static WordWrapProperty InitialValue
    {
        get { return new WordWrapProperty(WordWrap.Normal); }
    }
}
