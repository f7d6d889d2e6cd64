/// <summary>
/// A single-method contract that maps one string to another string.
/// </summary>
internal interface ITextConverter
{
	string Convert(string text);
}
