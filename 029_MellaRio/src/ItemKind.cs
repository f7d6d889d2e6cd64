/// <summary>
/// Values run from 0 to 9 in declaration order, so keep new members at the end.
/// </summary>
internal enum ItemKind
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
	Value9
}
