/// <summary>
/// Turns one string into another string through a single Transform method.
/// </summary>
interface ITextTransform
{
	string Transform(string text);
}
