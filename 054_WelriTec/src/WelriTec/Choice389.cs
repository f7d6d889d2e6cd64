/*
 * Five internal choices with the implicit values 0 through 4.
 */
#region Using directives

#endregion

namespace WelriTec
{
	internal enum Choice389
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4
	}
}
