/// <summary>
/// Represents the Hyphens property as a CssPropertyBase over the Hyphens enum, created from parsed
/// tokens or from an enum value. CreateBlankHyphens supplies an empty instance through the private
/// constructor, and CreateManualHyphens supplies one set to Manual.
/// </summary>
internal class HyphensProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.Hyphens> {
    internal HyphensProperty(CssValue2 value, System.Collections.Generic.IList<CssValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Hyphens, value, values) {
    }

    internal HyphensProperty(LanvoDex.General.Paper.Css.Model.Hyphens value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Hyphens, value) {
    }

    private HyphensProperty()
        : base() {
    }

    protected override CssProperty<BoxValue<LanvoDex.General.Paper.Css.Model.Hyphens>> CreateBlankHyphens() {
        return new HyphensProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static HyphensProperty CreateManualHyphens() {
        return new HyphensProperty(LanvoDex.General.Paper.Css.Model.Hyphens.Manual);
    }
}
