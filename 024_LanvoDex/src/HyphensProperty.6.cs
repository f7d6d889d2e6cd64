/*
 * Holds the hyphens property as a Hyphens value, either parsed from terms or given directly.
 * CreateEmpty returns a blank instance, and CreateDefault uses Manual.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HyphensProperty : CssProperty<Hyphens>
{
    internal HyphensProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Hyphens, term, terms)
    {
    }

    internal HyphensProperty(Hyphens value) : base(PropertyType.Hyphens, value)
    {
    }

    private HyphensProperty()
    {
    }

    protected override CssPropertyBase<EnumValue<Hyphens>> CreateEmpty()
    {
        return new HyphensProperty();
    }

    public static HyphensProperty CreateDefault()
    {
        return new HyphensProperty(Hyphens.Manual);
    }
}
