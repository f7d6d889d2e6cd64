/// <summary>
/// Collects named char constants for control codes, spacing characters and invisible Unicode marks,
/// plus one-character strings built from them. Several names share a value: FormFeed and PageBreak
/// are both 12, UnitSeparator and UnitSeparatorTwo are both 31, EnSpace and EnSpaceTwo are both
/// U+2002, and each zero-width joiner has a Two twin. Among the strings, the three carriage return
/// ones are equal, and so are each Copy and its match. Static strings are set in declaration order,
/// and CrLf reads fields declared above it. Moving CrLf above them would join nulls, which C#
/// treats as empty text.
/// </summary>
internal class SpecialCharacters
{
    internal const char StartOfHeading = (char)1;

    internal const char StartOfText = (char)2;

    internal const char EndOfText = (char)3;

    internal const char EndOfTransmission = (char)4;

    internal const char Enquiry = (char)5;

    public const char Bell = (char)7;

    public const char Tab = '\t';

    public const char LineFeed = '\n';

    public const char VerticalTab = (char)11;

    public const char FormFeed = (char)12;

    public const char PageBreak = (char)12;

    public const char CarriageReturn = '\r';

    public const char ShiftOut = (char)14;

    public const char DeviceControl3 = (char)19;

    public const char DeviceControl4 = (char)20;

    public const char NegativeAck = (char)21;

    public const char RecordSeparator = (char)30;

    public const char UnitSeparator = (char)31;

    public const char UnitSeparatorTwo = (char)31;

    public const char Space = ' ';

    internal const char LessThan = '<';

    internal const char GreaterThan = '>';

    internal const char Backslash = '\\';

    public const char NoBreakSpace = '\u00A0';

    internal const char YenSign = '\u00A5';

    internal const char SoftHyphen = '\u00AD';

    public const char EnSpace = '\u2002';

    internal const char EnSpaceTwo = '\u2002';

    internal const char EmSpace = '\u2003';

    internal const char FourPerEmSpace = '\u2005';

    internal const char IdeographicSpace = '\u3000';

    internal const char LeftToRightMark = '\u200E';

    internal const char RightToLeftMark = '\u200F';

    internal const char HyphenChar = '\u2011';

    internal const char EnDashChar = '\u2013';

    internal const char EmDashChar = '\u2014';

    internal const char ZeroWidthNonJoiner = '\u200C';

    internal const char ZeroWidthJoiner = '\u200D';

    internal const char ZeroWidthSpace = '\u200B';

    internal const char ByteOrderMark = '\uFEFF';

    internal const char ZeroWidthNonJoinerTwo = '\u200C';

    internal const char ZeroWidthJoinerTwo = '\u200D';

    public static readonly string CarriageReturnLiteral = CarriageReturn.ToString();

    public static readonly string CarriageReturnOnly = CarriageReturn.ToString();

    public static readonly string LineFeedOnly = LineFeed.ToString();

    public static readonly string CrLf = CarriageReturnOnly + LineFeedOnly;

    public static readonly string EnSpaceString = EnSpace.ToString();

    public static readonly string VerticalTabString = VerticalTab.ToString();

    public static readonly string LineFeedString = LineFeed.ToString();

    public static readonly string NoBreakSpaceString = NoBreakSpace.ToString();

    public static readonly string TabString = Tab.ToString();

    public static readonly string UnitSeparatorString = UnitSeparator.ToString();

    public static readonly string SpaceString = Space.ToString();

    public static readonly string RecordSeparatorString = RecordSeparator.ToString();

    internal static readonly string StartOfHeadingString = StartOfHeading.ToString();

    internal static readonly string StartOfTextString = StartOfText.ToString();

    internal static readonly string EnquiryString = Enquiry.ToString();

    internal static readonly string DeviceControl3String = DeviceControl3.ToString();

    internal static readonly string DeviceControl4String = DeviceControl4.ToString();

    internal static readonly string NegativeAckString = NegativeAck.ToString();

    internal static readonly string LessThanString = LessThan.ToString();

    internal static readonly string GreaterThanString = GreaterThan.ToString();

    internal static readonly string UnitSeparatorCopy = UnitSeparator.ToString();

    internal static readonly string HyphenString = HyphenChar.ToString();

    internal static readonly string SoftHyphenString = SoftHyphen.ToString();

    internal static readonly string BellString = Bell.ToString();

    internal static readonly string ShiftOutString = ShiftOut.ToString();

    internal static readonly string FormFeedString = FormFeed.ToString();

    internal static readonly string CarriageReturnCopy = CarriageReturn.ToString();

    internal static readonly string FormFeedCopy = FormFeed.ToString();
}
