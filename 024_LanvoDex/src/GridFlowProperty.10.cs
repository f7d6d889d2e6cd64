/*
 * Holds the GridFlow enum property, which the base stores as EnumValue<GridFlow>; outside code
 * builds it from tokens, while the private value constructor serves only CreateDefault, which uses
 * GridFlow.None.
 */
using LanvoDex.General.Paper.Css.Model;

internal class GridFlowProperty : EnumPropertyBase<GridFlow>
{
	internal static GridFlowProperty CreateDefault()
	{
		return new GridFlowProperty(GridFlow.None);
	}

	internal GridFlowProperty(ComponentValue token, System.Collections.Generic.IList<ComponentValue> values)
		: base(PropertyType.GridFlow, token, values)
	{
	}

	private GridFlowProperty(GridFlow value)
		: base(PropertyType.GridFlow, value)
	{
	}

	private GridFlowProperty()
	{
	}

	protected override PropertyBase<EnumValue<GridFlow>> CreateInstance()
	{
		return new GridFlowProperty();
	}
}
