/*
 * Binds grid-flow to the GridFlow enum through EnumProperty, which does the parsing; CreateBlank
 * gives an empty instance and Default one set to GridFlow.None.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// The grid-flow property, by default none.
/// </summary>
internal class GridFlowProperty : EnumProperty<GridFlow>
{
	internal GridFlowProperty(CssTerm token, IList<CssTerm> remainder)
		: base(PropertyType.GridFlow, token, remainder)
	{
	}

	private GridFlowProperty(GridFlow value)
		: base(PropertyType.GridFlow, value)
	{
	}

	private GridFlowProperty()
	{
	}

	protected override PropertyBase<EnumValue<GridFlow>> CreateBlank()
	{
		return new GridFlowProperty();
	}

	internal static GridFlowProperty Default
	{
		// A new instance is built on every read.
		get { return new GridFlowProperty(GridFlow.None); }
	}
}
