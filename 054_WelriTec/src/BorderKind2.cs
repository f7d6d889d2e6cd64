/// <summary>
/// Three consecutive values from 0 to 2, so default(BorderKind2) is Value0.
/// </summary>
internal enum BorderKind2
{
	Value0,
	Value1,
	Value2
}
