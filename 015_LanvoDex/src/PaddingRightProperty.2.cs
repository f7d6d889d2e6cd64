using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements the padding-right property.
/// </summary>
internal class PaddingRightProperty : PropertyBase<CssNumberValue>
{
    #region ctor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens for the values.</param>
    internal PaddingRightProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.PaddingRight, owner, input)
    { }

    /// <summary>
    /// Creates a padding-right with the given value.
    /// </summary>
    /// <param name="value">The value of the padding.</param>
    internal PaddingRightProperty(CssNumberValue value)
        : base(PropertyType.PaddingRight, value)
    { }

    /// <summary>
    /// Creates an empty padding-right.
    /// </summary>
    private PaddingRightProperty()
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a blank instance, used when the property is copied.
    /// </summary>
    protected override PropertyBase<CssNumberValue> CreateInstance()
    {
        return new PaddingRightProperty();
    }

    /// <summary>
    /// Returns the property with a padding of 0.
    /// </summary>
    public static PaddingRightProperty CreateInitial()
    {
        // Zero is stored as a unitless Number, matching what the length parser produces for any
        // zero length.
        return new PaddingRightProperty(new CssNumberValue(CssToken.CreateEmpty(), new CssLength2(0f, CssUnitType.Number)));
    }

    #endregion
}
