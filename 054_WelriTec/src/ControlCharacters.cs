/// <summary>
/// Names control, separator, space and punctuation characters, both as char constants and as mostly
/// one-character strings. The chars are compile-time constants, so they can appear in switch cases
/// and their values are compiled into callers. The strings are static readonly and are built once,
/// when the class is first used. Several names share one value, such as FormFeedChar and
/// FormFeedAltChar, so testing against either name matches the same character.
/// </summary>
internal class ControlCharacters
{
	/// <summary>
	/// U+0001 to U+0005 are internal, while most of the other control characters here are public.
	/// </summary>
	internal const char SohChar = '\x0001';

	internal const char StxChar = '\x0002';

	internal const char EtxChar = '\x0003';

	internal const char EotChar = '\x0004';

	internal const char EnqChar = '\x0005';

	public const char BellChar = '\a';

	public const char TabChar = '\t';

	public const char LineFeedChar = '\n';

	public const char VerticalTabChar = '\v';

	public const char FormFeedChar = '\f';

	/// <summary>
	/// Same value as FormFeedChar, U+000C.
	/// </summary>
	public const char FormFeedAltChar = '\f';

	public const char CarriageReturnChar = '\r';

	public const char ShiftOutChar = '\x000e';

	/// <summary>
	/// Holds U+0013; it and the next two constants are the consecutive codes 0x13, 0x14 and 0x15.
	/// </summary>
	public const char DeviceControl1Char = '\x0013';

	public const char DeviceControl2Char = '\x0014';

	public const char DeviceControl3Char = '\x0015';

	public const char RecordSeparatorChar = '\x001e';

	public const char UnitSeparatorChar = '\x001f';

	/// <summary>
	/// Same value as UnitSeparatorChar, U+001F.
	/// </summary>
	public const char UnitSeparatorAltChar = '\x001f';

	public const char SpaceChar = ' ';

	internal const char LessThanChar = '<';

	internal const char GreaterThanChar = '>';

	internal const char BackslashChar = '\\';

	/// <summary>
	/// U+00A0 looks like a space, but Unicode line breaking does not break at it.
	/// </summary>
	public const char NonBreakingSpaceChar = '\u00A0';

	internal const char YenSignChar = '¥';

	/// <summary>
	/// U+00AD is normally invisible and shows as a hyphen only where a line breaks at it.
	/// </summary>
	internal const char SoftHyphenChar = '\u00AD';

	public const char EnSpaceChar = '\u2002';

	/// <summary>
	/// Same code point as EnSpaceChar but internal.
	/// </summary>
	internal const char EnSpaceAltChar = '\u2002';

	internal const char EmSpaceChar = '\u2003';

	internal const char FourPerEmSpaceChar = '\u2005';

	internal const char IdeographicSpaceChar = '\u3000';

	/// <summary>
	/// U+200E and U+200F are invisible marks that set direction in bidirectional text.
	/// </summary>
	internal const char LeftToRightMarkChar = '\u200E';

	internal const char RightToLeftMarkChar = '\u200F';

	internal const char NonBreakingHyphenChar = '\u2011';

	internal const char EnDashChar = '\u2013';

	internal const char EmDashChar = '\u2014';

	internal const char ZeroWidthNonJoinerChar = '\u200C';

	internal const char ZeroWidthJoinerChar = '\u200D';

	/// <summary>
	/// U+200B allows a line break without adding visible width.
	/// </summary>
	internal const char ZeroWidthSpaceChar = '\u200B';

	/// <summary>
	/// U+FEFF marks byte order when it starts a text stream.
	/// </summary>
	internal const char ByteOrderMarkChar = '\ufeff';

	/// <summary>
	/// Same values as ZeroWidthNonJoinerChar and ZeroWidthJoinerChar above.
	/// </summary>
	internal const char ZeroWidthNonJoinerAltChar = '\u200C';

	internal const char ZeroWidthJoinerAltChar = '\u200D';

	public static readonly string LineBreakText = CarriageReturnAltText;

	public static readonly string CarriageReturnText = '\r'.ToString();

	public static readonly string LineFeedText = '\n'.ToString();

	/// <summary>
	/// Two characters, carriage return then line feed, unlike the single-character strings around
	/// it.
	/// </summary>
	public static readonly string CrLfText = "\r\n";

	public static readonly string EnSpaceText = '\u2002'.ToString();

	public static readonly string VerticalTabText = '\v'.ToString();

	/// <summary>
	/// Same content as LineFeedText.
	/// </summary>
	public static readonly string NewLineText = '\n'.ToString();

	public static readonly string NonBreakingSpaceText = '\u00A0'.ToString();

	public static readonly string TabText = '\t'.ToString();

	public static readonly string UnitSeparatorText = '\u001f'.ToString();

	public static readonly string SpaceText = ' '.ToString();

	public static readonly string RecordSeparatorText = '\x001e'.ToString();

	public static readonly string StartOfHeadingText = '\x0001'.ToString();

	internal static readonly string StxText = '\x0002'.ToString();

	internal static readonly string EnqText = '\x0005'.ToString();

	internal static readonly string DeviceControl1Text = '\x0013'.ToString();

	internal static readonly string DeviceControl2Text = '\x0014'.ToString();

	internal static readonly string DeviceControl3Text = '\x0015'.ToString();

	internal static readonly string LessThanText = '<'.ToString();

	internal static readonly string GreaterThanText = '>'.ToString();

	/// <summary>
	/// Same content as UnitSeparatorText but internal.
	/// </summary>
	internal static readonly string UnitSeparatorAltText = '\u001f'.ToString();

	internal static readonly string NonBreakingHyphenText = '\u2011'.ToString();

	internal static readonly string SoftHyphenText = '\u00AD'.ToString();

	internal static readonly string BellText = '\a'.ToString();

	internal static readonly string ShiftOutText = '\x000e'.ToString();

	internal static readonly string FormFeedText = '\f'.ToString();

	internal static readonly string CarriageReturnAltText = '\r'.ToString();

	/// <summary>
	/// Same content as FormFeedText.
	/// </summary>
	internal static readonly string FormFeedCopyText = '\f'.ToString();
}
