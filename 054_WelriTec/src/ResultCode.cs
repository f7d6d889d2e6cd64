/// <summary>
/// Codes 0 to 6 plus CodeMax, 0xFFFF, the largest 16-bit unsigned value.
/// </summary>
internal enum ResultCode
{
	Code0 = 0,
	Code1 = 1,
	Code2 = 2,
	Code3 = 3,
	Code4 = 4,
	Code5 = 5,
	Code6 = 6,

	CodeMax = 0xFFFF
}
