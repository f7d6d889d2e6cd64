/*
 * Declares the property tagged PropertyType.TransformStyle as an EnumProperty over TransformStyle.
 * It inherits token parsing and defaults to TransformStyle.Flat.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class TransformStyleProperty : EnumProperty<TransformStyle>
{
    internal TransformStyleProperty(ComponentValue2 name, IList<ComponentValue2> values)
        : base(PropertyType.TransformStyle, name, values)
    {
    }

    internal TransformStyleProperty(TransformStyle value)
        : base(PropertyType.TransformStyle, value)
    {
    }

    private TransformStyleProperty()
    {
    }

    /// <summary>
    /// Returns a new empty TransformStyleProperty, so base-class code obtains the exact derived
    /// type.
    /// </summary>
    protected override CssProperty<CssValue2<TransformStyle>> __n5feceb66ffc86f38d952786c()
    {
        return new TransformStyleProperty();
    }

    [SpecialName]
    public static TransformStyleProperty CreateDefault()
    {
        return new TransformStyleProperty(TransformStyle.Flat);
    }
}
