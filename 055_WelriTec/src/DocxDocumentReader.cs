/*
 * Reads the DOCX settings part and a theme-fonts part into the reader's `document` model.
 * ReadSettingsElement walks the child elements of the settings element and maps each local name to
 * a case number through a lookup table that is built once and then shared. Each case either sets
 * document, view or section page-setup values, raises a reader-level flag, or hands the element to
 * a helper reader. Names missing from the table are copied whole into `document.DocxProps2010`.
 * Several cases loop over `document.Sections`, so they only reach sections that already exist when
 * this runs. ReadThemeFontsPart rewinds its stream, checks the root element and reads locale data
 * from one named element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxDocumentReader : IDisposable
{
    /// <summary>
    /// Expects the reader to be inside the settings element and stops when the current node's local
    /// name equals `endElementName`, whatever its node type. Every pass either steps over a
    /// non-element node or handles exactly one element, and then makes sure the reader has moved
    /// past it.
    /// </summary>
    private void ReadSettingsElement(XmlReader reader, string endElementName)
    {
        // `stringKey` is the same key for every DecryptString call in this method, so each name
        // lookup in the table and the cases depends on it.
        int stringKey = 14;
        // Only case 12 sets this. When the loop ends without seeing that element, the document
        // background is reset to `NoBackground`.
        bool backgroundShapeDisplayed = false;
        while (reader.LocalName != endElementName)
        {
            // This is set when a case has already moved the reader, by Skip or by copying the
            // node. The trailing Read then does not run, because a second move would jump over the
            // next sibling unprocessed.
            bool readerAdvanced = false;
            // Whitespace, text, comments and end tags of nested children are stepped over one node
            // at a time.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            // The table is filled on the first element of the first call and then kept in
            // `LookupTables.SettingsElementIndex`. Later calls and later elements reuse it without
            // rebuilding.
            if (name != null && LookupTables.SettingsElementIndex == null)
            {
                // The capacity of 36 matches the indexes 0 to 35 that the switch below handles.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(36);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 0);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 1);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 2);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 3);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 4);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 5);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 6);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 7);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 8);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 9);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 10);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 11);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 12);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 13);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 14);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 15);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 16);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 17);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 18);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 19);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 20);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 21);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 22);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 23);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 24);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 25);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 26);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 27);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 28);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 29);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 30);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 31);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 32);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 33);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 34);
                dictionary.Add(ColumnCollection.DecryptString("", stringKey), 35);
                LookupTables.SettingsElementIndex = dictionary;
            }
            int index;
            // A null name or a name missing from the table is kept verbatim in `DocxProps2010`
            // rather than dropped. The copy is treated as having already moved the reader.
            if (name == null || !LookupTables.SettingsElementIndex.TryGetValue(name, out index))
            {
                document.DocxProps2010.Add(CopyNodeToStream(reader));
                readerAdvanced = true;
            }
            else
            {
                switch (index)
                {
                    case 0:
                        // The flag is recorded and every section that exists at this moment gets
                        // `GutterAtTop`. Sections added later are not touched.
                        SectionsEnumerated = true;
                        foreach (Section section in document.Sections)
                        {
                            section.PageSetup.GutterAtTop = true;
                        }
                        break;
                    case 1:
                        {
                            string zoom = reader.GetAttribute(ColumnCollection.DecryptString("", stringKey), attributeDefaults[ColumnCollection.DecryptString("", stringKey)]);
                            if (zoom != null)
                            {
                                // Trailing percent signs are trimmed before parsing, so "150%"
                                // becomes 150. Any other non-integer text makes int.Parse throw a
                                // FormatException out of this method.
                                int percent = int.Parse(zoom.TrimEnd('%'), NumberStyles.Integer, CultureInfo.InvariantCulture);
                                document.ViewSetup.SetZoomPercent(percent);
                            }
                            break;
                        }
                    case 2:
                        // Cases 2 to 4 set their flag because the element is present and read no
                        // attribute from it.
                        document.EmbedFontsInFile = true;
                        break;
                    case 3:
                        document.EmbedSystemFonts = true;
                        break;
                    case 4:
                        document.SaveSubsetFonts = true;
                        break;
                    case 5:
                        // The attribute is scaled by 20 before it is stored, so a value of 36 is
                        // stored as 720.
                        document.Settings.DrawingGridVerticalOrigin = ReadFloatAttribute(reader, ColumnCollection.DecryptString("", stringKey), attributeDefaults[ColumnCollection.DecryptString("", stringKey)]) * 20f;
                        break;
                    case 6:
                        {
                            string sectionValue = GetOptionalAttribute(reader, ColumnCollection.DecryptString("", stringKey), attributeDefaults[ColumnCollection.DecryptString("", stringKey)]);
                            // A missing or empty value counts as a match, as do the two fixed
                            // strings. Only the first comparison lowercases the value, and it uses
                            // the current culture.
                            if (string.IsNullOrEmpty(sectionValue)
                                || sectionValue.ToLower() == ColumnCollection.DecryptString("", stringKey)
                                || sectionValue == ColumnCollection.DecryptString("", stringKey))
                            {
                                SectionIdFound = true;
                            }
                            break;
                        }
                    case 7:
                        {
                            string titleValue = GetOptionalAttribute(reader, ColumnCollection.DecryptString("", stringKey), attributeDefaults[ColumnCollection.DecryptString("", stringKey)]);
                            // The flag is raised only for a non-empty value that IsKnownAttribute
                            // rejects. An empty or recognized value leaves it false.
                            if (!string.IsNullOrEmpty(titleValue) && !IsKnownAttribute(titleValue))
                            {
                                TitlePageFlag = true;
                            }
                            break;
                        }
                    case 8:
                        {
                            // This uses the same rule as case 7, but it raises
                            // `HasTrackedChanges`.
                            string changesValue = GetOptionalAttribute(reader, ColumnCollection.DecryptString("", stringKey), attributeDefaults[ColumnCollection.DecryptString("", stringKey)]);
                            if (!string.IsNullOrEmpty(changesValue) && !IsKnownAttribute(changesValue))
                            {
                                HasTrackedChanges = true;
                            }
                            break;
                        }
                    case 9:
                        {
                            // The spelling and grammar attributes are read separately from the
                            // same element. Each one marks its state `Clean` only on an exact
                            // match, and any other value leaves that state unchanged.
                            string spellingState = GetOptionalAttribute(reader, ColumnCollection.DecryptString("", stringKey), attributeDefaults[ColumnCollection.DecryptString("", stringKey)]);
                            if (!string.IsNullOrEmpty(spellingState) && spellingState == ColumnCollection.DecryptString("", stringKey))
                            {
                                document.GrammarSpellingData.SetSpellingState(ProofState.Clean);
                            }
                            string grammarState = GetOptionalAttribute(reader, ColumnCollection.DecryptString("", stringKey), attributeDefaults[ColumnCollection.DecryptString("", stringKey)]);
                            if (!string.IsNullOrEmpty(grammarState) && grammarState == ColumnCollection.DecryptString("", stringKey))
                            {
                                document.GrammarSpellingData.SetGrammarState(ProofState.Clean);
                            }
                            break;
                        }
                    case 10:
                        {
                            string characterSpacing = GetOptionalAttribute(reader, ColumnCollection.DecryptString("", stringKey), attributeDefaults[ColumnCollection.DecryptString("", stringKey)]);
                            // The raw value is stored in `SettingsId` even when it is null. The
                            // loop then skips every section for a null value. A value matching
                            // none of the three strings also leaves each section's existing
                            // setting in place.
                            SettingsId = characterSpacing;
                            foreach (Section section in document.Sections)
                            {
                                if (characterSpacing == null)
                                    continue;
                                if (characterSpacing == ColumnCollection.DecryptString("", stringKey))
                                    section.PageSetup.CharacterSpacingControl = CharacterSpacing.doNotCompress;
                                else if (characterSpacing == ColumnCollection.DecryptString("", stringKey))
                                    section.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
                                else if (characterSpacing == ColumnCollection.DecryptString("", stringKey))
                                    section.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuationAndJapaneseKana;
                            }
                            break;
                        }
                    case 11:
                        document.Settings.DoNotDemarcateInvalidXml = true;
                        break;
                    case 12:
                        // The local flag is kept so the post-loop check knows this element was
                        // seen.
                        backgroundShapeDisplayed = true;
                        document.ViewSetup.DisplayBackgroundShape = true;
                        break;
                    case 13:
                        document.ViewSetup.DoNotDisplayPageBoundaries = true;
                        break;
                    case 14:
                        // Cases 14 and 15 share ReadFootnoteOptions and differ only in the first
                        // boolean argument.
                        ReadFootnoteOptions(reader, true, false);
                        break;
                    case 15:
                        ReadFootnoteOptions(reader, false, false);
                        break;
                    case 16:
                        document.TrackChanges = true;
                        break;
                    // The element is recognized but ignored. Unlike an unknown name it is not kept
                    // in `DocxProps2010`, and the trailing Read moves past it.
                    case 17:
                        break;
                    case 18:
                        ReadSettingAttributes(reader);
                        break;
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                        // Skip moves past the whole subtree of each of these four elements, which
                        // is why `readerAdvanced` is set here.
                        reader.Skip();
                        readerAdvanced = true;
                        break;
                    case 23:
                        // A new LanguageSettings replaces any earlier one only when the element
                        // carries attributes. An attribute-less element keeps the previous
                        // `ThemeFontLanguage`.
                        if (reader.AttributeCount > 0)
                        {
                            document.ThemeFontLanguage = new LanguageSettings();
                            ReadLocaleTarget(reader, document.ThemeFontLanguage);
                        }
                        break;
                    case 24:
                        // The flag is always set. Only the first section gets the page-setup
                        // change, and with no sections nothing else happens.
                        HasBackgroundShape = true;
                        if (document.Sections.Count != 0)
                        {
                            document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
                        }
                        break;
                    case 25:
                        // ReadVariables is only called when the element has content. An empty
                        // element is passed to the trailing Read.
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
                        ReadSettings(reader);
                        break;
                    case 29:
                        ReadCompatibilityOptions(reader);
                        break;
                    case 30:
                        // Cases 30 and 34 store the ReadFlagElement result as-is. Cases 33 and 35
                        // store its negation.
                        document.Settings.SnapToDrawingGrid = ReadFlagElement(reader);
                        break;
                    case 31:
                        {
                            string verticalEvery = reader.GetAttribute(ColumnCollection.DecryptString("", stringKey), attributeDefaults[ColumnCollection.DecryptString("", stringKey)]);
                            if (verticalEvery != null)
                            {
                                // The value is parsed as an invariant-culture integer, so
                                // non-numeric text throws a FormatException. Case 32 follows the
                                // same rule.
                                document.Settings.DisplayVerticalDrawingGridEvery = int.Parse(verticalEvery, NumberStyles.Integer, CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case 32:
                        {
                            string horizontalEvery = reader.GetAttribute(ColumnCollection.DecryptString("", stringKey), attributeDefaults[ColumnCollection.DecryptString("", stringKey)]);
                            if (horizontalEvery != null)
                            {
                                document.Settings.DisplayHorizontalDrawingGridEvery = int.Parse(horizontalEvery, NumberStyles.Integer, CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case 33:
                        document.Settings.ShowVerticalGridAuto = !ReadFlagElement(reader);
                        break;
                    case 34:
                        document.Settings.DoNotUseMarginsForDrawingGridOrigin = ReadFlagElement(reader);
                        break;
                    case 35:
                        document.Settings.ShowHorizontalGridAuto = !ReadFlagElement(reader);
                        break;
                    default:
                        // This is reached only if the table holds an index outside 0 to 35. Such
                        // an element is kept the same way as an unknown name.
                        document.DocxProps2010.Add(CopyNodeToStream(reader));
                        readerAdvanced = true;
                        break;
                }
            }
            // Cases that read only attributes, or that leave the reader on the current element,
            // rely on this Read to reach the next node.
            if (!readerAdvanced)
            {
                reader.Read();
            }
        }
        if (!backgroundShapeDisplayed)
        {
            document.Background.Type = BackgroundType.NoBackground;
        }
    }

    /// <summary>
    /// Each attribute of the current element is copied into the settings attribute table by local
    /// name, and a key that is already present is overwritten. The reader is left on the last
    /// attribute, and the caller's next Read continues from there.
    /// </summary>
    private void ReadSettingAttributes(XmlReader reader)
    {
        int stringKey = 17;
        for (int i = 0; i < reader.AttributeCount; i++)
        {
            reader.MoveToAttribute(i);
            string name = reader.LocalName;
            // The value is fetched by local name in one fixed namespace rather than taken from the
            // current attribute. An attribute with the same local name in another namespace can
            // therefore yield null.
            string value = reader.GetAttribute(name, attributeDefaults[ColumnCollection.DecryptString("", stringKey)]);
            // The ContainsKey branch and the Add branch together behave like a plain indexer
            // assignment. The last occurrence of a name wins.
            if (document.Settings.GetAttributeTable().ContainsKey(name))
            {
                document.Settings.GetAttributeTable()[name] = value;
            }
            else
            {
                document.Settings.GetAttributeTable().Add(name, value);
            }
        }
    }

    /// <summary>
    /// The caller's stream is read in place. A root element with no content returns without
    /// changing `ThemeFontLanguage`.
    /// </summary>
    private void ReadThemeFontsPart(Stream stream)
    {
        int stringKey = 8;
        // The stream is rewound first, so earlier reads of the same stream do not shift where
        // parsing starts.
        stream.Position = 0L;
        XmlReader reader = XmlReaderFactory.Create(stream);
        if (reader == null)
        {
            // A null reader from XmlReaderFactory stops the read with a general Exception.
            throw new Exception(ColumnCollection.DecryptString("", stringKey));
        }
        // The XML declaration, comments and whitespace before the root are skipped, so the reader
        // ends on the root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // The root must have one of two accepted local names. Any other name throws an
        // XmlException whose message ends with that name.
        if (reader.LocalName != ColumnCollection.DecryptString("", stringKey)
            && reader.LocalName != ColumnCollection.DecryptString("", stringKey))
        {
            throw new XmlException(ColumnCollection.DecryptString("", stringKey) + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // ReadToNextSibling searches the siblings of the current node for the named element in the
        // given namespace. Only when it finds one are locale values read into the existing
        // `ThemeFontLanguage`.
        if (reader.ReadToNextSibling(ColumnCollection.DecryptString("", stringKey), attributeDefaults[ColumnCollection.DecryptString("", stringKey)]))
        {
            ReadLocaleTarget(reader, document.ThemeFontLanguage);
        }
    }
}
