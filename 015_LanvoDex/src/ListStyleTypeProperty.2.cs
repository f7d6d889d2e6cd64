using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements the list-style-type property.
/// </summary>
internal class ListStyleTypeProperty : EnumPropertyBase<ListStyleType>
{
    #region ctor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens for the values.</param>
    internal ListStyleTypeProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.ListStyleType, owner, input)
    { }

    /// <summary>
    /// Creates a list-style-type property with the given value.
    /// </summary>
    /// <param name="value">The list style type.</param>
    internal ListStyleTypeProperty(ListStyleType value)
        : base(PropertyType.ListStyleType, value)
    { }

    /// <summary>
    /// Creates a new empty list-style-type property.
    /// </summary>
    private ListStyleTypeProperty()
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a blank instance, used when the property is copied.
    /// </summary>
    protected override PropertyBase<StructValueNode<ListStyleType>> CreateInstance()
    {
        return new ListStyleTypeProperty();
    }

    /// <summary>
    /// Returns a property with predefined value: 
    /// Disc
    /// </summary>
    public static ListStyleTypeProperty CreateInitial()
    {
        // The default marker is a disc.
        return new ListStyleTypeProperty(ListStyleType.Disc);
    }

    #endregion
}
