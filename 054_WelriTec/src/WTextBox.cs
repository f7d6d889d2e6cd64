// Written from its callers: the number-keyed hidden-string hosts that FieldValueWriter (the value writer of the
// WordML and RTF writers) names for its attribute values and messages: WTextBox.ᜀ(n) and xsi.ᜁ(n)/xsi.ᜈ(n). No folder holds
// them; the calls stay as they are and, like the other number-keyed hosts (029's spr4076), they give an empty text.
internal static class WTextBox
{
	internal static string ᜀ(int index) { return string.Empty; }
}

internal static class xsi
{
	internal static string ᜁ(int index) { return string.Empty; }
	internal static string ᜈ(int index) { return string.Empty; }
}
