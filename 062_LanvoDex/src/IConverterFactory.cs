/// <summary>
/// Creates converter or reader hierarchies from a ConversionSource.
/// </summary>
internal interface IConverterFactory
{
	IHierarchy CreateConverter(ConversionSource source);

	IHierarchy CreateReader(ConversionSource source);
}
