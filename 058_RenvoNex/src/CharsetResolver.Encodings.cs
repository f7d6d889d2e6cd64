// Members of CharsetResolver that the MIME code (MimeReader, MailMessage2, ImapFetchParser, EncodingDescriptor) calls:
// the Encoding a charset name stands for.
using System;
using System.Text;

internal partial class CharsetResolver
{
	/// <summary>
	/// The encoding named by charset (quotes and blanks around it are ignored); false when it is empty or unknown.
	/// </summary>
	internal static bool TryGetEncoding(string charset, out Encoding encoding)
	{
		encoding = null;
		if (string.IsNullOrEmpty(charset))
			return false;
		try
		{
			encoding = Encoding.GetEncoding(charset.Trim().Trim('"', '\''));
			return true;
		}
		catch (ArgumentException)
		{
			return false;
		}
	}

	internal static bool TryResolve(string charset, out Encoding encoding)
	{
		return TryGetEncoding(charset, out encoding);
	}

	internal static Encoding GetEncoding(string charset)
	{
		Encoding encoding;
		if (!TryGetEncoding(charset, out encoding))
			throw new ArgumentException(string.Format("The charset '{0}' is not supported.", charset), "charset");
		return encoding;
	}

	/// <summary>
	/// The encoding of a Windows code page number (RTF \ansicpg, \fcharset code pages); false when the platform has none.
	/// </summary>
	internal static bool TryGetEncoding(int codePage, out Encoding encoding)
	{
		encoding = null;
		try
		{
			encoding = Encoding.GetEncoding(codePage);
			return true;
		}
		catch (ArgumentException)
		{
			return false;
		}
		catch (NotSupportedException)
		{
			return false;
		}
	}

	internal static Encoding GetEncoding(int codePage)
	{
		Encoding encoding;
		if (!TryGetEncoding(codePage, out encoding))
			throw new NotSupportedException(string.Format("The code page {0} is not supported.", codePage));
		return encoding;
	}
}
