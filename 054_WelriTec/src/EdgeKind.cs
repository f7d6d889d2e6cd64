/// <summary>
/// Edge values in which 5, 6, 9 and 10 equal ORs of 1, 2, 4 and 8, though the enum carries no Flags
/// attribute.
/// </summary>
internal enum EdgeKind : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
	Value5 = 5,
	Value6 = 6,
	Value9 = 9,
	Value10 = 10,
	Value128 = 128 
}
