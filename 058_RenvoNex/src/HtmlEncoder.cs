// Written from its callers: text escaping for the HTML and WebDAV XML the Outlook and Exchange code
// reads and writes. Encode/jve put a text into HTML (names, subjects, locations in the meeting and
// message templates), Decode reads the text of an XML element's inner XML (DAV property values,
// attachment names), DecodeUrl a URL-encoded path segment.
using System.Net;

internal static class HtmlEncoder
{
	internal static string Encode(string text)
	{
		return WebUtility.HtmlEncode(text);
	}

	// The name MessageConverter and MeetingInvitation call Encode by.
	internal static string jve(string text)
	{
		return Encode(text);
	}

	internal static string Decode(string text)
	{
		return WebUtility.HtmlDecode(text);
	}

	internal static string DecodeUrl(string text)
	{
		return WebUtility.UrlDecode(text);
	}
}
