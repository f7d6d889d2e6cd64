/// <summary>
/// Declares control character constants and, in a static constructor, two one-character strings and
/// three arrays built from literals equal to those constants. ControlCharsAll holds thirteen
/// characters, and LineBreakChars holds four: carriage return, vertical tab, form feed and shift
/// out. FieldDelimiterChars holds nine, and its '&lt;' and '&gt;' have no constant here. NullChar,
/// RecordSeparatorChar, UnitSeparatorChar, NoBreakSpaceChar, EndOfTextChar and
/// EndOfTransmissionChar appear in none of the arrays.
/// </summary>
internal class ControlCharSets
{
	public const char CarriageReturnChar = '\r';

	public const char FormFeedChar = '\f';

	public const char ShiftOutChar = '\u000e';

	public const char BellChar = '\a';

	public const char StartOfHeadingChar = '\u0001';

	public const char BackspaceChar = '\b';

	public const char StartOfTextChar = '\u0002';

	public const char DeviceControl1Char = '\u0013';

	public const char NegativeAckChar = '\u0015';

	public const char DeviceControl2Char = '\u0014';

	public const char TabChar = '\t';

	public const char VerticalTabChar = '\v';

	public const char OpenParenChar = '(';

	public const char EnquiryChar = '\u0005';

	public const char NullChar = '\0';

	internal const char RecordSeparatorChar = '\u001e';

	internal const char UnitSeparatorChar = '\u001f';

	internal const char NoBreakSpaceChar = '\u00a0';

	internal const char EndOfTextChar = '\u0003';

	internal const char EndOfTransmissionChar = '\u0004';

	public static readonly string StartOfTextString;

	public static readonly string FormFeedString;

	public static readonly char[] ControlCharsAll;

	public static readonly char[] LineBreakChars;

	public static readonly char[] FieldDelimiterChars;

	static ControlCharSets()
	{
		char startOfText = '\u0002';
		StartOfTextString = startOfText.ToString();
		FormFeedString = '\f'.ToString();
		ControlCharsAll = new char[13]
		{
			'\r',
			'\f',
			'\u000e',
			'\u0001',
			'\a',
			'\u0002',
			'\t',
			'\u0013',
			'\u0014',
			'\u0015',
			'\v',
			'\b',
			'\u0005'
		};
		LineBreakChars = new char[4]
		{
			'\r',
			'\v',
			'\f',
			'\u000e'
		};
		FieldDelimiterChars = new char[9]
		{
			'\u0005',
			'\u0001',
			'\b',
			'\u0013',
			'\u0014',
			'\u0015',
			'(',
			'<',
			'>'
		};
	}
}
