/*
 * Holds the ListStylePosition enum property, stored as EnumValue<ListStylePosition> and built from
 * parsed tokens or from an enum value; CreateDefault picks ListStylePosition.Outside.
 */
using LanvoDex.General.Paper.Css.Model;

internal class ListStylePositionProperty : EnumPropertyBase<ListStylePosition>
{
	public static ListStylePositionProperty CreateDefault()
	{
		return new ListStylePositionProperty(ListStylePosition.Outside);
	}

	internal ListStylePositionProperty(ComponentValue token, System.Collections.Generic.IList<ComponentValue> values)
		: base(PropertyType.ListStylePosition, token, values)
	{
	}

	internal ListStylePositionProperty(ListStylePosition value)
		: base(PropertyType.ListStylePosition, value)
	{
	}

	private ListStylePositionProperty()
	{
	}

	/// <summary>
	/// Gives the base class a new instance through the private constructor, typed as the
	/// enum-valued base.
	/// </summary>
	protected override PropertyBase<EnumValue<ListStylePosition>> CreateInstance()
	{
		return new ListStylePositionProperty();
	}
}
