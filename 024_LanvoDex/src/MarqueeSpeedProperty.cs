/// <summary>
/// Holds the marquee-speed property as a typed MarqueeSpeed value, built either from CSS terms or
/// from a ready value. Term parsing is left to the CssProperty base, since this class overrides no
/// parsing.
/// </summary>
internal class MarqueeSpeedProperty : CssProperty<LanvoDex.General.Paper.Css.Model.MarqueeSpeed>
{
    internal MarqueeSpeedProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeSpeed, term, values)
    {
    }

    internal MarqueeSpeedProperty(LanvoDex.General.Paper.Css.Model.MarqueeSpeed value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeSpeed, value)
    {
    }

    private MarqueeSpeedProperty()
    {
    }

    protected override CssProperty2<CssTypedValue<LanvoDex.General.Paper.Css.Model.MarqueeSpeed>> CreateInstance()
    {
        // Gives the base class an empty instance through the private constructor.
        return new MarqueeSpeedProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MarqueeSpeedProperty CreateNormal()
    {
        // Each call creates a new instance set to MarqueeSpeed.Normal.
        return new MarqueeSpeedProperty(LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal);
    }

}
