/*
 * Loads a Document from a zipped package or a flat single-XML package, given either a path or a
 * stream. The zipped route opens the stream in an ItemList3 archive, decrypting it first when the
 * document reports it as encrypted, and builds an EntryTree from it. The flat route builds the
 * EntryTree directly from XML elements. Both routes then run format detection, custom XML parts,
 * glossary, custom parts and bookmarks, and share state through the archive, document, isDirty and
 * documentPartName fields.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml.Serialization;
using WelriTec;

internal partial class DocxReader : IDisposable
{
    internal Document LoadFromFile(string A_0, Document A_1)
	{
		// A null path and an empty path both raise ArgumentOutOfRangeException; only a non-empty
		// path reaches the file open.
		if (A_0 == null)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 10));
		}
		if (A_0.Length != 0)
		{
			// LoadDocxParts closes the archive before LoadFromStream returns, so all reading from
			// this stream is finished before the using block disposes it.
			using (FileStream fileStream = new FileStream(A_0, FileMode.Open, FileAccess.Read))
			{
				return LoadFromStream(fileStream, A_1);
			}
		}
		throw new ArgumentOutOfRangeException(BookmarkStart.b("", 10));
	}

	internal Document LoadFromStream(Stream A_0, Document A_1)
	{
		// Each call creates a fresh archive, which replaces any archive held from an earlier load.
		archive = new ItemList3();
		if (A_1.IsEncrypted(A_0))
		{
			// Decryption returns a new stream, and the archive opens that stream instead of the
			// original.
			Stream stream = DecryptStream(A_0, A_1);
			archive.Open(stream, false);
		}
		else
		{
			archive.Open(A_0, false);
		}
		document = A_1;
		LoadDocxParts(A_1);
		return A_1;
	}

	internal Document LoadFlatFromFile(string A_0, Document A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 11));
		}
		if (A_0.Length != 0)
		{
			using (FileStream fileStream = new FileStream(A_0, FileMode.Open, FileAccess.Read))
			{
				return LoadFlatFromStream(fileStream, A_1);
			}
		}
		throw new ArgumentOutOfRangeException(BookmarkStart.b("", 11));
	}

	internal Document LoadFlatFromStream(Stream A_0, Document A_1)
	{
		// Marking the load this way makes DetectFormat report WordXml without searching for a
		// document part.
		isDirty = true;
		EntryTree docxPackage = ReadFlatPackage(A_0);
		document = A_1;
		ApplyPackageParts(docxPackage, A_1);
		return A_1;
	}

	internal EntryTree ReadFlatPackage(Stream A_0)
	{
		EntryTree entryTree = null;
		List<PackagePart> list = null;
		XmlReader xmlReader = null;
		string partName = string.Empty;
		string contentType = string.Empty;
		MemoryStream memoryStream = null;
		if (A_0 == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 3));
		}
		entryTree = new EntryTree();
		list = new List<PackagePart>();
		// Rewinds the stream so the scan starts at the first byte, even if the caller has already
		// read from it.
		A_0.Position = 0L;
		xmlReader = XmlReader.Create(A_0);
		xmlReader.Read();
		while (!xmlReader.EOF)
		{
			if (xmlReader.LocalName != BookmarkStart.b("", 3))
			{
				xmlReader.Read();
			}
			else
			{
				// Name and content type are reset for each outer element, so a data element with
				// no preceding attribute element gets empty values rather than the previous
				// part's.
				partName = string.Empty;
				contentType = string.Empty;
				// The matching element is copied into its own buffer and parsed with a second
				// reader, so the inner loop leaves the outer reader alone; the finally block
				// disposes the buffer.
				memoryStream = CaptureNode(xmlReader);
				try
				{
					memoryStream.Position = 0L;
					XmlReader partReader = XmlReader.Create(memoryStream);
					partReader.Read();
					while (!partReader.EOF)
					{
						string localName = partReader.LocalName;
						if (localName != null)
						{
							if (localName == BookmarkStart.b("", 3))
							{
								partName = partReader.GetAttribute(BookmarkStart.b("", 3), partReader.NamespaceURI);
								contentType = partReader.GetAttribute(BookmarkStart.b("", 3), partReader.NamespaceURI);
							}
							else if (localName == BookmarkStart.b("", 3))
							{
								// Text content is stored as the UTF-8 bytes of the inner XML.
								string xml = partReader.ReadInnerXml();
								MemoryStream memoryStream2 = new MemoryStream(Encoding.UTF8.GetBytes(xml));
								PackagePart item = new PackagePart(memoryStream2);
								item.SetName(partName);
								item.SetContentType(contentType);
								list.Add(item);
								xml = null;
							}
							else if (localName == BookmarkStart.b("", 3))
							{
								// Binary content is base64 text, which is trimmed before decoding;
								// malformed text makes Convert.FromBase64String throw
								// FormatException.
								string text = partReader.ReadInnerXml().Trim();
								byte[] array = Convert.FromBase64String(text);
								MemoryStream memoryStream3 = new MemoryStream(array);
								PackagePart item2 = new PackagePart(memoryStream3);
								item2.SetName(partName);
								item2.SetContentType(contentType);
								list.Add(item2);
								array = null;
								text = null;
							}
						}
						partReader.Read();
						SkipWhitespace(partReader);
					}
					partReader.Close();
				}
				finally
				{
					if (memoryStream != null)
					{
						((IDisposable)memoryStream).Dispose();
						memoryStream = null;
					}
				}
			}
			SkipWhitespace(xmlReader);
		}
		// The tree receives the collected parts together, only after the whole stream has been
		// scanned.
		entryTree.ProcessEntries(list);
		list.Clear();
		list = null;
		return entryTree;
	}


    private Stream DecryptStream(Stream A_0, Document A_1)
	{
		Stream stream = null;
		bool flag = false;
		if (A_0 == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 0));
		}
		stream = new MemoryStream();
		flag = false;
		using (EncryptedPackageReader packageReader = A_1.OpenEncryptedPackage(A_0))
		{
			EncryptedPackageInfo packageInfo = packageReader.ReadPackageInfo();
			EncryptionInfo encryptionInfo = new EncryptionInfo();
			// Only Standard and Agile encryption set the flag; any other type leaves it false and
			// ends in ApplicationException once the package reader is disposed.
			switch (encryptionInfo.GetEncryptionType(packageInfo))
			{
			case EncryptionInfo.EncrytionType.Standard:
			{
				flag = true;
				StandardEncryption standard = new StandardEncryption();
				standard.Initialize(packageInfo);
				// A wrong OpenPassword raises PasswordErrorException before any decryption
				// happens.
				if (!standard.VerifyPassword(A_1.OpenPassword))
				{
					throw new PasswordErrorException(BookmarkStart.b("", 0) + BookmarkStart.b("", 0));
				}
				stream = standard.Decrypt();
				break;
			}
			case EncryptionInfo.EncrytionType.Agile:
			{
				flag = true;
				AgileEncryption agile = new AgileEncryption();
				agile.Initialize(packageInfo);
				if (!agile.VerifyPassword(A_1.OpenPassword))
				{
					throw new PasswordErrorException(BookmarkStart.b("", 0));
				}
				stream = agile.Decrypt();
				break;
			}
			}
		}
		if (flag)
		{
			return stream;
		}
		throw new ApplicationException(BookmarkStart.b("", 0));
	}

	private void LoadDocxParts(Document A_0)
	{
		EntryTree entryTree = new EntryTree();
		entryTree.ProcessItems(archive);
		A_0.DocxPackage = entryTree;
		DetectFormat(A_0);
		LoadCustomXmlParts(entryTree);
		LoadGlossaryPart(entryTree);
		LoadCustomParts(entryTree);
		ApplyBookmarks(entryTree);
		// The archive is closed last, after every loader has read from the tree built over it.
		archive.Close();
	}

	private void ApplyPackageParts(EntryTree A_0, Document A_1)
	{
		A_1.DocxPackage = A_0;
		DetectFormat(A_1);
		LoadCustomXmlParts(A_0);
		LoadGlossaryPart(A_0);
		LoadCustomParts(A_0);
		ApplyBookmarks(A_0);
	}

	private void DetectFormat(Document A_0)
	{
		bool flag = false;
		XmlReader xmlReader = null;
		if (isDirty)
		{
			A_0.DetectedFormatType = FileFormat.WordXml;
			return;
		}
		flag = false;
		A_0.DetectedFormatType = FileFormat.Docx;
		// Opens a fixed part and skips leading non-element nodes; if the root element's name does
		// not match, XmlException is raised.
		xmlReader = XmlReader.Create(A_0.DocxPackage.GetParts()[BookmarkStart.b("", 8)].GetStream());
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != BookmarkStart.b("", 8))
		{
			throw new XmlException(BookmarkStart.b("", 8));
		}
		xmlReader.Read();
		while (xmlReader.LocalName != BookmarkStart.b("", 8))
		{
			if (xmlReader.LocalName == BookmarkStart.b("", 8) && xmlReader.HasAttributes)
			{
				string attribute = xmlReader.GetAttribute(BookmarkStart.b("", 8));
				string attribute2 = xmlReader.GetAttribute(BookmarkStart.b("", 8));
				// A match records the first attribute as documentPartName and may pick one of
				// three template or macro formats; otherwise Docx stays and the scan continues.
				if (attribute.StartsWith(BookmarkStart.b("", 8)) && attribute2.EndsWith(BookmarkStart.b("", 8)))
				{
					documentPartName = attribute;
					flag = true;
					if (attribute2 == BookmarkStart.b("", 8))
					{
						A_0.DetectedFormatType = FileFormat.Dotx2010;
						break;
					}
					if (attribute2 == BookmarkStart.b("", 8))
					{
						A_0.DetectedFormatType = FileFormat.Dotm2010;
						break;
					}
					if (attribute2 == BookmarkStart.b("", 8))
					{
						A_0.DetectedFormatType = FileFormat.Docm2010;
						break;
					}
				}
			}
			xmlReader.Read();
		}
		// Rewinds the part stream so later readers of this part start at its beginning.
		A_0.DocxPackage.GetParts()[BookmarkStart.b("", 8)].GetStream().Position = 0L;
		// If no element matched, the presence of a specific entry still counts as success;
		// otherwise XmlException is raised.
		if (!flag && A_0.DocxPackage.LookupEntry(BookmarkStart.b("", 8)) != null)
		{
			flag = true;
		}
		if (!flag)
		{
			throw new XmlException(BookmarkStart.b("", 8));
		}
	}

	/// <summary>
	/// Uses an archive and a tree supplied by the caller, skips format detection and the glossary,
	/// and still closes the archive at the end.
	/// </summary>
	internal void InitializePackage(ItemList3 A_0, EntryTree A_1, Document A_2)
	{
		archive = A_0;
		document = A_2;
		LoadCustomXmlParts(A_1);
		LoadCustomParts(A_1);
		ApplyBookmarks(A_1);
		archive.Close();
	}
}
