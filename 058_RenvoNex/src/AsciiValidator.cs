// Written from its callers (MimeReader, MimeEntity, MailMessage2, MessageHeaders, MailAddress, ContentType, Attachment,
// ImapFetchParser): the base of every MIME part (its header collection) and the RFC 2047 encoded-word helpers for header text.
using System;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex;
using RenvoNex.Outlook;

internal abstract class AsciiValidator
{
	internal OutlookHeaderCollection outlookHeaders;

	internal OutlookHeaderCollection GetHeaders()
	{
		if (outlookHeaders == null)
			outlookHeaders = new OutlookHeaderCollection();
		return outlookHeaders;
	}

	internal OutlookHeaderCollection Headers
	{
		get { return GetHeaders(); }
	}

	/// <summary>
	/// The part's Content-Type header, or null when it has none.
	/// </summary>
	internal ContentType GetContentType()
	{
		object value = GetHeaders().GetFirstValue(HeaderNames.GetName(ErrorCode4.ContentType));
		ContentType contentType = value as ContentType;
		if (contentType == null && value != null)
		{
			contentType = new ContentType(value.ToString());
			SetContentType(contentType);
		}
		return contentType;
	}

	internal ContentType ContentType
	{
		get { return GetContentType(); }
	}

	internal void SetContentType(ContentType value)
	{
		if (value == null)
			GetHeaders().Remove(HeaderNames.GetName(ErrorCode4.ContentType));
		else
			GetHeaders().AppendValue(HeaderNames.GetName(ErrorCode4.ContentType), value);
	}

	/// <summary>
	/// Like GetContentType, but a part without one gets application/octet-stream.
	/// </summary>
	internal ContentType GetMimeType()
	{
		ContentType contentType = GetContentType();
		if (contentType == null)
		{
			contentType = new ContentType();
			SetContentType(contentType);
		}
		return contentType;
	}

	internal string GetContentId()
	{
		string id = GetHeaders()[HeaderNames.GetName(ErrorCode4.ContentId)];
		if (id != null && id.Length > 1 && id[0] == '<' && id[id.Length - 1] == '>')
			id = id.Substring(1, id.Length - 2);
		return id;
	}

	internal void SetContentId(string value)
	{
		if (string.IsNullOrEmpty(value))
			GetHeaders().Remove(HeaderNames.GetName(ErrorCode4.ContentId));
		else
			GetHeaders()[HeaderNames.GetName(ErrorCode4.ContentId)] = "<" + value + ">";
	}

	/// <summary>
	/// Writes the part to writer; with headersWritten the part's own headers went out with the message headers.
	/// </summary>
	internal abstract void Send(IMimeSink writer, bool headersWritten);

	internal void WriteTo(IMimeSink writer, bool headersWritten)
	{
		Send(writer, headersWritten);
	}

	internal IAsyncResult BeginSend(IMimeSink writer, AsyncCallback callback, object state)
	{
		SendResult result = new SendResult(state);
		try
		{
			Send(writer, false);
		}
		catch (Exception e)
		{
			result.Error = e;
		}
		if (callback != null)
			callback(result);
		return result;
	}

	internal void EndSend(IAsyncResult asyncResult)
	{
		SendResult result = asyncResult as SendResult;
		if (result == null)
			throw new ArgumentException("The IAsyncResult object was not returned from the corresponding asynchronous method on this class.");
		if (result.Error != null)
			throw result.Error;
	}

	private sealed class SendResult : IAsyncResult
	{
		internal Exception Error;
		private readonly object state;

		internal SendResult(object state)
		{
			this.state = state;
		}

		public object AsyncState { get { return state; } }
		public System.Threading.WaitHandle AsyncWaitHandle { get { return new System.Threading.ManualResetEvent(true); } }
		public bool CompletedSynchronously { get { return true; } }
		public bool IsCompleted { get { return true; } }
	}

	private static readonly Regex EncodedWord = new Regex(@"=\?([^?\s]+)\?([BbQq])\?([^?\s]*)\?=", RegexOptions.Compiled);
	private static readonly Regex BlankBetweenWords = new Regex(@"(\?=)\s+(=\?)", RegexOptions.Compiled);

	internal static bool IsAscii(string value)
	{
		return IsAscii(value, true);
	}

	/// <summary>
	/// True when every character is US-ASCII; CR and LF count only when permitCROrLF is set.
	/// </summary>
	internal static bool IsAscii(string value, bool permitCROrLF)
	{
		if (value == null)
			return true;
		foreach (char ch in value)
		{
			if (ch > (char)127)
				return false;
			if (!permitCROrLF && (ch == '\r' || ch == '\n'))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Base64 ("B") for the Unicode encodings, quoted-printable ("Q") for the others.
	/// </summary>
	internal static bool GetEncodingType(Encoding encoding)
	{
		return encoding is UTF8Encoding || encoding is UnicodeEncoding || encoding is UTF32Encoding || encoding is UTF7Encoding;
	}

	internal static bool GetTransferEncoding(Encoding encoding)
	{
		return GetEncodingType(encoding);
	}

	internal static bool SelectTransferEncoding(Encoding encoding)
	{
		return GetEncodingType(encoding);
	}

	// EncodedText (the Subject header value kept as bytes and text): the bytes are read in the given
	// charset and their encoded words decoded; text goes back as encoded words when it is not plain ASCII.
	internal static string Convert(byte[] data, Encoding encoding)
	{
		return DecodeWords((encoding ?? Encoding.ASCII).GetString(data));
	}

	internal static string Convert(string value, Encoding encoding, bool base64)
	{
		return IsAscii(value, false) ? value : EncodeWords(value, encoding, base64);
	}

	internal static bool Convert(Encoding encoding)
	{
		return GetEncodingType(encoding);
	}

	/// <summary>
	/// Writes value as RFC 2047 encoded words in the given charset, each word at most 75 characters long.
	/// </summary>
	internal static string EncodeWords(string value, Encoding encoding, bool base64)
	{
		if (value == null)
			return null;
		if (encoding == null)
			encoding = Encoding.UTF8;
		string prefix = "=?" + encoding.WebName + "?" + (base64 ? "B" : "Q") + "?";
		int room = 75 - prefix.Length - 2;
		StringBuilder result = new StringBuilder();
		StringBuilder text = new StringBuilder();
		int i = 0;
		while (i < value.Length)
		{
			int length = char.IsHighSurrogate(value[i]) && i + 1 < value.Length ? 2 : 1;
			string next = text.ToString() + value.Substring(i, length);
			if (text.Length > 0 && EncodePiece(next, encoding, base64).Length > room)
			{
				AppendWord(result, prefix, EncodePiece(text.ToString(), encoding, base64));
				text.Length = 0;
			}
			text.Append(value, i, length);
			i += length;
		}
		if (text.Length > 0 || result.Length == 0)
			AppendWord(result, prefix, EncodePiece(text.ToString(), encoding, base64));
		return result.ToString();
	}

	private static void AppendWord(StringBuilder result, string prefix, string encoded)
	{
		if (result.Length > 0)
			result.Append(' ');
		result.Append(prefix).Append(encoded).Append("?=");
	}

	private static string EncodePiece(string text, Encoding encoding, bool base64)
	{
		byte[] bytes = encoding.GetBytes(text);
		if (base64)
			return System.Convert.ToBase64String(bytes);
		StringBuilder sb = new StringBuilder();
		foreach (byte b in bytes)
		{
			if (b == (byte)' ')
				sb.Append('_');
			else if (b > 32 && b < 127 && b != (byte)'=' && b != (byte)'?' && b != (byte)'_')
				sb.Append((char)b);
			else
				sb.Append('=').Append(b.ToString("X2"));
		}
		return sb.ToString();
	}

	internal static string EncodeHeader(string value, Encoding encoding, bool base64)
	{
		return EncodeWords(value, encoding, base64);
	}

	internal static string EncodeWord(string value, Encoding encoding, bool base64)
	{
		return EncodeWords(value, encoding, base64);
	}

	/// <summary>
	/// Replaces every encoded word in value by its text; blanks between two encoded words are dropped.
	/// </summary>
	internal static string DecodeWords(string value)
	{
		if (string.IsNullOrEmpty(value) || value.IndexOf("=?", StringComparison.Ordinal) < 0)
			return value;
		value = BlankBetweenWords.Replace(value, "$1$2");
		return EncodedWord.Replace(value, delegate (Match m)
		{
			Encoding encoding;
			try
			{
				encoding = Encoding.GetEncoding(m.Groups[1].Value.Split('*')[0]);
			}
			catch (ArgumentException)
			{
				return m.Value;
			}
			string text = m.Groups[3].Value;
			try
			{
				if (m.Groups[2].Value == "B" || m.Groups[2].Value == "b")
					return encoding.GetString(System.Convert.FromBase64String(text));
				byte[] bytes = new byte[text.Length];
				int n = 0;
				for (int i = 0; i < text.Length; i++)
				{
					if (text[i] == '_')
						bytes[n++] = (byte)' ';
					else if (text[i] == '=' && i + 2 < text.Length)
					{
						bytes[n++] = System.Convert.ToByte(text.Substring(i + 1, 2), 16);
						i += 2;
					}
					else
						bytes[n++] = (byte)text[i];
				}
				return encoding.GetString(bytes, 0, n);
			}
			catch (FormatException)
			{
				return m.Value;
			}
		});
	}

	internal static string DecodeHeader(string value)
	{
		return DecodeWords(value);
	}

	internal static string Decode(string value)
	{
		return DecodeWords(value);
	}

	internal static string DecodeHeaderText(string value)
	{
		return DecodeWords(value);
	}

	/// <summary>
	/// Decodes the encoded words of value; with removeQuotes a value wrapped in double quotes loses them first.
	/// </summary>
	internal static string DecodeText(string value, Encoding encoding, bool removeQuotes)
	{
		if (removeQuotes && value != null && value.Length > 1 && value[0] == '"' && value[value.Length - 1] == '"')
			value = value.Substring(1, value.Length - 2);
		return DecodeWords(value);
	}

	/// <summary>
	/// The charset named by the first encoded word of value, or null when it holds none.
	/// </summary>
	internal static Encoding GetStringEncoding(string value)
	{
		if (string.IsNullOrEmpty(value))
			return null;
		Match m = EncodedWord.Match(value);
		if (!m.Success)
			return null;
		try
		{
			return Encoding.GetEncoding(m.Groups[1].Value.Split('*')[0]);
		}
		catch (ArgumentException)
		{
			return null;
		}
	}

	internal static Encoding DetectEncoding(string value)
	{
		return GetStringEncoding(value);
	}

	internal static Encoding ExtractEncoding(ref string value)
	{
		return GetStringEncoding(value);
	}
}
