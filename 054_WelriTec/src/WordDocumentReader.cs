/*
 * Reads parts of a word-processing package into the shared `document` object: custom XML parts
 * with their property streams, the VBA-related document stream, and the font table with
 * embedded-font details. Most readers follow one pattern: skip to the first element, check its
 * local name, return early if it is empty, then step through children with `Read` plus
 * `SkipToElement` until the closing name appears. Root readers pair `EnterNamespace` with
 * `PopNamespace`, and attribute lookups resolve prefixes through `namespaceUris`. Lookup tables in
 * `KeywordTables` are built on first use and then reused by every later call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;

internal partial class WordDocumentReader : IDisposable
{
	/// <summary>
	/// Enumerates every file in the folder found under the given name, stores each file's bytes as
	/// a new CustomXmlPart, and, when the file name matches a known name, also parses that stream
	/// into document properties. The shared `reader` field is replaced and closed for each matched
	/// file. The enumerator is disposed in `finally` so an exception from parsing does not leave it
	/// open.
	/// </summary>
	private void LoadCustomXmlParts(DirectoryTree A_0)
	{
		string text = null;
		Stream stream = null;
		string text2 = BookmarkStart.b("", 12);
		VirtualFolder folder = A_0.FindFolder(text2);
		Dictionary<string, PackagePart>.KeyCollection.Enumerator enumerator = folder.Files.Keys.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				text = enumerator.Current;
				stream = folder.Files[text].GetStream();
				CustomXmlPart customXmlPart = new CustomXmlPart();
				customXmlPart.Data = XmlReaderFactory.ReadBytes(stream);
				document.CustomXmlParts.Add(customXmlPart);
				// Each matched branch ends with `continue`, so a single file feeds at most one of
				// the three property readers.
				if (text == BookmarkStart.b("", 12))
				{
					reader = XmlReaderFactory.CreateReader(stream);
					ReadExtendedProperties(reader);
					reader.Close();
					continue;
				}
				if (text == BookmarkStart.b("", 12))
				{
					reader = XmlReaderFactory.CreateReader(stream);
					ReadCoreProperties(reader);
					reader.Close();
					continue;
				}
				if (text == BookmarkStart.b("", 12))
				{
					reader = XmlReaderFactory.CreateReader(stream);
					ParseDocumentProperties(reader);
					reader.Close();
				}
			}
		}
		finally
		{
			enumerator.Dispose();
		}
	}

	/// <summary>
	/// The stream is stored on the document as given; it is not read or closed here.
	/// </summary>
	private void SetVbaProject(Stream A_0)
	{
		document.VbaProject = A_0;
	}

	/// <summary>
	/// Checks the root element, then hands each recognised child element to ReadVbaData or
	/// ReadDocEvents; unrecognised children are skipped.
	/// </summary>
	private void ReadDocumentStream(Stream A_0)
	{
		XmlReader xmlReader = XmlReaderFactory.CreateReader(A_0);
		string text = null;
		int num = 0;
		if (xmlReader == null)
		{
			throw new Exception(BookmarkStart.b("", num));
		}
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != BookmarkStart.b("", num))
		{
			throw new XmlException(BookmarkStart.b("", num));
		}
		// Returning before EnterNamespace keeps the namespace stack balanced, because PopNamespace
		// is only reached after a push.
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		EnterNamespace(xmlReader, BookmarkStart.b("", num));
		xmlReader.Read();
		SkipToElement(xmlReader);
		while (xmlReader.LocalName != BookmarkStart.b("", num))
		{
			if (xmlReader.NodeType == XmlNodeType.Element && (text = xmlReader.LocalName) != null)
			{
				if (text == BookmarkStart.b("", num))
				{
					// The extra Read moves the reader inside the child element before the
					// sub-reader starts its own element search.
					xmlReader.Read();
					ReadVbaData(xmlReader);
				}
				else if (text == BookmarkStart.b("", num))
				{
					xmlReader.Read();
					ReadDocEvents(xmlReader);
				}
			}
			xmlReader.Read();
			SkipToElement(xmlReader);
		}
		PopNamespace();
	}

	/// <summary>
	/// Collects one VbaDataEntry per matching child, taking three attributes from it, until the
	/// closing element name is reached. Unlike the root readers, it neither pushes a namespace nor
	/// returns early on an empty element.
	/// </summary>
	private void ReadVbaData(XmlReader A_0)
	{
		if (A_0 == null)
		{
			throw new Exception(BookmarkStart.b("", 10));
		}
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		if (A_0.LocalName != BookmarkStart.b("", 10))
		{
			throw new XmlException(BookmarkStart.b("", 10));
		}
		SkipToElement(A_0);
		while (A_0.LocalName != BookmarkStart.b("", 10))
		{
			string text;
			if (A_0.NodeType == XmlNodeType.Element && (text = A_0.LocalName) != null && text == BookmarkStart.b("", 10))
			{
				VbaDataEntry vbaEntry = new VbaDataEntry();
				// Each attribute lookup indexes `namespaceUris` by prefix, so that prefix must
				// already be registered by an earlier EnterNamespace.
				vbaEntry.FirstValue = A_0.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
				vbaEntry.SecondValue = A_0.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
				vbaEntry.ThirdValue = A_0.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
				document.VbaData.Add(vbaEntry);
			}
			A_0.Read();
			SkipToElement(A_0);
		}
	}

	/// <summary>
	/// Records the local name of every element met before the closing name, so each child element
	/// becomes one entry in `document.DocEvents` with no filtering.
	/// </summary>
	private void ReadDocEvents(XmlReader A_0)
	{
		if (A_0 == null)
		{
			throw new Exception(BookmarkStart.b("", 18));
		}
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		SkipToElement(A_0);
		while (A_0.LocalName != BookmarkStart.b("", 18))
		{
			if (A_0.NodeType == XmlNodeType.Element)
			{
				document.DocEvents.Add(A_0.LocalName);
			}
			A_0.Read();
			SkipToElement(A_0);
		}
	}

	/// <summary>
	/// Reads the font table root and, for each font child, passes its name attribute to
	/// ReadEmbeddedFont, which builds and stores the entry.
	/// </summary>
	private void ReadFontTable(Stream A_0)
	{
		XmlReader xmlReader = XmlReaderFactory.CreateReader(A_0);
		if (xmlReader == null)
		{
			throw new Exception(BookmarkStart.b("", 2));
		}
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != BookmarkStart.b("", 2))
		{
			throw new XmlException(BookmarkStart.b("", 2));
		}
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		EnterNamespace(xmlReader, BookmarkStart.b("", 2));
		xmlReader.Read();
		SkipToElement(xmlReader);
		while (xmlReader.LocalName != BookmarkStart.b("", 2))
		{
			string text;
			if (xmlReader.NodeType == XmlNodeType.Element && (text = xmlReader.LocalName) != null && text == BookmarkStart.b("", 2))
			{
				string a_ = xmlReader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]);
				ReadEmbeddedFont(xmlReader, a_);
			}
			xmlReader.Read();
			SkipToElement(xmlReader);
		}
		PopNamespace();
	}

	/// <summary>
	/// Builds one FontTableEntry for the font named by A_1 from its child elements and adds it to
	/// `document.FontInfoList` after the loop. An empty font element returns before the entry is
	/// created, so nothing is added for it.
	/// </summary>
	private void ReadEmbeddedFont(XmlReader A_0, string A_1)
	{
		FontTableEntry fontEntry = default(FontTableEntry);
		string text = null;
		string text2 = null;
		int num2 = default(int);
		if (A_0 == null)
		{
			throw new Exception(BookmarkStart.b("", 5));
		}
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		if (A_0.LocalName != BookmarkStart.b("", 5))
		{
			throw new XmlException(BookmarkStart.b("", 5));
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		A_0.Read();
		SkipToElement(A_0);
		fontEntry = new FontTableEntry(document, A_1);
		while (A_0.LocalName != BookmarkStart.b("", 5))
		{
			string text3;
			if (A_0.NodeType == XmlNodeType.Element && (text3 = A_0.LocalName) != null)
			{
				// The 11-entry keyword table is shared and created only once; its values 0 to 10
				// select the cases of the switch below.
				if (KeywordTables.TokenTable053 == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(11);
					table.Add(BookmarkStart.b("", 5), 0);
					table.Add(BookmarkStart.b("", 5), 1);
					table.Add(BookmarkStart.b("", 5), 2);
					table.Add(BookmarkStart.b("", 5), 3);
					table.Add(BookmarkStart.b("", 5), 4);
					table.Add(BookmarkStart.b("", 5), 5);
					table.Add(BookmarkStart.b("", 5), 6);
					table.Add(BookmarkStart.b("", 5), 7);
					table.Add(BookmarkStart.b("", 5), 8);
					table.Add(BookmarkStart.b("", 5), 9);
					table.Add(BookmarkStart.b("", 5), 10);
					KeywordTables.TokenTable053 = table;
				}
				if (KeywordTables.TokenTable053.TryGetValue(text3, out num2))
				{
					switch (num2)
					{
					case 0:
						text2 = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						fontEntry.SetAltName(text2);
						// Adding or overwriting means that a repeated font name keeps only the
						// last alternate name seen.
						if (!document.FontSubstitutionTable.ContainsKey(A_1))
						{
							document.FontSubstitutionTable.Add(A_1, text2);
						}
						else
						{
							document.FontSubstitutionTable[A_1] = text2;
						}
						break;
					case 1:
					{
						string v = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						// A fresh 10-byte array is attached before FillBytesFromHex writes into it
						// from offset 0.
						fontEntry.SetPanose(new byte[10]);
						FillBytesFromHex(v, fontEntry.GetPanose(), 0);
						break;
					}
					case 2:
						text = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						// A non-empty first attribute is parsed as a hex byte. Otherwise the
						// second attribute is taken as a name and mapped through GetCharsetCode.
						// If both are empty, the charset is left unset.
						if (string.IsNullOrEmpty(text))
						{
							text = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
							if (!string.IsNullOrEmpty(text))
							{
								fontEntry.SetCharset(GetCharsetCode(text));
							}
						}
						else
						{
							fontEntry.SetCharset(ParseHexByte(text));
						}
						break;
					case 3:
					{
						string c = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						// The flag is the negation of IsTableElementName applied to the attribute
						// value.
						fontEntry.SetTrueType(!IsTableElementName(c));
						break;
					}
					case 4:
					{
						string family = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						fontEntry.SetFamily(ParseFontFamily(family));
						break;
					}
					case 5:
					{
						string pitch = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						fontEntry.SetPitch(ParseFontPitch(pitch));
						break;
					}
					case 6:
					{
						// The 24-byte signature is filled by six attributes, each writing four
						// bytes in reversed order at offsets 0, 4, 8, 12, 16 and 20.
						fontEntry.SetSignature(new byte[24]);
						string v2 = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						FillBytesFromHexReversed(v2, fontEntry.GetSignature(), 0);
						string v3 = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						FillBytesFromHexReversed(v3, fontEntry.GetSignature(), 4);
						string v4 = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						FillBytesFromHexReversed(v4, fontEntry.GetSignature(), 8);
						string v5 = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						FillBytesFromHexReversed(v5, fontEntry.GetSignature(), 12);
						string v6 = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						FillBytesFromHexReversed(v6, fontEntry.GetSignature(), 16);
						string v7 = A_0.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
						FillBytesFromHexReversed(v7, fontEntry.GetSignature(), 20);
						break;
					}
					case 7:
						// Cases 7 to 10 delegate to the overload that reads the same kind of
						// embedded data, each tagged with a different EmbeddedFontStyle.
						ReadEmbeddedFont(A_0, fontEntry, EmbeddedFontStyle.Regular);
						break;
					case 8:
						ReadEmbeddedFont(A_0, fontEntry, EmbeddedFontStyle.Bold);
						break;
					case 9:
						ReadEmbeddedFont(A_0, fontEntry, EmbeddedFontStyle.Italic);
						break;
					case 10:
						ReadEmbeddedFont(A_0, fontEntry, EmbeddedFontStyle.BoldItalic);
						break;
					}
				}
			}
			A_0.Read();
			SkipToElement(A_0);
		}
		document.FontInfoList.Add(fontEntry);
	}

	/// <summary>
	/// Lowercases the name, looks it up in a shared 16-entry table, and converts the table index
	/// into a fixed code through the switch. For example, a name at index 2 returns 128, and an
	/// unknown name returns 1.
	/// </summary>
	private int GetCharsetCode(string A_0)
	{
		A_0 = A_0.ToLower();
		if (A_0 == null)
		{
			return 1;
		}
		if (KeywordTables.TokenTable054 == null)
		{
			Dictionary<string, int> obj = new Dictionary<string, int>(16)
			{
				{
					BookmarkStart.b("", 8),
					0
				},
				{
					BookmarkStart.b("", 8),
					1
				},
				{
					BookmarkStart.b("", 8),
					2
				},
				{
					BookmarkStart.b("", 8),
					3
				},
				{
					BookmarkStart.b("", 8),
					4
				},
				{
					BookmarkStart.b("", 8),
					5
				},
				{
					BookmarkStart.b("", 8),
					6
				},
				{
					BookmarkStart.b("", 8),
					7
				},
				{
					BookmarkStart.b("", 8),
					8
				},
				{
					BookmarkStart.b("", 8),
					9
				},
				{
					BookmarkStart.b("", 8),
					10
				},
				{
					BookmarkStart.b("", 8),
					11
				},
				{
					BookmarkStart.b("", 8),
					12
				},
				{
					BookmarkStart.b("", 8),
					13
				},
				{
					BookmarkStart.b("", 8),
					14
				},
				{
					BookmarkStart.b("", 8),
					15
				}
			};
			KeywordTables.TokenTable054 = obj;
		}
		int value;
		// Names missing from the table fall back to 1, the same value the switch's default branch
		// returns.
		if (!KeywordTables.TokenTable054.TryGetValue(A_0, out value))
		{
			return 1;
		}
		switch (value)
		{
		case 0:
			return 0;
		case 1:
			return 77;
		case 2:
			return 128;
		case 3:
			return 129;
		case 4:
			return 130;
		case 5:
			return 134;
		case 6:
			return 136;
		case 7:
			return 161;
		case 8:
			return 162;
		case 9:
			return 163;
		case 10:
			return 177;
		case 11:
			return 178;
		case 12:
			return 186;
		case 13:
			return 204;
		case 14:
			return 222;
		case 15:
			return 238;
		default:
			return 1;
		}
	}
}
