/*
 * Declares the speak property as an enum-valued CSS property, built from parsed tokens or a Speak
 * value, with Normal as its default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class SpeakProperty : EnumPropertyBase<Speak> {
    internal SpeakProperty(CssToken token, IList<CssToken> values) : base(PropertyType.Speak, token, values) {
    }

    internal SpeakProperty(Speak value) : base(PropertyType.Speak, value) {
    }

    private SpeakProperty() {
    }

    protected override PropertyBase<StructValueNode<Speak>> CreateEmpty() {
        return new SpeakProperty();
    }

    public static SpeakProperty CreateDefault() {
        return new SpeakProperty(Speak.Normal);
    }
}
