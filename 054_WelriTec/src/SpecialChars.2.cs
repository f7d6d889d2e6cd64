/// <summary>
/// Names control, whitespace, punctuation and Unicode formatting characters as char constants, with
/// matching one-character strings built once by the static constructor. Several pairs give one
/// value two names, such as FormFeedChar and FormFeedCharAlt, UnitSeparatorChar and
/// UnitSeparatorCharAlt, EnSpaceChar and EnSpaceCharAlt, and the zero-width joiner and non-joiner
/// pairs. The char constants are compile-time values baked into calling code, while the strings are
/// readonly static fields set at type initialization.
/// </summary>
internal class SpecialChars
{
	internal const char NullChar = '\0';

	internal const char StartOfHeadingChar = '\u0001';

	internal const char StartOfTextChar = '\u0002';

	internal const char EndOfTextChar = '\u0003';

	internal const char EndOfTransmissionChar = '\u0004';

	internal const char EnquiryChar = '\u0005';

	public const char BellChar = '\a';

	public const char TabChar = '\t';

	public const char LineFeedChar = '\n';

	public const char VerticalTabChar = '\v';

	public const char FormFeedChar = '\f';

	/// <summary>
	/// Holds the same '\f' as FormFeedChar, so a comparison against either name matches the same
	/// character.
	/// </summary>
	public const char FormFeedCharAlt = '\f';

	public const char CarriageReturnChar = '\r';

	public const char ShiftOutChar = '\u000E';

	public const char DeviceControl3Char = '\u0013';

	public const char DeviceControl4Char = '\u0014';

	public const char NegativeAckChar = '\u0015';

	public const char RecordSeparatorChar = '\u001E';

	public const char UnitSeparatorChar = '\u001F';

	public const char UnitSeparatorCharAlt = '\u001F';

	public const char SpaceChar = ' ';

	internal const char LessThanChar = '<';

	internal const char GreaterThanChar = '>';

	internal const char BackslashChar = '\\';

	public const char NoBreakSpaceChar = '\u00A0';

	internal const char YenChar = '¥';

	/// <summary>
	/// U+00AD is normally invisible and only shows as a hyphen where a line breaks, unlike
	/// NonBreakingHyphenChar, which always shows and forbids a break.
	/// </summary>
	internal const char SoftHyphenChar = '\u00AD';

	public const char EnSpaceChar = '\u2002';

	internal const char EnSpaceCharAlt = '\u2002';

	internal const char EmSpaceChar = '\u2003';

	internal const char FourPerEmSpaceChar = '\u2005';

	internal const char IdeographicSpaceChar = '\u3000';

	internal const char LeftToRightMarkChar = '\u200E';

	internal const char RightToLeftMarkChar = '\u200F';

	internal const char NonBreakingHyphenChar = '\u2011';

	internal const char EnDashChar = '\u2013';

	internal const char EmDashChar = '\u2014';

	internal const char ZeroWidthNonJoinerChar = '\u200C';

	internal const char ZeroWidthJoinerChar = '\u200D';

	internal const char ZeroWidthSpaceChar = '\u200B';

	internal const char ByteOrderMarkChar = '\uFEFF';

	internal const char ZeroWidthNonJoinerCharAlt = '\u200C';

	internal const char ZeroWidthJoinerCharAlt = '\u200D';

	/// <summary>
	/// These strings are static readonly rather than const and are all assigned in the static
	/// constructor, which runs before any static member is first used.
	/// </summary>
	public static readonly string NullString;

	public static readonly string CarriageReturnStringAlt;

	public static readonly string CarriageReturnString;

	public static readonly string LineFeedString;

	public static readonly string CrLfString;

	public static readonly string EnSpaceString;

	public static readonly string VerticalTabString;

	public static readonly string LineFeedStringAlt;

	public static readonly string NoBreakSpaceString;

	public static readonly string TabString;

	public static readonly string UnitSeparatorString;

	public static readonly string SpaceString;

	public static readonly string RecordSeparatorString;

	internal static readonly string StartOfHeadingString;

	internal static readonly string StartOfTextString;

	internal static readonly string EnquiryString;

	internal static readonly string DeviceControl3String;

	internal static readonly string DeviceControl4String;

	internal static readonly string NegativeAckString;

	internal static readonly string LessThanString;

	internal static readonly string GreaterThanString;

	internal static readonly string UnitSeparatorStringAlt;

	internal static readonly string NonBreakingHyphenString;

	internal static readonly string SoftHyphenString;

	internal static readonly string BellString;

	internal static readonly string ShiftOutString;

	internal static readonly string FormFeedString;

	internal static readonly string CarriageReturnStringBackup;

	internal static readonly string FormFeedStringAlt;

	static SpecialChars()
	{
		char c = '\0';
		// NullString is one character long, holding U+0000, and is not the empty string.
		NullString = c.ToString();
		// Assigned from a literal, while CarriageReturnString and CarriageReturnStringBackup are
		// built from the char; all three hold the same "\r".
		CarriageReturnStringAlt = "\r";
		c = '\r';
		CarriageReturnString = c.ToString();
		c = '\n';
		LineFeedString = c.ToString();
		// Depends on the two assignments above running first; placed earlier, both operands would
		// still be null and C# concatenation would yield "" instead of "\r\n" of length 2.
		CrLfString = SpecialChars.CarriageReturnString + SpecialChars.LineFeedString;
		c = '\u2002';
		EnSpaceString = c.ToString();
		c = '\v';
		VerticalTabString = c.ToString();
		c = '\n';
		// Holds the same "\n" as LineFeedString.
		LineFeedStringAlt = c.ToString();
		c = '\u00A0';
		NoBreakSpaceString = c.ToString();
		c = '\t';
		TabString = c.ToString();
		c = '\u001f';
		UnitSeparatorString = c.ToString();
		c = ' ';
		SpaceString = c.ToString();
		c = '\u001e';
		RecordSeparatorString = c.ToString();
		c = '\x0001';
		StartOfHeadingString = c.ToString();
		c = '\x0002';
		StartOfTextString = c.ToString();
		c = '\x0005';
		EnquiryString = c.ToString();
		c = '\x0013';
		DeviceControl3String = c.ToString();
		c = '\x0014';
		DeviceControl4String = c.ToString();
		c = '\x0015';
		NegativeAckString = c.ToString();
		c = '<';
		LessThanString = c.ToString();
		c = '>';
		GreaterThanString = c.ToString();
		c = '\u001f';
		// Holds the same U+001F as UnitSeparatorString.
		UnitSeparatorStringAlt = c.ToString();
		c = '\u2011';
		NonBreakingHyphenString = c.ToString();
		c = '\u00AD';
		SoftHyphenString = c.ToString();
		c = '\a';
		BellString = c.ToString();
		c = '\x000e';
		ShiftOutString = c.ToString();
		c = '\f';
		FormFeedString = c.ToString();
		c = '\r';
		CarriageReturnStringBackup = c.ToString();
		c = '\f';
		// Holds the same "\f" as FormFeedString.
		FormFeedStringAlt = c.ToString();
	}
}
