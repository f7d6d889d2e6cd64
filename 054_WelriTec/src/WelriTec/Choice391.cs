/*
 * Six internal choices, implicitly valued 0, 1, 2, 3, 4 and 5.
 */
namespace WelriTec
{
	internal enum Choice391
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5
	}
}
