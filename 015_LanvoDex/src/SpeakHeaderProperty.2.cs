/*
 * Wraps the speak-header enum as a typed style property. It can be built from parsed terms or from
 * an enum value, and its default is Once.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class SpeakHeaderProperty : EnumProperty<SpeakHeader>
{
    internal SpeakHeaderProperty(TokenReader property, IList<TokenReader> termList)
        : base(PropertyType.SpeakHeader, property, termList)
    {

    }

    internal SpeakHeaderProperty(SpeakHeader value)
        : base(PropertyType.SpeakHeader, value)
    {

    }

    /// <summary>
    /// Used only by CreateInstance to give the base class a blank instance.
    /// </summary>
    private SpeakHeaderProperty()
    {

    }

    protected override TypedStyleProperty<EnumPropertyValue<SpeakHeader>> CreateInstance()
    {
        return new SpeakHeaderProperty();
    }

    public static SpeakHeaderProperty Default
    {
        // Returns a new property each time, set to Once.
        get { return new SpeakHeaderProperty(SpeakHeader.Once); }
    }
}
