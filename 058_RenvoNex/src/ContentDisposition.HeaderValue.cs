// Members of ContentDisposition (MailTemplate.2.cs holds only its two type names) that its callers (MailMessage2, BasePart,
// MimePartParser, MimeConverter) use: a parsed Content-Disposition header value.
using System;
using System.Collections.Specialized;
using System.Text;

internal sealed partial class ContentDisposition
{
	private string dispositionType = Attachment;
	private readonly StringDictionary parameters = new StringDictionary();

	/// <summary>
	/// Parses a header value such as: attachment; filename="note.txt".
	/// </summary>
	internal ContentDisposition(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		string[] pieces = value.Split(';');
		dispositionType = pieces[0].Trim();
		for (int i = 1; i < pieces.Length; i++)
		{
			int equals = pieces[i].IndexOf('=');
			if (equals <= 0)
				continue;
			string name = pieces[i].Substring(0, equals).Trim().ToLowerInvariant();
			string text = pieces[i].Substring(equals + 1).Trim();
			if (text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"')
				text = text.Substring(1, text.Length - 2).Replace("\\\"", "\"").Replace("\\\\", "\\");
			parameters[name] = text;
		}
	}

	internal StringDictionary Parameters
	{
		get { return parameters; }
	}

	internal string GetDispositionType()
	{
		return dispositionType;
	}

	internal string DispositionType
	{
		get { return dispositionType; }
	}

	/// <summary>
	/// The filename parameter, with encoded words decoded; null when there is none.
	/// </summary>
	internal string GetFileName()
	{
		return AsciiValidator.DecodeWords(parameters["filename"]);
	}

	internal string FileName
	{
		get { return GetFileName(); }
	}

	internal void SetDispositionType(string value)
	{
		dispositionType = string.IsNullOrEmpty(value) ? Attachment : value;
	}

	internal void SetFileName(string value)
	{
		if (string.IsNullOrEmpty(value))
			parameters.Remove("filename");
		else
			parameters["filename"] = AsciiValidator.IsAscii(value, false) ? value : AsciiValidator.EncodeWords(value, Encoding.UTF8, true);
	}

	/// <summary>
	/// The size parameter in bytes; -1 when there is none.
	/// </summary>
	internal long GetSize()
	{
		long size;
		return long.TryParse(parameters["size"], out size) ? size : -1;
	}

	internal void SetSize(long value)
	{
		if (value < 0)
			parameters.Remove("size");
		else
			parameters["size"] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder(dispositionType);
		foreach (string name in parameters.Keys)
		{
			sb.Append("; ").Append(name).Append('=');
			AddressParser.AppendToken(parameters[name], sb);
		}
		return sb.ToString();
	}
}
