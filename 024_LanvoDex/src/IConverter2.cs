/*
 * A converter contract that formats a value to text and parses it back, either from a string or
 * from a CSS token reader. It also has a Try form that reports success as a bool.
 */
using System.Web;
using System.Web.SessionState;

internal interface IConverter2
{
	string Format(object value);

	object Decode(CssTokenReader reader);

	object Parse(string text);

	bool TryDecode(CssTokenReader reader, out object value);
}
