/// <summary>
/// Named string constants for typographic characters: dashes, spaces of several widths, zero-width
/// joiners, directional marks, currency and paragraph signs, a non-breaking hyphen, a unit
/// separator and four private-use code points. It also holds four static read-only lookup strings
/// assigned in the static constructor. The private constructor prevents instances.
/// </summary>
internal class TextSymbols
{
	public const string PrivateUseF022 = "\uF022";
	public const string PrivateUseF021 = "\uF021";
	public const string PrivateUseF038 = "\uF038";
	public const string PrivateUseF02A = "\uF02A";
	public const string CurrencySign = "¤";
	public const string Paragraph = "¶";
	public const string NonBreakingHyphen = "‑";
	public const string UnitSeparator = "\u001F";
	public const string EmDash = "—";
	public const string EnDash = "–";
	public const string EmSpace = "\u2003";
	public const string EnSpace = "\u2002";
	public const string FourPerEmSpace = "\u2005";
	public const string IdeographicSpace = "\u3000";
	public const string HairSpace = "\u200A";
	public const string NoBreakSpace = "\u00A0";
	public const string ZeroWidthNonJoiner = "\u200C";
	public const string ZeroWidthJoiner = "\u200D";
	public const string LeftToRightMark = "\u200E";
	public const string RightToLeftMark = "\u200F";
	public static readonly string LookupTextOne;
	public static readonly string LookupTextTwo;
	public static readonly string LookupTextThree;
	public static readonly string LookupTextFour;

	private TextSymbols()
	{
	}

	static TextSymbols()
	{
		LookupTextOne = "";
		LookupTextTwo = "";
		LookupTextThree = "";
		LookupTextFour = "";
	}
}
