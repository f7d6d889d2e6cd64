/*
 * Declares the word-break property as an enum-valued CSS property, built from parsed tokens or a
 * WordBreak value, with Normal as its default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WordBreakProperty : EnumPropertyBase<WordBreak> {
    internal WordBreakProperty(CssToken token, IList<CssToken> values) : base(PropertyType.WordBreak, token, values) {
    }

    internal WordBreakProperty(WordBreak value) : base(PropertyType.WordBreak, value) {
    }

    private WordBreakProperty() {
    }

    protected override PropertyBase<StructValueNode<WordBreak>> CreateEmpty() {
        return new WordBreakProperty();
    }

    public static WordBreakProperty CreateDefault() {
        return new WordBreakProperty(WordBreak.Normal);
    }
}
