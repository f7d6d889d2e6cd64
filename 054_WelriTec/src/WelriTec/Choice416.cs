/*
 * Only -1 and 4 are named, so the default value 0 has no member.
 */
namespace WelriTec
{
	internal enum Choice416
	{
		ValueMinus1 = -1,
		Value4 = 4
	}
}
