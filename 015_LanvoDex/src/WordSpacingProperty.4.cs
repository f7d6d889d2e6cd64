/*
 * Declares the word-spacing property holding a CssSpacingValue. There is no CreateValue override
 * here, so token parsing stays with the base class, and the default comes from
 * CssSpacingValue.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WordSpacingProperty : PropertyBase<CssSpacingValue> {
    internal WordSpacingProperty(CssToken token, IList<CssToken> values) : base(PropertyType.WordSpacing, token, values) {
    }

    internal WordSpacingProperty(CssSpacingValue value) : base(PropertyType.WordSpacing, value) {
    }

    private WordSpacingProperty() {
    }

    protected override PropertyBase<CssSpacingValue> CreateEmpty() {
        return new WordSpacingProperty();
    }

    public static WordSpacingProperty CreateDefault() {
        return new WordSpacingProperty(CssSpacingValue.CreateDefault());
    }
}
