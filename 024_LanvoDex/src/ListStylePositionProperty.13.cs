/*
 * Binds list-style-position to the ListStylePosition enum through EnumProperty, which does the
 * parsing. The internal value constructor lets other code in the assembly build an instance
 * directly, and Default gives one set to Outside.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// The list-style-position property, by default outside.
/// </summary>
internal class ListStylePositionProperty : EnumProperty<ListStylePosition>
{
	internal ListStylePositionProperty(CssTerm token, IList<CssTerm> remainder)
		: base(PropertyType.ListStylePosition, token, remainder)
	{
	}

	internal ListStylePositionProperty(ListStylePosition value)
		: base(PropertyType.ListStylePosition, value)
	{
	}

	private ListStylePositionProperty()
	{
	}

	protected override PropertyBase<EnumValue<ListStylePosition>> CreateBlank()
	{
		return new ListStylePositionProperty();
	}

	public static ListStylePositionProperty Default
	{
		// Each read returns a fresh instance.
		get { return new ListStylePositionProperty(ListStylePosition.Outside); }
	}
}
