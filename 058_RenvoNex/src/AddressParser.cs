// Written from its callers (MailAddress, MailAddressCollection, ContentType, MessageHeaders, DateHeader):
// the RFC 5322 / RFC 2045 lexical helpers for addresses, tokens, quoted strings and dates.
using System;
using System.Globalization;
using System.Text;
using RenvoNex;

internal static partial class AddressParser
{
	private const string TokenSpecials = "()<>@,;:\\\"/[]?=";
	private const string AtomSpecials = "()<>@,;:\\\".[]";

	private static bool IsTokenChar(char ch)
	{
		return ch > ' ' && ch < 127 && TokenSpecials.IndexOf(ch) < 0;
	}

	private static bool IsAtomChar(char ch)
	{
		return ch > ' ' && ch < 127 && AtomSpecials.IndexOf(ch) < 0;
	}

	private static bool IsDotAtom(string data)
	{
		if (string.IsNullOrEmpty(data) || data[0] == '.' || data[data.Length - 1] == '.')
			return false;
		for (int i = 0; i < data.Length; i++)
		{
			if (data[i] == '.')
			{
				if (data[i - 1] == '.')
					return false;
			}
			else if (!IsAtomChar(data[i]))
				return false;
		}
		return true;
	}

	internal static bool HasCROrLF(string data)
	{
		return data.IndexOf('\r') >= 0 || data.IndexOf('\n') >= 0;
	}

	/// <summary>
	/// Characters outside US-ASCII, which an address can only carry as encoded words.
	/// </summary>
	internal static bool IsSpecialCharacter(char ch)
	{
		return ch > (char)127;
	}

	/// <summary>
	/// Reads a MIME token (RFC 2045) from offset; leading blanks are skipped. An empty string means no token there.
	/// </summary>
	internal static string ReadToken(string data, ref int offset, StringBuilder builder)
	{
		while (offset < data.Length && (data[offset] == ' ' || data[offset] == '\t'))
			offset++;
		int start = offset;
		while (offset < data.Length && IsTokenChar(data[offset]))
			offset++;
		string token = data.Substring(start, offset - start);
		if (builder != null)
			builder.Append(token);
		return token;
	}

	/// <summary>
	/// Writes data as a token, or as a quoted string when it holds characters a token may not.
	/// </summary>
	internal static void AppendToken(string data, StringBuilder builder)
	{
		bool token = data.Length > 0;
		foreach (char ch in data)
		{
			if (ch > (char)127 || ch == '\r' || ch == '\n')
				throw new FormatException("Invalid character in a header value.");
			if (!IsTokenChar(ch))
				token = false;
		}
		if (token)
			builder.Append(data);
		else
			AppendQuoted(data, builder);
	}

	private static void AppendQuoted(string data, StringBuilder builder)
	{
		builder.Append('"');
		foreach (char ch in data)
		{
			if (ch == '\\' || ch == '"' || ch == '\r' || ch == '\n')
				builder.Append('\\');
			builder.Append(ch);
		}
		builder.Append('"');
	}

	/// <summary>
	/// The local part of an address or a display name: a dot-atom as is, anything else as a quoted string.
	/// </summary>
	internal static void NormalizeFolding(string data, StringBuilder builder)
	{
		if (IsDotAtom(data))
			builder.Append(data);
		else
			AppendQuoted(data, builder);
	}

	/// <summary>
	/// The domain of an address: a dot-atom as is, anything else as a domain literal.
	/// </summary>
	internal static void DomainNormalizeFolding(string data, StringBuilder builder)
	{
		if (IsDotAtom(data))
		{
			builder.Append(data);
			return;
		}
		builder.Append('[');
		foreach (char ch in data)
		{
			if (ch == '\\' || ch == '[' || ch == ']')
				builder.Append('\\');
			builder.Append(ch);
		}
		builder.Append(']');
	}

	/// <summary>
	/// Copies a header value from offset, folding it at blanks so no line passes 76 characters.
	/// </summary>
	internal static void NormalizeFoldingHeaderValue(string data, ref int offset, StringBuilder builder, bool allowFolding)
	{
		int lineLength = 0;
		string[] words = data.Substring(offset).Split(' ');
		for (int i = 0; i < words.Length; i++)
		{
			if (i > 0)
			{
				if (allowFolding && lineLength + 1 + words[i].Length > 76)
				{
					builder.Append(Environment.NewLine);
					lineLength = 0;
				}
				builder.Append(' ');
				lineLength++;
			}
			builder.Append(words[i]);
			lineLength += words[i].Length;
		}
		offset = data.Length;
	}

	/// <summary>
	/// Reads one address from offset: "user@host", "&lt;user@host&gt;" or "name &lt;user@host&gt;"; returns the
	/// address and gives the display name found before it (null when none).
	/// </summary>
	internal static string DecodeDomain(string data, ref int offset, out string displayName)
	{
		displayName = null;
		string text = data.Substring(offset).Trim();
		int open = text.LastIndexOf('<');
		if (open >= 0)
		{
			int close = text.IndexOf('>', open);
			if (close < 0 || text.Substring(close + 1).Trim().Length > 0)
				throw new FormatException("Invalid email address.");
			string name = text.Substring(0, open).Trim();
			if (name.Length > 0)
				displayName = name;
			text = text.Substring(open + 1, close - open - 1).Trim();
		}
		int at = text.LastIndexOf('@');
		if (at <= 0 || at == text.Length - 1 || text.IndexOfAny(new char[] { ' ', '\t', '\r', '\n', '<', '>' }) >= 0)
			throw new FormatException("Invalid email address.");
		offset = data.Length;
		return text;
	}

	/// <summary>
	/// Parses the next address of a list starting at offset and stops at the ',' or ';' that ends it.
	/// Returns null when no address can be read there.
	/// </summary>
	internal static MailAddress Parse(string data, ref int offset, bool strict)
	{
		SkipSpace(data, ref offset);
		int start = offset;
		bool quoted = false, angle = false;
		int comment = 0;
		for (; offset < data.Length; offset++)
		{
			char ch = data[offset];
			if (quoted)
			{
				if (ch == '\\')
					offset++;
				else if (ch == '"')
					quoted = false;
			}
			else if (ch == '"')
				quoted = true;
			else if (ch == '(')
				comment++;
			else if (ch == ')' && comment > 0)
				comment--;
			else if (ch == '<')
				angle = true;
			else if (ch == '>')
				angle = false;
			else if ((ch == ',' || ch == ';') && !angle && comment == 0)
				break;
		}
		string text = data.Substring(start, Math.Min(offset, data.Length) - start).Trim();
		if (text.Length == 0)
			return null;
		string name;
		string address;
		int index = 0;
		try
		{
			address = DecodeDomain(text, ref index, out name);
		}
		catch (FormatException)
		{
			if (strict)
				return null;
			return new MailAddress(text, null, null, true);
		}
		if (name != null && name.Length > 1 && name[0] == '"' && name[name.Length - 1] == '"')
			name = name.Substring(1, name.Length - 2).Replace("\\\"", "\"").Replace("\\\\", "\\");
		return name == null ? new MailAddress(address) : new MailAddress(address, name, 0u);
	}

	internal static bool SkipSpace(string data, ref int offset)
	{
		int start = offset;
		while (offset < data.Length && char.IsWhiteSpace(data[offset]))
			offset++;
		return offset > start;
	}

	/// <summary>
	/// Skips blanks (and line breaks when allowFolding) from offset; true when text remains after them
	/// (the parameter list parse of ParameterCollection).
	/// </summary>
	internal static bool SkipWhiteSpace(string data, ref int offset, bool allowFolding)
	{
		while (offset < data.Length && (data[offset] == ' ' || data[offset] == '\t' || (allowFolding && (data[offset] == '\r' || data[offset] == '\n'))))
			offset++;
		return offset < data.Length;
	}

	internal static bool SkipSpaceAndSeparator(string data, ref int offset)
	{
		SkipSpace(data, ref offset);
		if (offset < data.Length && (data[offset] == ',' || data[offset] == ';'))
		{
			offset++;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The RFC 5322 date-time, for example "Tue, 03 Dec 2024 14:05:09 +0100".
	/// </summary>
	internal static string FormatDate(DateTime value, StringBuilder builder)
	{
		TimeSpan offset = value.Kind == DateTimeKind.Utc ? TimeSpan.Zero : TimeZone.CurrentTimeZone.GetUtcOffset(value);
		string text = value.ToString("ddd, dd MMM yyyy HH:mm:ss ", CultureInfo.InvariantCulture)
			+ (offset < TimeSpan.Zero ? "-" : "+") + Math.Abs(offset.Hours).ToString("00") + Math.Abs(offset.Minutes).ToString("00");
		if (builder != null)
			builder.Append(text);
		return text;
	}
}
