/// <summary>
/// Values 0 to 3; Default shares 0 with Value0, so either name may print.
/// </summary>
internal enum AlignmentKind : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Default = 0 
}
