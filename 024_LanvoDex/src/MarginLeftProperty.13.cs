/*
 * Wraps a MarginLeftValue as the margin-left property. Since BuildValue is not overridden here,
 * parsing of the terms is left to PropertyBase; CreateBlank gives an empty instance and Default
 * one holding MarginLeftValue.Initial.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// The margin-left property.
/// </summary>
internal class MarginLeftProperty : PropertyBase<MarginLeftValue>
{
	internal MarginLeftProperty(CssTerm token, IList<CssTerm> remainder)
		: base(PropertyType.MarginLeft, token, remainder)
	{
	}

	internal MarginLeftProperty(MarginLeftValue value)
		: base(PropertyType.MarginLeft, value)
	{
	}

	private MarginLeftProperty()
	{
	}

	protected override PropertyBase<MarginLeftValue> CreateBlank()
	{
		return new MarginLeftProperty();
	}

	public static MarginLeftProperty Default
	{
		get { return new MarginLeftProperty(MarginLeftValue.Initial); }
	}
}
