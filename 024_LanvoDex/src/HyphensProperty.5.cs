/*
 * Holds the hyphens property as an enum value, built from parsed CSS values or from an enum
 * member. CreateInstance yields blank instances for the base class, and CreateManual gives the
 * Manual value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class HyphensProperty : EnumProperty<Hyphens>
{
    internal HyphensProperty(CssValue3 cssValue, System.Collections.Generic.IList<CssValue3> values)
        : base(PropertyType.Hyphens, cssValue, values)
    {
    }

    internal HyphensProperty(Hyphens hyphens)
        : base(PropertyType.Hyphens, hyphens)
    {
    }

    private HyphensProperty()
        : base()
    {
    }

    protected override PropertyBase<EnumValue<Hyphens>> CreateInstance()
    {
        return new HyphensProperty();
    }

    public static HyphensProperty CreateManual() { return new HyphensProperty(Hyphens.Manual); }
}
