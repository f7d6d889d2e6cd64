/// <summary>
/// Four consecutive values from 0 to 3, with Value0 as the zero default.
/// </summary>
internal enum BlendMode2
{
	Value0 = 0,
	Value1,
	Value2,
	Value3
}
