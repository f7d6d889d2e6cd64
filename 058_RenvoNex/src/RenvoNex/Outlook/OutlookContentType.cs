/*
 * Body formats: PlainText zero, Html one, Rtf two.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookContentType
	{
		PlainText,
		Html,
		Rtf
	}
}
