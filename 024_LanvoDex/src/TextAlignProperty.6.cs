/*
 * Models a text-align declaration as a TextAlign enum value. Turning terms into that value is
 * handled by CssEnumProperty.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextAlignProperty : CssEnumProperty<TextAlign>
{
	internal TextAlignProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.TextAlign, term, terms)
	{
	}

	internal TextAlignProperty(TextAlign value) : base(PropertyType.TextAlign, value)
	{
	}

	private TextAlignProperty()
	{
	}

	protected override CssPropertyBase<CssEnumValue<TextAlign>> CreateEmpty()
	{
		return new TextAlignProperty();
	}

	/// <summary>
	/// Left and right are the only alignments with factories here. Any other TextAlign value must
	/// go through the internal TextAlign constructor.
	/// </summary>
	public static TextAlignProperty LeftAlign()
	{
		return new TextAlignProperty(TextAlign.Left);
	}

	public static TextAlignProperty RightAlign()
	{
		return new TextAlignProperty(TextAlign.Right);
	}
}
