/*
 * Arc drawing direction: counterclockwise is 1 and clockwise is 2.
 */
namespace LanvoDex.Native
{
	internal enum AD_ANGLEDIRECTION
	{
		AD_COUNTERCLOCKWISE = 1,
		AD_CLOCKWISE
	}
}
