/// <summary>
/// Four values from 1 to 4, so a zero default matches no member.
/// </summary>
internal enum ShapeKind2
{
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4
}
