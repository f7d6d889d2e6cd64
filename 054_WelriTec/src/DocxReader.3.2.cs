/*
 * Loads the parts of a document package from an entry tree into the document model in a fixed
 * order, then adjusts the model's sections and paragraphs. ApplyBookmarks looks up parts by key
 * under nodes of the tree and passes each part's stream to its own loader, then applies page
 * settings and recomputes positional tabs. Web settings are read with an XmlReader: the root
 * element is checked, a namespace is pushed while its children are read, and each child is
 * dispatched by an index from a cached name table. UnloadPart detaches a single part and closes
 * its stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable
{
	private void ApplyBookmarks(EntryTree entryTree)
	{
		DocxPart part = entryTree.FindNodeByPath("");
		if (part.ᜃ().ContainsKey(""))
		{
			LoadThemes(part.ᜃ()[""].ᜆ());
		}

		// The node is looked up again before each group of loads. If the fixed key is absent, a
		// second key is built from documentPartName; if that key is also absent, nothing is loaded
		// here.
		part = entryTree.FindNodeByPath("");
		if (part.ᜇ().ContainsKey(""))
		{
			BookmarkItem item = part.ᜇ()[""];
			Load(item.ᜆ());
		}
		else if (!string.IsNullOrEmpty(documentPartName))
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("");
			builder.Append(documentPartName.Replace("", string.Empty));
			builder.Append("");
			string key = builder.ToString();
			if (part.ᜇ().ContainsKey(key))
			{
				BookmarkItem item = part.ᜇ()[key];
				Load(item.ᜆ());
			}
		}

		part = entryTree.FindNodeByPath("");
		if (document.Settings != null)
		{
			document.Settings.ᜃ().jbx();
		}
		if (part.ᜃ().ContainsKey(""))
		{
			LoadDocumentXml(part.ᜃ()[""].ᜆ());
		}
		if (part.ᜃ().ContainsKey(""))
		{
			LoadThemeColors(part.ᜃ()[""].ᜆ());
		}
		if (part.ᜃ().ContainsKey(""))
		{
			ReadDocumentParts(part.ᜃ()[""].ᜆ());
		}
		if (part.ᜃ().ContainsKey(""))
		{
			PackagePart numberingPart = part.ᜃ()[""];
			// A numbering part with a null or zero-length stream is skipped. The reader is kept in
			// the xmlReader field and closed right after ReadNumbering.
			if (numberingPart != null && numberingPart.ᜆ() != null && numberingPart.ᜆ().Length > 0L)
			{
				xmlReader = XmlReaderFactory.ᜀ(numberingPart.ᜆ());
				ReadNumbering(xmlReader);
				xmlReader.Close();
			}
		}
		if (part.ᜃ().ContainsKey(""))
		{
			LoadDocument(part.ᜃ()[""].ᜆ());
		}
		if (part.ᜃ().ContainsKey(""))
		{
			ReadWebSettings(part.ᜃ()[""].ᜆ());
		}

		// Every key that documentPartName contains is sent to ReadFontTable, as is the fixed key,
		// so more than one part may be read here.
		foreach (string key in part.ᜃ().Keys)
		{
			if ((!string.IsNullOrEmpty(documentPartName) && documentPartName.Contains(key)) || key == "")
			{
				ReadFontTable(part.ᜃ()[key].ᜆ());
			}
		}

		// Page settings and tab positions are applied only after all the loads above have run.
		ApplyPageSettings();
		if (part.ᜃ().ContainsKey(""))
		{
			LoadVbaProject(part.ᜃ()[""].ᜆ());
		}
		if (part.ᜃ().ContainsKey(""))
		{
			LoadDocument2(part.ᜃ()[""].ᜆ());
		}
		AdjustParagraphTabs();
	}

	private void AdjustParagraphTabs()
	{
		if (paragraphs == null || paragraphs.Count <= 0)
		{
			return;
		}
		// The section and its client width come from the first paragraph that has a PTab and are
		// reused for every later paragraph. With a width of 468, a centered tab goes to 234 and a
		// right tab to 468; tabs with other justifications keep their position.
		Section section = null;
		float clientWidth = 0f;
		foreach (Paragraph paragraph in paragraphs)
		{
			TabCollection tabs = paragraph.Format.Tabs;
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
				case TabJustification.Centered:
					tab.Position = clientWidth / 2f;
					break;
				case TabJustification.Right:
					tab.Position = clientWidth;
					break;
				}
			}
		}
	}

	private void ApplyPageSettings()
	{
		foreach (Section section in document.Sections)
		{
			section.PageSetup.GutterAtTop = HasSectionsLoaded;
			// The border flags are copied only when borders are offset from the text.
			if (section.PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
			{
				section.PageSetup.AlignBordersAndEdges = ShouldSkipSection;
				section.PageSetup.PageBorderIncludeFooter = IsCompatibilityMode;
				section.PageSetup.PageBorderIncludeHeader = HasPendingNode;
			}
			// If ThemeFontName is null or matches none of the three values,
			// CharacterSpacingControl stays as it is.
			string spacing = ThemeFontName;
			if (spacing == null)
			{
				continue;
			}
			if (spacing == "")
			{
				section.PageSetup.CharacterSpacingControl = CharacterSpacing.doNotCompress;
			}
			else if (spacing == "")
			{
				section.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
			}
			else if (spacing == "")
			{
				section.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuationAndJapaneseKana;
			}
		}
		// Only the first section gets the odd/even header flag.
		if (HasHeaderFooterSection && document.Sections.Count != 0)
		{
			document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
		}
	}

	private void UnloadPart(string partName, string path)
	{
		DocxPart part = document.DocxPackage.FindNodeByPath(path);
		// A partName that is not present does nothing. The entry is removed from the map before
		// its stream is closed.
		if (part.ᜃ().ContainsKey(partName))
		{
			PackagePart packagePart = part.ᜃ()[partName];
			part.ᜃ().Remove(partName);
			packagePart.ᜆ().Close();
		}
	}

	private void ReadWebSettings(Stream stream)
	{
		// The stream is rewound so parsing starts at its beginning even if it was read before.
		stream.Position = 0L;
		XmlReader reader = XmlReaderFactory.ᜀ(stream);
		if (reader == null)
		{
			throw new Exception("");
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "" && reader.LocalName != "")
		{
			throw new XmlException("" + reader.LocalName);
		}
		// An empty root returns before WebSettings is created, so document.WebSettings can remain
		// null.
		if (reader.IsEmptyElement)
		{
			return;
		}
		PushNamespace(reader, "");
		if (document.WebSettings == null)
		{
			document.WebSettings = new WebSettingsModel(document);
		}
		reader.Read();
		ReadSettingElement(reader, "");
		PopNamespace();
	}

	private void ReadSettingElement(XmlReader reader, string endElementName)
	{
		// The loop ends on the first node, such as the root's end tag, whose local name equals
		// endElementName.
		while (reader.LocalName != endElementName)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string name = reader.LocalName;
			if (name != null)
			{
				// The table is built once and kept in a static field, so all readers share it.
				if (ElementIndexTable.ᝰ == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(10);
					table.Add("", 0);
					table.Add("", 1);
					table.Add("", 2);
					table.Add("", 3);
					table.Add("", 4);
					table.Add("", 5);
					table.Add("", 6);
					table.Add("", 7);
					table.Add("", 8);
					table.Add("", 9);
					ElementIndexTable.ᝰ = table;
				}
				int index;
				// Element names that are not in the table are skipped.
				if (ElementIndexTable.ᝰ.TryGetValue(name, out index))
				{
					switch (index)
					{
					case 0:
						SeekElement(reader, "", "");
						document.WebSettings.ᜁ().ᜀ(ReadMeasure(reader, 0));
						break;
					case 1:
						document.WebSettings.ᜁ().ᜀ(ReadMeasure(reader, 0));
						break;
					case 2:
						document.WebSettings.ᜄ(ReadBoolValue(reader));
						// Case 2 scans the element's remaining attributes for the target value
						// after its bool value is read.
						while (reader.MoveToNextAttribute())
						{
							if (reader.LocalName == "")
							{
								document.WebSettings.ᜀ(ParseWebTarget(reader.Value));
							}
						}
						break;
					case 3:
						document.WebSettings.ᜅ(ReadBoolValue(reader));
						break;
					case 4:
						document.WebSettings.ᜂ(ReadBoolValue(reader));
						break;
					case 5:
						document.WebSettings.ᜁ(ReadBoolValue(reader));
						break;
					case 6:
						document.WebSettings.ᜃ(ReadBoolValue(reader));
						break;
					case 7:
						document.WebSettings.ᜀ(ReadBoolValue(reader));
						break;
					case 8:
						document.WebSettings.ᜁ(ReadIntAttribute(reader, 0));
						break;
					case 9:
						document.WebSettings.ᜀ(document.WebSettings.ᜀ(reader.GetAttribute("", attributeNames[""])));
						break;
					}
				}
			}
			reader.Read();
		}
	}
}
