/// <summary>
/// Resolves a ConversionSource into an ElementNode.
/// </summary>
internal interface IElementResolver
{
	ElementNode Resolve(ConversionSource source);
}
