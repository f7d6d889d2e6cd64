/*
 * Models the text-combine mode property on top of CssEnumProperty. It can be built from tokens or
 * from a value, and CreateInstance supplies a blank one.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TextCombineModeProperty : CssEnumProperty<TextCombineMode>
{
	internal TextCombineModeProperty(TokenReader reader, global::System.Collections.Generic.IList<TokenReader> tokens)
		: base(PropertyType.TextCombineMode, reader, tokens)
	{
	}

	internal TextCombineModeProperty(TextCombineMode value)
		: base(PropertyType.TextCombineMode, value)
	{
	}

	private TextCombineModeProperty()
	{
	}

	protected override ValueProperty<CssValue3<TextCombineMode>> CreateInstance()
	{
		return new TextCombineModeProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TextCombineModeProperty Initial()
	{
		// Each call returns a new property set to Auto.
		return new TextCombineModeProperty(TextCombineMode.Auto);
	}
}
