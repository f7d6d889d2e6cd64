/// <summary>
/// Implicit values 0 to 2.
/// </summary>
internal enum PriorityKind
{
	Value0,
	Value1,
	Value2
}
