/// <summary>
/// Values start at 1 and run to 4, so the zero default has no named member.
/// </summary>
internal enum StepKind2
{
	Value0 = 1,
	Value1,
	Value2,
	Value3
}
