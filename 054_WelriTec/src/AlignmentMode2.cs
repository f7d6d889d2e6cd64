/// <summary>
/// Values 1 to 4, with Default aliasing Value1; default(AlignmentMode2) is 0, which names no
/// member.
/// </summary>
internal enum AlignmentMode2 : int
{
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Default = 1 
}
