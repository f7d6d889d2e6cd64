/*
 * Three choices with implicit values 0, 1 and 2.
 */
namespace WelriTec
{
	internal enum Choice352
	{
		Value0,
		Value1,
		Value2
	}
}
