/*
 * Members are declared out of order, but their values still cover 0 through 3.
 */
namespace WelriTec
{
	internal enum Choice350
	{
		Value3 = 3,
		Value1 = 1,
		Value2 = 2,
		Value0 = 0
	}
}
