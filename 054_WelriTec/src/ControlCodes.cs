/// <summary>
/// Defines char constants for control and layout characters, plus string forms of start-of-text and
/// form feed. ControlCharList gives 13 of the public constants again as hex escapes: every public
/// one except OpenParenChar and NullChar. It contains none of the internal ones, such as the
/// separators, no-break space, end of text and end of transmission. The list is written out
/// separately, so editing a constant does not change it.
/// </summary>
internal class ControlCodes
{
    public const char CarriageReturnChar = '\r';

    public const char FormFeedChar = (char)12;

    public const char ShiftOutChar = (char)14;

    public const char BellChar = (char)7;

    public const char StartOfHeadingChar = (char)1;

    public const char BackspaceChar = (char)8;

    public const char StartOfTextChar = (char)2;

    public const char DeviceControl3Char = (char)19;

    public const char NegativeAckChar = (char)21;

    public const char DeviceControl4Char = (char)20;

    public const char TabChar = '\t';

    public const char VerticalTabChar = (char)11;

    public const char OpenParenChar = '(';

    public const char EnquiryChar = (char)5;

    public const char NullChar = '\0';

    internal const char RecordSeparatorChar = (char)30;

    internal const char UnitSeparatorChar = (char)31;

    internal const char NoBreakSpaceChar = '\u00A0';

    internal const char EndOfTextChar = (char)3;

    internal const char EndOfTransmissionChar = (char)4;

    public static readonly string StartOfTextValue = StartOfTextChar.ToString();

    public static readonly string FormFeedValue = FormFeedChar.ToString();

    public static readonly char[] ControlCharList = new char[] {
          '\xd', '\xc', '\xe', '\x1', '\x7', '\x2'
        , '\x9', '\x13', '\x14', '\x15'
        , '\xb', '\x8', '\x5'
    };
}
