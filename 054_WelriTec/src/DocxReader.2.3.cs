/*
 * Loads a package's settings-related parts into the current document and then fixes up layout
 * values that depend on what was read. ProcessSettingsPackage looks up folders in the package,
 * checks for each expected part by name and hands the part's stream to a dedicated reader method
 * in a fixed order. After the parts loop it applies flags collected while reading to every
 * section. It then recomputes position-tab stops from the page's client width. Web settings are
 * parsed by checking the root element, creating the settings object if needed, and mapping each
 * child element name through a lazily built lookup table to a setter.
 */
using System;
using System.Xml;
using WelriTec;
using System.IO;
using WelriTec.Documents;
using System.Collections.Generic;
using System.Text;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// Each part is tested with ContainsKey before it is indexed, so a missing part is skipped
	/// rather than raising KeyNotFoundException; the folder variable is re-fetched three times, and
	/// later steps rely on earlier ones having run.
	/// </summary>
	private void ProcessSettingsPackage(OpcPackage package)
	{
		FolderNode folder = package.ᜁ(WelriTec.BookmarkStart.b("", 2));
		if (folder.Files().ContainsKey(WelriTec.BookmarkStart.b("", 2)))
		{
			LoadFromStream(folder.Files()[WelriTec.BookmarkStart.b("", 2)].ᜆ());
		}
		folder = package.ᜁ(WelriTec.BookmarkStart.b("", 2));
		if (folder.Links().ContainsKey(WelriTec.BookmarkStart.b("", 2)))
		{
			LinkItem linkItem = folder.Links()[WelriTec.BookmarkStart.b("", 2)];
			ReadDocument(linkItem.ᜆ());
		}
		else if (!string.IsNullOrEmpty(excludedNames))
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(WelriTec.BookmarkStart.b("", 2));
			stringBuilder.Append(excludedNames.Replace(WelriTec.BookmarkStart.b("", 2), string.Empty));
			stringBuilder.Append(WelriTec.BookmarkStart.b("", 2));
			string key = stringBuilder.ToString();
			if (folder.Links().ContainsKey(key))
			{
				LinkItem linkItem = folder.Links()[key];
				ReadDocument(linkItem.ᜆ());
			}
		}
		folder = package.ᜁ(WelriTec.BookmarkStart.b("", 2));
		if (document.Settings != null)
		{
			document.Settings.ᜃ().jbx();
		}
		if (folder.Files().ContainsKey(WelriTec.BookmarkStart.b("", 2)))
		{
			LoadFromStream2(folder.Files()[WelriTec.BookmarkStart.b("", 2)].ᜆ());
		}
		if (folder.Files().ContainsKey(WelriTec.BookmarkStart.b("", 2)))
		{
			ReadFontTable(folder.Files()[WelriTec.BookmarkStart.b("", 2)].ᜆ());
		}
		if (folder.Files().ContainsKey(WelriTec.BookmarkStart.b("", 2)))
		{
			ReadStyleStream(folder.Files()[WelriTec.BookmarkStart.b("", 2)].ᜆ());
		}
		if (folder.Files().ContainsKey(WelriTec.BookmarkStart.b("", 2)))
		{
			AltChunkPart part = folder.Files()[WelriTec.BookmarkStart.b("", 2)];
			// The numbering part is parsed only when its stream exists and is non-empty; the
			// reader is kept in the shared field and closed once ReadNumbering returns.
			if (part != null && part.ᜆ() != null && part.ᜆ().Length > 0L)
			{
				reader = XmlReaderFactory.ᜀ(part.ᜆ());
				ReadNumbering(reader);
				reader.Close();
			}
		}
		if (folder.Files().ContainsKey(WelriTec.BookmarkStart.b("", 2)))
		{
			LoadFromStream3(folder.Files()[WelriTec.BookmarkStart.b("", 2)].ᜆ());
		}
		if (folder.Files().ContainsKey(WelriTec.BookmarkStart.b("", 2)))
		{
			ReadWebSettings(folder.Files()[WelriTec.BookmarkStart.b("", 2)].ᜆ());
		}
		// string.Contains is a substring test, so any part whose name occurs anywhere inside
		// excludedNames is read, as is the one fixed part name.
		foreach (string partName in folder.Files().Keys)
		{
			if (!string.IsNullOrEmpty(excludedNames) && excludedNames.Contains(partName))
			{
				ReadDocument2(folder.Files()[partName].ᜆ());
			}
			else if (partName == WelriTec.BookmarkStart.b("", 2))
			{
				ReadDocument2(folder.Files()[partName].ᜆ());
			}
		}
		// Runs after all parts are read so that every section and the flags gathered from the
		// parts are already in place.
		ApplyPageSetup();
		if (folder.Files().ContainsKey(WelriTec.BookmarkStart.b("", 2)))
		{
			SetVbaProject(folder.Files()[WelriTec.BookmarkStart.b("", 2)].ᜆ());
		}
		if (folder.Files().ContainsKey(WelriTec.BookmarkStart.b("", 2)))
		{
			ReadVbaData(folder.Files()[WelriTec.BookmarkStart.b("", 2)].ᜆ());
		}
		AdjustTabStops();
	}

	/// <summary>
	/// Only position tabs are moved: Right goes to the client width and Centered to half of it, so
	/// a width of 450 gives 450 and 225; other justifications keep their position. The section
	/// comes from the first paragraph that has such a tab and is reused for all later paragraphs.
	/// </summary>
	private void AdjustTabStops()
	{
		if (paragraphs != null && paragraphs.Count > 0)
		{
			Section section = null;
			float clientWidth = 0f;
			foreach (WelriTec.Documents.Paragraph paragraph in paragraphs)
			{
				WelriTec.Collections.TabCollection tabs = paragraph.Format.Tabs;
				foreach (Tab tab in tabs)
				{
					if (!tab.IsPTab)
					{
						continue;
					}
					if (section == null)
					{
						section = paragraph.ᝎ();
						clientWidth = section.PageSetup.ClientWidth;
					}
					switch (tab.Justification)
					{
					case WelriTec.Documents.TabJustification.Right:
						tab.Position = clientWidth;
						break;
					case WelriTec.Documents.TabJustification.Centered:
						tab.Position = clientWidth / 2f;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies reader-level flags onto every section; the three border flags are set only when
	/// borders are measured from text. If currentStyle matches none of the three keys,
	/// CharacterSpacingControl is left as it was.
	/// </summary>
	private void ApplyPageSetup()
	{
		foreach (Section section in document.Sections)
		{
			section.PageSetup.GutterAtTop = gutterAtTop;
			if (section.PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
			{
				section.PageSetup.AlignBordersAndEdges = fix;
				section.PageSetup.PageBorderIncludeFooter = IsCompatibilityMode;
				section.PageSetup.PageBorderIncludeHeader = HasPendingNode;
			}
			if (currentStyle != null)
			{
				if (currentStyle == WelriTec.BookmarkStart.b("", 17))
				{
					section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.doNotCompress;
				}
				else if (currentStyle == WelriTec.BookmarkStart.b("", 17))
				{
					section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuation;
				}
				else if (currentStyle == WelriTec.BookmarkStart.b("", 17))
				{
					section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuationAndJapaneseKana;
				}
			}
		}
		// Odd and even headers are switched on for the first section only, and the Count check
		// keeps an empty document from throwing on index 0.
		if (HasHeaderFooterSection && document.Sections.Count != 0)
		{
			document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
		}
	}

	/// <summary>
	/// Removes the named part from the folder and closes its stream; if the name is absent nothing
	/// happens.
	/// </summary>
	private void ReplaceSettingsPart(string partName, string folderPath)
	{
		FolderNode folder = document.DocxPackage.ᜁ(folderPath);
		if (folder.Files().ContainsKey(partName))
		{
			AltChunkPart part = folder.Files()[partName];
			folder.Files().Remove(partName);
			part.ᜆ().Close();
			part = null;
		}
	}

	/// <summary>
	/// The stream is rewound because it may already have been read. Non-element nodes before the
	/// root are skipped, and the root must match one of two names or an XmlException is thrown. An
	/// empty root returns before WebSettings is created.
	/// </summary>
	private void ReadWebSettings(Stream stream)
	{
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.ᜀ(stream);
		if (xmlReader == null)
		{
			throw new Exception(WelriTec.BookmarkStart.b("", 16));
		}
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		string localName = xmlReader.LocalName;
		if (localName != WelriTec.BookmarkStart.b("", 16) && localName != WelriTec.BookmarkStart.b("", 16))
		{
			throw new XmlException(WelriTec.BookmarkStart.b("", 16) + xmlReader.LocalName);
		}
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		PushNamespace(xmlReader, WelriTec.BookmarkStart.b("", 16));
		if (document.WebSettings == null)
		{
			document.WebSettings = new WebDocumentSettings(document);
		}
		xmlReader.Read();
		ReadWebSettingsElement(xmlReader, WelriTec.BookmarkStart.b("", 16));
		PopNamespace();
	}

	/// <summary>
	/// Reads sibling nodes until the local name equals endElementName. The name-to-index table is
	/// built once into a static field and shared by later calls. Names not in the table are
	/// ignored, and the reader is advanced after every node.
	/// </summary>
	private void ReadWebSettingsElement(System.Xml.XmlReader xmlReader, string endElementName)
	{
		while (xmlReader.LocalName != endElementName)
		{
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Read();
				continue;
			}
			string localName = xmlReader.LocalName;
			if (localName != null)
			{
				if (AttributeLookup.ᝰ == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
					dictionary.Add(WelriTec.BookmarkStart.b("", 13), 0);
					dictionary.Add(WelriTec.BookmarkStart.b("", 13), 1);
					dictionary.Add(WelriTec.BookmarkStart.b("", 13), 2);
					dictionary.Add(WelriTec.BookmarkStart.b("", 13), 3);
					dictionary.Add(WelriTec.BookmarkStart.b("", 13), 4);
					dictionary.Add(WelriTec.BookmarkStart.b("", 13), 5);
					dictionary.Add(WelriTec.BookmarkStart.b("", 13), 6);
					dictionary.Add(WelriTec.BookmarkStart.b("", 13), 7);
					dictionary.Add(WelriTec.BookmarkStart.b("", 13), 8);
					dictionary.Add(WelriTec.BookmarkStart.b("", 13), 9);
					AttributeLookup.ᝰ = dictionary;
				}
				int index;
				if (AttributeLookup.ᝰ.TryGetValue(localName, out index))
				{
					switch (index)
					{
					case 0:
						// Case 0 calls ᜃ with two keys before parsing the border, which case 1
						// does directly.
						ᜃ(xmlReader, WelriTec.BookmarkStart.b("", 13), WelriTec.BookmarkStart.b("", 13));
						document.WebSettings.Options().ᜀ(ParseBorder(xmlReader, 0));
						break;
					case 1:
						document.WebSettings.Options().ᜀ(ParseBorder(xmlReader, 0));
						break;
					case 2:
						document.WebSettings.Hidden(ParseBoolValue(xmlReader));
						break;
					case 3:
						document.WebSettings.UseFrames(ParseBoolValue(xmlReader));
						break;
					case 4:
						document.WebSettings.AllowScripts(ParseBoolValue(xmlReader));
						break;
					case 5:
						document.WebSettings.UseCss(ParseBoolValue(xmlReader));
						break;
					case 6:
						document.WebSettings.SaveImages(ParseBoolValue(xmlReader));
						break;
					case 7:
						document.WebSettings.ExportUnicode(ParseBoolValue(xmlReader));
						break;
					case 8:
						document.WebSettings.PixelsPerInch(ReadIntAttribute(xmlReader, 0));
						break;
					case 9:
						// The attribute's namespace is taken from the attributeNames map before
						// the value is converted to a screen size.
						document.WebSettings.TargetScreenSize(document.WebSettings.ParseScreenSize(xmlReader.GetAttribute(WelriTec.BookmarkStart.b("", 13), attributeNames[WelriTec.BookmarkStart.b("", 13)])));
						break;
					}
				}
			}
			xmlReader.Read();
		}
	}
}
