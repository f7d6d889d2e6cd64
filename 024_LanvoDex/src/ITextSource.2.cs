/// <summary>
/// Provides text as one string, as an array of lines, or as a char array.
/// </summary>
internal interface ITextSource
{
	string GetText();
	string[] GetLines();
	char[] GetChars();
}
