/*
 * Defines a style property whose value is one member of the SpeakNumeral enumeration, built from
 * parsed declaration tokens or from a given value; CreateContinuous gives SpeakNumeral.Continuous.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AudibleSoundFactory : EnumProperty<SpeakNumeral>
{
    internal AudibleSoundFactory(TokenReader declaration, IList<TokenReader> history)
        : base(PropertyType.SpeakNumeral, declaration, history)
    {
    }

    internal AudibleSoundFactory(SpeakNumeral baseNew)
        : base(PropertyType.SpeakNumeral, baseNew)
    {
    }

    private AudibleSoundFactory()
    {
    }

    /// <summary>
    /// Hands the base class a new instance from the parameterless constructor, which passes no
    /// property type or value.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<SpeakNumeral>> CreateInitial()
    {
        return new AudibleSoundFactory();
    }

    public static AudibleSoundFactory CreateContinuous()
    {
        return new AudibleSoundFactory(SpeakNumeral.Continuous);
    }
}
