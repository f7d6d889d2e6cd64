using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements the column-count property.
/// </summary>
internal class ColumnCountProperty : PropertyBase<CssNumberValue>
{
    #region ctor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens for the values.</param>
    internal ColumnCountProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.ColumnCount, owner, input)
    { }

    /// <summary>
    /// Creates a column-count property with the given value.
    /// </summary>
    /// <param name="value">The column count.</param>
    internal ColumnCountProperty(CssNumberValue value)
        : base(PropertyType.ColumnCount, value)
    { }

    /// <summary>
    /// Creates a new empty column-count property.
    /// </summary>
    private ColumnCountProperty()
    { }

    #endregion

    #region Methods

    internal override CssNumberValue CreateValue(IList<CssToken> input)
    {
        var reader = new ValueReader(GetOwner(), input);
        // Unlike the other number properties shown, this one validates the input before taking the
        // first value.
        reader.Validate();
        return new CssNumberValue(reader.FirstValue());
    }

    protected override PropertyBase<CssNumberValue> CreateInstance()
    {
        return new ColumnCountProperty();
    }

    /// <summary>
    /// Returns a property with predefined value: 
    /// Auto
    /// </summary>
    public static ColumnCountProperty CreateInitial()
    {
        // The default is auto, meaning no explicit count, rather than a number.
        return new ColumnCountProperty(CssNumberValue.CreateAuto());
    }

    #endregion
}
