/*
 * Represents a transform-origin declaration holding a PerspectiveOriginValue. ParseValue hands the
 * whole term list straight to that value's constructor, with no token reader, so no reading or
 * normalizing happens in this class. CreateDefault uses
 * PerspectiveOriginValue.TransformOriginDefault().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransformOriginProperty : CssProperty<PerspectiveOriginValue>
{
    internal TransformOriginProperty(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.TransformOrigin, term, terms)
    {
    }

    internal TransformOriginProperty(PerspectiveOriginValue value)
        : base(PropertyType.TransformOrigin, value)
    {
    }

    private TransformOriginProperty()
        : base()
    {

    }

    internal override PerspectiveOriginValue ParseValue(IList<ComponentValue2> terms)
    {
        return new PerspectiveOriginValue(terms);
    }

    protected override CssProperty<PerspectiveOriginValue> Instance()
    {
        return new TransformOriginProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TransformOriginProperty CreateDefault()
    {
        return new TransformOriginProperty(PerspectiveOriginValue.TransformOriginDefault());
    }
}
