using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class ColumnRuleWidthProperty : CssPropertyValue<BorderWidthProperty>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnRuleWidthProperty" /> class.
    /// </summary>
    internal ColumnRuleWidthProperty(Token term, IList<Token> list)
        : base(PropertyType.ColumnRuleWidth, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnRuleWidthProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    internal ColumnRuleWidthProperty(BorderWidthProperty value)
        : base(PropertyType.ColumnRuleWidth, value)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance10, filled by the base class.
    /// </summary>
    private ColumnRuleWidthProperty()
        : base()
    {
    }
    
    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    protected override CssPropertyValue<BorderWidthProperty> CreateInstance10()
    {
        return new ColumnRuleWidthProperty();
    }

    /// <summary>
    /// Gets an initialized instance
    /// </summary>
    /// <returns>A new ColumnRuleWidthProperty instance</returns>
    public static ColumnRuleWidthProperty Initial()
    {
        // Default rule width is the medium keyword, not a fixed length, and is resolved later.
        return new ColumnRuleWidthProperty(BorderWidthProperty.CreateMedium());
    }
}
