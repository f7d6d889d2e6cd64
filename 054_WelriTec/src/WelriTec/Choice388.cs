/*
 * Value0Alt is explicitly 0, which makes it an alias of Value0.
 */
namespace WelriTec
{
	internal enum Choice388
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value0Alt = 0
	}
}
