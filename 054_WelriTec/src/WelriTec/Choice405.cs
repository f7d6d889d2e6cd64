/*
 * ValueMinus1 is -1, so implicit counting gives Value0 the value 0 and Value1 the value 1.
 */
namespace WelriTec
{
	internal enum Choice405
	{
		ValueMinus1 = -1,
		Value0,
		Value1
	}
}
