using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class OutlineOffsetProperty : CssPropertyValue<NumberProperty>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OutlineOffsetProperty" /> class.
    /// </summary>
    internal OutlineOffsetProperty(Token term, IList<Token> list)
        : base(PropertyType.OutlineOffset, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OutlineOffsetProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    private OutlineOffsetProperty(NumberProperty value)
        : base(PropertyType.OutlineOffset, value)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance17, filled by the base class.
    /// </summary>
    private OutlineOffsetProperty()
        : base()
    {
    }

    /// <summary>
    /// Converts a list of tokens into the right value
    /// </summary>
    /// <param name="list">The tokens</param>
    /// <returns>A new value</returns>
    internal override NumberProperty ParseValue(IList<Token> list)
    {
        // Only the first value is kept, and NumberProperty does the conversion; no range check is
        // made here.
        var state = new DeclarationValues(Reader(), list);
        return new NumberProperty(state.FirstValue);
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new OutlineOffsetProperty();
    }

    /// <summary>
    /// Gets an initialized instance
    /// </summary>
    /// <returns>A new OutlineOffsetProperty instance</returns>
    internal static OutlineOffsetProperty Initial()
    {
        // Default offset is zero. The value constructor is private, so Initial is the only way to
        // make a preset instance.
        return new OutlineOffsetProperty(NumberProperty.CreateZero());
    }
}
