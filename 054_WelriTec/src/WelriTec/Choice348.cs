/*
 * Five internal choices take implicit consecutive values from 0 to 4.
 */
namespace WelriTec
{
	internal enum Choice348
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4
	}
}
