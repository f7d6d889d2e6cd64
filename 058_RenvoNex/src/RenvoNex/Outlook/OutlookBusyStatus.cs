/*
 * Lists busy states from Free at zero to None at four.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookBusyStatus
	{
		Free,
		Tentative,
		Busy,
		OutOfOffice,
		None
	}
}
