/*
 * Declares the text-decoration-line property on PrimitiveProperty rather than EnumPropertyBase.
 * CreateEmpty still returns the StructValueNode-based PropertyBase, and the default value is
 * TextDecoration.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextDecorationLineProperty : PrimitiveProperty<TextDecoration> {
    internal TextDecorationLineProperty(CssToken token, IList<CssToken> values) : base(PropertyType.TextDecorationLine, token, values) {
    }

    internal TextDecorationLineProperty(TextDecoration value) : base(PropertyType.TextDecorationLine, value) {
    }

    private TextDecorationLineProperty() {
    }

    protected override PropertyBase<StructValueNode<TextDecoration>> CreateEmpty() {
        return new TextDecorationLineProperty();
    }

    public static TextDecorationLineProperty CreateDefault() {
        return new TextDecorationLineProperty(TextDecoration.None);
    }
}
