/*
 * Ties the text-shadow property type to TextShadowValue, building the value from parsed
 * expressions or taking a ready value, with a default of none.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextShadowProperty : PropertyBase<TextShadowValue> {
    internal TextShadowProperty(ComponentValue parser, IList<ComponentValue> expressions)
        : base(PropertyType.TextShadow, parser, expressions) {
    }

    internal TextShadowProperty(TextShadowValue value)
        : base(PropertyType.TextShadow, value) {
    }

    private TextShadowProperty() {
    }

    internal override TextShadowValue CreateFromList(IList<ComponentValue> expressions) {
        // An empty expression list throws a CssParseException; any non-empty list goes straight to
        // TextShadowValue with no further checks here.
        if (expressions.Count == 0)
        {
            throw new CssParseException(GetMessageExpressionNoExpected());
        }

        return new TextShadowValue(expressions);
    }

    /// <summary>
    /// Uses the private parameterless constructor, so no type or value is passed to the base.
    /// </summary>
    protected override PropertyBase<TextShadowValue> CreateEmpty() {
        return new TextShadowProperty();
    }

    public static TextShadowProperty CreateDefault()
    {
        return new TextShadowProperty(TextShadowValue.TextShadowNone);
    }
}
