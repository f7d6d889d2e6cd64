/*
 * Names four internal choices with implicit values 0 through 3.
 */
namespace WelriTec
{
	internal enum Choice346
	{
		Value0,
		Value1,
		Value2,
		Value3
	}
}
