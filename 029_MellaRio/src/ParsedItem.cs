/// <summary>
/// A plain data holder for a name, value, category and format, with an Index that starts at -1.
/// </summary>
internal class ParsedItem
{
	internal string Name;

	internal string Value;

	internal string Category;

	internal string Format;

	internal int Index = -1;
}
