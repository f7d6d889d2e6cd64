// Written from its callers (ImapFetchParser, ImapStatusClient, FolderStatusReader, ReaderService): the unsigned decimal numbers of IMAP replies
// (message numbers, sizes, UIDs); false for anything else.
using System.Globalization;

internal static class NumberParser
{
	internal static bool TryParseInt(string text, out int value)
	{
		return int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value);
	}

	internal static bool TryParse(string text, out int value)
	{
		return TryParseInt(text, out value);
	}

	internal static bool TryParse(string text, out uint value)
	{
		return uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value);
	}

	internal static bool TryParse(string text, out long value)
	{
		return long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value);
	}

	// The name FolderStatusReader uses.
	internal static bool bhr(string text, out int value)
	{
		return TryParseInt(text, out value);
	}

	internal static bool bhr(string text, out uint value)
	{
		return TryParse(text, out value);
	}
}
