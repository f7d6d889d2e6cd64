using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements the list-style-position property.
/// </summary>
internal class ListStylePositionProperty : EnumPropertyBase<ListStylePosition>
{
    #region ctor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens for the values.</param>
    internal ListStylePositionProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.ListStylePosition, owner, input)
    { }

    /// <summary>
    /// Creates a list-style-position property with the given value.
    /// </summary>
    /// <param name="value">The list style position.</param>
    internal ListStylePositionProperty(ListStylePosition value)
        : base(PropertyType.ListStylePosition, value)
    { }

    /// <summary>
    /// Creates a new empty list-style-position property.
    /// </summary>
    private ListStylePositionProperty()
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a blank instance, used when the property is copied.
    /// </summary>
    protected override PropertyBase<StructValueNode<ListStylePosition>> CreateInstance()
    {
        return new ListStylePositionProperty();
    }

    /// <summary>
    /// Returns a property with predefined value: 
    /// Outside
    /// </summary>
    public static ListStylePositionProperty CreateInitial()
    {
        // By default the marker is placed outside the content box.
        return new ListStylePositionProperty(ListStylePosition.Outside);
    }

    #endregion
}
