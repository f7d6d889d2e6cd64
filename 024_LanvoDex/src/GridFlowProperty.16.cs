/*
 * Models the grid-flow property on EnumPropertyBase over the GridFlow enum, so its items are
 * EnumValue<GridFlow>.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class GridFlowProperty : EnumPropertyBase<GridFlow>
{
	#region ctors and init
	internal GridFlowProperty(ComponentValue value, IList<ComponentValue> terms)
		: base(PropertyType.GridFlow, value, terms)
	{ }
	/// <summary>
	/// The value constructor is private, so code outside the class gets a preset instance only
	/// through Default, which starts at GridFlow.None.
	/// </summary>
	private GridFlowProperty(GridFlow values)
		: base(PropertyType.GridFlow, values)
	{ }

	private GridFlowProperty()
		: base()
	{ }
	#endregion

	protected override ParserList<EnumValue<GridFlow>> CreateEmpty()
	{
		return new GridFlowProperty();
	}
	internal static GridFlowProperty Default()
	{
		return new GridFlowProperty(GridFlow.None);
	}
}
