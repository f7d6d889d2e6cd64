/*
 * Declares the horizontal overflow property as an enum-valued CSS property. It is built from
 * parsed tokens or an Overflow value, CreateEmpty supplies a blank instance, and the default is
 * Visible.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowXProperty2 : EnumPropertyBase<Overflow> {
    internal OverflowXProperty2(CssToken token, IList<CssToken> values) : base(PropertyType.OverflowX, token, values) {
    }

    internal OverflowXProperty2(Overflow value) : base(PropertyType.OverflowX, value) {
    }

    private OverflowXProperty2() {
    }

    protected override PropertyBase<StructValueNode<Overflow>> CreateEmpty() {
        return new OverflowXProperty2();
    }

    public static OverflowXProperty2 CreateDefault() {
        return new OverflowXProperty2(Overflow.Visible);
    }
}
