using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlReader : IDisposable
{
	/// <summary>
	/// Walks the reader node by node until the current node's local name equals endElementName,
	/// mapping each element's name to an index and dispatching on it. Nodes that are not elements
	/// are stepped over, and the background defaults only after the loop ends.
	/// </summary>
	private void _Load(XmlReader reader, string endElementName)
	{
		// Key passed with every encoded name to ClipboardData.b when tag and attribute names are
		// resolved.
		int stringKey = 9;
		// Only case 8 sets this. If that element never appears before endElementName, the document
		// gets NoBackground at the end.
		bool backgroundFound = false;

		while (reader.LocalName != endElementName)
		{
			// Handlers that move the reader past the element themselves set this, so the trailing
			// Read does not also skip the next sibling.
			bool alreadyAdvanced = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}

			string tagName = reader.LocalName;
			// The name-to-index table is built once and kept in the shared LookupTables field for
			// later calls. Its 30 values, 0 to 29, are the case labels below. Dictionary.Add
			// throws on a duplicate key, so every resolved name must differ.
			if (LookupTables.SettingsElementIndex == null)
			{
				Dictionary<string, int> tagNameMap = new Dictionary<string, int>(30);
				tagNameMap.Add(ClipboardData.b("", stringKey), 0);
				tagNameMap.Add(ClipboardData.b("", stringKey), 1);
				tagNameMap.Add(ClipboardData.b("", stringKey), 2);
				tagNameMap.Add(ClipboardData.b("", stringKey), 3);
				tagNameMap.Add(ClipboardData.b("", stringKey), 4);
				tagNameMap.Add(ClipboardData.b("", stringKey), 5);
				tagNameMap.Add(ClipboardData.b("", stringKey), 6);
				tagNameMap.Add(ClipboardData.b("", stringKey), 7);
				tagNameMap.Add(ClipboardData.b("", stringKey), 8);
				tagNameMap.Add(ClipboardData.b("", stringKey), 9);
				tagNameMap.Add(ClipboardData.b("", stringKey), 10);
				tagNameMap.Add(ClipboardData.b("", stringKey), 11);
				tagNameMap.Add(ClipboardData.b("", stringKey), 12);
				tagNameMap.Add(ClipboardData.b("", stringKey), 13);
				tagNameMap.Add(ClipboardData.b("", stringKey), 14);
				tagNameMap.Add(ClipboardData.b("", stringKey), 15);
				tagNameMap.Add(ClipboardData.b("", stringKey), 16);
				tagNameMap.Add(ClipboardData.b("", stringKey), 17);
				tagNameMap.Add(ClipboardData.b("", stringKey), 18);
				tagNameMap.Add(ClipboardData.b("", stringKey), 19);
				tagNameMap.Add(ClipboardData.b("", stringKey), 20);
				tagNameMap.Add(ClipboardData.b("", stringKey), 21);
				tagNameMap.Add(ClipboardData.b("", stringKey), 22);
				tagNameMap.Add(ClipboardData.b("", stringKey), 23);
				tagNameMap.Add(ClipboardData.b("", stringKey), 24);
				tagNameMap.Add(ClipboardData.b("", stringKey), 25);
				tagNameMap.Add(ClipboardData.b("", stringKey), 26);
				tagNameMap.Add(ClipboardData.b("", stringKey), 27);
				tagNameMap.Add(ClipboardData.b("", stringKey), 28);
				tagNameMap.Add(ClipboardData.b("", stringKey), 29);
				LookupTables.SettingsElementIndex = tagNameMap;
			}

			int index;
			// A null or unlisted name becomes -1 and falls through to the default branch.
			if (tagName == null || !LookupTables.SettingsElementIndex.TryGetValue(tagName, out index))
				index = -1;

			switch (index)
			{
				case 0:
					// A missing attribute leaves zoom untouched. The value is parsed with the
					// invariant culture, so "150" gives 150, and non-numeric text makes int.Parse
					// throw.
					string zoomPercentVal = reader.GetAttribute(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
					if (zoomPercentVal != null)
					{
						int zoomPercent = int.Parse(zoomPercentVal, NumberStyles.Integer, CultureInfo.InvariantCulture);
						document.ViewSetup.SetZoomPercent(zoomPercent);
					}
					break;
				case 1:
					// The width is kept in defaultTabWidth and copied into every section that
					// exists now.
					float tabWidth = ReadLengthAttribute(reader, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
					defaultTabWidth = tabWidth;
					foreach (Section sec in document.Sections)
					{
						sec.PageSetup.DefaultTabWidth = tabWidth;
					}
					break;
				case 2:
					string alignVal = GetOptionalAttribute(reader, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
					// A missing or empty attribute counts as a match, so the bare element turns
					// the flag on. A lowercased match on one name or an exact match on another
					// does the same.
					if (string.IsNullOrEmpty(alignVal)
						|| alignVal.ToLower() == ClipboardData.b("", stringKey)
						|| alignVal == ClipboardData.b("", stringKey))
					{
						alignBordersAndEdges = true;
					}
					break;
				case 3:
					// Same test as case 2, but a match clears isEnabled2.
					string enabledVal = GetOptionalAttribute(reader, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
					if (string.IsNullOrEmpty(enabledVal)
						|| enabledVal.ToLower() == ClipboardData.b("", stringKey)
						|| enabledVal == ClipboardData.b("", stringKey))
					{
						isEnabled2 = false;
					}
					break;
				case 4:
					// Same test again, here clearing isAutoHyphenation.
					string autoHyphenationVal = GetOptionalAttribute(reader, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
					if (string.IsNullOrEmpty(autoHyphenationVal)
						|| autoHyphenationVal.ToLower() == ClipboardData.b("", stringKey)
						|| autoHyphenationVal == ClipboardData.b("", stringKey))
					{
						isAutoHyphenation = false;
					}
					break;
				case 5:
					string spellingVal = GetOptionalAttribute(reader, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
					// Only an exact match marks the state Clean. A missing or different value
					// leaves it unchanged.
					if (!string.IsNullOrEmpty(spellingVal) && spellingVal == ClipboardData.b("", stringKey))
					{
						document.GrammarSpellingData.SetSpellingState(ProofState.Clean);
					}
					string grammarVal = GetOptionalAttribute(reader, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
					if (!string.IsNullOrEmpty(grammarVal) && grammarVal == ClipboardData.b("", stringKey))
					{
						document.GrammarSpellingData.SetGrammarState(ProofState.Clean);
					}
					break;
				case 6:
					string characterSpacingVal = GetOptionalAttribute(reader, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
					// The raw value goes into hex even when null. A null or unmatched value leaves
					// every section's CharacterSpacingControl unchanged.
					hex = characterSpacingVal;
					foreach (Section sec in document.Sections)
					{
						if (characterSpacingVal == null)
							continue;
						if (characterSpacingVal == ClipboardData.b("", stringKey))
							sec.PageSetup.CharacterSpacingControl = CharacterSpacing.doNotCompress;
						else if (characterSpacingVal == ClipboardData.b("", stringKey))
							sec.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
						else if (characterSpacingVal == ClipboardData.b("", stringKey))
							sec.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuationAndJapaneseKana;
					}
					break;
				case 7:
					// For cases 7, 9 and 12 the element's presence alone sets the option, and no
					// attributes are read.
					document.DOP.SetOption(true);
					break;
				case 8:
					backgroundFound = true;
					break;
				case 9:
					document.DOP.GetExtendedOptions().SetEnabled(true);
					break;
				case 10:
					ReadNotesProperties(reader, true, false);
					break;
				case 11:
					ReadNotesProperties(reader, false, false);
					break;
				case 12:
					document.TrackChanges = true;
					break;
				case 13:
					break;
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
					// Skip moves past the whole subtree to the next sibling, so no extra Read is
					// needed.
					reader.Skip();
					alreadyAdvanced = true;
					break;
				case 19:
					// Without attributes ThemeFontLanguage is left as it was. No empty instance is
					// created.
					if (reader.AttributeCount > 0)
					{
						document.ThemeFontLanguage = new FontLanguageInfo();
						ReadLocaleTarget(reader, document.ThemeFontLanguage);
					}
					break;
				case 20:
					differentFirstPage = true;
					// Only the first section is changed, and only if one exists.
					// differentFirstPage is set either way.
					if (document.Sections.Count != 0)
					{
						document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
					}
					break;
				case 21:
					// ReadVariables runs only when the element can have content.
					if (!reader.IsEmptyElement)
					{
						ReadVariables(reader);
					}
					break;
				case 22:
					ReadViewType(reader);
					break;
				case 23:
					ReadProtection(reader);
					break;
				case 24:
					ReadSettings(reader);
					break;
				case 25:
					ReadCompatibilityOption(reader);
					break;
				case 26:
					document.DOP.SetDisplayOption(HasChildAttributes(reader));
					break;
				case 27:
					string valueStr = reader.GetAttribute(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
					if (valueStr != null)
					{
						document.DOP.SetNumericOption(int.Parse(valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture));
					}
					break;
				case 28:
					string optionStr = reader.GetAttribute(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
					if (optionStr != null)
					{
						document.DOP.SetOption(int.Parse(optionStr, NumberStyles.Integer, CultureInfo.InvariantCulture));
					}
					break;
				case 29:
					// Same child-attribute test as case 26, but the result is passed negated.
					document.DOP.SetToggle(!HasChildAttributes(reader));
					break;
				default:
					// Unrecognised elements are kept as raw streams in DocxProps2010. The code
					// treats ReadElementAsStream as having moved the reader past the element.
					document.DocxProps2010.Add(ReadElementAsStream(reader));
					alreadyAdvanced = true;
					break;
			}

			if (!alreadyAdvanced)
			{
				// On an element with children, Read lands on its first child. That child is then
				// dispatched by this same loop, so nested elements are handled as if they were
				// siblings.
				reader.Read();
			}
		}

		if (!backgroundFound)
		{
			// With no background element found, the type is reset explicitly rather than left at
			// its previous value.
			document.Background.Type = BackgroundType.NoBackground;
		}
	}
}
