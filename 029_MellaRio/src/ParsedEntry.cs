/// <summary>
/// Holds a key, a value and a text string as plain fields.
/// </summary>
internal class ParsedEntry
{
	internal string Key;

	internal string Value;

	internal string Text;
}
