/*
 * Declares the list-style-position CSS property as an enum-valued property whose default is
 * Outside.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ListStylePositionProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.ListStylePosition>
{
	/// <summary>
	/// Builds the property from parsed nodes; the base class receives the ListStylePosition
	/// property type.
	/// </summary>
	internal ListStylePositionProperty(CssNode node, IList<CssNode> values)
		: base(PropertyType.ListStylePosition, node, values)
	{
	}

	internal ListStylePositionProperty(LanvoDex.General.Paper.Css.Model.ListStylePosition value)
		: base(PropertyType.ListStylePosition, value)
	{
	}

	private ListStylePositionProperty()
	{
	}

	/// <summary>
	/// Gives the base class a new empty instance, built through the private parameterless
	/// constructor.
	/// </summary>
	protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.ListStylePosition>> CreateInstance()
	{
		return new ListStylePositionProperty();
	}

	public static ListStylePositionProperty CreateDefault()
	{
		return new ListStylePositionProperty(ListStylePosition.Outside);
	}
}
