/// <summary>
/// Models the orphans page property with a CssValue3 value, built either from parsed component
/// values or from a finished value; CreateInstance lets the base class obtain a blank instance of
/// this same type through the private constructor.
/// </summary>
internal class OrphansProperty : PropertyBase<CssValue3> {
    internal OrphansProperty(ComponentValue value, global::System.Collections.Generic.IList<ComponentValue> components) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.Orphans, value, components) {
    }

    internal OrphansProperty(CssValue3 value) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.Orphans, value) {
    }
    
    private OrphansProperty() {
    }
    
    protected override PropertyBase<CssValue3> CreateInstance() {
        return new OrphansProperty();
    }

    /// <summary>
    /// Creates the property with its default value of two lines.
    /// </summary>
    public static OrphansProperty CreateDefault() {
        // The 2 carries the Number unit type, so it is kept as a plain count and not as a measured
        // length.
        return new OrphansProperty(new CssValue3(ComponentValue.wwy(), new CssLength(2.0f, global::LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
