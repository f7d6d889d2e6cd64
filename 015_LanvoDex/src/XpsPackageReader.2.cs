/*
 * Reads an XPS package and turns its XML parts into schema objects for export. The constructor
 * opens the archive, and then Load must run before Documents or Pages can be read. Load works in
 * three steps: it deserializes the document sequence, then each FixedDocument that the sequence
 * references, then each FixedPage that those documents list. The parts are located by a regex, by
 * an exact entry name, or by a case-insensitive substring fallback. Font entries can also be read
 * out, with their first 32 bytes XOR-decoded using a key taken from the GUID in their file name.
 */
using LanvoDex.Exporting.XPS.Schema;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using LanvoDex.Graphics;
using FontStyle = System.Drawing.FontStyle;

internal class XpsPackageReader : IDisposable
{
	private PackageArchive ooxml;

	private FixedDocumentSequence fixDocSequence;

	private List<FixedDocument> fixDocs;

	private List<FixedPage> fixPages;

	private Dictionary<string, PdfTrueTypeFont> trueTypeFontList;

	/// <summary>
	/// Pattern built in the constructor; SerializeFixedDocSeq uses it to locate the
	/// document-sequence entry.
	/// </summary>
	private Regex regex;

	public XpsPackageReader(string filePath)
	{
		regex = new Regex(LanvoDex.Actions.PdfNamedAction.b("ꠚ", 15));
		// The file is checked first so that a missing path fails with FileNotFoundException before
		// any archive is created.
		if (!File.Exists(filePath))
		{
			throw new FileNotFoundException(LanvoDex.Actions.PdfNamedAction.b("ꠚ", 15));
		}
		ooxml = new PackageArchive();
		ooxml.OpenPackage(filePath);
	}

	public XpsPackageReader(Stream stream)
	{
		regex = new Regex(LanvoDex.Actions.PdfNamedAction.b("ꠛ", 9));
		// Both capabilities are required, so a forward-only stream is rejected here rather than
		// failing later inside the archive.
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("꠸", 9));
		}
		ooxml = new PackageArchive();
		ooxml.OpenPackage(stream, true);
	}

	public FixedDocumentSequence DocumentSequence
	{
		get
		{
			return fixDocSequence;
		}
	}

	public FixedDocument[] Documents
	{
		get
		{
			// fixDocs stays null until Load has run, so calling this earlier throws instead of
			// returning an empty array. After Dispose the list is cleared but not nulled, so an
			// empty array comes back.
			if (fixDocs != null)
			{
				return fixDocs.ToArray();
			}
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("ꠙ", 6));
		}
	}

	public FixedPage[] Pages
	{
		get
		{
			if (fixPages != null)
			{
				return fixPages.ToArray();
			}
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("ꠙ", 0));
		}
	}

	public Dictionary<string, PdfTrueTypeFont> Fonts
	{
		get
		{
			// Created lazily on first access; nothing in this class adds entries, so callers fill
			// it themselves.
			if (trueTypeFontList == null)
			{
				trueTypeFontList = new Dictionary<string, PdfTrueTypeFont>();
			}
			return trueTypeFontList;
		}
	}

	public void Load()
	{
		SerializeFixedDocSeq();
	}

	private void SerializeFixedDocSeq()
	{
		fixDocSequence = (FixedDocumentSequence)GetObjectFromXML(regex, typeof(FixedDocumentSequence));
		SerializeFixedDocs();
	}

	/// <summary>
	/// Sources are resolved in sequence order, so fixDocs keeps the order of the DocumentReference
	/// array. This method needs fixDocSequence, which SerializeFixedDocSeq sets just before calling
	/// it.
	/// </summary>
	private void SerializeFixedDocs()
	{
		fixDocs = new List<FixedDocument>();
		DocumentReference[] documentReference = fixDocSequence.DocumentReference;
		foreach (DocumentReference documentReference2 in documentReference)
		{
			// RemoveForwardSlash strips leading slashes, so an absolute package path such as
			// "/Docs/A" is looked up as "Docs/A".
			fixDocs.Add((FixedDocument)GetObjectFromXML(RemoveForwardSlash(documentReference2.Source), typeof(FixedDocument)));
		}
		SerializeFixedPages();
	}

	public Stream GetStream(string resourceKey)
	{
		return GetObjectFromXML(resourceKey);
	}

	/// <summary>
	/// Pages from every document are flattened into one list in document order and then in page
	/// order.
	/// </summary>
	private void SerializeFixedPages()
	{
		fixPages = new List<FixedPage>();
		foreach (FixedDocument fixDoc in fixDocs)
		{
			PageContent[] pageContent = fixDoc.PageContent;
			foreach (PageContent pageContent2 in pageContent)
			{
				fixPages.Add((FixedPage)GetObjectFromXML(RemoveForwardSlash(pageContent2.Source), typeof(FixedPage)));
			}
		}
	}

	private object GetObjectFromXML(Regex regex, Type serailizeObjType)
	{
		int packIndex = ooxml.GetPackIndex(regex);
		if (packIndex == -1)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("ꠤ", 5) + regex.ToString());
		}
		// When the first matching entry has the fixed extension, its content is treated as split
		// across several entries. These are gathered under a widened pattern and concatenated
		// before deserializing.
		using (ZipEntry package = ooxml.Packages[packIndex])
		{
			if (Path.GetExtension(package.FileName) == LanvoDex.Actions.PdfNamedAction.b("ꠜ", 5))
			{
				// Only the local parameter is replaced here; the regex field keeps its original
				// pattern.
				regex = new Regex(regex.ToString() + LanvoDex.Actions.PdfNamedAction.b("ꠣ", 5));
				packIndex = ooxml.GetPackIndex(regex);
				if (packIndex == -1)
				{
					throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("ꠤ", 5) + regex.ToString());
				}
				string source = string.Empty;
				while (packIndex != -1)
				{
					using (ZipEntry piece = ooxml.Packages[packIndex])
					{
						piece.Data.Position = 0L;
						StreamReader streamReader = new StreamReader(piece.Data);
						string text = streamReader.ReadToEnd();
						source = ((!string.IsNullOrEmpty(text)) ? (source + text) : source);
						streamReader.Dispose();
						// After each piece, any text after the last '>' is dropped, so
						// "<a>b</a>xy" becomes "<a>b</a>". If the text has no '>', LastIndexOf
						// returns -1, num is 0, and all text gathered so far is discarded.
						int num = source.LastIndexOf('>') + 1;
						source = source.Substring(0, num);
					}
					packIndex = FindMatchingEntry(regex, packIndex + 1);
				}
				// The combined text is encoded back to bytes with the platform default encoding
				// before XmlSerializer parses it.
				byte[] bytes = Encoding.Default.GetBytes(source);
				MemoryStream stream = new MemoryStream(bytes);
				XmlSerializer xmlSerializer = new XmlSerializer(serailizeObjType);
				return xmlSerializer.Deserialize(stream);
			}
			package.Data.Position = 0L;
			using (TextReader textReader = new StreamReader(package.Data))
			{
				XmlSerializer xmlSerializer2 = new XmlSerializer(serailizeObjType);
				return xmlSerializer2.Deserialize(textReader);
			}
		}
	}

	private object GetObjectFromXML(string filename, Type serailizeObjType)
	{
		// Same piece-joining logic as the regex overload, but further pieces are found with
		// FindEntryFrom, which matches by name rather than by pattern.
		int num = FindEntryIndex(filename);
		if (num == -1)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("ꠥ", 1) + filename);
		}
		ZipEntry package = ooxml.Packages[num];
		if (Path.GetExtension(package.FileName) == LanvoDex.Actions.PdfNamedAction.b("ꠤ", 1))
		{
			string text3 = string.Empty;
			while (num != -1)
			{
				using (ZipEntry piece = ooxml.GetPackage(num))
				{
					piece.Data.Position = 0L;
					StreamReader streamReader = new StreamReader(piece.Data);
					text3 += streamReader.ReadToEnd();
					streamReader.Dispose();
					int length = text3.LastIndexOf('>') + 1;
					text3 = text3.Substring(0, length);
				}
				num = FindEntryFrom(filename, num + 1);
			}
			byte[] bytes2 = Encoding.Default.GetBytes(text3);
			MemoryStream stream2 = new MemoryStream(bytes2);
			XmlSerializer xmlSerializer2 = new XmlSerializer(serailizeObjType);
			return xmlSerializer2.Deserialize(stream2);
		}
		package.Data.Position = 0L;
		TextReader textReader = new StreamReader(package.Data);
		XmlSerializer xmlSerializer3 = new XmlSerializer(serailizeObjType);
		return xmlSerializer3.Deserialize(textReader);
	}

	/// <summary>
	/// Returns the archive entry's own Data stream without rewinding it, so the caller sees
	/// whatever position it was left at.
	/// </summary>
	private Stream GetObjectFromXML(string fileName)
	{
		int num = FindEntryIndex(fileName);
		if (num == -1)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("ꠝ", 13) + fileName);
		}
		return ooxml.Packages[num].Data;
	}

	private string RemoveForwardSlash(string backwardFileName)
	{
		// TrimStart removes every leading '/', so "//x" and "/x" both become "x".
		return backwardFileName.TrimStart('/');
	}

	public int FindEntryIndex(string fileName)
	{
		return FindEntryFrom(fileName, 0);
	}

	/// <summary>
	/// The archive's IndexOfEntry is tried first, and any hit from it is returned whatever
	/// startIndex is. Only the fallback scan starts at startIndex and accepts any entry whose name
	/// contains the slash-trimmed name, ignoring case. It returns -1 for a null or empty name or
	/// when nothing matches.
	/// </summary>
	internal int FindEntryFrom(string fileName, int startIndex)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return -1;
		}
		int result = ooxml.IndexOfEntry(fileName);
		if (result != -1)
		{
			return result;
		}
		fileName = RemoveForwardSlash(fileName);
		for (int i = startIndex; i < ooxml.Packages.Length; i++)
		{
			// Entries with a null FileName are skipped so the substring test cannot throw.
			if (ooxml.Packages[i].FileName != null && ooxml.Packages[i].FileName.IndexOf(fileName, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return i;
			}
		}
		return result;
	}

	internal int FindMatchingEntry(Regex fileNameRegex, int startIndex)
	{
		if (fileNameRegex == null)
		{
			return -1;
		}
		for (int i = startIndex; i < ooxml.Packages.Length; i++)
		{
			// Unlike FindEntryFrom, there is no null check on FileName here, and the first match
			// at or after startIndex wins.
			if (fileNameRegex.IsMatch(ooxml.Packages[i].FileName))
			{
				return i;
			}
		}
		return -1;
	}

	public Stream OpenFontStream(string fileName)
	{
		MemoryStream memoryStream = new MemoryStream();
		int objectIndex = FindEntryIndex(fileName);
		string[] array = fileName.Split('.');
		ZipEntry package;
		// The check uses the text between the first and second dots of the name, lowercased. A
		// name with no dot makes array[1] throw IndexOutOfRangeException.
		if (array[1].ToLower() == LanvoDex.Actions.PdfNamedAction.b("ꠠ", 4))
		{
			// The key is the text between the last '/' and the last '.', which must parse as a
			// Guid; it is then reformatted with a fixed format string.
			int num = fileName.LastIndexOf('/') + 1;
			int length = fileName.LastIndexOf('.') - num;
			string text = fileName.Substring(num, length);
			Guid guid = new Guid(text);
			text = guid.ToString(LanvoDex.Actions.PdfNamedAction.b("ꠠ", 4));
			package = ooxml.Packages[objectIndex];
			Stream innerStream = package.Data;
			innerStream.Position = 0L;
			DecodingXpsData(innerStream, memoryStream, text);
			return memoryStream;
		}
		package = ooxml.Packages[objectIndex];
		Stream innerStream2 = package.Data;
		innerStream2.Position = 0L;
		// Undecoded fonts are copied whole into a new MemoryStream with a single Read call sized
		// to the entry length.
		int num2 = (int)innerStream2.Length;
		byte[] buffer = new byte[num2];
		innerStream2.Read(buffer, 0, num2);
		return new MemoryStream(buffer);
	}

	/// <summary>
	/// The font is decoded the same way as in OpenFontStream, and its name records are then
	/// inspected. Bold together with Italic needs the first record to be bold and the next one read
	/// to be italic. Otherwise, each further check reads one more record, and Regular is returned
	/// if no check matches.
	/// </summary>
	public FontStyle ReadFontStyle(string fileName)
	{
		FontStyle result = FontStyle.Regular;
		MemoryStream memoryStream = new MemoryStream();
		int objectIndex = FindEntryIndex(fileName);
		int num = fileName.LastIndexOf('/') + 1;
		int length = fileName.LastIndexOf('.') - num;
		string text = fileName.Substring(num, length);
		Guid guid = new Guid(text);
		text = guid.ToString(LanvoDex.Actions.PdfNamedAction.b("ꠡ", 9));
		Stream innerStream = ooxml.Packages[objectIndex].Data;
		innerStream.Position = 0L;
		DecodingXpsData(innerStream, memoryStream, text);
		using (BinaryReader binaryReader = new BinaryReader(memoryStream))
		{
			FontNameTableReader nameReader = new FontNameTableReader(binaryReader);
			FontNameRecord record = nameReader.ReadRecord();
			if (record.IsBold() && nameReader.ReadRecord().IsItalic())
			{
				result = FontStyle.Bold | FontStyle.Italic;
			}
			else if (nameReader.ReadRecord().IsBold())
			{
				result = FontStyle.Bold;
			}
			else if (nameReader.ReadRecord().IsItalic())
			{
				result = FontStyle.Italic;
			}
		}
		return result;
	}

	/// <summary>
	/// Only the first 32 bytes are transformed; everything after them is copied unchanged in
	/// 4096-byte blocks.
	/// </summary>
	private void DecodingXpsData(Stream orgData, Stream decodingXpsData, string Guid)
	{
		byte[] array3 = new byte[16];
		for (int j = 0; j < array3.Length; j++)
		{
			// The key text is read as consecutive two-character hex pairs, so its first 32
			// characters must be hex digits or Convert.ToByte throws.
			array3[j] = Convert.ToByte(Guid.Substring(j * 2, 2), 16);
		}
		byte[] array = new byte[32];
		orgData.Read(array, 0, 32);
		for (int i = 0; i < 32; i++)
		{
			// Key bytes are applied in reverse and wrap every 16 bytes: i=0 uses key[15], i=15
			// uses key[0], and i=17 uses key[14].
			int num = array3.Length - i % array3.Length - 1;
			array[i] = (byte)(array[i] ^ array3[num]);
		}
		decodingXpsData.Write(array, 0, 32);
		array = new byte[4096];
		int num3;
		while ((num3 = orgData.Read(array, 0, 4096)) > 0)
		{
			decodingXpsData.Write(array, 0, num3);
		}
	}

	/// <summary>
	/// Unlike GetStream, this rewinds the entry to position 0 before returning it and throws a
	/// general Exception when the name is not found.
	/// </summary>
	public Stream OpenRequiredEntry(string fileName)
	{
		int objectIndex = FindEntryIndex(fileName);
		if (objectIndex == -1)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("ꠢ", 1));
		}
		ZipEntry package = ooxml.Packages[objectIndex];
		package.Data.Position = 0L;
		return package.Data;
	}

	public void Dispose()
	{
		// The archive is disposed first; the cleared lists leave Documents and Pages returning
		// empty arrays afterwards.
		ooxml.Dispose();
		fixDocSequence = null;
		if (fixDocs != null)
		{
			fixDocs.Clear();
		}
		if (fixPages != null)
		{
			fixPages.Clear();
		}
	}
}
