/// <summary>
/// Named control and separator characters, so text-scanning code can compare against readable names
/// instead of raw code points.
/// </summary>
internal class CharacterCodes
{
	internal const char NullChar = '\u0000';

	internal const char StartOfHeading = '\u0001';

	internal const char StartOfText = '\u0002';

	internal const char EndOfText = '\u0003';

	internal const char EndOfTransmission = '\u0004';

	internal const char Enquiry = '\u0005';

	internal const char Acknowledge = '\u0006';

	internal const char Bell = '\a';

	internal const char Backspace = '\b';

	internal const char Tab = '\t';

	internal const char FormFeed = '\f';

	internal const char VerticalTab = '\v';

	internal const char CarriageReturn = '\r';

	internal const char ShiftOut = '\u000e';

	internal const char DeviceControl3 = '\u0013';

	internal const char DeviceControl4 = '\u0014';

	internal const char NegativeAcknowledge = '\u0015';

	internal const char RecordSeparator = '\u001e';

	internal const char UnitSeparator = '\u001f';

	internal const char Space = ' ';

	internal const char OpenParenthesis = '(';

	internal const char NoBreakSpace = '\u00a0';
}
