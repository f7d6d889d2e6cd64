/// <summary>
/// Defines constants for control, space, joiner and punctuation characters, and a static
/// constructor that builds matching one-character strings. Several names share a value: FormFeed
/// and PageBreak, UnitSeparator and SecondUnitSeparator, EnSpace and SecondEnSpace, and both joiner
/// and non-joiner pairs. Likewise, CarriageReturnString, CarriageReturnAltString and
/// CarriageReturnText all hold "\r", LineFeedString and LineFeedCopyString hold "\n", and
/// FormFeedString and FormFeedAltString hold "\f". NewLineString is the only two-character string;
/// it is built as CarriageReturnString plus LineFeedString, so both must be assigned before it in
/// the constructor.
/// </summary>
internal class ControlCodes
{
	internal const char Null = '\0';

	internal const char StartOfHeading = '\u0001';

	internal const char StartOfText = '\u0002';

	internal const char EndOfText = '\u0003';

	internal const char EndOfTransmission = '\u0004';

	internal const char Enquiry = '\u0005';

	public const char Bell = '\a';

	public const char Tab = '\t';

	public const char LineFeed = '\n';

	public const char VerticalTab = '\v';

	public const char FormFeed = '\f';

	public const char PageBreak = '\f';

	public const char CarriageReturn = '\r';

	public const char ShiftOut = '\u000e';

	public const char DeviceControl1 = '\u0013';

	public const char DeviceControl2 = '\u0014';

	public const char NegativeAck = '\u0015';

	public const char RecordSeparator = '\u001e';

	public const char UnitSeparator = '\u001f';

	public const char SecondUnitSeparator = '\u001f';

	public const char Space = ' ';

	internal const char LessThan = '<';

	internal const char GreaterThan = '>';

	internal const char Backslash = '\\';

	public const char NoBreakSpace = '\u00a0';

	internal const char YenSign = '\u00a5';

	internal const char SoftHyphen = '\u00ad';

	public const char EnSpace = '\u2002';

	internal const char SecondEnSpace = '\u2002';

	internal const char EmSpace = '\u2003';

	internal const char FourPerEmSpace = '\u2005';

	internal const char IdeographicSpace = '\u3000';

	internal const char LeftToRightMark = '\u200e';

	internal const char RightToLeftMark = '\u200f';

	internal const char NonBreakingHyphen = '\u2011';

	internal const char EnDash = '\u2013';

	internal const char EmDash = '\u2014';

	internal const char ZeroWidthNonJoiner = '\u200c';

	internal const char ZeroWidthJoiner = '\u200d';

	internal const char ZeroWidthSpace = '\u200b';

	internal const char ByteOrderMark = '\ufeff';

	internal const char SecondZeroWidthNonJoiner = '\u200c';

	internal const char SecondZeroWidthJoiner = '\u200d';

	public static readonly string NullString;

	public static readonly string CarriageReturnAltString;

	public static readonly string CarriageReturnString;

	public static readonly string LineFeedString;

	public static readonly string NewLineString;

	public static readonly string EnSpaceString;

	public static readonly string VerticalTabString;

	public static readonly string LineFeedCopyString;

	public static readonly string NoBreakSpaceString;

	public static readonly string TabString;

	public static readonly string UnitSeparatorString;

	public static readonly string SpaceString;

	public static readonly string RecordSeparatorString;

	internal static readonly string StartOfHeadingString;

	internal static readonly string StartOfTextString;

	internal static readonly string EnquiryString;

	internal static readonly string DeviceControl1String;

	internal static readonly string DeviceControl2String;

	internal static readonly string NegativeAckString;

	internal static readonly string LessThanString;

	internal static readonly string GreaterThanString;

	internal static readonly string SecondUnitSeparatorString;

	internal static readonly string NonBreakingHyphenString;

	internal static readonly string SoftHyphenString;

	internal static readonly string BellString;

	internal static readonly string ShiftOutString;

	internal static readonly string FormFeedString;

	internal static readonly string CarriageReturnText;

	internal static readonly string FormFeedAltString;

	static ControlCodes()
	{
		char nullChar = '\0';
		NullString = nullChar.ToString();
		CarriageReturnAltString = '\r'.ToString();
		char carriageReturn = '\r';
		CarriageReturnString = carriageReturn.ToString();
		char lineFeed = '\n';
		LineFeedString = lineFeed.ToString();
		NewLineString = CarriageReturnString + LineFeedString;
		char enSpace = '\u2002';
		EnSpaceString = enSpace.ToString();
		char verticalTab = '\v';
		VerticalTabString = verticalTab.ToString();
		char lineFeedCopy = '\n';
		LineFeedCopyString = lineFeedCopy.ToString();
		char noBreakSpace = '\u00a0';
		NoBreakSpaceString = noBreakSpace.ToString();
		char tab = '\t';
		TabString = tab.ToString();
		char unitSeparator = '\u001f';
		UnitSeparatorString = unitSeparator.ToString();
		char space = ' ';
		SpaceString = space.ToString();
		char recordSeparator = '\u001e';
		RecordSeparatorString = recordSeparator.ToString();
		char startOfHeading = '\u0001';
		StartOfHeadingString = startOfHeading.ToString();
		char startOfText = '\u0002';
		StartOfTextString = startOfText.ToString();
		char enquiry = '\u0005';
		EnquiryString = enquiry.ToString();
		char deviceControl1 = '\u0013';
		DeviceControl1String = deviceControl1.ToString();
		char deviceControl2 = '\u0014';
		DeviceControl2String = deviceControl2.ToString();
		char negativeAck = '\u0015';
		NegativeAckString = negativeAck.ToString();
		char lessThan = '<';
		LessThanString = lessThan.ToString();
		char greaterThan = '>';
		GreaterThanString = greaterThan.ToString();
		char secondUnitSeparator = '\u001f';
		SecondUnitSeparatorString = secondUnitSeparator.ToString();
		char nonBreakingHyphen = '\u2011';
		NonBreakingHyphenString = nonBreakingHyphen.ToString();
		char softHyphen = '\u00ad';
		SoftHyphenString = softHyphen.ToString();
		char bell = '\a';
		BellString = bell.ToString();
		char shiftOut = '\u000e';
		ShiftOutString = shiftOut.ToString();
		char formFeed = '\f';
		FormFeedString = formFeed.ToString();
		char carriageReturnText = '\r';
		CarriageReturnText = carriageReturnText.ToString();
		FormFeedAltString = '\f'.ToString();
	}
}
