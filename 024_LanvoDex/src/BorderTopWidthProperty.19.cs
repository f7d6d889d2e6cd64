/*
 * Ties the BorderTopWidth property type to a RuleWidthValue, either built from raw tokens or given
 * directly, and adds no parsing of its own; CreateInstance returns a blank instance and
 * CreateDefault wraps RuleWidthValue.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderTopWidthProperty : PropertyBase<RuleWidthValue> {
    internal BorderTopWidthProperty(CssToken name, IList<CssToken> values)
        : base(PropertyType.BorderTopWidth, name, values) {
    }

    internal BorderTopWidthProperty(RuleWidthValue value)
        : base(PropertyType.BorderTopWidth, value) {
    }

    private BorderTopWidthProperty() {
    }

    protected override PropertyBase<RuleWidthValue> CreateInstance() {
        return new BorderTopWidthProperty();
    }

    public static BorderTopWidthProperty CreateDefault() {
        return new BorderTopWidthProperty(RuleWidthValue.CreateDefault());
    }
}
