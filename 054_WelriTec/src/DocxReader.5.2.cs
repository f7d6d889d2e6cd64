/*
 * Reads XML parts of a document package into the shared `document` object: theme fonts, custom XML
 * parts with their property parts, the VBA project stream, macro and event lists, and theme
 * entries. Most readers position on the first element and check its name, throwing an XmlException
 * on a mismatch. They then step node by node, using SkipWhitespace, until a closing name is
 * reached. LoadDocument2 and LoadThemeColors bracket their loops with PushNamespace and
 * PopNamespace, and attributes are resolved through the `attributeNames` namespace lookup.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents.Markup;

internal partial class DocxReader : IDisposable
{
	private void LoadThemes(Stream stream, bool isMajor)
	{
		// The stream is rewound so the theme can be parsed from its start even if it was read
		// before.
		stream.Position = 0L;
		XmlReader reader = XmlReaderFactory.CreateReader(stream);
		if (reader.EOF)
		{
			return;
		}
		// The root name is kept so that reaching it again as an element ends the loop; the loop
		// also stops at the first non-element node.
		string rootName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.NodeType == XmlNodeType.Element && reader.LocalName != rootName)
		{
			// Each entry gets a fresh style, so entries never share state; indexer assignment
			// means a later entry with the same key replaces an earlier one.
			ThemeStyle style = new ThemeStyle();
			if (isMajor)
			{
				style.SetFontType(ThemeFontTypes.Major);
			}
			else
			{
				style.SetFontType(ThemeFontTypes.Minor);
			}
			string localName = reader.LocalName;
			// In this branch the element's own local name is both the style name and the
			// dictionary key.
			if (localName == BookmarkStart.b("", 13) || localName == BookmarkStart.b("", 13) || localName == BookmarkStart.b("", 13))
			{
				string typeface = reader.GetAttribute(BookmarkStart.b("", 13));
				style.SetTypeface(typeface);
				style.SetName(reader.LocalName);
				if (isMajor)
				{
					document.Themes.GetMajorFonts()[reader.LocalName] = style;
				}
				else
				{
					document.Themes.GetMinorFonts()[reader.LocalName] = style;
				}
			}
			else if (localName == BookmarkStart.b("", 13))
			{
				string typeface = reader.GetAttribute(BookmarkStart.b("", 13));
				string script = reader.GetAttribute(BookmarkStart.b("", 13));
				style.SetTypeface(typeface);
				style.SetScript(script);
				style.SetName(script);
				if (isMajor)
				{
					document.Themes.GetMajorFonts()[script] = style;
				}
				else
				{
					document.Themes.GetMinorFonts()[script] = style;
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void LoadCustomXmlParts(EntryTree tree)
	{
		DocxPart part = tree.FindNodeByPath(BookmarkStart.b("", 15));
		// Every part is added to CustomXmlParts, including parts whose key is null.
		foreach (string key in part.GetParts().Keys)
		{
			Stream stream = part.GetParts()[key].GetStream();
			CustomXmlPart customXmlPart = new CustomXmlPart();
			customXmlPart.Data = XmlReaderFactory.ReadData(stream);
			document.CustomXmlParts.Add(customXmlPart);
			// A null key cannot match a property part, so nothing more is read for it.
			if (key == null)
			{
				continue;
			}
			if (key == BookmarkStart.b("", 15))
			{
				// The shared `xmlReader` field is reassigned and closed per part, so it holds no
				// open reader between iterations.
				xmlReader = XmlReaderFactory.CreateReader(stream);
				ReadExtendedProperties(xmlReader);
				xmlReader.Close();
			}
			else if (key == BookmarkStart.b("", 15))
			{
				xmlReader = XmlReaderFactory.CreateReader(stream);
				ReadCoreProperties(xmlReader);
				xmlReader.Close();
			}
			else if (key == BookmarkStart.b("", 15))
			{
				xmlReader = XmlReaderFactory.CreateReader(stream);
				ReadDocumentProperties(xmlReader);
				xmlReader.Close();
			}
		}
	}

	private void LoadVbaProject(Stream stream)
	{
		// Only the stream reference is stored, so the document depends on this stream staying
		// open.
		document.VbaProject = stream;
	}

	private void LoadDocument2(Stream stream)
	{
		XmlReader reader = XmlReaderFactory.CreateReader(stream);
		if (reader == null)
		{
			throw new Exception(BookmarkStart.b("", 6));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != BookmarkStart.b("", 6))
		{
			throw new XmlException(BookmarkStart.b("", 6));
		}
		// An empty root has no children, and returning before PushNamespace keeps the namespace
		// stack balanced.
		if (reader.IsEmptyElement)
		{
			return;
		}
		PushNamespace(reader, BookmarkStart.b("", 6));
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != BookmarkStart.b("", 6))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == BookmarkStart.b("", 6))
				{
					// Read moves past the dispatching element, so the child readers start on its
					// content.
					reader.Read();
					ReadVbaData(reader);
				}
				else if (localName == BookmarkStart.b("", 6))
				{
					reader.Read();
					ReadDocEvents(reader);
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
		// Pops the namespace pushed above once the closing name is reached.
		PopNamespace();
	}

	private void ReadVbaData(XmlReader reader)
	{
		if (reader == null)
		{
			throw new Exception(BookmarkStart.b("", 18));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != BookmarkStart.b("", 18))
		{
			throw new XmlException(BookmarkStart.b("", 18));
		}
		SkipWhitespace(reader);
		while (reader.LocalName != BookmarkStart.b("", 18))
		{
			// Each matching element becomes one macro entry with three namespaced attributes,
			// added in document order.
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 18))
			{
				VbaMacroData macroData = new VbaMacroData();
				macroData.SetMacroName(reader.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]));
				macroData.SetName(reader.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]));
				macroData.SetDescription(reader.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]));
				document.VbaData.Add(macroData);
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void ReadDocEvents(XmlReader reader)
	{
		if (reader == null)
		{
			throw new Exception(BookmarkStart.b("", 17));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		SkipWhitespace(reader);
		while (reader.LocalName != BookmarkStart.b("", 17))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				// Only element names are recorded; text and attributes of the event elements are
				// ignored.
				document.DocEvents.Add(reader.LocalName);
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void LoadThemeColors(Stream stream)
	{
		XmlReader reader = XmlReaderFactory.CreateReader(stream);
		if (reader == null)
		{
			throw new Exception(BookmarkStart.b("", 19));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != BookmarkStart.b("", 19))
		{
			throw new XmlException(BookmarkStart.b("", 19));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		PushNamespace(reader, BookmarkStart.b("", 19));
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != BookmarkStart.b("", 19))
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 19))
			{
				// Each matching entry's name attribute is read and passed with the reader to
				// ReadFontEntry.
				string fontName = reader.GetAttribute(BookmarkStart.b("", 19), attributeNames[BookmarkStart.b("", 19)]);
				ReadFontEntry(reader, fontName);
			}
			reader.Read();
			SkipWhitespace(reader);
		}
		PopNamespace();
	}
}
