/*
 * Task modes from None at zero to SelfDelegated at five.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookTaskMode
	{
		None,
		Request,
		Accepted,
		Declined,
		Update,
		SelfDelegated
	}
}
