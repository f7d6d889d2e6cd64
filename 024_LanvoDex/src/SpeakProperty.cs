/// <summary>
/// Holds the speak property as a Speak enum value through StructCssProperty. It is built from
/// tokens or from a given value, and CreateNormal gives the Normal value.
/// </summary>
internal class SpeakProperty : StructCssProperty<LanvoDex.General.Paper.Css.Model.Speak>
{
    internal SpeakProperty(CssTokenReader token, System.Collections.Generic.IList<CssTokenReader> source)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Speak, token, source)
    {
    }

    internal SpeakProperty(LanvoDex.General.Paper.Css.Model.Speak value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Speak, value)
    {
    }

    private SpeakProperty()
    {
    }

    protected override TypedCssProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.Speak>> CreateEmptyProperty()
    {
        // Returns a blank instance through the private constructor, which nothing outside this
        // class can call.
        return new SpeakProperty();
    }

    public static SpeakProperty CreateNormal()
    {
        return new SpeakProperty(LanvoDex.General.Paper.Css.Model.Speak.Normal);
    }
}
