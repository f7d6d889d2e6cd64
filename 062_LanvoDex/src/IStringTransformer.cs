/// <summary>
/// Turns one text string into another through Transform.
/// </summary>
internal interface IStringTransformer
{
	string Transform(string text);
}
