using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Text-combine-mode property built on EnumProperty, which does the parsing; this class fixes the
/// property type and supplies a blank-instance factory plus an initial value of Auto.
/// </summary>
internal class TextCombineModeProperty : EnumProperty<TextCombineMode>
{
	internal TextCombineModeProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.TextCombineMode, nameToken, valueTokens)
	{
	}

	internal TextCombineModeProperty(TextCombineMode value)
		: base(PropertyType.TextCombineMode, value)
	{
	}

	private TextCombineModeProperty()
	{
	}

	protected override CssProperty<CssValue2<TextCombineMode>> __n5feceb66ffc86f38d952786c()
	{
		return new TextCombineModeProperty();
	}

	public static TextCombineModeProperty CreateInitial()
	{
		return new TextCombineModeProperty(TextCombineMode.Auto);
	}
}
