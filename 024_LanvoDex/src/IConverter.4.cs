/// <summary>
/// Converts one source value into a converted value through a single method.
/// </summary>
internal interface IConverter
{
	ConvertedValue Convert(SourceValue value);
}
