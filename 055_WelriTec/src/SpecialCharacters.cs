/*
 * Names control, separator and other special characters as char constants, keeps two of them as
 * ready-made strings, and groups thirteen of them in ControlCharSet.
 */
using System;

internal class SpecialCharacters
{
	public const char CarriageReturn = '\r';
	public const char FormFeed = '\f';
	public const char ShiftOut = (char)14;
	public const char Bell = (char)7;
	public const char StartOfHeading = (char)1;
	public const char Backspace = (char)8;
	public const char StartOfText = (char)2;
	public const char DeviceControl3 = (char)19;
	public const char NegativeAcknowledge = (char)21;
	public const char DeviceControl4 = (char)20;
	public const char Tab = '\t';
	public const char VerticalTab = (char)11;
	public const char OpenParenthesis = (char)40;
	public const char Enquiry = (char)0x5;
	public const char Null = (char)0x0;
	/// <summary>
	/// These five are internal, so only this assembly sees them, unlike the public constants above.
	/// </summary>
	internal const char RecordSeparator = (char)30;
	internal const char UnitSeparator = (char)31;
	internal const char NonBreakingSpace = (char)160;
	internal const char EndOfTextChar = (char)0x3;
	internal const char EndOfTransmission = (char)0x4;

	/// <summary>
	/// Each string is built once when the type initializes, so every use gets the same instance.
	/// </summary>
	public readonly static string StartOfTextString = StartOfText.ToString();

	public readonly static string FormFeedString = FormFeed.ToString();

	/// <summary>
	/// Leaves out OpenParenthesis, Null and all five internal constants.
	/// </summary>
	public readonly static Char[] ControlCharSet =
		{
			CarriageReturn,
			FormFeed,
			ShiftOut,
			StartOfHeading,
			Bell,
			StartOfText,
			Tab,
			DeviceControl3,
			DeviceControl4,
			NegativeAcknowledge,
			VerticalTab,
			Backspace,
			Enquiry,
		};
}
