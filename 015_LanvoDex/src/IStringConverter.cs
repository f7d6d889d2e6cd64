/// <summary>
/// Formats objects as strings and parses them from CSS tokens or text, with TryParse for tokens.
/// </summary>
internal interface IStringConverter
{
	string Format(object value);

	object Parse(CssToken token);

	object Parse(string text);

	bool TryParse(CssToken token, out object value);
}
