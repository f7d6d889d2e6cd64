/*
 * Transparent is 1 and Opaque is 2, so 0 matches no mode.
 */
namespace MellaRio
{
	public enum ChartBackgroundMode
	{
		Transparent = 0x01,
        Opaque = 0x02
	}
}
