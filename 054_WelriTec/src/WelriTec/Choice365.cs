/*
 * Value0Alt is set back to 0, so it compares equal to Value0.
 */
#region Using directives

#endregion

namespace WelriTec
{
	internal enum Choice365
	{
		Value0,
		Value1,
		Value2,
		Value0Alt = 0
	}
}
