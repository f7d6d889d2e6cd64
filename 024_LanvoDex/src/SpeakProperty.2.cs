/*
 * Declares SPEAK as an enum property over Speak, relying on EnumProperty for parsing, with Normal
 * as the initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// SPEAK property.
/// http://www.w3.org/TR/2010/WD-css3-speech-20101005/#speak
/// </summary>
internal class SpeakProperty : EnumProperty<Speak>
{
    internal SpeakProperty( ComponentValue2 expression, IList<ComponentValue2> style)
        : base(PropertyType.Speak, expression, style)
    {

    }

    internal SpeakProperty(Speak value)
        : base(PropertyType.Speak, value)
    {

    }

    private SpeakProperty()
    {

    }

    protected override CssProperty<CssValue2<Speak>> CreateInstance()
    {
        return new SpeakProperty();
    }

    /// <summary>
    /// Each call builds a new instance holding Speak.Normal rather than sharing one.
    /// </summary>
    public static SpeakProperty CreateInitial()
    {
        return new SpeakProperty(Speak.Normal);
    }
}
