using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class TransformOriginProperty : CssPropertyValue<PositionProperty2>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TransformOriginProperty" /> class.
    /// </summary>
    internal TransformOriginProperty(Token term, IList<Token> list)
        : base(PropertyType.TransformOrigin, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TransformOriginProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    internal TransformOriginProperty(PositionProperty2 value)
        : base(PropertyType.TransformOrigin, value)
    {
    }
    
    /// <summary>
    /// Parameterless form used only by CreateInstance77 to make an empty instance for the base
    /// class to fill.
    /// </summary>
    private TransformOriginProperty()
        : base()
    {
    }

    /// <summary>
    /// Converts a list of tokens into the right value
    /// </summary>
    /// <param name="list">The tokens</param>
    /// <returns>A new value</returns>
    internal override PositionProperty2 ParseValue(IList<Token> list)
    {
        // All position parsing, including the one- and two-token forms, is left to
        // PositionProperty2.
        return new PositionProperty2(list);
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    protected override CssPropertyValue<PositionProperty2> CreateInstance()
    {
        return new TransformOriginProperty();
    }

    /// <summary>
    /// Gets an initialized instance
    /// </summary>
    /// <returns>A new TransformOriginProperty instance</returns>
    public static TransformOriginProperty Initial()
    {
        // Each call builds a fresh default, so callers may change the result without affecting
        // other elements.
        return new TransformOriginProperty(PositionProperty2.CreateDefault());
    }
}
