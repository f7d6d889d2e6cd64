/*
 * Reads document packages into a CustomXmlPartLoader and attaches them to a Document.
 * LoadPackageFromStream scans a flat XML stream and turns the text or base64 children of matching
 * elements into ContentPart items, each tagged with two attribute values read earlier in the same
 * element. DecryptStream picks a standard or agile decryptor from the storage's encryption type
 * and checks the document's password before returning the decrypted stream. The attach methods set
 * the package on the document first, then detect the format, read the theme and load the parts, in
 * that order, because DetectFormatType reads from DocxPackage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;

internal partial class ShapeXmlReader : IDisposable
{
	internal CustomXmlPartLoader LoadPackageFromStream(Stream A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b(0u, 5));
		}
		CustomXmlPartLoader result = new CustomXmlPartLoader();
		List<ContentPart> list = new List<ContentPart>();
		// Rewinds so that a stream which has already been read is scanned from its start.
		A_0.Position = 0L;
		XmlReader xmlReader = XmlReader.Create(A_0);
		xmlReader.Read();
		while (!xmlReader.EOF)
		{
			// Non-matching nodes are stepped over, and whitespace is skipped so that the LocalName
			// checks land on content nodes.
			if (xmlReader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b(0u, 5))
			{
				xmlReader.Read();
				SkipWhitespace(xmlReader);
				continue;
			}
			// These are reset for each matched element, so a part takes its attributes only from
			// an earlier node in the same element; a part that comes before any attribute node
			// gets empty strings.
			string value = string.Empty;
			string value2 = string.Empty;
			// No Read follows this block in the outer loop, so progress depends on
			// CopyNodeToStream moving xmlReader past the copied element.
			using (MemoryStream memoryStream = CopyNodeToStream(xmlReader))
			{
				memoryStream.Position = 0L;
				XmlReader xmlReader2 = XmlReader.Create(memoryStream);
				xmlReader2.Read();
				while (!xmlReader2.EOF)
				{
					string text = xmlReader2.LocalName;
					if (text != null)
					{
						if (text == Spire.CompoundFile.Doc.ClipboardData.b(0u, 5))
						{
							value = xmlReader2.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(0u, 5), xmlReader2.NamespaceURI);
							value2 = xmlReader2.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(0u, 5), xmlReader2.NamespaceURI);
						}
						else if (text == Spire.CompoundFile.Doc.ClipboardData.b(0u, 5))
						{
							string innerXml = xmlReader2.ReadInnerXml();
							MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(innerXml));
							ContentPart item = new ContentPart(stream);
							item.lyf(value);
							item.lyb(value2);
							list.Add(item);
							innerXml = null;
						}
						else if (text == Spire.CompoundFile.Doc.ClipboardData.b(0u, 5))
						{
							// The text is trimmed before decoding; invalid base64 makes
							// FromBase64String throw FormatException, which ends the whole load.
							string text2 = xmlReader2.ReadInnerXml().Trim();
							byte[] buffer = Convert.FromBase64String(text2);
							MemoryStream stream = new MemoryStream(buffer);
							ContentPart item2 = new ContentPart(stream);
							item2.lyf(value);
							item2.lyb(value2);
							list.Add(item2);
							buffer = null;
							text2 = null;
						}
					}
					xmlReader2.Read();
					SkipWhitespace(xmlReader2);
				}
				xmlReader2.Close();
			}
			SkipWhitespace(xmlReader);
		}
		// The parts are handed over in the order they appear in the stream, and the list is
		// cleared afterwards.
		result.ikm(list);
		list.Clear();
		list = null;
		return result;
	}

	private Stream DecryptStream(Stream A_0, Document A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b(0u, 0));
		}
		// This empty stream is replaced in both known branches; flag records whether any branch
		// matched.
		Stream result = new MemoryStream();
		bool flag = false;
		using (IPackageWriter packageWriter = A_1.aww(A_0))
		{
			Storage storage = packageWriter.__n5feceb66ffc86f38d952786c();
			CryptoHelper cryptoHelper = new CryptoHelper();
			// Any other encryption type leaves flag false, so the ApplicationException below is
			// thrown after the writer has been disposed.
			CryptoHelper.EncrytionType encryptionType = cryptoHelper.mca(storage);
			switch (encryptionType)
			{
			case CryptoHelper.EncrytionType.Standard:
			{
				flag = true;
				spr7391 standardDecryptor = new spr7391();
				standardDecryptor.hmr(storage);
				// A wrong password throws before any decryption is attempted.
				if (!standardDecryptor.hmq(A_1.asm))
				{
					throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b(0u, 0) + Spire.CompoundFile.Doc.ClipboardData.b(0u, 0));
				}
				result = standardDecryptor.hmq();
				break;
			}
			case CryptoHelper.EncrytionType.Agile:
			{
				flag = true;
				EncryptedPayloadReader payloadReader = new EncryptedPayloadReader();
				payloadReader.Load(storage);
				if (!payloadReader.VerifyPassword(A_1.asm))
				{
					throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b(0u, 0));
				}
				result = payloadReader.OpenDecryptedStream();
				break;
			}
			}
		}
		if (!flag)
		{
			throw new ApplicationException(Spire.CompoundFile.Doc.ClipboardData.b(0u, 0));
		}
		return result;
	}

	private void AttachPackage(Document A_0)
	{
		// Loads from the packageReader field, then calls llx on it once all the parts have been
		// read.
		CustomXmlPartLoader package = new CustomXmlPartLoader();
		package.ikm(packageReader);
		A_0.DocxPackage = package;
		DetectFormatType(A_0);
		ReadThemePackage(package);
		LoadParts(package);
		packageReader.llx();
	}

	/// <summary>
	/// Uses the same order as AttachPackage, but takes an already built loader and leaves
	/// packageReader alone.
	/// </summary>
	private void ApplyPackageParts(CustomXmlPartLoader A_0, Document A_1)
	{
		A_1.DocxPackage = A_0;
		DetectFormatType(A_1);
		ReadThemePackage(A_0);
		LoadParts(A_0);
	}

	private void DetectFormatType(Document A_0)
	{
		// Flat-format input skips detection and leaves DetectedFormatType as it was.
		if (isFlatFormat)
		{
			return;
		}
		bool flag = false;
		// Docx is the default; only the three exact type matches below override it.
		A_0.DetectedFormatType = FileFormat.Docx;
		XmlReader xmlReader = XmlReader.Create(A_0.DocxPackage.Files()[Spire.CompoundFile.Doc.ClipboardData.b(0u, 15)].lye());
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		// The first element must have the expected name, or an XmlException is thrown.
		if (xmlReader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b(0u, 15))
		{
			throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b(0u, 15));
		}
		xmlReader.Read();
		// Scans entries until the closing name; an entry counts only when its first attribute has
		// the expected prefix and its second the expected suffix.
		while (xmlReader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b(0u, 15))
		{
			if (xmlReader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b(0u, 15) && xmlReader.HasAttributes)
			{
				string text4 = xmlReader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(0u, 15));
				string text3 = xmlReader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(0u, 15));
				if (text4.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b(0u, 15)) && text3.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b(0u, 15)))
				{
					baseUrl = text4;
					flag = true;
					if (text3 == Spire.CompoundFile.Doc.ClipboardData.b(0u, 15))
					{
						A_0.DetectedFormatType = FileFormat.Dotx2010;
						break;
					}
					if (text3 == Spire.CompoundFile.Doc.ClipboardData.b(0u, 15))
					{
						A_0.DetectedFormatType = FileFormat.Dotm2010;
						break;
					}
					if (text3 == Spire.CompoundFile.Doc.ClipboardData.b(0u, 15))
					{
						A_0.DetectedFormatType = FileFormat.Docm2010;
						break;
					}
				}
			}
			xmlReader.Read();
		}
		// Rewinds the part stream so that later readers start from its beginning.
		A_0.DocxPackage.Files()[Spire.CompoundFile.Doc.ClipboardData.b(0u, 15)].lye().Position = 0L;
		// If no entry matched, the package is still accepted when it contains this particular
		// part; otherwise an XmlException is thrown.
		if (!flag && A_0.DocxPackage.ikn(Spire.CompoundFile.Doc.ClipboardData.b(0u, 15)) != null)
		{
			flag = true;
		}
		if (!flag)
		{
			throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b(0u, 15));
		}
	}

	internal void AttachCustomParts(CompoundStorage A_0, CustomXmlPartLoader A_1, Document A_2)
	{
		packageReader = A_0;
		document = A_2;
		ReadThemePackage(A_1);
		LoadParts(A_1);
		// The custom UI container is set only when the directory contains the given file.
		DirectoryNode directoryNode = A_1.ikm(Spire.CompoundFile.Doc.ClipboardData.b(0u, 13));
		if (directoryNode.Files().ContainsKey(Spire.CompoundFile.Doc.ClipboardData.b(0u, 13)))
		{
			document.CustomUIPartContainer = directoryNode;
		}
		directoryNode = A_1.ikm(Spire.CompoundFile.Doc.ClipboardData.b(0u, 13));
		// The custom XML container is set only when the directory has the expected name.
		if (directoryNode.Name() == Spire.CompoundFile.Doc.ClipboardData.b(0u, 13))
		{
			document.CustomXMLContainer = directoryNode;
		}
		packageReader.llx();
	}
}
