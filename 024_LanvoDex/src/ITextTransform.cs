/// <summary>
/// Maps an input string to a transformed output string.
/// </summary>
internal interface ITextTransform
{
	string Transform(string text);
}
