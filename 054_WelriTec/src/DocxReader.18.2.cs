internal partial class DocxReader : System.IDisposable {

    /// <summary>
    /// Walks the children of a settings element until the reader reaches a node whose local name
    /// equals endElementName, and maps each element name to a case number through a shared lookup
    /// table. Each case either sets document, section or view options from the element's
    /// attributes, or passes the reader to a helper. Names missing from the table are kept as raw
    /// nodes in document.DocxProps2010.
    /// </summary>
    private void ReadSettingsElement(System.Xml.XmlReader reader, string endElementName)
    {
        // Set by cases that already move the reader past the current element, so that the Read at
        // the bottom of the loop does not also step over the next node.
        bool skipRead = false;
        // Records whether a background element was seen, because the step after the loop clears
        // the document background when it was not.
        bool hasBackgroundShape = false;
        // The loop stops at the first node of any type with the end name, so a start or end tag
        // with that name ends it. If the reader is already on such a node, the body never runs.
        while (reader.LocalName != endElementName)
        {
            skipRead = false;
            // Whitespace, comments and end tags only advance the reader. Only element nodes reach
            // the lookup.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string elementName = reader.LocalName;
            int index = -1;
            if (elementName != null)
            {
                // The table is built once, on the first call, and is then reused by every later
                // call through the static field. The values 0 to 35 are the case labels of the
                // switch below.
                if (AttributeLookup.SettingsElements == null)
                {
                    System.Collections.Generic.Dictionary<string, int> key = new System.Collections.Generic.Dictionary<string, int>(36);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 0);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 1);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 2);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 3);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 4);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 5);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 6);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 7);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 8);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 9);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 10);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 11);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 12);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 13);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 14);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 15);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 16);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 17);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 18);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 19);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 20);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 21);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 22);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 23);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 24);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 25);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 26);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 27);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 28);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 29);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 30);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 31);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 32);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 33);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 34);
                    key.Add(WelriTec.BookmarkStart.b("", 3), 35);
                    AttributeLookup.SettingsElements = key;
                }
                // An element name that is not in the table gets -1 and falls to the default
                // branch.
                if (!AttributeLookup.SettingsElements.TryGetValue(elementName, out index))
                {
                    index = -1;
                }
            }
            switch (index)
            {
                // The flag is written to three places: the reader's own field, the document
                // settings and the page setup of each section that exists at this point.
                case 0:
                    gutterAtTop = true;
                    document.Settings.GutterAtTop = true;
                    foreach (WelriTec.Section section in document.Sections)
                    {
                        section.PageSetup.GutterAtTop = true;
                    }
                    break;
                case 1:
                    string zoom = reader.GetAttribute(WelriTec.BookmarkStart.b("", 3), attributeNames[WelriTec.BookmarkStart.b("", 3)]);
                    if (zoom != null)
                    {
                        // Trailing percent signs are trimmed before parsing, so "150%" becomes
                        // 150. Text that is not an integer makes int.Parse throw out of this
                        // method.
                        int percent = int.Parse(zoom.TrimEnd('%'), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                        document.ViewSetup.SetZoomPercent(percent);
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
                    // The value from ReadTwipsAttribute is scaled by 20 before it is stored, so a
                    // returned 36 becomes 720.
                    document.Settings.DefaultTabStop = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 3), attributeNames[WelriTec.BookmarkStart.b("", 3)]) * 20f;
                    break;
                case 6:
                    string optionValue = GetAttributeOrDefault(reader, WelriTec.BookmarkStart.b("", 3), attributeNames[WelriTec.BookmarkStart.b("", 3)]);
                    // A missing or empty value also sets fix, as do the two accepted spellings,
                    // one of which is compared in lower case.
                    if (string.IsNullOrEmpty(optionValue)
                        || optionValue.ToLower() == WelriTec.BookmarkStart.b("", 3)
                        || optionValue == WelriTec.BookmarkStart.b("", 3))
                    {
                        fix = true;
                    }
                    break;
                case 7:
                    string themeFont = GetAttributeOrDefault(reader, WelriTec.BookmarkStart.b("", 3), attributeNames[WelriTec.BookmarkStart.b("", 3)]);
                    // The flag is set only when the value is present and IsTableAttribute rejects
                    // it.
                    if (!string.IsNullOrEmpty(themeFont) && !IsTableAttribute(themeFont))
                    {
                        HasPendingNode = true;
                    }
                    break;
                case 8:
                    string embeddedValue = GetAttributeOrDefault(reader, WelriTec.BookmarkStart.b("", 3), attributeNames[WelriTec.BookmarkStart.b("", 3)]);
                    if (!string.IsNullOrEmpty(embeddedValue) && !IsTableAttribute(embeddedValue))
                    {
                        IsCompatibilityMode = true;
                    }
                    break;
                case 9:
                    string spelling = GetAttributeOrDefault(reader, WelriTec.BookmarkStart.b("", 3), attributeNames[WelriTec.BookmarkStart.b("", 3)]);
                    // Spelling and grammar are read from the same element and checked separately.
                    // A value that does not match leaves the existing proof state as it was.
                    if (!string.IsNullOrEmpty(spelling) && spelling == WelriTec.BookmarkStart.b("", 3))
                    {
                        document.GrammarSpellingData.SetSpellState(WelriTec.ProofState.Clean);
                    }
                    string grammar = GetAttributeOrDefault(reader, WelriTec.BookmarkStart.b("", 3), attributeNames[WelriTec.BookmarkStart.b("", 3)]);
                    if (!string.IsNullOrEmpty(grammar) && grammar == WelriTec.BookmarkStart.b("", 3))
                    {
                        document.GrammarSpellingData.SetGrammarState(WelriTec.ProofState.Clean);
                    }
                    break;
                case 10:
                    string spacing = GetAttributeOrDefault(reader, WelriTec.BookmarkStart.b("", 3), attributeNames[WelriTec.BookmarkStart.b("", 3)]);
                    // The raw value is stored even when it is null. Only the per-section update
                    // below is skipped in that case.
                    currentStyle = spacing;
                    foreach (WelriTec.Section section in document.Sections)
                    {
                        if (spacing == null)
                        {
                            continue;
                        }
                        // A value that matches none of the three names leaves each section's
                        // current spacing setting unchanged.
                        if (spacing == WelriTec.BookmarkStart.b("", 3))
                        {
                            section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.doNotCompress;
                        }
                        else if (spacing == WelriTec.BookmarkStart.b("", 3))
                        {
                            section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuation;
                        }
                        else if (spacing == WelriTec.BookmarkStart.b("", 3))
                        {
                            section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuationAndJapaneseKana;
                        }
                    }
                    break;
                case 11:
                    document.Settings.OptionPresent = true;
                    break;
                case 12:
                    // Marks that a background element was seen, so the background is kept when the
                    // loop ends.
                    hasBackgroundShape = true;
                    document.ViewSetup.DisplayBackgroundShape = true;
                    break;
                case 13:
                    document.ViewSetup.DoNotDisplayPageBoundaries = true;
                    break;
                case 14:
                    // The two note-property cases differ only in the first flag passed to
                    // ReadNoteProperties.
                    ReadNoteProperties(reader, true, false);
                    break;
                case 15:
                    ReadNoteProperties(reader, false, false);
                    break;
                case 16:
                    document.TrackChanges = true;
                    break;
                // Recognised but ignored. The reader simply moves on with the trailing Read.
                case 17:
                    break;
                case 18:
                    // Copies every attribute of this element into the settings attribute map.
                    ReadUnknownAttributes(reader);
                    break;
                case 19:
                case 20:
                case 21:
                case 22:
                    // Skip moves past the whole subtree, so skipRead is set to keep the trailing
                    // Read from also skipping the following sibling.
                    reader.Skip();
                    skipRead = true;
                    break;
                case 23:
                    // A new LocaleTarget is created only when the element has attributes, and it
                    // replaces any earlier one.
                    if (reader.AttributeCount > 0)
                    {
                        document.ThemeFontLanguage = new LocaleTarget();
                        ReadLocaleIds(reader, document.ThemeFontLanguage);
                    }
                    break;
                case 24:
                    HasHeaderFooterSection = true;
                    // Only the first section gets the odd/even header flag, and only if the
                    // document already has sections.
                    if (document.Sections.Count != 0)
                    {
                        document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
                    }
                    break;
                case 25:
                    // A self-closing element has no children, so the nested reader is called only
                    // for elements with content.
                    if (!reader.IsEmptyElement)
                    {
                        ReadNestedSettings(reader);
                    }
                    break;
                case 26:
                    ReadSettingsGroup(reader);
                    break;
                case 27:
                    ReadSettingsMapping(reader);
                    break;
                case 28:
                    ReadSettingsBlock(reader);
                    break;
                case 29:
                    ReadSettingsList(reader);
                    break;
                case 30:
                    document.Settings.AutoHyphenation = ParseBoolValue(reader);
                    break;
                case 31:
                    string limit = reader.GetAttribute(WelriTec.BookmarkStart.b("", 3), attributeNames[WelriTec.BookmarkStart.b("", 3)]);
                    if (limit != null)
                    {
                        document.Settings.ConsecutiveHyphenLimit = int.Parse(limit, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    break;
                case 32:
                    string zone = reader.GetAttribute(WelriTec.BookmarkStart.b("", 3), attributeNames[WelriTec.BookmarkStart.b("", 3)]);
                    if (!string.IsNullOrEmpty(zone))
                    {
                        // The scaled value is multiplied by 20 and then truncated toward zero, so
                        // 18.04 gives 360.8, which is stored as 360.
                        document.Settings.HyphenationZone = (int)(ParseScaledValue(zone) * 20f);
                    }
                    break;
                case 33:
                    // The parsed boolean is stored inverted, so a parsed true sets HyphenateCaps
                    // to false. The same inversion is used for InvertedOption below.
                    document.Settings.HyphenateCaps = !ParseBoolValue(reader);
                    break;
                case 34:
                    document.Settings.EnabledOption = ParseBoolValue(reader);
                    break;
                case 35:
                    document.Settings.InvertedOption = !ParseBoolValue(reader);
                    break;
                default:
                    // skipRead is set so that no Read follows the capture. The loop therefore
                    // continues from wherever CaptureNodeToStream leaves the reader.
                    document.DocxProps2010.Add(CaptureNodeToStream(reader));
                    skipRead = true;
                    break;
            }
            if (!skipRead)
            {
                reader.Read();
            }
        }
        // When no background element appeared among the settings, the background type is set to
        // NoBackground, which replaces any value set before.
        if (!hasBackgroundShape)
        {
            document.Background.Type = WelriTec.Documents.BackgroundType.NoBackground;
        }
    }

    /// <summary>
    /// Copies each attribute of the current element into the settings map, keyed by its local name.
    /// A name already in the map is overwritten, so the last value read wins.
    /// </summary>
    private void ReadUnknownAttributes(System.Xml.XmlReader reader)
    {
        for (int i = 0; i < reader.AttributeCount; i++)
        {
            // Moving to the attributes leaves the reader on the last one. The caller's next Read
            // then moves on to the node after the element.
            reader.MoveToAttribute(i);
            string text = reader.LocalName;
            // The value is fetched by local name in a fixed namespace, not from the attribute node
            // the reader is positioned on.
            string attribute = reader.GetAttribute(text, attributeNames[WelriTec.BookmarkStart.b("", 18)]);
            if (document.Settings.GetAttributeMap().ContainsKey(text))
            {
                document.Settings.GetAttributeMap()[text] = attribute;
            }
            else
            {
                document.Settings.GetAttributeMap().Add(text, attribute);
            }
        }
    }

    /// <summary>
    /// Parses a theme-font part from a stream. It checks the root element's name and then reads
    /// locale IDs into document.ThemeFontLanguage.
    /// </summary>
    private void ReadThemeFonts(System.IO.Stream stream)
    {
        // The stream is rewound before parsing, so it must support seeking. Setting Position on a
        // non-seekable stream throws.
        stream.Position = 0L;
        System.Xml.XmlReader reader = XmlReaderFactory.Create(stream);
        if (reader == null)
        {
            throw new System.Exception(WelriTec.BookmarkStart.b("", 10));
        }
        // Skips the XML declaration, whitespace and other nodes that come before the root element.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        // Two root names are accepted. Any other name throws an XmlException whose message ends
        // with that name.
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 10) && reader.LocalName != WelriTec.BookmarkStart.b("", 10))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 10) + reader.LocalName);
        }
        // An empty root element has no content to read, so the method returns without changing
        // ThemeFontLanguage.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // ReadToNextSibling searches the siblings of the node the reader is on, by local name and
        // namespace. Only when a match is found are its locale attributes read.
        if (reader.ReadToNextSibling(WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]))
        {
            ReadLocaleIds(reader, document.ThemeFontLanguage);
        }
    }
}
