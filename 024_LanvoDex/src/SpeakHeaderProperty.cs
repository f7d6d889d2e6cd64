/*
 * Represents the speak-header CSS property with a SpeakHeader enum value. It is built from parsed
 * tokens or from an enum value, and it relies on the CssProperty base for everything except
 * creating the default instance.
 */
using System.Collections;
using System.Collections.Generic;

class SpeakHeaderProperty : CssProperty<LanvoDex.General.Paper.Css.Model.SpeakHeader>
{
    internal SpeakHeaderProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakHeader, nameToken, valueTokens)
    {
    }

    internal SpeakHeaderProperty(LanvoDex.General.Paper.Css.Model.SpeakHeader value) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakHeader, value)
    {
    }

    private SpeakHeaderProperty()
    {
    }

    /// <summary>
    /// Returns an empty instance through the private constructor, which only this class can call.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.SpeakHeader>> CreateDefaultProperty()
    {
        return new SpeakHeaderProperty();
    }

    /// <summary>
    /// Builds a token-free property preset to Once.
    /// </summary>
    public static SpeakHeaderProperty CreateOnce()
    {
        return new SpeakHeaderProperty(LanvoDex.General.Paper.Css.Model.SpeakHeader.Once);
    }
}
