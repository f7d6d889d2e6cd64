/*
 * Values 0 to 5 are implicit, and Value1Alt is an explicit alias of 1.
 */
namespace WelriTec
{
	internal enum Choice40
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value1Alt = 1
	}
}
