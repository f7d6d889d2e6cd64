/*
 * Declares the column-rule-color property on top of ColorProperty2, created from a declaration
 * token and its values or from a ColorProvider. FromColor wraps a System.Drawing.Color in a new
 * ColorProvider for callers that hold a plain color.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnRuleColorProperty : ColorProperty2
{
	internal ColumnRuleColorProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.ColumnRuleColor, token, values)
	{
	}

	internal ColumnRuleColorProperty(ColorProvider value)
		: base(PropertyType.ColumnRuleColor, value)
	{
	}

	private ColumnRuleColorProperty()
	{
	}

	/// <summary>
	/// Supplies the base class with a blank instance of this type.
	/// </summary>
	protected override PropertyBase<ColorProperty> CreateInstance()
	{
		return new ColumnRuleColorProperty();
	}

	public static ColumnRuleColorProperty FromColor(Color color)
	{
		return new ColumnRuleColorProperty(new ColorProvider(color));
	}
}
