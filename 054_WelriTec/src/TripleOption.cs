/// <summary>
/// Three option values, 0 to 2, taken by IRenderSettings Mode1; the trailing comma adds no member.
/// </summary>
internal enum TripleOption : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2, 
}
