/*
 * Models a text-combine-mode declaration as a TextCombineMode enum value. CssEnumProperty parses
 * that value from the given terms.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextCombineModeProperty : CssEnumProperty<TextCombineMode>
{
	internal TextCombineModeProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.TextCombineMode, term, terms)
	{
	}

	internal TextCombineModeProperty(TextCombineMode value) : base(PropertyType.TextCombineMode, value)
	{
	}

	private TextCombineModeProperty()
	{
	}

	protected override CssPropertyBase<CssEnumValue<TextCombineMode>> CreateEmpty()
	{
		return new TextCombineModeProperty();
	}

	/// <summary>
	/// Each call builds a new instance set to TextCombineMode.Auto rather than returning a shared
	/// one.
	/// </summary>
	public static TextCombineModeProperty DefaultTextCombineMode()
	{
		return new TextCombineModeProperty(TextCombineMode.Auto);
	}
}
