/// <summary>
/// Converts what an IElementReader supplies into a ConvertedValue.
/// </summary>
internal interface IConverter
{
	ConvertedValue Convert(IElementReader reader);
}
