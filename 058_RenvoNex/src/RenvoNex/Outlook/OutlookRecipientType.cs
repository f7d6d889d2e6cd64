/*
 * Submitted takes only the sign bit and P1 equals 0x10000000.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookRecipientType
	{
		Bcc = 3,
		Cc = 2,
		Originator = 0,
		P1 = 268435456,
		Submitted = -2147483648,
		To = 1,
		None = -1
	}
}
