/*
 * Values run 0 to 4, with Value0Alt as a second name for 0.
 */
namespace WelriTec
{
	internal enum Choice401
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value0Alt = 0
	}
}
