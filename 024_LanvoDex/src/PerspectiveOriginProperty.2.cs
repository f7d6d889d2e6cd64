/*
 * Models the CSS perspective-origin property over PerspectiveOriginValue. It is built either from
 * a keyword with its terms or from a ready value, and CreateValue turns the terms into a value.
 * The private constructor backs CreateDefaultValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PerspectiveOriginProperty : CssProperty<PerspectiveOriginValue>
{
    internal PerspectiveOriginProperty(ComponentValue2 keyword, IList<ComponentValue2> terms)
        : base(PropertyType.PerspectiveOrigin, keyword, terms)
    {
    }

    internal PerspectiveOriginProperty(PerspectiveOriginValue unit)
        : base(PropertyType.PerspectiveOrigin, unit)
    {
    }

    private PerspectiveOriginProperty()
    {
    }

    internal override PerspectiveOriginValue CreateValue(IList<ComponentValue2> terms)
    {
        return new PerspectiveOriginValue(terms);
    }

    protected override CssProperty<PerspectiveOriginValue> CreateDefaultValue()
    {
        // Passes nothing to the base, unlike DefaultPerspectiveOrigin, which carries
        // PerspectiveOriginValue.Default explicitly.
        return new PerspectiveOriginProperty();
    }

    public static PerspectiveOriginProperty DefaultPerspectiveOrigin
    {
        get
        {
            // Each read builds a new property instance.
            return new PerspectiveOriginProperty(PerspectiveOriginValue.Default);
        }
    }
}
