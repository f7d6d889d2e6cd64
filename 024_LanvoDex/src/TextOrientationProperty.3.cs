/*
 * Wraps a TextOrientation value as a CSS property, built either from a parsed term with its
 * companion terms or directly from an enum value, tagged as PropertyType.TextOrientation.
 */
using System.Collections.Generic;

internal class TextOrientationProperty : CssProperty<LanvoDex.General.Paper.Css.Model.TextOrientation> {

    internal TextOrientationProperty(CssTerm A_0, System.Collections.Generic.IList<CssTerm> A_1)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextOrientation, A_0, A_1) {
    }

    internal TextOrientationProperty(LanvoDex.General.Paper.Css.Model.TextOrientation A_0)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextOrientation, A_0) { }

    private TextOrientationProperty() { }

    /// <summary>
    /// Overrides the base factory so it yields this subclass, reaching the private parameterless
    /// constructor that outside code cannot call.
    /// </summary>
    protected override CssPropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.TextOrientation>> CreateInstance() {
        return new TextOrientationProperty();
    }

    /// <summary>
    /// Gets an instance of TextOrientationProperty with mixed-right orientation.
    /// </summary>
    public static TextOrientationProperty MixedRight() {
        // Each call builds a new instance rather than returning a shared one.
        return new TextOrientationProperty(LanvoDex.General.Paper.Css.Model.TextOrientation.MixedRight);
    }

}
