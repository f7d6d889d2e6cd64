/*
 * Text-align property over an enum value; parsing is left to EnumProperty, and LeftValue and
 * RightValue hand out ready-made left and right alignments, building a new instance on each
 * access.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextAlignProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.TextAlign>
{
	internal TextAlignProperty (CssValue3 value, IList<CssValue3> terms) : base (LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, value, terms)
	{
	}
	internal TextAlignProperty (LanvoDex.General.Paper.Css.Model.TextAlign value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, value)
	{
	}
	private TextAlignProperty ()
	{
	}

	protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.TextAlign>> CreateDefault()
	{
		// Blank instance through the private constructor, which passes no property type or value
		// to the base.
		return new TextAlignProperty();
	}
	public static TextAlignProperty LeftValue
	{
		get
		{
			return new TextAlignProperty (LanvoDex.General.Paper.Css.Model.TextAlign.Left);
		}
	}

	public static TextAlignProperty RightValue
	{
		get
		{
			return new TextAlignProperty (LanvoDex.General.Paper.Css.Model.TextAlign.Right);
		}
	}
}
