/*
 * Values 0 through 5 are implicit, 6 is skipped, and Value7 is 7.
 */
namespace WelriTec
{
	internal enum Choice356
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value7 = 7
	}
}
