/*
 * Delegation states, with NoMatch at zero and None at one.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookTaskDelegationState
	{
		NoMatch,
		None,
		Accepted,
		Declined
	}
}
