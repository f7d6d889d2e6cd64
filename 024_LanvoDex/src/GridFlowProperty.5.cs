/*
 * Declares grid-flow as an enum-valued property and leaves token parsing to EnumPropertyBase; it
 * only binds PropertyType.GridFlow to the base constructors. The value constructor is private, so
 * outside code gets a value-backed instance only through DefaultGridFlow, which uses None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction for CSS Grid-Flow property.
/// </summary>
internal class GridFlowProperty : EnumPropertyBase<GridFlow>
{
	#region Constructor

	internal GridFlowProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.GridFlow, representative, values)
	{
	}

	private GridFlowProperty(GridFlow value)
		: base(PropertyType.GridFlow, value)
	{
	}

	private GridFlowProperty()
	{
	}

	#endregion

	#region Overrides of EnumPropertyBase<GridFlow>

	/// <summary>
	/// Returns a blank instance built with the parameterless constructor.
	/// </summary>
	protected override CssPropertyBase<EnumValue<GridFlow>> CreateEmpty()
	{
		return new GridFlowProperty();
	}

	#endregion

	#region Property
	/// <summary>
	/// Generate a default value of this property,
	/// </summary>
	internal static GridFlowProperty DefaultGridFlow()
	{
		return new GridFlowProperty(GridFlow.None);
	}
	#endregion
}
