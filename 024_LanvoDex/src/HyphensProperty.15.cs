/*
 * Ties the Hyphens property type to its enum through CssEnumProperty, which is left to turn tokens
 * into a value. CreateInstance supplies an empty instance and CreateManual builds the property set
 * to Hyphens.Manual.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HyphensProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.Hyphens>
{
	internal HyphensProperty(CssNode nameToken, IList<CssNode> valueTokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Hyphens, nameToken, valueTokens)
	{
	}

	internal HyphensProperty(LanvoDex.General.Paper.Css.Model.Hyphens value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Hyphens, value)
	{
	}

	private HyphensProperty()
	{
	}

	protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.Hyphens>> CreateInstance()
	{
		return new HyphensProperty();
	}

	public static HyphensProperty CreateManual()
	{
		return new HyphensProperty(LanvoDex.General.Paper.Css.Model.Hyphens.Manual);
	}
}
