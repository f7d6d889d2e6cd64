/// <summary>
/// Transforms one string into another through a single method.
/// </summary>
internal interface IStringTransform
{
	string Transform(string value);
}
