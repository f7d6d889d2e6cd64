/// <summary>
/// Holds a single string in a field, with no behavior.
/// </summary>
internal class TextHolder2
{
	internal string Text;
}
