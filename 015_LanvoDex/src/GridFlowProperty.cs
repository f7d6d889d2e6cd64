using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class GridFlowProperty : CssStructValue<GridFlow>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GridFlowProperty" /> class.
    /// </summary>
    internal GridFlowProperty(Token term, IList<Token> list)
        : base(PropertyType.GridFlow, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GridFlowProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    private GridFlowProperty(GridFlow value)
        : base(PropertyType.GridFlow, value)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance71, filled by the base class.
    /// </summary>
    private GridFlowProperty()
    {
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    protected override CssPropertyValue<StructValue<GridFlow>> CreateInstance()
    {
        return new GridFlowProperty();
    }

    /// <summary>
    /// Gets an initialized instance
    /// </summary>
    /// <returns>A new GridFlowProperty instance</returns>
    internal static GridFlowProperty Initial()
    {
        // Default grid flow is None. The value constructor is private, so only Initial and parsing
        // make instances.
        return new GridFlowProperty(GridFlow.None);
    }
}
