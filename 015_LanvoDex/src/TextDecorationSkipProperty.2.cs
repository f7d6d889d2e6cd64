/*
 * Declares the text-decoration-skip property as an enum-valued CSS property built from tokens or a
 * TextDecorationSkip value. CreateEmpty supplies a blank instance, and the default is Objects.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextDecorationSkipProperty : EnumPropertyBase<TextDecorationSkip> {
    internal TextDecorationSkipProperty(CssToken token, IList<CssToken> values) : base(PropertyType.TextDecorationSkip, token, values) {
    }

    internal TextDecorationSkipProperty(TextDecorationSkip value) : base(PropertyType.TextDecorationSkip, value) {
    }

    private TextDecorationSkipProperty() {
    }

    protected override PropertyBase<StructValueNode<TextDecorationSkip>> CreateEmpty() {
        return new TextDecorationSkipProperty();
    }

    public static TextDecorationSkipProperty CreateDefault() {
        return new TextDecorationSkipProperty(TextDecorationSkip.Objects);
    }
}
