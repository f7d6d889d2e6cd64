/*
 * Reads a settings part from an XmlReader into the loaded document. ReadSettings walks the sibling
 * elements until the reader's local name equals the given element name. It routes each element
 * into document settings, view setup, page setups of the sections already present, fields of this
 * reader, or helper readers such as ReadSettingAttributes. Elements it does not recognise are kept
 * as streams in DocxProps2010. ReadThemeFonts rewinds a separate stream, checks its root element
 * name and reads locale ids into ThemeFontLanguage.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class CharacterFormatReader : IDisposable
{
    #region Methods
    /// <summary>
    /// The loop stops when the reader's local name equals elementName, which is normally the
    /// matching end tag. Each pass handles one element and then advances the reader once, unless
    /// the handler has already moved it.
    /// </summary>
    private void ReadSettings(XmlReader reader, string elementName)
    {
        // Set by handlers that already moved past the element (Skip, ReadNodeToStream), so the
        // trailing Read does not also jump over the next sibling.
        bool skipRead = false;
        // Records whether displayBackgroundShape appeared; if it did not, the background type is
        // reset to NoBackground after the loop.
        bool hasBackgroundShape = false;

        while (reader.LocalName != elementName)
        {
            skipRead = false;

            // Text, whitespace and end tags are stepped over one node at a time without reaching
            // the switch.
            if (reader.NodeType != XmlNodeType.Element)
            { reader.Read(); continue; }

            switch (reader.LocalName)
            {
                case "gutterAtTop":
                    // The flag is stored in three places: this reader's field, document settings,
                    // and every section already in the document; sections created later see only
                    // the first two.
                    gutterAtTop = true;
                    document.Settings.GutterAtTop = true;
                    foreach (Section section in document.Sections)
                    {
                        section.PageSetup.GutterAtTop = true;
                    }
                    break;

                case "zoom":
                    // A missing attribute leaves the zoom unchanged; trailing percent signs are
                    // trimmed, so "150%" parses as 150, and a non-numeric value makes int.Parse
                    // throw.
                    string zoomString = reader.GetAttribute(BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]);
                    if (zoomString != null)
                    {
                        int zoomFactor = int.Parse(zoomString.TrimEnd('%'), NumberStyles.Integer, CultureInfo.InvariantCulture);
                        document.ViewSetup.SetZoomFactor(zoomFactor);
                    }
                    break;

                case "embedTrueTypeFonts":
                    document.EmbedFontsInFile = true;
                    break;

                case "embedSystemFonts":
                    document.EmbedSystemFonts = true;
                    break;

                case "saveSubsetFonts":
                    document.SaveSubsetFonts = true;
                    break;

                case "defaultTabStop":
                    // The value from ReadTwipsAttribute is multiplied by 20, so a returned 36 is
                    // stored as 720.
                    document.Settings.DefaultTabWidth = ReadTwipsAttribute(reader, BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]) * 20f;
                    break;

                case "alignBordersAndEdges":
                    string alignValue = ReadAttributeValue(reader, BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]);
                    // The flag turns on when the attribute is missing or empty, or when it equals
                    // either of two values, the first compared after ToLower.
                    if (string.IsNullOrEmpty(alignValue)
                        || alignValue.ToLower() == BookmarkStart.b("", 0)
                        || alignValue == BookmarkStart.b("", 0))
                    { alignBordersAndEdges = true; }
                    break;

                case "bordersDoNotSurroundHeader":
                    string headerValue = ReadAttributeValue(reader, BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]);
                    // The field changes only for a non-empty value that IsTableOptionName rejects;
                    // a missing attribute leaves it as it was.
                    if (!string.IsNullOrEmpty(headerValue) && !IsTableOptionName(headerValue))
                    { hasBookmarksFlag = true; }
                    break;

                case "bordersDoNotSurroundFooter":
                    string footerValue = ReadAttributeValue(reader, BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]);
                    if (!string.IsNullOrEmpty(footerValue) && !IsTableOptionName(footerValue))
                    { hasHeader = true; }
                    break;

                case "proofState":
                    // Spelling and grammar states come from two separate attributes, and each is
                    // set to Clean on its own match.
                    string spellingState = ReadAttributeValue(reader, BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]);
                    if (!string.IsNullOrEmpty(spellingState) && spellingState == BookmarkStart.b("", 0))
                    { document.GrammarSpellingData.SetSpellingState(BlockLink.Clean); }
                    string grammarState = ReadAttributeValue(reader, BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]);
                    if (!string.IsNullOrEmpty(grammarState) && grammarState == BookmarkStart.b("", 0))
                    { document.GrammarSpellingData.SetGrammarState(BlockLink.Clean); }
                    break;

                case "characterSpacingControl":
                    string spacing = ReadAttributeValue(reader, BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]);
                    // The raw value is kept in pendingText3 whether or not it matches; a value
                    // matching none of the branches leaves the sections' spacing untouched.
                    pendingText3 = spacing;
                    foreach (Section section in document.Sections)
                    {
                        if (spacing == BookmarkStart.b("", 0))
                        { section.PageSetup.CharacterSpacingControl = CharacterSpacing.doNotCompress; }
                        else if (spacing == BookmarkStart.b("", 0))
                        { section.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuation; }
                        else if (spacing == BookmarkStart.b("", 0))
                        { section.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuationAndJapaneseKana; }
                    }
                    break;

                case "useWord2013TrackBottomHyphenation":
                    document.Settings.WordToPages = true;
                    break;

                case "displayBackgroundShape":
                    hasBackgroundShape = true;
                    document.ViewSetup.DisplayBackgroundShape = true;
                    break;

                case "showVisualBoundaries":
                    document.ViewSetup.DoNotDisplayPageBoundaries = true;
                    break;

                case "footnotePr":
                    // The second argument is true for footnotes and false for endnotes; the third
                    // is false in both cases.
                    ReadNoteOptions2(reader, true, false);
                    break;

                case "endnotePr":
                    ReadNoteOptions2(reader, false, false);
                    break;

                case "trackChanges":
                    document.TrackChanges = true;
                    break;

                case "printFormsData":
                    break;

                case "clrSchemeMapping":
                    ReadSettingAttributes(reader);
                    break;

                case "bookmarkEnd":
                case "bookmarkStart":
                case "bdr":
                case "rsid":
                    // Skip moves past the whole subtree onto the next node, so skipRead stops the
                    // loop from reading once more.
                    reader.Skip();
                    skipRead = true;
                    break;

                case "themeFontLang":
                    // An element without attributes keeps any ThemeFontLanguage already set,
                    // rather than replacing it with an empty one.
                    if (reader.AttributeCount > 0)
                    {
                        document.ThemeFontLanguage = new LocaleFormatSetter();
                        ReadLocaleIds(reader, document.ThemeFontLanguage);
                    }
                    break;

                case "evenAndOddHeaders":
                    hasTrackChangesFlag = true;
                    // Only the first section gets the odd/even header setting; with no sections
                    // only the field is set.
                    if (document.Sections.Count != 0)
                    { document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true; }
                    break;

                case "docVars":
                    // An empty element has no variable children, so ReadVariables is not called
                    // for it.
                    if (!reader.IsEmptyElement)
                    { ReadVariables(reader); }
                    break;

                case "view":
                    ReadViewSetup(reader);
                    break;

                case "documentProtection":
                    ReadProtection(reader);
                    break;

                case "compat":
                    ReadDocumentBody(reader);
                    break;

                case "doNotLeaveBackslashAlone":
                    ReadSettingAttributes(reader);
                    break;

                case "autoHyphenation":
                    // ShouldSkipElement's result is used as an on/off value: autoHyphenation and
                    // mirrorMargins take it as is, while the two hide settings take its negation.
                    document.Settings.AutoHyphenation = ShouldSkipElement(reader);
                    break;

                case "consecutiveHyphenLimit":
                    // Parsed with the invariant culture; a missing attribute keeps the current
                    // limit.
                    string limitValue = reader.GetAttribute(BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]);
                    if (limitValue != null)
                    { document.Settings.ConsecutiveHyphenLimit = int.Parse(limitValue, NumberStyles.Integer, CultureInfo.InvariantCulture); }
                    break;

                case "hyphenationZone":
                    string zoneValue = reader.GetAttribute(BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]);
                    if (!string.IsNullOrEmpty(zoneValue))
                    { document.Settings.HyphenationZone = (int)(ParseSingle(zoneValue) * 20f); }
                    break;

                case "hideSpellingErrors":
                    document.Settings.HideSpellErrors = !ShouldSkipElement(reader);
                    break;

                case "mirrorMargins":
                    document.Settings.MirrorMargins = ShouldSkipElement(reader);
                    break;

                case "hideGrammaticalErrors":
                    document.Settings.HideGrammaticalErrors = !ShouldSkipElement(reader);
                    break;

                default:
                    // Unknown elements are copied whole into DocxProps2010; the reader then counts
                    // as already past the element.
                    document.DocxProps2010.Add(ReadNodeToStream(reader));
                    skipRead = true;
                    break;
            }

            if (!skipRead)
            { reader.Read(); }
        }

        if (!hasBackgroundShape)
        { document.Background.Type = BackgroundType.NoBackground; }
    }

    /// <summary>
    /// Copies every attribute of the current element into the settings map by local name. A
    /// repeated key overwrites the earlier value, so the last one wins. An attribute outside the
    /// looked-up namespace is stored as null. Afterwards the reader is left on the last attribute,
    /// and the caller's next Read moves on from the element.
    /// </summary>
    private void ReadSettingAttributes(XmlReader reader)
    {
        string @key, value;
        int i = 0;
        for (; i < reader.AttributeCount; i++)
        {
            reader.MoveToAttribute(i);
            @key = reader.LocalName;
            value = reader.GetAttribute(@key, namespaceUris[BookmarkStart.b("", 1)]);

            if (document.Settings.GetSettingsMap().ContainsKey(@key))
            { document.Settings.GetSettingsMap()[@key] = value; }
            else
            { document.Settings.GetSettingsMap().Add(@key, value); }
        }
    }

    private void ReadThemeFonts(System.IO.Stream stream)
    {
        // Rewinding lets a stream that was already read be parsed again from its first byte.
        stream.Position = 0L;
        XmlReader reader = XmlReaderFactory.CreateReader(stream);
        if (reader == null)
        { throw new Exception(BookmarkStart.b("", 18)); }

        // Skips the XML declaration, comments and whitespace so the root element is checked.
        while (reader.NodeType != XmlNodeType.Element)
        { reader.Read(); }

        // Either of two root names is accepted; any other root throws, with the name that was
        // found added to the message.
        if (reader.LocalName != BookmarkStart.b("", 18) && reader.LocalName != BookmarkStart.b("", 18))
        { throw new XmlException(BookmarkStart.b("", 18) + reader.LocalName); }

        // An empty root element carries no font data, so nothing is read.
        if (reader.IsEmptyElement)
        { return; }

        // If no element with this name and namespace follows as a sibling, ThemeFontLanguage is
        // left as it was.
        if (reader.ReadToNextSibling(BookmarkStart.b("", 18), namespaceUris[BookmarkStart.b("", 18)]))
        { ReadLocaleIds(reader, document.ThemeFontLanguage); }
    }

    #endregion
}
