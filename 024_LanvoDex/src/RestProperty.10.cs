/*
 * Turns the rest property's component values into a start and end pair: one value fills both, two
 * values give start then end in order, and any other count raises a parse error.
 * CreateDefaultValues gives the default pair in the same start-then-end order.
 */
using System.Collections.Generic;

internal class RestProperty : ListProperty {
    internal RestProperty(ComponentValue rule, IList<ComponentValue> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Rest, rule, tokens) { }

    private RestProperty() { }

    protected override AnimationList ApplyValues(System.Collections.Generic.IList<ComponentValue> values, AnimationList result) {
        // With no values the error carries ine(); with more than two it points at the third value,
        // the first one past the limit.
        if (values.Count == 0)
            throw new CssParseException(ine());
        else if (values.Count == 1) {
            // A single value is copied into both entries, so "a" yields start a and end a.
            result.Add(new RestStartValue(ine(), new ComponentValue[] { values[0] }));
            result.Add(new RestEndValue(ine(), new ComponentValue[] { values[0] }));
        }
        else if (values.Count == 2) {
            result.Add(new RestStartValue(ine(), new ComponentValue[] { values[0] }));
            result.Add(new RestEndValue(ine(), new ComponentValue[] { values[1] }));
        }
        else
            throw new CssParseException(values[2]);
        return result;
    }

    protected override AnimationList CreateDefaultValues() {
        return new AnimationList() { RestStartValue.inu(), RestEndValue.ahmg() };
    }

    protected override PropertyBase<AnimationValue> CreateEmpty() { return new RestProperty(); }
}
