/*
 * Applies a Word settings part to an already-built document and reads theme-font locale data from
 * a separate stream. ReadSettings walks sibling elements until it meets endElementName. It maps
 * each element's local name to a case number through a shared lookup table, then changes the
 * document, its sections, view setup, font flags or Settings fields. Elements it does not
 * recognise are copied whole into DocxProps2010. ReadAttributes copies raw attributes into a
 * Settings dictionary, and ReadThemeFonts rewinds its stream, checks the root element and fills
 * document.ThemeFontLanguage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class WordXmlImporter : IDisposable
{
	private void ReadSettings(XmlReader reader, string endElementName)
	{
		// Set by branches that have already moved the reader past the current element (Skip or
		// CopyNodeToStream), so the Read at the bottom of the loop is skipped and the next sibling
		// is not lost; it is cleared at the start of each pass.
		bool flag = false;
		// Records whether case 12 occurred during this call; if it never does, the background is
		// reset after the loop.
		bool flag2 = false;
		// The loop stops on any node whose local name equals endElementName, whether that node is
		// a start tag or an end tag.
		while (reader.LocalName != endElementName)
		{
			flag = false;
			// Text, whitespace and end-tag nodes are passed over one Read at a time; only elements
			// are dispatched.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			// -1 selects the default branch, which covers both a null local name and a name
			// missing from the table.
			int value = -1;
			if (localName != null)
			{
				// The table is built once, on first use, and stored on LookupTables, so every
				// later call and every importer share it; its capacity of 36 matches the 36
				// entries, numbered 0 to 35.
				if (LookupTables.ahsk == null)
				{
					Dictionary<string, int> dictionary2 = new Dictionary<string, int>(36);
					dictionary2.Add(BookmarkStart.b("\u2bff\u4ef9\u941e\u89c8\u7b4b\u8666\u3598", 10), 0);
					dictionary2.Add(BookmarkStart.b("\u2bf2\u4ef1\u9422\u89f5\u7b4a\u8660\u3597", 10), 1);
					dictionary2.Add(BookmarkStart.b("\u2be6\u4eef\u9420\u89d5\u7b4b\u8661", 10), 2);
					dictionary2.Add(BookmarkStart.b("\u2bf3\u4efe\u9417\u89d1\u7b4b\u8663\u3594\u67a7\u8e84", 10), 3);
					dictionary2.Add(BookmarkStart.b("\u2bfc\u4ef9\u9410\u89fb\u7b49\u8665\u3594\u67bd\u8e90", 10), 4);
					dictionary2.Add(BookmarkStart.b("\u2bef\u4efe\u942d\u89ca\u7b4b\u8671\u3595\u67bd\u8e9a", 10), 5);
					dictionary2.Add(BookmarkStart.b("\u2bf4\u4ee1\u942d\u89e5\u7b4a\u866f\u3591\u67bc\u8e92\u7056", 10), 6);
					dictionary2.Add(BookmarkStart.b("\u2be2\u4ef8\u9431\u89e1\u7b49\u866a\u3586\u67bf\u8e8d\u7070", 10), 7);
					dictionary2.Add(BookmarkStart.b("\u2be7\u4eea\u9415\u89f9\u7b5c\u866a\u359e\u67a5\u8e8d", 10), 8);
					dictionary2.Add(BookmarkStart.b("\u2bf5\u4efd\u9421\u89b5\u7b50\u8663\u3599\u67a4\u8e92\u706b", 10), 9);
					dictionary2.Add(BookmarkStart.b("\u2bea\u4efb\u9427\u89e9\u7b4a\u866c\u3590\u6795\u8e95\u7070\u567c", 10), 10);
					dictionary2.Add(BookmarkStart.b("\u2bef\u4efe\u942d", 10), 11);
					dictionary2.Add(BookmarkStart.b("\u2bf5\u4efb\u9430\u89ec\u7b52\u8666\u359b\u67b8\u8d9c\u7079\u567c\u66e3", 10), 12);
					dictionary2.Add(BookmarkStart.b("\u2bee\u4efe\u9418\u89ac\u7b56\u8660", 10), 13);
					dictionary2.Add(BookmarkStart.b("\u2be3\u4eeb\u9420\u89e3\u7b5b\u8676\u35a3\u6798\u8d8b\u706b\u5671", 10), 14);
					dictionary2.Add(BookmarkStart.b("\u2bfe\u4ef8\u9427\u89f5\u7b5d\u8668", 10), 15);
					dictionary2.Add(BookmarkStart.b("\u2bfc\u4efa\u9432\u89fa\u7b5c\u8666\u35be\u6792\u8d8e", 10), 16);
					dictionary2.Add(BookmarkStart.b("\u2bf9\u4ef4", 10), 17);
					dictionary2.Add(BookmarkStart.b("\u2be6\u4ef4", 10), 18);
					dictionary2.Add(BookmarkStart.b("\u2bf1\u4ef0\u942a\u89e9\u7b5b\u8633\u35b4\u6797\u8d87", 10), 19);
					dictionary2.Add(BookmarkStart.b("\u2bf8\u4ef9\u9418\u89ad\u7b4c\u8661\u35aa", 10), 20);
					dictionary2.Add(BookmarkStart.b("\u2be8\u4eec\u942f\u89b9\u7b5f\u8660\u35b2\u6793\u8d9f\u706a\u5675\u66a9\u7387", 10), 21);
					dictionary2.Add(BookmarkStart.b("\u2bec\u4ef4\u9414\u89e9\u7b4e\u8663\u35b7\u6798", 10), 22);
					dictionary2.Add(BookmarkStart.b("\u2bf2\u4eec\u942d\u89e0\u7b5f\u8663\u359c\u6793\u8d8d\u706b\u5679\u66b8", 10), 23);
					dictionary2.Add(BookmarkStart.b("\u2bf0\u4ef8\u942d\u89ac\u7b4d\u8601", 10), 24);
					dictionary2.Add(BookmarkStart.b("\u2be9\u4efd\u942d\u89ee\u7b46\u866e\u35a5\u6793\u8d95\u706a\u5670\u667b", 10), 25);
					dictionary2.Add(BookmarkStart.b("\u2bf8\u4ef9\u9410\u89f5\u7b49\u8661\u359f\u6785\u8d8a\u706c\u5675\u667c\u64b4\u6174\u9ff1\u8b9b\u7cec\u5359\u84dc", 10), 26);
					dictionary2.Add(BookmarkStart.b("\u2bfa\u4eeb\u943a\u89e4\u7b49\u8669\u3583\u6787\u8d9f", 10), 27);
					dictionary2.Add(BookmarkStart.b("\u2be7\u4eeb\u9416\u89b9\u7b5b\u8665", 10), 28);
					dictionary2.Add(BookmarkStart.b("\u2be7\u4ef9\u942f\u89b9\u7b51", 10), 29);
					dictionary2.Add(BookmarkStart.b("\u2bea\u4ef4\u942f\u89f5\u7b4f\u8670\u358e\u6794\u8d9b\u706e\u5678\u663a\u643b\u617c\u9fb9\u8b81\u7ceb", 10), 30);
					dictionary2.Add(BookmarkStart.b("\u2bf8\u4ee5\u9431\u89ac\u7b50\u8641\u359d\u6789", 10), 31);
					dictionary2.Add(BookmarkStart.b("\u2be4\u4eea", 10), 32);
					dictionary2.Add(BookmarkStart.b("\u2bfa\u4ee5\u9421\u89d0\u7b40", 10), 33);
					dictionary2.Add(BookmarkStart.b("\u2bea\u4eef\u9412\u89d8\u7b59\u8670\u3580\u6785\u8d86", 10), 34);
					dictionary2.Add(BookmarkStart.b("\u2be4\u4efd\u9421\u89c9\u7b5c", 10), 35);
					LookupTables.ahsk = dictionary2;
				}
				// A failed TryGetValue leaves value at 0, which would wrongly select case 0, so it
				// is reset to -1 here.
				if (!LookupTables.ahsk.TryGetValue(localName, out value))
				{
					value = -1;
				}
			}
			switch (value)
			{
			// Only sections that already exist are changed; sections added after this point keep
			// their own GutterAtTop value.
			case 0:
				IsFirstParagraph = true;
				foreach (WelriTec.Section section in document.Sections)
				{
					section.PageSetup.GutterAtTop = true;
				}
				break;
			case 1:
			{
				// Trailing '%' characters are stripped before parsing, so "120%" becomes 120; a
				// non-integer remainder makes int.Parse throw FormatException.
				string text3 = reader.GetAttribute(BookmarkStart.b("\u2bf3\u4ee7\u9422\u89c4\u7b5c\u8666\u359c\u67a9\u8d9a", 10), attributeNames[BookmarkStart.b("\u2bee\u4ef5\u9416\u89f5\u7b4a\u8662\u359b\u67a8\u8d80", 10)]);
				if (text3 != null)
				{
					int rate = int.Parse(text3.TrimEnd('%'), NumberStyles.Integer, CultureInfo.InvariantCulture);
					document.ViewSetup.ajor(rate);
				}
				break;
			}
			case 2:
				document.EmbedFontsInFile = true;
				break;
			case 3:
				document.EmbedSystemFonts = true;
				break;
			case 4:
				document.SaveSubsetFonts = true;
				break;
			case 5:
				// The float attribute is scaled by 20, so a value of 12.5 is stored as 250.
				document.Settings.zez = ReadFloatAttribute(reader, BookmarkStart.b("\u2bf6\u4efe\u941a\u89c0\u7b5f\u863b\u359f\u67b8\u8d9d", 10), attributeNames[BookmarkStart.b("\u2bf9\u4ef8\u9435\u89ec\u7b52\u8665\u35ae\u67a5\u8d86\u7066\u563c\u6605", 10)]) * 20f;
				break;
			case 6:
			{
				// IsPreserveSpace is set when the attribute is missing or empty, or equals one of
				// two compared values; only the first comparison lowercases the text first.
				string text = GetAttributeOrDefault(reader, BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
				if (string.IsNullOrEmpty(text) || text.ToLower() == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10))
				{
					IsPreserveSpace = true;
				}
				break;
			}
			case 7:
			{
				string text = GetAttributeOrDefault(reader, BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
				// The flag is raised only for a non-empty value that IsKnownAttributeName rejects;
				// case 8 applies the same test to IsTrimmed.
				if (!string.IsNullOrEmpty(text) && !IsKnownAttributeName(text))
				{
					IsHidden = true;
				}
				break;
			}
			case 8:
			{
				string text = GetAttributeOrDefault(reader, BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
				if (!string.IsNullOrEmpty(text) && !IsKnownAttributeName(text))
				{
					IsTrimmed = true;
				}
				break;
			}
			case 9:
			{
				// The two attributes are checked independently, and each match applies
				// BorderSettings 1 through a different GrammarSpellingData method.
				string text = GetAttributeOrDefault(reader, BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
				if (!string.IsNullOrEmpty(text) && text == BookmarkStart.b("", 10))
				{
					document.GrammarSpellingData.__n6b86b273ff34fce19d6b804e((BorderSettings)1);
				}
				text = GetAttributeOrDefault(reader, BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
				if (!string.IsNullOrEmpty(text) && text == BookmarkStart.b("", 10))
				{
					document.GrammarSpellingData.acjt((BorderSettings)1);
				}
				break;
			}
			case 10:
			{
				// PreviousText is assigned even when the attribute is absent; in that case, or for
				// an unmatched value, no section's CharacterSpacingControl changes.
				string text = GetAttributeOrDefault(reader, BookmarkStart.b("\u2bf8\u4ee4\u9415\u89e3\u7b4a", 10), attributeNames[BookmarkStart.b("\u2bf7\u4efa\u941c\u89e8\u7b5f\u8659\u35b2\u679c", 10)]);
				PreviousText = text;
				foreach (WelriTec.Section section6 in document.Sections)
				{
					if (text == null)
					{
						continue;
					}
					if (text == BookmarkStart.b("", 10))
					{
						section6.PageSetup.CharacterSpacingControl = CharacterSpacing.doNotCompress;
					}
					else if (text == BookmarkStart.b("", 10))
					{
						section6.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
					}
					else if (text == BookmarkStart.b("", 10))
					{
						section6.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuationAndJapaneseKana;
					}
				}
				break;
			}
			case 11:
				document.Settings.zee = true;
				break;
			case 12:
				flag2 = true;
				document.ViewSetup.DisplayBackgroundShape = true;
				break;
			case 13:
				document.ViewSetup.DoNotDisplayPageBoundaries = true;
				break;
			case 14:
				// Cases 14 and 15 share one reader method and differ only in its first argument.
				ReadFootnoteSettings(reader, true, false);
				break;
			case 15:
				ReadFootnoteSettings(reader, false, false);
				break;
			case 16:
				document.TrackChanges = true;
				break;
			// This element is recognised but ignored, which also keeps it out of the DocxProps2010
			// copy made for unknown elements.
			case 17:
				break;
			case 18:
				ReadAttributes(reader);
				break;
			case 19:
			// Skip moves past the whole subtree to the next node, so flag stops a second Read that
			// would drop that sibling.
			case 20:
			case 21:
			case 22:
				reader.Skip();
				flag = true;
				break;
			case 23:
				// With no attributes the current ThemeFontLanguage is kept; otherwise it is
				// replaced by a fresh LocaleSettings filled from this element.
				if (reader.AttributeCount > 0)
				{
					document.ThemeFontLanguage = new LocaleSettings();
					ReadLocaleTarget(reader, document.ThemeFontLanguage);
				}
				break;
			case 24:
				IsDeleted = true;
				// Only the first section gets the odd/even header setting; the count check avoids
				// an index error on a document with no sections.
				if (document.Sections.Count != 0)
				{
					document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
				}
				break;
			case 25:
				// An empty element has no children, so ReadVariables is called only when content
				// follows.
				if (!reader.IsEmptyElement)
				{
					ReadVariables(reader);
				}
				break;
			case 26:
				ReadViewSetup(reader);
				break;
			case 27:
				ReadProtection(reader);
				break;
			case 28:
				ReadSettingsBlock(reader);
				break;
			case 29:
				ReadSettingAttributes(reader);
				break;
			case 30:
				document.Settings.zfa = ReadBooleanProperty(reader);
				break;
			case 31:
			{
				string text2 = reader.GetAttribute(BookmarkStart.b("\u2bfd\u4ef4\u942d", 10), attributeNames[BookmarkStart.b("", 10)]);
				if (text2 != null)
				{
					document.Settings.zfb = int.Parse(text2, NumberStyles.Integer, CultureInfo.InvariantCulture);
				}
				break;
			}
			case 32:
			{
				string text2 = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
				if (!string.IsNullOrEmpty(text2))
				{
					// The product is truncated toward zero by the cast, so a measure of 1.26 gives
					// 25.2 and is stored as 25.
					document.Settings.zfc = (int)(ParseMeasure(text2) * 20f);
				}
				break;
			}
			case 33:
				// Cases 33 and 35 store the negation of the boolean that was read, while cases 30
				// and 34 store it unchanged.
				document.Settings.zfd = !ReadBooleanProperty(reader);
				break;
			case 34:
				document.Settings.zfz = ReadBooleanProperty(reader);
				break;
			case 35:
				document.Settings.zga = !ReadBooleanProperty(reader);
				break;
			default:
				// The copy is treated as having consumed the element, so flag prevents the extra
				// Read.
				document.DocxProps2010.Add(CopyNodeToStream(reader));
				flag = true;
				break;
			}
			if (!flag)
			{
				reader.Read();
			}
		}
		// The reset happens only when no case-12 element was seen during this call.
		if (!flag2)
		{
			document.Background.Type = BackgroundType.NoBackground;
		}
	}

	/// <summary>
	/// Copies every attribute of the current element into the dictionary returned by
	/// Settings.zif(), keyed by local name. A key that already exists is overwritten, so the last
	/// value read wins. Each value is fetched by local name in one fixed namespace, so an attribute
	/// from another namespace is stored with a null value. The reader is left on the element's last
	/// attribute.
	/// </summary>
	private void ReadAttributes(XmlReader reader)
	{
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			string localName = reader.LocalName;
			string attribute = reader.GetAttribute(localName, attributeNames[BookmarkStart.b("\u2bef\u4efd\u942d\u89e3\u7b5b\u865c\u35aa", 12)]);
			if (document.Settings.zif().ContainsKey(localName))
			{
				document.Settings.zif()[localName] = attribute;
			}
			else
			{
				document.Settings.zif().Add(localName, attribute);
			}
		}
	}

	private void ReadThemeFonts(Stream stream)
	{
		// The stream is rewound so the part can be read even after earlier use has moved its
		// position.
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.cmi(stream);
		if (xmlReader == null)
		{
			throw new Exception(BookmarkStart.b("\u2bef\u4efd\u943c\u89f3\u7b46\u866d\u35b5\u6783\u8dcc\u706b", 9));
		}
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		// The root element must carry one of two accepted names; otherwise an XmlException
		// reporting the actual name is thrown.
		if (xmlReader.LocalName != BookmarkStart.b("\u2bef\u4efd\u943c\u89f3\u7b46\u866d\u35b5\u6783\u8dcc", 9) && xmlReader.LocalName != BookmarkStart.b("", 9))
		{
			throw new XmlException(BookmarkStart.b("\u2bf5\u4ef3\u942e\u89d5\u7b46\u863a\u359e\u67b9\u8dcd\u70ca\u5664\u6665", 9) + xmlReader.LocalName);
		}
		// An empty root holds no locale data, so ThemeFontLanguage is left unchanged.
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		// ReadToNextSibling searches the following siblings for the given name and namespace, and
		// locale data is read into the existing ThemeFontLanguage only when a match is found.
		if (xmlReader.ReadToNextSibling(BookmarkStart.b("\u2bef\u4efd\u943c\u89f3\u7b46\u866d\u35b5\u6783\u8dcc", 9), attributeNames[BookmarkStart.b("\u2bef\u4efd\u943c\u89f3\u7b46\u866d\u35b5\u6783\u8dcc", 9)]))
		{
			ReadLocaleTarget(xmlReader, document.ThemeFontLanguage);
		}
	}
}
