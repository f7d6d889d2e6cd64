using System.Web;
using System.Web.SessionState;

/// <summary>
/// A typed IConverter2 restricted to value types. It adds typed formatting, plus decoding and
/// parsing methods that report success as a bool.
/// </summary>
internal interface IValueConverter<T> : IConverter2 where T : struct
{
	string FormatValue(T value);

	bool TryDecodeValue(CssTokenReader reader, out T value);

	bool TryParseValue(string text, out T value);
}
