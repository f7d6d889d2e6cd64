/*
 * Holds the MarginLeft property as a MarginLeftValue, created from the token and its value list or
 * from an existing value, with MarginLeftValue.odo() as the default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class MarginLeftProperty : PropertyBase<MarginLeftValue>
{
	public static MarginLeftProperty CreateDefault()
	{
		return new MarginLeftProperty(MarginLeftValue.odo());
	}

	internal MarginLeftProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.MarginLeft, token, values)
	{
	}

	internal MarginLeftProperty(MarginLeftValue value)
		: base(PropertyType.MarginLeft, value)
	{
	}

	private MarginLeftProperty()
	{
	}

	protected override PropertyBase<MarginLeftValue> CreateInstance()
	{
		return new MarginLeftProperty();
	}
}
