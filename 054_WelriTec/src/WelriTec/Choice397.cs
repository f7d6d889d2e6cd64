/*
 * Values 0 to 4 are implicit, and Value0Alt repeats 0 as an alias of Value0.
 */
namespace WelriTec
{
	internal enum Choice397
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value0Alt = 0
	}
}
