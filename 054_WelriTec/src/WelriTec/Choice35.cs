/*
 * Values are 0, 1, 2 and 4, and the value 3 has no name.
 */
namespace WelriTec
{
	internal enum Choice35
	{
		Value0,
		Value1,
		Value2,
		Value4 = 4
	}
}
