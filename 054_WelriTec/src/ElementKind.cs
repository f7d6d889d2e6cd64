/// <summary>
/// Element kinds 0 to 3, plus None as -1, returned by IKindSequence.GetKindAt.
/// </summary>
internal enum ElementKind : int
{
	None = -1,
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3
}
