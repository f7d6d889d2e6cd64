/*
 * Sensitivity levels from None at zero to Confidential at three.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookSensitivity
	{
		None,
		Personal,
		Private,
		Confidential
	}
}
