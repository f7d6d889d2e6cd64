/*
 * Defines the TextSpaceCollapse property as an enum-valued property that stores its
 * TextSpaceCollapse value wrapped in EnumValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextSpaceCollapseProperty : CssProperty<TextSpaceCollapse>
{
	internal TextSpaceCollapseProperty(CssToken nameToken, IList<CssToken> valueTokens)
		: base(PropertyType.TextSpaceCollapse, nameToken, valueTokens)
	{
	}

	internal TextSpaceCollapseProperty(TextSpaceCollapse value)
		: base(PropertyType.TextSpaceCollapse, value)
	{
	}

	private TextSpaceCollapseProperty()
	{
	}

	protected override PropertyBase<EnumValue<TextSpaceCollapse>> CreateInstance()
	{
		return new TextSpaceCollapseProperty();
	}

	/// <summary>
	/// Builds a property whose value is TextSpaceCollapse.Collapse.
	/// </summary>
	public static TextSpaceCollapseProperty CreateCollapsed()
	{
		return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
	}
}
