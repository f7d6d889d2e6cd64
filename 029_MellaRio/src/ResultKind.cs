/// <summary>
/// Twelve members, each explicitly valued at its own index, zero through eleven.
/// </summary>
internal enum ResultKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
	Value6 = 6,
	Value7 = 7,
	Value8 = 8,
	Value9 = 9,
	Value10 = 10,
	Value11 = 11
}
