internal partial class DocxReader : System.IDisposable {
    #region Methods
    
    private void ProcessSettingsPackage(OpcPackage package) {
        int i = 6;
        // The folder is looked up again before each group of reads because the variable is
        // reassigned. Each part is read only when its exact key is present in the container's file
        // or link map.
        PartContainer folder = package.GetFolder2(WelriTec.BookmarkStart.b("", i));
        if (folder.EnsureFiles().ContainsKey(WelriTec.BookmarkStart.b("", i))) {
            LoadTheme(folder.EnsureFiles()[WelriTec.BookmarkStart.b("", i)].GetStream());
        }
        folder = package.GetFolder2(WelriTec.BookmarkStart.b("", i));
        // The link map is checked here instead of the file map. When the fixed key is missing, a
        // second key is built from documentPartName.
        if (folder.EnsureLinks().ContainsKey(WelriTec.BookmarkStart.b("", i))) {
            ContentPart entry = folder.EnsureLinks()[WelriTec.BookmarkStart.b("", i)];
            Load(entry.GetStream());
        }
        else if (!string.IsNullOrEmpty(documentPartName)) {
            // The fallback key is a fixed prefix, then documentPartName with one fixed substring
            // removed, then a fixed suffix. It is loaded only if that exact key exists among the
            // links.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(WelriTec.BookmarkStart.b("", i));
            builder.Append(documentPartName.Replace(WelriTec.BookmarkStart.b("", i), string.Empty));
            builder.Append(WelriTec.BookmarkStart.b("", i));
            string entryName = builder.ToString();
            if (folder.EnsureLinks().ContainsKey(entryName)) {
                ContentPart filteredEntry = folder.EnsureLinks()[entryName];
                Load(filteredEntry.GetStream());
            }
        }
        folder = package.GetFolder2(WelriTec.BookmarkStart.b("", i));
        // Settings options are reset before LoadSettings runs, and the reset happens even when
        // this folder has no settings part.
        if (document.Settings != null) {
            document.Settings.GetOptions().Reset();
        }
        if (folder.EnsureFiles().ContainsKey(WelriTec.BookmarkStart.b("", i))) {
            LoadSettings(folder.EnsureFiles()[WelriTec.BookmarkStart.b("", i)].GetStream());
        }
        if (folder.EnsureFiles().ContainsKey(WelriTec.BookmarkStart.b("", i))) {
            ReadFontTable(folder.EnsureFiles()[WelriTec.BookmarkStart.b("", i)].GetStream());
        }
        if (folder.EnsureFiles().ContainsKey(WelriTec.BookmarkStart.b("", i))) {
            ReadDocumentParts(folder.EnsureFiles()[WelriTec.BookmarkStart.b("", i)].GetStream());
        }
        if (folder.EnsureFiles().ContainsKey(WelriTec.BookmarkStart.b("", i))) {
            DocumentPart part = folder.EnsureFiles()[WelriTec.BookmarkStart.b("", i)];
            // Numbering is parsed only when the part has a non-null, non-empty stream. The shared
            // xmlReader field is reassigned here and closed once ReadNumbering returns.
            if (part != null && part.GetStream() != null && part.GetStream().Length > 0L) {
                xmlReader = XmlReaderFactory.Create(part.GetStream());
                ReadNumbering(xmlReader);
                xmlReader.Close();
            }
        }
        if (folder.EnsureFiles().ContainsKey(WelriTec.BookmarkStart.b("", i))) {
            LoadDocument(folder.EnsureFiles()[WelriTec.BookmarkStart.b("", i)].GetStream());
        }
        if (folder.EnsureFiles().ContainsKey(WelriTec.BookmarkStart.b("", i))) {
            ReadWebSettings(folder.EnsureFiles()[WelriTec.BookmarkStart.b("", i)].GetStream());
        }
        // Every file name is tested. A name is read as a document when documentPartName contains
        // it as a substring, so a short name can match a longer part name. It is also read when it
        // equals one fixed name. Because of the else-if, a name matching both tests is read only
        // once.
        foreach (string name in folder.EnsureFiles().Keys) {
            if (!string.IsNullOrEmpty(documentPartName) && documentPartName.Contains(name)) {
                ReadDocument(folder.EnsureFiles()[name].GetStream());
            }
            else if (name == WelriTec.BookmarkStart.b("", i)) {
                ReadDocument(folder.EnsureFiles()[name].GetStream());
            }
        }
        // Page setup is applied after the document reads above, so it works on the sections those
        // reads produced.
        ApplyPageSetup();
        if (folder.EnsureFiles().ContainsKey(WelriTec.BookmarkStart.b("", i))) {
            SetVbaProject(folder.EnsureFiles()[WelriTec.BookmarkStart.b("", i)].GetStream());
        }
        if (folder.EnsureFiles().ContainsKey(WelriTec.BookmarkStart.b("", i))) {
            ReadVbaData(folder.EnsureFiles()[WelriTec.BookmarkStart.b("", i)].GetStream());
        }
        // Tab positions are fixed last because they depend on the paragraphs list and each
        // section's page setup.
        ApplyParagraphTabs();
    }
    
    /// <summary>
    /// Only positional tabs are moved. A right tab goes to the client width and a centered tab goes
    /// to half of it; other justifications keep their position. With a client width of 468, a right
    /// tab becomes 468 and a centered tab becomes 234. Nothing happens when paragraphs is null or
    /// empty.
    /// </summary>
    private void ApplyParagraphTabs() {
        if (paragraphs == null || paragraphs.Count <= 0) {
            return;
        }
        WelriTec.Section section = null;
        float clientWidth = 0f;
        foreach (WelriTec.Documents.Paragraph paragraph in paragraphs) {
            WelriTec.Collections.TabCollection tabs = paragraph.Format.Tabs;
            foreach (WelriTec.Tab tab in tabs) {
                if (!tab.IsPTab) {
                    continue;
                }
                // The section comes from the first paragraph that has a positional tab. Its client
                // width is then reused for every later paragraph, including paragraphs that belong
                // to other sections.
                if (section == null) {
                    section = paragraph.GetOwnerSection();
                    clientWidth = section.PageSetup.ClientWidth;
                }
                switch (tab.Justification) {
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
    
    /// <summary>
    /// GutterAtTop is set on every section. The three border flags are copied only for sections
    /// whose border offset is measured from text.
    /// </summary>
    private void ApplyPageSetup() {
        int i = 2;
        foreach (WelriTec.Section section in document.Sections) {
            section.PageSetup.GutterAtTop = HasSectionsLoaded;
            if (section.PageSetup.PageBorderOffsetFrom == WelriTec.PageBorderOffsetFrom.Text) {
                section.PageSetup.AlignBordersAndEdges = ShouldSkipSection;
                section.PageSetup.PageBorderIncludeFooter = IsCompatibilityMode;
                section.PageSetup.PageBorderIncludeHeader = HasPendingNode;
            }
            string spacing = ThemeFontName;
            // A null value skips only the character-spacing step for this section. A value
            // matching none of the three fixed strings leaves CharacterSpacingControl unchanged.
            if (spacing == null) {
                continue;
            }
            if (spacing == WelriTec.BookmarkStart.b("", i)) {
                section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.doNotCompress;
            }
            else if (spacing == WelriTec.BookmarkStart.b("", i)) {
                section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuation;
            }
            else if (spacing == WelriTec.BookmarkStart.b("", i)) {
                section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuationAndJapaneseKana;
            }
        }
        // The odd/even header flag is set only on the first section, and only when at least one
        // section exists.
        if (HasHeaderFooterSection && document.Sections.Count != 0) {
            document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
        }
    }
    
    /// <summary>
    /// The part is resolved through document.DocxPackage, not through a package argument. Its entry
    /// is removed from the file map before its stream is closed. A name that is not present is
    /// ignored.
    /// </summary>
    private void ReloadPart(string partName, string folderPath) {
        PartContainer folder = document.DocxPackage.GetFolder2(folderPath);
        if (folder.EnsureFiles().ContainsKey(partName)) {
            DocumentPart part = folder.EnsureFiles()[partName];
            folder.EnsureFiles().Remove(partName);
            part.GetStream().Close();
        }
    }
    
    private void ReadWebSettings(System.IO.Stream stream) {
        int i = 6;
        // The stream is rewound because earlier reads may have left its position elsewhere.
        stream.Position = 0L;
        System.Xml.XmlReader xmlReader = XmlReaderFactory.Create(stream);
        if (xmlReader == null) {
            throw new System.Exception(WelriTec.BookmarkStart.b("", i));
        }
        // Non-element nodes before the root, such as the XML declaration, are skipped.
        while (xmlReader.NodeType != System.Xml.XmlNodeType.Element) {
            xmlReader.Read();
        }
        // The root must carry one of two fixed local names. Otherwise an XmlException is thrown
        // with the unexpected name appended to its message.
        if (xmlReader.LocalName != WelriTec.BookmarkStart.b("", i) && xmlReader.LocalName != WelriTec.BookmarkStart.b("", i)) {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", i) + xmlReader.LocalName);
        }
        // An empty root returns before WebSettings is created, so document.WebSettings can remain
        // null in that case.
        if (xmlReader.IsEmptyElement) {
            return;
        }
        // EnterNamespace is paired with the PopNamespace at the end. An exception thrown between
        // the two skips the pop.
        EnterNamespace(xmlReader, WelriTec.BookmarkStart.b("", i));
        if (document.WebSettings == null) {
            document.WebSettings = new WebSettings(document);
        }
        // This Read moves the reader past the root start tag so the element loop begins on its
        // children.
        xmlReader.Read();
        ReadWebSettingsElement(xmlReader, WelriTec.BookmarkStart.b("", i));
        PopNamespace();
    }
    
    private void ReadWebSettingsElement(System.Xml.XmlReader xmlReader, string endElement) {
        int i = 14;
        // The loop ends at the first node whose local name equals endElement, whatever its node
        // type. Each pass advances exactly one node through the Read at the bottom.
        while (xmlReader.LocalName != endElement) {
            if (xmlReader.NodeType != System.Xml.XmlNodeType.Element) {
                xmlReader.Read();
                continue;
            }
            string name = xmlReader.LocalName;
            int index;
            if (name != null) {
                // The name-to-index table is built once, on first use, and stored in
                // KeywordTables.TokenTable052. Later calls reuse it. Names not in the table are
                // skipped.
                if (KeywordTables.TokenTable052 == null) {
                    System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(10);
                    table.Add(WelriTec.BookmarkStart.b("", i), 0);
                    table.Add(WelriTec.BookmarkStart.b("", i), 1);
                    table.Add(WelriTec.BookmarkStart.b("", i), 2);
                    table.Add(WelriTec.BookmarkStart.b("", i), 3);
                    table.Add(WelriTec.BookmarkStart.b("", i), 4);
                    table.Add(WelriTec.BookmarkStart.b("", i), 5);
                    table.Add(WelriTec.BookmarkStart.b("", i), 6);
                    table.Add(WelriTec.BookmarkStart.b("", i), 7);
                    table.Add(WelriTec.BookmarkStart.b("", i), 8);
                    table.Add(WelriTec.BookmarkStart.b("", i), 9);
                    KeywordTables.TokenTable052 = table;
                }
                if (KeywordTables.TokenTable052.TryGetValue(name, out index)) {
                    switch (index) {
                        case 4:
                            document.WebSettings.Ready = ReadToggleValue(xmlReader);
                            break;
                        case 5:
                            document.WebSettings.Locked = ReadToggleValue(xmlReader);
                            break;
                        case 0:
                            // FindElement moves the reader to a nested element before the margin
                            // values are read from it. Case 1 reads them from the current element
                            // instead.
                            FindElement(xmlReader, WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
                            document.WebSettings.Helper.Apply(ReadMarginSettings(xmlReader, 0));
                            break;
                        case 8:
                            document.WebSettings.Dpi = ReadIntAttribute(xmlReader, 0);
                            break;
                        case 9:
                            // The attribute is looked up with a namespace URI taken from
                            // namespaceUris. That lookup needs the matching prefix to have been
                            // registered earlier.
                            document.WebSettings.Resolution = document.WebSettings.ParseResolution(xmlReader.GetAttribute(WelriTec.BookmarkStart.b("", i), namespaceUris[WelriTec.BookmarkStart.b("", i)]));
                            break;
                        case 1:
                            document.WebSettings.Helper.Apply(ReadMarginSettings(xmlReader, 0));
                            break;
                        case 3:
                            document.WebSettings.Visible = ReadToggleValue(xmlReader);
                            break;
                        case 2:
                            document.WebSettings.Enabled = ReadToggleValue(xmlReader);
                            // After the toggle value is read, the element's attributes are scanned
                            // and only one fixed name sets Target. The reader is left on an
                            // attribute, and the Read below moves on from there.
                            while (xmlReader.MoveToNextAttribute()) {
                                if (xmlReader.LocalName == WelriTec.BookmarkStart.b("", i)) {
                                    document.WebSettings.Target = ParseWebTarget(xmlReader.Value);
                                }
                            }
                            break;
                        case 6:
                            document.WebSettings.Hidden = ReadToggleValue(xmlReader);
                            break;
                        case 7:
                            document.WebSettings.Modified = ReadToggleValue(xmlReader);
                            break;
                    }
                }
            }
            xmlReader.Read();
        }
    }
    #endregion
}
