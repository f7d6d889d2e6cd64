using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the CSS font-variant-position property.
/// </summary>
internal class FontVariantPositionProperty : GenericPropertyWithInherit<FontVariantPosition>
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="f">The first token of the property.</param>
    /// <param name="values">The values of the property.</param>
    internal FontVariantPositionProperty(TokenReader f, IList<TokenReader> values) : base(PropertyType.FontVariantPosition, f, values)
    { }

    /// <summary>
    /// Initializes a new instance of the FontVariantPositionProperty class.
    /// </summary>
    /// <param name="value">The value.</param>
    internal FontVariantPositionProperty(FontVariantPosition value) : base(PropertyType.FontVariantPosition, value)
    { }

    private FontVariantPositionProperty() { }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns></returns>
    protected override TypedProperty<KeywordValue<FontVariantPosition>> CreateEmpty()
    {
        return new FontVariantPositionProperty();
    }

    /// <summary>
    /// Gets the initial.
    /// </summary>
    /// <value>
    /// The initial.
    /// </value>
    public static FontVariantPositionProperty CreateInitial
    {
        get
        {
            return new FontVariantPositionProperty(FontVariantPosition.Normal);
        }
    }
}
