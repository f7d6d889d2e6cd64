/*
 * Binds the unicode-bidi property to the UnicodeBidi keyword set with Normal as its initial value.
 * Reading keywords from tokens is inherited from KeywordProperty.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class UnicodeBidiProperty : KeywordProperty<UnicodeBidi> {

    internal UnicodeBidiProperty(TokenReader name, IList<TokenReader> tokens) : base(PropertyType.UnicodeBidi, name, tokens) {
    }

    internal UnicodeBidiProperty(UnicodeBidi value) : base(PropertyType.UnicodeBidi, value) {
    }

    private UnicodeBidiProperty() {
    }

    protected override TypedProperty<KeywordValue<UnicodeBidi>> CreateEmpty() {
        return new UnicodeBidiProperty();
    }

    /// <summary>
    /// Declared new so it hides the base static factory and returns this concrete type.
    /// </summary>
    public new static UnicodeBidiProperty CreateInitial() {
        return new UnicodeBidiProperty(UnicodeBidi.Normal);
    }
}
