/// <summary>
/// An interface that builds a font descriptor from a set of run properties.
/// </summary>
internal interface IConverterFactory
{
	FontDescriptor2 CreateFont(RunProperties properties);
}
