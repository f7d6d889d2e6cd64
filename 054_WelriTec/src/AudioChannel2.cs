/// <summary>
/// Four names over three values, because Value3 is 0 and so equals Value0.
/// </summary>
internal enum AudioChannel2
{
	Value0,
	Value1,
	Value2,
	Value3 = 0
}
