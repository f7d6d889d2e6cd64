/*
 * Models a CSS property holding a SpeakHeader value, built either from parsed terms or from a
 * direct value, and always tagged as PropertyType.SpeakHeader.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class SpeakHeaderProperty : CssPropertyBase<SpeakHeader>
{
    internal SpeakHeaderProperty(CssTerm assign, IList<CssTerm> intervals)
        : base(PropertyType.SpeakHeader, assign, intervals)
    {
    }

    internal SpeakHeaderProperty(SpeakHeader val)
        : base(PropertyType.SpeakHeader, val)
    {
    }

    private SpeakHeaderProperty()
    {
    }

    /// <summary>
    /// Returns a new instance from the private parameterless constructor, which passes no property
    /// type, terms or value to the base.
    /// </summary>
    protected override CssValue<CssTypedValue<SpeakHeader>> __n5feceb66ffc86f38d952786c()
    {
        return new SpeakHeaderProperty();
    }

    public static SpeakHeaderProperty CreateOnce()
    {
        return new SpeakHeaderProperty(SpeakHeader.Once);
    }
}
