/*
 * Parses the ImageResolution property by rejecting an empty token list and passing any other list
 * whole to the spr3822 constructor. CreateDefault uses spr3822.inm().
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class ImageResolutionProperty : CssProperty<spr3822>
{
    private ImageResolutionProperty()
    {
    }

    internal ImageResolutionProperty(ComponentValue2 name, IList<ComponentValue2> values)
        : base(PropertyType.ImageResolution, name, values)
    {
    }

    internal ImageResolutionProperty(spr3822 value)
        : base(PropertyType.ImageResolution, value)
    {
    }

    internal override spr3822 __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values)
    {
        // An empty list throws with ilz() because there is no token to report. A non-empty list of
        // any length is accepted at this point.
        if (values.Count == 0)
        {
            throw new CssParseException(ilz());
        }
        return new spr3822(values);
    }

    protected override CssProperty<spr3822> __n5feceb66ffc86f38d952786c()
    {
        return new ImageResolutionProperty();
    }

    [SpecialName]
    public static ImageResolutionProperty CreateDefault()
    {
        return new ImageResolutionProperty(spr3822.inm());
    }
}
