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
}
