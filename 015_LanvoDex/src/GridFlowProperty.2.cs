using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements the grid-flow property.
/// </summary>
internal class GridFlowProperty : EnumPropertyBase<GridFlow>
{
    #region ctor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens for the values.</param>
    internal GridFlowProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.GridFlow, owner, input)
    { }

    /// <summary>
    /// Creates a grid-flow property with the given value.
    /// </summary>
    /// <param name="value">The grid flow.</param>
    private GridFlowProperty(GridFlow value)
        : base(PropertyType.GridFlow, value)
    { }

    /// <summary>
    /// Creates a new empty grid-flow property.
    /// </summary>
    private GridFlowProperty()
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a blank instance, used when the property is copied.
    /// </summary>
    protected override PropertyBase<StructValueNode<GridFlow>> CreateInstance()
    {
        return new GridFlowProperty();
    }

    /// <summary>
    /// Returns a property with predefined value: 
    /// None
    /// </summary>
    internal static GridFlowProperty CreateInitial()
    {
        // The only way to create a value outside parsing, because the value constructor is
        // private.
        return new GridFlowProperty(GridFlow.None);
    }

    #endregion
}
