/*
 * Reads the settings part of a document from an XmlReader and applies each recognised element to
 * the document, its sections or this parser's own flags. ReadSettings walks the nodes until it
 * reaches the given end name. It maps each element name to a case number through a lazily built
 * static table. Some cases are handed to helper readers such as ReadSettingAttributes, and
 * unrecognised elements are copied into document.DocxProps2010. ReadThemeFontLanguage reads a
 * separate stream from its start, checks the root element name and passes a matching element to
 * ReadLocaleSettings. Parser fields such as embedFonts, hasDocxProps and isKeepNext are set here
 * as shared state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class TextBoxParser : IDisposable
{
    /// <summary>
    /// Maps settings element local names to the case numbers used in ReadSettings, with 36 entries
    /// lined up with cases 0 to 35. Being static, it is built once on first use and then shared by
    /// every parser instance.
    /// </summary>
    private static Dictionary<string, int> settingsElementIndices;

    #region Load settings

    /// <summary>Loads document settings values.</summary>
    private void ReadSettings(XmlReader reader, string endElementName)
    {
        // Set when a branch has already moved the reader past the current element, through Skip or
        // CopyNodeToStream. In that case the loop must not call Read again, or it would step over
        // a sibling.
        bool hasReadNext = false;
        // Records whether any background element was seen. If none was, the background type is
        // reset after the loop.
        bool hasBackground = false;

        // The loop stops at the first node whose local name equals endElementName, whatever that
        // node's type is.
        while (reader.LocalName != endElementName)
        {
            hasReadNext = false;

            // Text, whitespace, comments and end tags carry no setting, so they are stepped over
            // one Read at a time.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string elementName = reader.LocalName;

            if (settingsElementIndices == null)
            {
                settingsElementIndices = new Dictionary<string, int>(36)
                {
                    { BookmarkStart.b("", 16), 0 },
                    { BookmarkStart.b("", 16), 1 },
                    { BookmarkStart.b("", 16), 2 },
                    { BookmarkStart.b("", 16), 3 },
                    { BookmarkStart.b("", 16), 4 },
                    { BookmarkStart.b("", 16), 5 },
                    { BookmarkStart.b("", 16), 6 },
                    { BookmarkStart.b("", 16), 7 },
                    { BookmarkStart.b("", 16), 8 },
                    { BookmarkStart.b("", 16), 9 },
                    { BookmarkStart.b("", 16), 10 },
                    { BookmarkStart.b("", 16), 11 },
                    { BookmarkStart.b("", 16), 12 },
                    { BookmarkStart.b("", 16), 13 },
                    { BookmarkStart.b("", 16), 14 },
                    { BookmarkStart.b("", 16), 15 },
                    { BookmarkStart.b("", 16), 16 },
                    { BookmarkStart.b("", 16), 17 },
                    { BookmarkStart.b("", 16), 18 },
                    { BookmarkStart.b("", 16), 19 },
                    { BookmarkStart.b("", 16), 20 },
                    { BookmarkStart.b("", 16), 21 },
                    { BookmarkStart.b("", 16), 22 },
                    { BookmarkStart.b("", 16), 23 },
                    { BookmarkStart.b("", 16), 24 },
                    { BookmarkStart.b("", 16), 25 },
                    { BookmarkStart.b("", 16), 26 },
                    { BookmarkStart.b("", 16), 27 },
                    { BookmarkStart.b("", 16), 28 },
                    { BookmarkStart.b("", 16), 29 },
                    { BookmarkStart.b("", 16), 30 },
                    { BookmarkStart.b("", 16), 31 },
                    { BookmarkStart.b("", 16), 32 },
                    { BookmarkStart.b("", 16), 33 },
                    { BookmarkStart.b("", 16), 34 },
                    { BookmarkStart.b("", 16), 35 },
                };
            }

            int elementIndex;
            // A null name or an unknown name maps to -1, which falls to the default branch.
            if (elementName == null || !settingsElementIndices.TryGetValue(elementName, out elementIndex))
            {
                elementIndex = -1;
            }

            switch (elementIndex)
            {
                case 0:
                    embedFonts = true;
                    document.Settings.zfj = true;
                    // Only sections that already exist at this point get GutterAtTop. Sections
                    // added later are not touched by this loop.
                    foreach (Section s in document.Sections)
                    {
                        s.PageSetup.GutterAtTop = true;
                    }

                    break;

                case 1:
                    // The value may end with a percent sign, which is trimmed before it is parsed
                    // with the invariant culture; for example "150%" becomes 150. A missing
                    // attribute leaves the zoom unchanged, and a non-integer value makes int.Parse
                    // throw.
                    string zoomValue = reader.GetAttribute(BookmarkStart.b("", 16),
                        namespaceUris[BookmarkStart.b("", 16)]);
                    if (zoomValue != null)
                    {
                        document.ViewSetup.ajqf(int.Parse(zoomValue.TrimEnd('%'),
                            NumberStyles.Integer,
                            CultureInfo.InvariantCulture));
                    }

                    break;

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
                    // The result of ReadTwipsAttribute is multiplied by 20, so 12.5 is stored as
                    // 250.
                    document.Settings.zga =
                        ReadTwipsAttribute(reader, BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)])
                            * 20f;
                    break;

                case 6:
                    string borderValue =
                        GetAttributeValue(reader, BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
                    // The flag is set when the attribute is missing or empty, or when it equals
                    // either of two accepted values. Only the first of those two comparisons
                    // ignores case, through ToLower.
                    if (string.IsNullOrEmpty(borderValue)
                        || borderValue.ToLower() == BookmarkStart.b("", 16)
                        || borderValue == BookmarkStart.b("", 16))
                    {
                        alignBordersAndEdges = true;
                    }

                    break;

                case 7:
                    string docxPropsValue =
                        GetAttributeValue(reader, BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
                    // The flag is raised only for a non-empty value that IsKnownTableElement
                    // rejects. Case 8 applies the same test to isKeepNext.
                    if (!string.IsNullOrEmpty(docxPropsValue) && !IsKnownTableElement(docxPropsValue))
                    {
                        hasDocxProps = true;
                    }

                    break;

                case 8:
                    string keepNextValue =
                        GetAttributeValue(reader, BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
                    if (!string.IsNullOrEmpty(keepNextValue) && !IsKnownTableElement(keepNextValue))
                    {
                        isKeepNext = true;
                    }

                    break;

                case 9:
                    string spellingState =
                        GetAttributeValue(reader, BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
                    // On a match with the expected value, the spelling state is marked with
                    // DocumentProtection.Clean. A missing or different value leaves the state as
                    // it was.
                    if (!string.IsNullOrEmpty(spellingState) && spellingState == BookmarkStart.b("", 16))
                    {
                        document.GrammarSpellingData.__n6b86b273ff34fce19d6b804e(DocumentProtection.Clean);
                    }

                    string grammarState = spellingState =
                        GetAttributeValue(reader, BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
                    if (!string.IsNullOrEmpty(grammarState) && grammarState == BookmarkStart.b("", 16))
                    {
                        document.GrammarSpellingData.acku(DocumentProtection.Clean);
                    }

                    break;

                case 10:
                    string spacingValue =
                        GetAttributeValue(reader, BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
                    // The raw value is also kept in currentKey. Each section gets one of three
                    // compression modes, depending on which value matches. An unmatched value
                    // leaves every section's existing setting in place.
                    currentKey = spacingValue;
                    foreach (Section s in document.Sections)
                    {
                        if (spacingValue == BookmarkStart.b("", 16))
                        {
                            s.PageSetup.CharacterSpacingControl =
                                CharacterSpacing.doNotCompress;
                        }
                        else if (spacingValue == BookmarkStart.b("", 16))
                        {
                            s.PageSetup.CharacterSpacingControl =
                                CharacterSpacing.compressPunctuation;
                        }
                        else if (spacingValue == BookmarkStart.b("", 16))
                        {
                            s.PageSetup.
                                CharacterSpacingControl =
                                    CharacterSpacing.compressPunctuationAndJapaneseKana;
                        }
                    }

                    break;

                case 11:
                    document.Settings.zff = true;
                    break;

                case 12:
                    // Seeing a background element here stops the NoBackground reset that runs
                    // after the loop.
                    hasBackground = true;
                    document.ViewSetup.DisplayBackgroundShape = true;
                    break;

                case 13:
                    document.ViewSetup.DoNotDisplayPageBoundaries = true;
                    break;

                case 14:
                    // The two footnote-option cases differ only in the first flag passed to
                    // ReadFootnoteOptions.
                    ReadFootnoteOptions(reader, true, false);
                    break;

                case 15:
                    ReadFootnoteOptions(reader, false, false);
                    break;

                case 16:
                    document.TrackChanges = true;
                    break;

                case 17:
                    // This element is recognised but has no effect; the reader simply advances
                    // past it.
                    break;

                case 18:
                    ReadSettingAttributes(reader);
                    break;

                case 19:
                case 20:
                case 21:
                case 22:
                    // Skip moves past the element's whole subtree, so hasReadNext stops the loop
                    // from calling Read a second time.
                    reader.Skip();
                    hasReadNext = true;
                    break;

                case 23:
                    // A new LocaleSettings replaces the theme-font language only when the element
                    // has attributes. An element without attributes leaves the existing value
                    // alone.
                    if (reader.AttributeCount > 0)
                    {
                        document.ThemeFontLanguage = new LocaleSettings();
                        ReadLocaleSettings(reader, document.ThemeFontLanguage);
                    }

                    break;

                case 24:
                    hasBackgroundShape = true;
                    // A document with no sections has no first section to update. When sections
                    // exist, only section 0 gets the odd/even header flag.
                    if (document.Sections.Count != 0)
                    {
                        document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
                    }

                    break;

                case 25:
                    // An empty element has no variables to read, so ReadDocumentVariables is
                    // called only for elements that have content.
                    if (!reader.IsEmptyElement)
                    {
                        ReadDocumentVariables(reader);
                    }

                    break;

                case 26:
                    ReadViewType(reader);
                    break;

                case 27:
                    ReadDocumentProtection(reader);
                    break;

                case 28:
                    ReadSettingsBody(reader);
                    break;

                case 29:
                    ReadZoom(reader);
                    break;

                case 30:
                    // This flag is stored as read, while cases 33 and 35 store the inverse of
                    // ReadFlagAttribute.
                    document.Settings.zgb = ReadFlagAttribute(reader);
                    break;

                case 31:
                    string intValue = reader.GetAttribute(BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
                    // A missing attribute leaves zgc unchanged. Text that is not an integer makes
                    // int.Parse throw.
                    if (intValue != null)
                    {
                        document.Settings.zgc =
                            int.Parse(intValue, NumberStyles.Integer,
                                CultureInfo.InvariantCulture);
                    }

                    break;

                case 32:
                    string measureValue = reader.GetAttribute(BookmarkStart.b("", 16),
                        namespaceUris[BookmarkStart.b("", 16)]);
                    // The parsed measure is multiplied by 20 and then truncated by the int cast.
                    // For example, 3.57 becomes 71.4 and is stored as 71.
                    if (!string.IsNullOrEmpty(measureValue))
                    {
                        document.Settings.zgd =
                            (int)
                            (ParseMeasure(measureValue) * 20f);
                    }

                    break;

                case 33:
                    document.Settings.zge = !ReadFlagAttribute(reader);
                    break;

                case 34:
                    document.Settings.zha =
                        ReadFlagAttribute(reader);
                    break;

                case 35:
                    document.Settings.zhb = !ReadFlagAttribute(reader);
                    break;

                default:
                    // Unrecognised elements are passed through CopyNodeToStream and appended to
                    // DocxProps2010. hasReadNext is set, so the loop does not call Read
                    // afterwards.
                    document.DocxProps2010.Add(CopyNodeToStream(reader));
                    hasReadNext = true;
                    break;
            }

            // A single Read is the default step. For a non-empty element it moves into the
            // element's children, which the loop then visits like any other node.
            if (!hasReadNext)
            {
                reader.Read();
            }
        }

        // Without a background element, the background type is set to NoBackground, overwriting
        // whatever it held before.
        if (!hasBackground)
        {
            document.Background.Type = BackgroundType.NoBackground;
        }
    }

    /// <summary>Reads the element.</summary>
    private void ReadSettingAttributes(XmlReader reader)
    {
        // Copies each attribute of the current element into the dictionary returned by
        // document.Settings.zjg(), keyed by local name. A name that is already present has its
        // value overwritten, so the last occurrence wins.
        int attributeIndex = 0;

        while (attributeIndex < reader.AttributeCount)
        {
            // MoveToAttribute leaves the reader on an attribute node. The Read that follows in
            // ReadSettings then moves on past the element.
            reader.MoveToAttribute(attributeIndex);
            string name = reader.LocalName;
            // GetAttribute with a namespace returns null for an attribute in any other namespace,
            // so null can be stored as a value.
            string value = reader.GetAttribute(name, this.namespaceUris[BookmarkStart.b("", 9)]);
            if (document.Settings.zjg().ContainsKey(name))
            {
                document.Settings.zjg()[name] = value;
            }
            else
            {
                document.Settings.zjg().Add(name, value);
            }

            attributeIndex++;
        }
    }

    #endregion

    #region Theme-font languages

    /// <summary>Loads the value of theme-font language.</summary>
    private void ReadThemeFontLanguage(Stream stream)
    {
        // Rewinds the stream so it is read from the start even if it was read before. Setting
        // Position requires a seekable stream.
        stream.Position = 0L;
        XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);

        // A null reader from the helper is reported at once as an exception.
        if (reader == null)
        {
            throw new Exception(BookmarkStart.b("", 15));
        }

        // Skips the XML declaration and any other leading nodes until the root element is reached.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        // The root must have the expected local name. Otherwise an XmlException naming the element
        // actually found is thrown.
        if (reader.LocalName != BookmarkStart.b("", 15))
        {
            throw new XmlException(BookmarkStart.b("", 15) + reader.LocalName);
        }

        // An empty root has no content to read, so ThemeFontLanguage is left untouched.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // ReadToNextSibling searches the nodes that follow at the same level for an element with
        // the given name and namespace. Only when one is found is it read into
        // document.ThemeFontLanguage.
        if (reader.ReadToNextSibling(BookmarkStart.b("", 15),
            namespaceUris[BookmarkStart.b("", 15)]))
        {
            ReadLocaleSettings(reader, document.ThemeFontLanguage);
        }
    }

    #endregion
}
