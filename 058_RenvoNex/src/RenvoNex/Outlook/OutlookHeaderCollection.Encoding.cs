using System.Text;

namespace RenvoNex.Outlook
{
	// The text encoding a part's headers name: the charset of its Content-Type header, as the
	// msg conversion reads a text part with (GetHeaders().GetEncoding() ?? UTF-8). Null when there
	// is no Content-Type, no charset, or a charset this runtime does not know.
	public partial class OutlookHeaderCollection
	{
		// The names the mail header accessors (MailMessageHeaders) use: the first parsed value of a
		// header, the header set to one value, and whether the header is present.
		internal object GetHeaderValue(string name)
		{
			return GetFirstValue(name);
		}

		internal void SetHeaderValue(string name, object value)
		{
			AppendValue(name, value);
		}

		internal bool HasHeader(string name)
		{
			return ContainsHeader(name);
		}

		// The coded names the MIME part code (MailPart, MimeBodyPart, MimeParser) calls for the same
		// members: the first parsed value, the value set alone, the header removed.
		internal object wxg(string name)
		{
			return GetFirstValue(name);
		}

		internal object xx(string name)
		{
			return GetFirstValue(name);
		}

		internal void wxd(string name, object value)
		{
			AppendValue(name, value);
		}

		internal void wxf(string name)
		{
			RemoveHeader(name);
		}

		internal Encoding GetEncoding()
		{
			string value = Get("Content-Type");
			if (string.IsNullOrEmpty(value))
				return null;
			try
			{
				string charset = new System.Net.Mime.ContentType(value).CharSet;
				return string.IsNullOrEmpty(charset) ? null : Encoding.GetEncoding(charset);
			}
			catch (System.FormatException)
			{
				return null;
			}
			catch (System.ArgumentException)
			{
				return null;
			}
		}
	}
}
