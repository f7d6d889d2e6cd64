/*
 * Lists gender values, with None at zero.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookGender
	{
		None,
		Female,
		Male
	}
}
