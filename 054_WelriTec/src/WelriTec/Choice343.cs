/*
 * Names four internal choices numbered 0 through 3, in declaration order.
 */
#region Using directives

#endregion

namespace WelriTec
{
	internal enum Choice343
	{
		Value0,
		Value1,
		Value2,
		Value3
	}
}
