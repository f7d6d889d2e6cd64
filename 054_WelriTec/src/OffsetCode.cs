/// <summary>
/// Even codes from 0 to 0xE, skipping 4; every member is explicitly numbered.
/// </summary>
internal enum OffsetCode
{
	Value0 = 0,
	Value1 = 2,
	Value2 = 6,
	Value3 = 8,
	Value4 = 0xA,
	Value5 = 0xC,
	Value6 = 0xE
}
