/*
 * Values start at 1, so default(Choice393), which is 0, names no member.
 */
namespace WelriTec
{
	internal enum Choice393
	{
		Value1 = 1,
		Value2 = 2,
		Value3 = 3,
		Value4 = 4
	}
}
