// Written from its caller (RadioButtonDataSubRecord.ParseBits passes ParserResourceStrings.GetResourceString(6)
// as the parameter name of its ArgumentNullException): the holder of that hidden text by number, which no folder
// holds; not written, it returns an empty text (as the number-only forms of RecordTableEnumerator).
internal static class ParserResourceStrings
{
	internal static string GetResourceString(int index)
	{
		return string.Empty;
	}
}
