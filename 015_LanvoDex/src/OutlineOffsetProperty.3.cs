using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements the outline-offset property.
/// </summary>
internal class OutlineOffsetProperty : PropertyBase<CssNumberValue>
{
    #region ctor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens for the values.</param>
    internal OutlineOffsetProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.OutlineOffset, owner, input)
    { }

    /// <summary>
    /// Creates an outline-offset property with the given value.
    /// </summary>
    /// <param name="value">The offset.</param>
    private OutlineOffsetProperty(CssNumberValue value)
        : base(PropertyType.OutlineOffset, value)
    { }

    /// <summary>
    /// Creates a new empty outline-offset property.
    /// </summary>
    private OutlineOffsetProperty()
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Only the first value is used, and any further tokens are ignored.
    /// </summary>
    internal override CssNumberValue CreateValue(IList<CssToken> input)
    {
        var reader = new ValueReader(GetOwner(), input);
        // This constructor takes only the token, unlike pause-before, which parses a length first.
        return new CssNumberValue(reader.FirstValue());
    }

    protected override PropertyBase<CssNumberValue> CreateInstance()
    {
        return new OutlineOffsetProperty();
    }

    /// <summary>
    /// Returns the property with an offset of 0.
    /// </summary>
    internal static OutlineOffsetProperty CreateInitial()
    {
        // Internal, with a private value constructor, so values can only come from parsing or from
        // this default.
        return new OutlineOffsetProperty(CssNumberValue.CreateZero());
    }

    #endregion
}
