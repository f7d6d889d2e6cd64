/*
 * The members are declared out of order but still cover 0 through 5 without gaps.
 */
namespace WelriTec
{
	internal enum Choice422
	{
		Value0,
		Value3 = 3,
		Value2 = 2,
		Value4 = 4,
		Value1 = 1,
		Value5 = 5
	}
}
