using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements the column-rule-width property.
/// </summary>
internal class ColumnRuleWidthProperty : PropertyBase<BorderWidthValue>
{
    #region ctor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens for the values.</param>
    internal ColumnRuleWidthProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.ColumnRuleWidth, owner, input)
    { }

    /// <summary>
    /// Creates a column-rule-width property with the given value.
    /// </summary>
    /// <param name="value">The width.</param>
    internal ColumnRuleWidthProperty(BorderWidthValue value)
        : base(PropertyType.ColumnRuleWidth, value)
    { }

    /// <summary>
    /// Creates a new empty column-rule-width property.
    /// </summary>
    private ColumnRuleWidthProperty()
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a blank instance, used when the property is copied.
    /// </summary>
    protected override PropertyBase<BorderWidthValue> CreateInstance()
    {
        return new ColumnRuleWidthProperty();
    }

    /// <summary>
    /// Returns the property with its default width.
    /// </summary>
    public static ColumnRuleWidthProperty CreateInitial()
    {
        // The initial width is the medium keyword, not a fixed length.
        return new ColumnRuleWidthProperty(BorderWidthValue.CreateMedium());
    }

    #endregion
}
