/*
 * Values 0 to 5 are consecutive, and the list then jumps to 10 and 20.
 */
namespace WelriTec
{
	internal enum Choice382
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value10 = 10,
		Value20 = 20
	}
}
