using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class MarginLeftProperty : CssPropertyValue<ZeroableLength>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MarginLeftProperty" /> class.
    /// </summary>
    internal MarginLeftProperty(Token term, IList<Token> list)
        : base(PropertyType.MarginLeft, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MarginLeftProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    internal MarginLeftProperty(ZeroableLength value)
        : base(PropertyType.MarginLeft, value)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance61, filled by the base class.
    /// </summary>
    private MarginLeftProperty()
    {
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    protected override CssPropertyValue<ZeroableLength> CreateInstance61()
    {
        return new MarginLeftProperty();
    }

    /// <summary>
    /// Default left margin is zero; ZeroableLength lets a unitless zero stand in for a length.
    /// </summary>
    public static MarginLeftProperty Initial()
    {
        return new MarginLeftProperty(ZeroableLength.CreateZero());
    }
}
