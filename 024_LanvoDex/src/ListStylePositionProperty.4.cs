/*
 * Declares list-style-position as an enum-valued property and leaves token parsing to
 * EnumPropertyBase; it only passes PropertyType.ListStylePosition to the base constructors. Both
 * the token and the value constructors are internal, so callers can build either form directly.
 * DefaultListStylePosition gives Outside.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction of CSS ListStylePosition property.
/// </summary>
internal class ListStylePositionProperty : EnumPropertyBase<ListStylePosition>
{
	#region Constructor

	internal ListStylePositionProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.ListStylePosition, representative, values)
	{
	}

	internal ListStylePositionProperty(ListStylePosition value)
		: base(PropertyType.ListStylePosition, value)
	{

	}

	private ListStylePositionProperty()
	{

	}

	#endregion

	#region Overrides of EnumPropertyBase<ListStylePosition>

	/// <summary>
	/// Gives the base class a blank instance through the private parameterless constructor.
	/// </summary>
	protected override CssPropertyBase<EnumValue<ListStylePosition>> CreateEmpty()
	{
		return new ListStylePositionProperty();
	}

	#endregion

	#region Property

	/// <summary>
	/// Generate a default value of this property,
	/// </summary>
	public static ListStylePositionProperty DefaultListStylePosition()
	{
		return new ListStylePositionProperty(ListStylePosition.Outside);
	}
	#endregion
}
