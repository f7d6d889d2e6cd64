/*
 * CSS font-variant-caps property on top of EnumProperty, built either from a name token and its
 * values or straight from a FontVariantCaps value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantCapsProperty : EnumProperty<FontVariantCaps>
{
    internal FontVariantCapsProperty(ComponentValue2 nameToken, IList<ComponentValue2> values) : base(PropertyType.FontVariantCaps, nameToken, values)
    {
    }

    internal FontVariantCapsProperty(FontVariantCaps value) : base(PropertyType.FontVariantCaps, value)
    {
    }

    private FontVariantCapsProperty()
    {
    }

    /// <summary>
    /// Returns an empty instance made with the private constructor for the base class's generic
    /// code.
    /// </summary>
    protected override CssProperty<CssValue2<FontVariantCaps>> __n5feceb66ffc86f38d952786c()
    {
        return new FontVariantCapsProperty();
    }

    /// <summary>
    /// The default value is Normal.
    /// </summary>
    public static FontVariantCapsProperty CreateDefault()
    {
        return new FontVariantCapsProperty(FontVariantCaps.Normal);
    }
}
