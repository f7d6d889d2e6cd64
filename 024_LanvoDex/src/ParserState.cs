/// <summary>
/// Holds three flags, three strings that start empty and an ArrayList of items, all as directly
/// writable fields.
/// </summary>
internal class ParserState
{
	internal bool IsEnabled;

	internal bool IsLocked;

	internal bool IsDirty;

	internal string Name = "";

	internal string Title = "";

	internal string Author = "";

	internal System.Collections.ArrayList Items = new System.Collections.ArrayList();
}
