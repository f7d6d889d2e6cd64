/*
 * Value0 is 0, the next five step by 1024 up to 5120, and Value5121 sits one above that.
 */
namespace WelriTec
{
	internal enum Choice347
	{
		Value0,
		Value1024 = 1024,
		Value2048 = 2048,
		Value3072 = 3072,
		Value4096 = 4096,
		Value5120 = 5120,
		Value5121 = 5121
	}
}
