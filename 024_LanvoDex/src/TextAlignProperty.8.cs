/// <summary>
/// Holds text-align as an enum value through EnumPropertyBase, built from tokens or from a
/// TextAlign member. CreateLeft and CreateRight return ready instances for those two alignments.
/// </summary>
internal class TextAlignProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.TextAlign>
{
	internal TextAlignProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, token, tokens)
	{
	}

	internal TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, value)
	{
	}

	private TextAlignProperty()
	{
	}

	/// <summary>
	/// The return type names CssValue5 wrapping TextAlign, which is the value type this enum base
	/// works with.
	/// </summary>
	protected override PropertyBase<CssValue5<LanvoDex.General.Paper.Css.Model.TextAlign>> CreateEmpty()
	{
		return new TextAlignProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TextAlignProperty CreateLeft()
	{
		// Fixed left alignment, built through the value constructor rather than from tokens.
		return new TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign.Left);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TextAlignProperty CreateRight()
	{
		return new TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign.Right);
	}
}
