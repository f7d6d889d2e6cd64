/// <summary>
/// Typed counterpart of IStringConverter for value types: it formats T and parses it from CSS
/// tokens or text, with Try variants for both.
/// </summary>
internal interface IGenericStringConverter<T> : IStringConverter where T : struct
{
	string FormatValue(T value);

	T ParseValue(CssToken token);

	T ParseText(string text);

	bool TryParseValue(CssToken token, out T value);

	bool TryParseText(string text, out T value);
}
