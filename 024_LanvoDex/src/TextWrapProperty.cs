/*
 * Binds the text-wrap property to the TextWrap keyword set with Normal as its initial value.
 * Keyword parsing is inherited from KeywordProperty.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextWrapProperty : KeywordProperty<TextWrap> {

    internal TextWrapProperty(TokenReader name, IList<TokenReader> tokens) : base(PropertyType.TextWrap, name, tokens) {
    }

    internal TextWrapProperty(TextWrap value) : base(PropertyType.TextWrap, value) {
    }

    private TextWrapProperty() {
    }

    /// <summary>
    /// Builds the blank instance through the private parameterless constructor.
    /// </summary>
    protected override TypedProperty<KeywordValue<TextWrap>> CreateEmpty() {
        return new TextWrapProperty();
    }

    public new static TextWrapProperty CreateInitial() {
        return new TextWrapProperty(TextWrap.Normal);
    }
}
