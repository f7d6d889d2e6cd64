/*
 * Declares four choices with the implicit values 0, 1, 2 and 3.
 */
namespace WelriTec
{
	internal enum Choice36
	{
		Value0,
		Value1,
		Value2,
		Value3
	}
}
