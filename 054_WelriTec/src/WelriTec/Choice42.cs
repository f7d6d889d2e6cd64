/*
 * Only 0 and 2 are named, so the value 1 is skipped.
 */
namespace WelriTec
{
	internal enum Choice42
	{
		Value0,
		Value2 = 2
	}
}
