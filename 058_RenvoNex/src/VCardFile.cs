/*
 * Reads and writes vCard data as a list of ContentLine entries. Reading takes every remaining byte
 * of a stream, decodes it, splits it into logical lines and parses each one, and the file
 * overloads only open the file and delegate to the stream overloads. Writing edits the caller's
 * list in place so that it starts with BEGIN:VCARD, ends with END:VCARD and has one VERSION line
 * second. It then writes each line encoded with that line's own encoding and drops X- lines when
 * the filter is not enabled.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal static class VCardFile
{
	public static VCardHeaderList ReadFile(string filePath)
	{
		return ReadFile(filePath, Encoding.Default);
	}

	public static VCardHeaderList ReadFile(string filePath, Encoding encoding)
	{
		if (string.IsNullOrEmpty(filePath))
		{
			throw new ArgumentException("filePath should be specified", "filePath");
		}
		VCardHeaderList result;
		using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
		{
			result = ReadStream(stream, encoding);
		}
		return result;
	}

	public static VCardHeaderList ReadStream(Stream stream)
	{
		return ReadStream(stream, Encoding.Default);
	}

	public static VCardHeaderList ReadStream(Stream stream, Encoding encoding)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (!stream.CanRead)
		{
			throw new NotSupportedException("stream does not support reading");
		}
		if (encoding == null)
		{
			encoding = Encoding.UTF8;
		}
		// Reads from the current position to the end, so the stream must support Length and
		// seeking.
		byte[] array = new byte[stream.Length - stream.Position];
		// Read may return fewer bytes than asked, so this loops until the buffer is full or the
		// stream reports no more data, and only the bytes actually read are decoded.
		int offset = 0;
		while (offset < array.Length)
		{
			int read = stream.Read(array, offset, array.Length - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		string @string = encoding.GetString(array, 0, offset);
		// Splits at CRLF unless the break follows '=' or precedes whitespace, so quoted-printable
		// soft breaks and folded continuation lines stay inside one logical line.
		string[] array2 = Regex.Split(@string, "(?<!=)\\r\\n(?!\\s+)");
		VCardHeaderList headers = new VCardHeaderList();
		string[] array3 = array2;
		foreach (string line in array3)
		{
			// Empty pieces, such as the one after a trailing CRLF, are skipped.
			if (!string.IsNullOrEmpty(line))
			{
				headers.Add(ContentLine.Parse(line, encoding));
			}
		}
		return headers;
	}

	public static void WriteFile(string filePath, VCardHeaderList vCardProperties, PolicyKind policy)
	{
		WriteFile(filePath, vCardProperties, new ContactFilter(policy));
	}

	public static void WriteFile(string filePath, VCardHeaderList vCardProperties, ContactFilter outParameters)
	{
		if (vCardProperties == null)
		{
			throw new ArgumentNullException("vCardProperties");
		}
		if (outParameters == null)
		{
			throw new ArgumentNullException("outParameters");
		}
		if (string.IsNullOrEmpty(filePath))
		{
			throw new ArgumentException("filePath should be specified", "filePath");
		}
		using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
		{
			WriteStream(stream, vCardProperties, outParameters);
		}
	}

	public static void WriteStream(Stream stream, VCardHeaderList vCardProperties, PolicyKind policy)
	{
		WriteStream(stream, vCardProperties, new ContactFilter(policy));
	}

	public static void WriteStream(Stream stream, VCardHeaderList vCardProperties, ContactFilter outParameters)
	{
		if (vCardProperties == null)
		{
			throw new ArgumentNullException("vCardProperties");
		}
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (outParameters == null)
		{
			throw new ArgumentNullException("outParameters");
		}
		if (!stream.CanWrite)
		{
			throw new NotSupportedException("stream does not support writing");
		}
		// Index 0 is read directly, so the list must hold at least one entry. An existing BEGIN
		// keeps its position and only its value is forced to VCARD.
		if (((ContentLine)((System.Collections.IList)vCardProperties)[0]).Name.Equals("BEGIN", StringComparison.OrdinalIgnoreCase))
		{
			((ContentLine)((System.Collections.IList)vCardProperties)[0]).Content = "VCARD";
		}
		else
		{
			ContentLine begin = new ContentLine();
			begin.Name = "BEGIN";
			begin.Content = "VCARD";
			vCardProperties.Insert(0, begin);
		}
		if (((ContentLine)((System.Collections.IList)vCardProperties)[vCardProperties.Count - 1]).Name.Equals("END", StringComparison.OrdinalIgnoreCase))
		{
			((ContentLine)((System.Collections.IList)vCardProperties)[vCardProperties.Count - 1]).Content = "VCARD";
		}
		else
		{
			ContentLine end = new ContentLine();
			end.Name = "END";
			end.Content = "VCARD";
			vCardProperties.Add(end);
		}
		// Any VERSION lines already present are replaced by one inserted at index 1, right after
		// BEGIN, which is first at this point.
		vCardProperties.RemoveMatch("VERSION");
		ContentLine version = new ContentLine();
		version.Name = "VERSION";
		PolicyKind criteria = outParameters.Criteria();
		if (criteria == default(PolicyKind))
		{
			version.Content = "2.1";
		}
		vCardProperties.Insert(1, version);
		foreach (ContentLine item in vCardProperties)
		{
			if (item == null || item.Name == null)
			{
				continue;
			}
			// Extension properties, whose names start with X- in any letter case, are written only
			// when the filter is enabled.
			if (!outParameters.Enabled() && item.Name.StartsWith("X-", StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}
			byte[] bytes = item.CharacterEncoding.GetBytes(item.ToString());
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
