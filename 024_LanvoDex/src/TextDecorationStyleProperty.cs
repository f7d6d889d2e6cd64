/*
 * Binds the text-decoration-style property to the TextDecorationStyle keyword set and leaves token
 * parsing to KeywordProperty.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextDecorationStyleProperty : KeywordProperty<TextDecorationStyle> {

    internal TextDecorationStyleProperty(TokenReader name, IList<TokenReader> tokens) : base(PropertyType.TextDecorationStyle, name, tokens) {
    }

    internal TextDecorationStyleProperty(TextDecorationStyle value) : base(PropertyType.TextDecorationStyle, value) {
    }

    private TextDecorationStyleProperty() {
    }

    /// <summary>
    /// Uses the private parameterless constructor, which passes nothing to the base.
    /// </summary>
    protected override TypedProperty<KeywordValue<TextDecorationStyle>> CreateEmpty() {
        return new TextDecorationStyleProperty();
    }

    /// <summary>
    /// The initial value is Solid, and new hides the inherited static CreateInitial so the result
    /// is typed as this class.
    /// </summary>
    public new static TextDecorationStyleProperty CreateInitial() {
        return new TextDecorationStyleProperty(TextDecorationStyle.Solid);
    }
}
