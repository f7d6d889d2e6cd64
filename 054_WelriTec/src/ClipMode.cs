/// <summary>
/// Three values from 0 to 2, so a field that was never set reads as Value0.
/// </summary>
internal enum ClipMode
{
	Value0,
	Value1,
	Value2
}
