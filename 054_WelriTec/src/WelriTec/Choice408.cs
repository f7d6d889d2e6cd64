/*
 * Seven internal choices with consecutive implicit values 0 to 6.
 */
namespace WelriTec
{
	internal enum Choice408
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6
	}
}
