/*
 * Declares the property tagged PropertyType.BorderRightStyle as an EnumProperty over BorderStyle.
 * Parsing from tokens is inherited from EnumProperty, and CreateDefault supplies BorderStyle.None.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class BorderRightStyleProperty : EnumProperty<BorderStyle>
{
    internal BorderRightStyleProperty(ComponentValue2 name, IList<ComponentValue2> values)
        : base(PropertyType.BorderRightStyle, name, values)
    {
    }

    private BorderRightStyleProperty()
    {
    }

    internal BorderRightStyleProperty(BorderStyle value)
        : base(PropertyType.BorderRightStyle, value)
    {
    }

    /// <summary>
    /// Returns a fresh instance of this subclass through the private constructor, so base-class
    /// code can obtain an object of the exact derived type.
    /// </summary>
    protected override CssProperty<CssValue2<BorderStyle>> __n5feceb66ffc86f38d952786c()
    {
        return new BorderRightStyleProperty();
    }

    [SpecialName]
    public static BorderRightStyleProperty CreateDefault()
    {
        return new BorderRightStyleProperty(BorderStyle.None);
    }
}
