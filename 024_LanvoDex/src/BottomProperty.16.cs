/*
 * Ties the Bottom property type to a HeightValue, built from raw tokens or given directly, with no
 * parsing of its own; CreateDefault wraps HeightValue.CreateDefault and CreateInstance yields a
 * blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BottomProperty : PropertyBase<HeightValue> {
    internal BottomProperty(CssToken name, IList<CssToken> values)
        : base(PropertyType.Bottom, name, values) {
    }

    internal BottomProperty(HeightValue value)
        : base(PropertyType.Bottom, value) {
    }

    private BottomProperty() {
    }

    protected override PropertyBase<HeightValue> CreateInstance() {
        return new BottomProperty();
    }

    public static BottomProperty CreateDefault() {
        return new BottomProperty(HeightValue.CreateDefault());
    }
}
