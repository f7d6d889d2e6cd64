/*
 * Reads a document-settings XML part and applies each recognised setting to the document, its view
 * setup and its already-loaded sections. ReadSettings walks sibling elements until it reaches one
 * whose local name is endName. It maps each element name to an index through a lookup table that
 * is built once and shared, then dispatches on that index. Some indexes hand the reader to helper
 * readers, and elements missing from the table are captured whole into DocxProps2010.
 * Section-level flags reach only sections already in document.Sections, so sections must be loaded
 * before this runs. LoadThemeFontLanguage reads the theme font language from a separate stream.
 */
using WelriTec;

using WelriTec.Documents;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// The loop stops on any node whose local name equals endName, whatever its node type, so the
	/// caller must position the reader inside that element.
	/// </summary>
	private void ReadSettings(XmlReader reader, string endName)
	{
		// Set when a handler has already moved the reader past the current element, through Skip
		// or CaptureNode. The Read at the bottom of the loop is then left out, because a second
		// Read would silently drop the next sibling.
		bool consumed = false;
		// Records whether the background-shape element appeared, so the background can be reset
		// after the loop when it did not.
		bool displayBackgroundShape = false;
		while (reader.LocalName != endName)
		{
			consumed = false;
			// Whitespace, comments and end tags are stepped over one node at a time.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string name = reader.LocalName;
			int index = -1;
			if (name != null)
			{
				// The 36-entry table, indexes 0 to 35, is stored in a static field and built only
				// on the first call. Dictionary.Add throws ArgumentException on a repeated key, so
				// every name must be distinct.
				if (ElementIndexTable.ឦ == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(36);
					table.Add(WelriTec.BookmarkStart.b("", 10), 0);
					table.Add(WelriTec.BookmarkStart.b("", 10), 1);
					table.Add(WelriTec.BookmarkStart.b("", 10), 2);
					table.Add(WelriTec.BookmarkStart.b("", 10), 3);
					table.Add(WelriTec.BookmarkStart.b("", 10), 4);
					table.Add(WelriTec.BookmarkStart.b("", 10), 5);
					table.Add(WelriTec.BookmarkStart.b("", 10), 6);
					table.Add(WelriTec.BookmarkStart.b("", 10), 7);
					table.Add(WelriTec.BookmarkStart.b("", 10), 8);
					table.Add(WelriTec.BookmarkStart.b("", 10), 9);
					table.Add(WelriTec.BookmarkStart.b("", 10), 10);
					table.Add(WelriTec.BookmarkStart.b("", 10), 11);
					table.Add(WelriTec.BookmarkStart.b("", 10), 12);
					table.Add(WelriTec.BookmarkStart.b("", 10), 13);
					table.Add(WelriTec.BookmarkStart.b("", 10), 14);
					table.Add(WelriTec.BookmarkStart.b("", 10), 15);
					table.Add(WelriTec.BookmarkStart.b("", 10), 16);
					table.Add(WelriTec.BookmarkStart.b("", 10), 17);
					table.Add(WelriTec.BookmarkStart.b("", 10), 18);
					table.Add(WelriTec.BookmarkStart.b("", 10), 19);
					table.Add(WelriTec.BookmarkStart.b("", 10), 20);
					table.Add(WelriTec.BookmarkStart.b("", 10), 21);
					table.Add(WelriTec.BookmarkStart.b("", 10), 22);
					table.Add(WelriTec.BookmarkStart.b("", 10), 23);
					table.Add(WelriTec.BookmarkStart.b("", 10), 24);
					table.Add(WelriTec.BookmarkStart.b("", 10), 25);
					table.Add(WelriTec.BookmarkStart.b("", 10), 26);
					table.Add(WelriTec.BookmarkStart.b("", 10), 27);
					table.Add(WelriTec.BookmarkStart.b("", 10), 28);
					table.Add(WelriTec.BookmarkStart.b("", 10), 29);
					table.Add(WelriTec.BookmarkStart.b("", 10), 30);
					table.Add(WelriTec.BookmarkStart.b("", 10), 31);
					table.Add(WelriTec.BookmarkStart.b("", 10), 32);
					table.Add(WelriTec.BookmarkStart.b("", 10), 33);
					table.Add(WelriTec.BookmarkStart.b("", 10), 34);
					table.Add(WelriTec.BookmarkStart.b("", 10), 35);
					ElementIndexTable.ឦ = table;
				}
				// Names not in the table get -1 and fall through to the default branch.
				if (!ElementIndexTable.ឦ.TryGetValue(name, out index))
				{
					index = -1;
				}
			}
			switch (index)
			{
			case 0:
				HasSectionsLoaded = true;
				document.Settings.ᜣ = true;
				// Only sections loaded so far get the gutter flag, and an empty section list
				// changes nothing.
				foreach (Section section in document.Sections)
				{
					section.PageSetup.GutterAtTop = true;
				}
				break;
			case 1:
			{
				string percent = reader.GetAttribute(WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
				if (percent != null)
				{
					// The trailing '%' is trimmed first, so "150%" parses to 150. A non-integer
					// such as "150.5" makes int.Parse throw FormatException.
					int zoom = int.Parse(percent.TrimEnd(new char[] { '%' }), NumberStyles.Integer, CultureInfo.InvariantCulture);
					document.ViewSetup.ᜀ(zoom);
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
				// The helper's result is scaled by 20, so a result of 36 is stored as 720.
				document.Settings.izc = GetTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]) * 20f;
				break;
			case 6:
			{
				string value = GetOptionalAttribute(reader, WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
				// A missing or empty value also sets the flag. Only the first comparison
				// lowercases the value.
				if (string.IsNullOrEmpty(value) || value.ToLower() == WelriTec.BookmarkStart.b("", 10) || value == WelriTec.BookmarkStart.b("", 10))
				{
					ShouldSkipSection = true;
				}
				break;
			}
			case 7:
			{
				string value = GetOptionalAttribute(reader, WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
				// Cases 7 and 8 use the same test but set different flags: the value must be
				// present and not recognised by IsKnownTableAttribute.
				if (!string.IsNullOrEmpty(value) && !IsKnownTableAttribute(value))
				{
					HasPendingNode = true;
				}
				break;
			}
			case 8:
			{
				string value = GetOptionalAttribute(reader, WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
				if (!string.IsNullOrEmpty(value) && !IsKnownTableAttribute(value))
				{
					IsCompatibilityMode = true;
				}
				break;
			}
			case 9:
			{
				string spelling = GetOptionalAttribute(reader, WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
				if (!string.IsNullOrEmpty(spelling) && spelling == WelriTec.BookmarkStart.b("", 10))
				{
					document.GrammarSpellingData.ᜁ(ProofState.Clean);
				}
				string grammar = GetOptionalAttribute(reader, WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
				if (!string.IsNullOrEmpty(grammar) && grammar == WelriTec.BookmarkStart.b("", 10))
				{
					document.GrammarSpellingData.ᜀ(ProofState.Clean);
				}
				break;
			}
			case 10:
			{
				string spacing = GetOptionalAttribute(reader, WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
				// ThemeFontName is stored even when null. A null or unrecognised value leaves
				// every section's spacing control unchanged.
				ThemeFontName = spacing;
				foreach (Section section in document.Sections)
				{
					if (spacing == null)
					{
						continue;
					}
					if (spacing == WelriTec.BookmarkStart.b("", 10))
					{
						section.PageSetup.CharacterSpacingControl = CharacterSpacing.doNotCompress;
					}
					else if (spacing == WelriTec.BookmarkStart.b("", 10))
					{
						section.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
					}
					else if (spacing == WelriTec.BookmarkStart.b("", 10))
					{
						section.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuationAndJapaneseKana;
					}
				}
				break;
			}
			case 11:
				document.Settings.ᜟ = true;
				break;
			case 12:
				displayBackgroundShape = true;
				document.ViewSetup.DisplayBackgroundShape = true;
				break;
			case 13:
				document.ViewSetup.DoNotDisplayPageBoundaries = true;
				break;
			case 14:
				// Cases 14 and 15 differ only in the first flag passed to ReadHeadersFooters.
				ReadHeadersFooters(reader, true, false);
				break;
			case 15:
				ReadHeadersFooters(reader, false, false);
				break;
			case 16:
				document.TrackChanges = true;
				break;
			case 17:
				// This element is recognised but ignored, and the reader just moves past it.
				break;
			case 18:
				ReadSettingAttributes(reader);
				break;
			case 19:
			case 20:
			case 21:
			case 22:
				// Skip consumes the element with its whole subtree.
				reader.Skip();
				consumed = true;
				break;
			case 23:
				// A new ThemeFontLanguage is created only when the element has attributes.
				// Otherwise the existing value is kept.
				if (reader.AttributeCount > 0)
				{
					document.ThemeFontLanguage = new ShortTriple();
					ᜀ(reader, document.ThemeFontLanguage);
				}
				break;
			case 24:
				HasHeaderFooterSection = true;
				// Only the first section gets the odd/even flag, and the count check avoids an
				// index error when no sections exist.
				if (document.Sections.Count != 0)
				{
					document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
				}
				break;
			case 25:
				// An empty element has no children to read, so ReadVariables is not called.
				if (!reader.IsEmptyElement)
				{
					ReadVariables(reader);
				}
				break;
			case 26:
				ReadViewSetup(reader);
				break;
			case 27:
				ReadDocumentProtection(reader);
				break;
			case 28:
				ParseBodyElements(reader);
				break;
			case 29:
				ReadCompatibilitySetting(reader);
				break;
			case 30:
				document.Settings.izd = ReadBoolValue(reader);
				break;
			case 31:
			{
				string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
				if (value != null)
				{
					document.Settings.ize = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
				}
				break;
			}
			case 32:
			{
				string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
				if (!string.IsNullOrEmpty(value))
				{
					// The parsed value is scaled by 20 and truncated toward zero, so 12.34 gives
					// 246.8 and is stored as 246.
					document.Settings.izf = (int)(ParsePoints(value) * 20f);
				}
				break;
			}
			case 33:
				// Cases 33 and 35 store the inverse of the element's boolean value, while cases 30
				// and 34 store it unchanged.
				document.Settings.izg = !ReadBoolValue(reader);
				break;
			case 34:
				document.Settings.ᝎ = ReadBoolValue(reader);
				break;
			case 35:
				document.Settings.ᝏ = !ReadBoolValue(reader);
				break;
			default:
				// CaptureNode reads the whole element, so consumed is set to stop a second
				// advance.
				document.DocxProps2010.Add((Stream)CaptureNode(reader));
				consumed = true;
				break;
			}
			if (!consumed)
			{
				reader.Read();
			}
		}
		// Whatever background was set before, it becomes NoBackground unless case 12 was hit
		// during this call.
		if (!displayBackgroundShape)
		{
			document.Background.Type = BackgroundType.NoBackground;
		}
	}

	/// <summary>
	/// Copies every attribute of the current element into the settings, keyed by the attribute's
	/// local name. A key that already exists is overwritten, so the last attribute with a given
	/// name wins. The reader is left on the last attribute it visited.
	/// </summary>
	private void ReadSettingAttributes(XmlReader reader)
	{
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			string name = reader.LocalName;
			string value = reader.GetAttribute(name, attributeNames[WelriTec.BookmarkStart.b("", 17)]);
			if (document.Settings.ᜇ().ContainsKey(name))
			{
				document.Settings.ᜇ()[name] = value;
			}
			else
			{
				document.Settings.ᜇ().Add(name, value);
			}
		}
	}

	/// <summary>
	/// Sets Position to zero, so the stream must be seekable. The first element must have one of
	/// two accepted names, or an XmlException is thrown with the element's name appended. An empty
	/// root element returns without touching ThemeFontLanguage. Otherwise the named sibling, if
	/// ReadToNextSibling finds it, is read into the existing document.ThemeFontLanguage.
	/// </summary>
	private void LoadThemeFontLanguage(Stream stream)
	{
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.ᜀ(stream);
		if (xmlReader == null)
		{
			// The factory can return null, and that case is turned into an exception before any
			// reading happens.
			throw new Exception(WelriTec.BookmarkStart.b("", 2));
		}
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != WelriTec.BookmarkStart.b("", 2) && xmlReader.LocalName != WelriTec.BookmarkStart.b("", 2))
		{
			throw new XmlException(WelriTec.BookmarkStart.b("", 2) + xmlReader.LocalName);
		}
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		if (xmlReader.ReadToNextSibling(WelriTec.BookmarkStart.b("", 2), attributeNames[WelriTec.BookmarkStart.b("", 2)]))
		{
			ᜀ(xmlReader, document.ThemeFontLanguage);
		}
	}
}
