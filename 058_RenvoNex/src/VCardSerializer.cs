/*
 * Reads and writes vCard text as a flat VCardDocument of VCardProperty lines. Read loads the rest
 * of a stream, decodes it, splits it into logical lines and parses each one with
 * VCardProperty.ParseLine. The file overloads open a FileStream and delegate to the stream
 * overloads. Write changes the document it is given before writing anything: it forces BEGIN:VCARD
 * first and END:VCARD last and places a fresh VERSION line at index 1. It then encodes each
 * property with that property's own charset and drops X- properties unless the options allow them.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex.Implementation.Parsing.vCard;

internal static class VCardSerializer
{
	public static VCardDocument ReadFile(string filePath)
	{
		// Uses Encoding.Default, the platform's default encoding, when the caller gives none.
		return ReadFile(filePath, Encoding.Default);
	}

	public static VCardDocument ReadFile(string filePath, Encoding encoding)
	{
		if (string.IsNullOrEmpty(filePath))
		{
			throw new ArgumentException("filePath should be specified", "filePath");
		}
		// FileMode.Open throws if the file does not exist.
		FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
		VCardDocument result;
		try
		{
			result = Read(stream, encoding);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
		return result;
	}

	public static VCardDocument Read(Stream stream)
	{
		return Read(stream, Encoding.Default);
	}

	public static VCardDocument Read(Stream stream, Encoding encoding)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (!stream.CanRead)
		{
			throw new NotSupportedException("stream does not support reading");
		}
		// A null encoding means UTF-8 here, while the one-argument overloads pass Encoding.Default
		// instead.
		if (encoding == null)
		{
			encoding = Encoding.UTF8;
		}
		// The buffer is sized from the remaining length, so the stream must support Length and
		// Position. The loop stops early if Read returns zero, and only the bytes actually read
		// are decoded.
		byte[] buffer = new byte[stream.Length - stream.Position];
		int offset = 0;
		while (offset < buffer.Length)
		{
			int read = stream.Read(buffer, offset, buffer.Length - offset);
			if (read <= 0)
			{
				break;
			}
			offset += read;
		}
		string text = encoding.GetString(buffer, 0, offset);
		// Splits on a CRLF unless it follows '=' or precedes whitespace, so folded continuation
		// lines and soft breaks ending in '=' stay joined to their property.
		string[] lines = Regex.Split(text, "(?<!=)\\r\\n(?!\\s+)");
		VCardDocument document = new VCardDocument();
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];
			// Empty pieces, such as the one after a trailing CRLF, are skipped.
			if (!string.IsNullOrEmpty(line))
			{
				document.Add(VCardProperty.ParseLine(line, encoding));
			}
		}
		return document;
	}

	public static void WriteFile(string filePath, VCardDocument outParameters, VCardVersion version)
	{
		VCardSaveOptions options = new VCardSaveOptions(version);
		WriteFile(filePath, outParameters, options);
	}

	public static void WriteFile(string filePath, VCardDocument outParameters, VCardSaveOptions options)
	{
		if (outParameters == null)
		{
			throw new ArgumentNullException("vCardProperties");
		}
		if (options == null)
		{
			throw new ArgumentNullException("outParameters");
		}
		if (string.IsNullOrEmpty(filePath))
		{
			throw new ArgumentException("filePath should be specified", "filePath");
		}
		FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
		try
		{
			Write(stream, outParameters, options);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	public static void Write(Stream stream, VCardDocument outParameters, VCardVersion version)
	{
		VCardSaveOptions options = new VCardSaveOptions(version);
		Write(stream, outParameters, options);
	}

	public static void Write(Stream stream, VCardDocument outParameters, VCardSaveOptions options)
	{
		if (outParameters == null)
		{
			throw new ArgumentNullException("vCardProperties");
		}
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (options == null)
		{
			throw new ArgumentNullException("outParameters");
		}
		if (!stream.CanWrite)
		{
			throw new NotSupportedException("stream does not support writing");
		}
		// The document must hold at least one property, since element 0 is read directly; an
		// existing BEGIN line keeps its place but its value is reset to VCARD.
		if (((VCardProperty)((IList)outParameters)[0]).GetName().Equals("BEGIN", StringComparison.OrdinalIgnoreCase))
		{
			((VCardProperty)((IList)outParameters)[0]).SetEncodedValue("VCARD");
		}
		else
		{
			VCardProperty beginLine = new VCardProperty();
			beginLine.SetName("BEGIN");
			beginLine.SetEncodedValue("VCARD");
			outParameters.Insert(0, beginLine);
		}
		// Likewise, an existing last END line is kept with its value reset to VCARD; otherwise a
		// new END line is appended.
		if (((VCardProperty)((IList)outParameters)[outParameters.Count - 1]).GetName().Equals("END", StringComparison.OrdinalIgnoreCase))
		{
			((VCardProperty)((IList)outParameters)[outParameters.Count - 1]).SetEncodedValue("VCARD");
		}
		else
		{
			VCardProperty endLine = new VCardProperty();
			endLine.SetName("END");
			endLine.SetEncodedValue("VCARD");
			outParameters.Add(endLine);
		}
		// Existing VERSION lines are removed so that the new one, inserted at index 1 right after
		// BEGIN, takes their place.
		outParameters.RemoveItem("VERSION");
		VCardProperty versionLine = new VCardProperty();
		versionLine.SetName("VERSION");
		VCardVersion version = options.Version;
		if (version == VCardVersion.V21)
		{
			versionLine.SetEncodedValue("2.1");
		}
		outParameters.Insert(1, versionLine);
		IEnumerator enumerator = outParameters.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				VCardProperty contentLine = (VCardProperty)enumerator.Current;
				// Null entries and properties without a name are skipped rather than written.
				if (contentLine == null || contentLine.GetName() == null)
				{
					continue;
				}
				// Properties whose names start with X-, in any letter case, are written only when
				// SupportsXmlProperty is set.
				if (options.SupportsXmlProperty || !contentLine.GetName().StartsWith("X-", StringComparison.OrdinalIgnoreCase))
				{
					// Each line is encoded with its own charset, so a single output stream can mix
					// encodings.
					byte[] bytes = contentLine.GetCharset().GetBytes(contentLine.ToString());
					stream.Write(bytes, 0, bytes.Length);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
