/*
 * Only two choices: Value0 is 0, which is also the default, and Value1 is 1.
 */
namespace WelriTec
{
	internal enum Choice358
	{
		Value0,
		Value1
	}
}
