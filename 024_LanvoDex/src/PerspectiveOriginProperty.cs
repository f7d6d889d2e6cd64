/*
 * Holds the perspective-origin property. Its value is an OriginValue built straight from the token
 * list, with no keyword parsing step.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class PerspectiveOriginProperty : TypedProperty<OriginValue>
{
    internal PerspectiveOriginProperty(TokenReader originUsingCss, IList<TokenReader> values)
        : base(PropertyType.PerspectiveOrigin, originUsingCss, values) { }

    internal PerspectiveOriginProperty(OriginValue value)
        : base(PropertyType.PerspectiveOrigin, value) { }

    private PerspectiveOriginProperty() : base() { }

    internal override OriginValue Header(IList<TokenReader> values)
    {
        return new OriginValue(values);
    }

    /// <summary>
    /// Clone gets a bare instance here through the private constructor, then copies the value
    /// across.
    /// </summary>
    protected override TypedProperty<OriginValue> CreateEmpty()
    {
        return new PerspectiveOriginProperty();
    }

    public static PerspectiveOriginProperty Default()
    {
        return new PerspectiveOriginProperty(OriginValue.Default());
    }
}
