/// <summary>
/// Holds text-combine-mode as an enum value through EnumPropertyBase, built from tokens or from a
/// TextCombineMode member, with Auto as the default.
/// </summary>
internal class TextCombineModeProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.TextCombineMode>
{
	internal TextCombineModeProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, token, tokens)
	{
	}

	internal TextCombineModeProperty(LanvoDex.General.Paper.Css.Model.TextCombineMode value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, value)
	{
	}

	private TextCombineModeProperty()
	{
	}

	protected override PropertyBase<CssValue5<LanvoDex.General.Paper.Css.Model.TextCombineMode>> CreateEmpty()
	{
		return new TextCombineModeProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TextCombineModeProperty CreateDefault()
	{
		// The default is the Auto member, supplied without any source token.
		return new TextCombineModeProperty(LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto);
	}
}
