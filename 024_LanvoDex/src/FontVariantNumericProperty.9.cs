using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Defines the <see cref="FontVariantNumericProperty" />
/// </summary>
internal class FontVariantNumericProperty : EnumProperty<FontVariantNumeric>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FontVariantNumericProperty"/> class.
    /// </summary>
    /// <param name="rule">The rule<see cref="ComponentValue"/></param>
    /// <param name="tokens">The tokens<see cref="IList{ComponentValue}"/></param>
    internal FontVariantNumericProperty(ComponentValue rule, IList<ComponentValue> tokens)
        : base(PropertyType.FontVariantNumeric, rule, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FontVariantNumericProperty"/> class.
    /// </summary>
    /// <param name="value">The value<see cref="FontVariantNumeric"/></param>
    internal FontVariantNumericProperty(FontVariantNumeric value)
        : base(PropertyType.FontVariantNumeric, value)
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FontVariantNumericProperty"/> class.
    /// </summary>
    private FontVariantNumericProperty()
    {
    }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns>The <see cref="PropertyBase{PropertyValue3{FontVariantNumeric}}"/></returns>
    protected override PropertyBase<PropertyValue3<FontVariantNumeric>> CreateEmpty()
    {
        // CreateEmpty returns a blank instance made with the private constructor, which gives it
        // no property type and no value of its own.
        return new FontVariantNumericProperty();
    }

    /// <summary>
    /// Creates the property with the value normal.
    /// </summary>
    /// <returns>The <see cref="FontVariantNumericProperty"/></returns>
    public static FontVariantNumericProperty CreateNormal()
    {
        // Normal is the starting value for numeric font variants; each call returns a new property
        // instance.
        return new FontVariantNumericProperty(FontVariantNumeric.Normal);
    }
}
