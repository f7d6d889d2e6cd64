/*
 * Enum-valued property tied to PropertyType.Hyphens. It is built from parsed tokens or from a
 * Hyphens member, and CreateManual gives one holding Manual.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HyphensProperty : EnumPropertyBase<Hyphens>
{
	internal HyphensProperty(ComponentValue value, IList<ComponentValue> tokens) : base(PropertyType.Hyphens, value, tokens)
	{
	}

	internal HyphensProperty(Hyphens value) : base(PropertyType.Hyphens, value)
	{
	}

	private HyphensProperty()
	{
	}

	protected override PropertyBase<EnumValue<Hyphens>> CreateEmpty()
	{
		return new HyphensProperty();
	}

	public static HyphensProperty CreateManual()
	{
		return new HyphensProperty(Hyphens.Manual);
	}
}
