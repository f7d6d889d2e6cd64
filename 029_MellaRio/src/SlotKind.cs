/// <summary>
/// Values run from 0 to 15 in declaration order. A default-initialised field holds Value0, so
/// inserting a member above it renumbers the members after it.
/// </summary>
internal enum SlotKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6,
	Value7,
	Value8,
	Value9,
	Value10,
	Value11,
	Value12,
	Value13,
	Value14,
	Value15
}
