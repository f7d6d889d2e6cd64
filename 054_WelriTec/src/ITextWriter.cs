/// <summary>
/// A single-method contract that takes a string and returns nothing.
/// </summary>
internal interface ITextWriter
{
	void Write(string text);
}
