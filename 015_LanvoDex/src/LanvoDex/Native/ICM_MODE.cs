/*
 * Color management mode values, numbered 1 through 4 in order.
 */
namespace LanvoDex.Native
{
	internal enum ICM_MODE
	{
		ICM_OFF = 1,
		ICM_ON,
		ICM_QUERY,
		ICM_DONE_OUTSIDEDC
	}
}
