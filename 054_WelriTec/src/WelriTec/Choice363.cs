/*
 * Two choices, Value0 and Value1, implicitly valued 0 and 1.
 */
#region Using directives


#endregion

namespace WelriTec
{
	internal enum Choice363
	{
		Value0,
		Value1
	}
}
