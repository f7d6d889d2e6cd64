/*
 * Values run 0 to 5 and skip 6, then counting resumes after Value7 to give 8 and 9.
 */
namespace WelriTec
{
	internal enum Choice351
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value7 = 7,
		Value8,
		Value9
	}
}
