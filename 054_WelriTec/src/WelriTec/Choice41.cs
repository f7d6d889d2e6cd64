/*
 * Values 0 to 5 are implicit, and Value1Alt shares the value 1 with Value1.
 */
namespace WelriTec
{
	internal enum Choice41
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
