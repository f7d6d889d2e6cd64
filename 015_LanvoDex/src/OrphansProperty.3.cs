/*
 * Declares the CSS orphans property, whose value is a number. It can be built from parsed tokens
 * or from a ready value, and its default is the number 2.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OrphansProperty : PropertyBase<CssNumberValue> {
    internal OrphansProperty(CssToken token, IList<CssToken> values) : base(PropertyType.Orphans, token, values) {
    }

    internal OrphansProperty(CssNumberValue value) : base(PropertyType.Orphans, value) {
    }

    private OrphansProperty() {
    }

    protected override PropertyBase<CssNumberValue> CreateEmpty() {
        return new OrphansProperty();
    }

    public static OrphansProperty CreateDefault() {
        return new OrphansProperty(new CssNumberValue(CssToken.CreateEmpty(), new CssLength2(2f, CssUnitType.Number)));
    }
}
