/// <summary>
/// Holds a single string field that any code in the assembly can read or replace.
/// </summary>
internal class TextHolder
{
	internal string Text;
}
