/*
 * Holds the CSS hyphens value as an enum, parsed by the enum property base or given directly.
 * CreateProperty returns a blank instance, and CreateDefault yields Manual.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class HyphensProperty : CssEnumProperty<Hyphens>
{
	internal HyphensProperty(ComponentValue name, IList<ComponentValue> values)
		: base(PropertyType.Hyphens, name, values)
	{
	}

	internal HyphensProperty(Hyphens value)
		: base(PropertyType.Hyphens, value)
	{
	}

	private HyphensProperty()
	{
	}

	protected override CssProperty<CssValue<Hyphens>> CreateProperty()
	{
		return new HyphensProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static HyphensProperty CreateDefault()
	{
		return new HyphensProperty(Hyphens.Manual);
	}
}
