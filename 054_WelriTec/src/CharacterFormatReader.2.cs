/*
 * Reads parts from a package folder tree into the document model in a fixed order, then adjusts
 * sections and paragraph tabs. ApplyPackageSettings looks up one folder node and checks it for
 * keyed files and links. Each stream it finds goes to its own reader: themes, then settings, then
 * further parts, list definitions through the shared xmlReader field, web settings and the body
 * parts. Afterwards ApplySectionPageSetup copies flags collected while reading into the sections,
 * and AdjustParagraphTabs places position tabs against a section's client width. LoadWebSettings
 * and ReadWebSettingsElement parse web settings using a key table that is built on first use, and
 * ReleasePart removes a part and closes its stream.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;

internal partial class CharacterFormatReader : IDisposable
{
    #region methods

    #region Document
    /// <summary>
    /// Order matters here: options are reset only after themes and settings are loaded, and the
    /// section and tab passes run only after the document parts have filled in Sections and
    /// paragraphs.
    /// </summary>
    private void ApplyPackageSettings(FolderTree folderTree)
    {
        // Themes come first, from the same folder key that every later lookup in this method uses.
        FolderNode node = folderTree.FindNode(WelriTec.BookmarkStart.b("", 68));
        if (node.Files().ContainsKey(WelriTec.BookmarkStart.b("", 67)))
        {
            LoadThemes(node.Files()[WelriTec.BookmarkStart.b("", 67)].GetStream());
        }

        node = folderTree.FindNode(WelriTec.BookmarkStart.b("", 68));
        // A settings link under the default key wins; the prefixed link name is tried only when
        // that link is absent and ignoredPrefix is non-empty.
        if (node.Links().ContainsKey(WelriTec.BookmarkStart.b("", 75)))
        {
            EntryLink settingsLink = node.Links()[WelriTec.BookmarkStart.b("", 75)];
            LoadSettingsStream(settingsLink.GetStream());
        }
        else if (!string.IsNullOrEmpty(this.ignoredPrefix))
        {
            // The link name is a fixed leading piece, then the prefix with every occurrence of
            // that piece removed, then a fixed trailing piece, so a prefix that already holds the
            // leading piece does not repeat it.
            StringBuilder bkNameBuilder = new StringBuilder();
            bkNameBuilder.Append(WelriTec.BookmarkStart.b("", 77));
            bkNameBuilder.Append(this.ignoredPrefix.Replace(WelriTec.BookmarkStart.b("", 77), string.Empty));
            bkNameBuilder.Append(WelriTec.BookmarkStart.b("", 78));

            string bkname = bkNameBuilder.ToString();
            if (node.Links().ContainsKey(bkname))
            {
                EntryLink prefixedLink = node.Links()[bkname];
                LoadSettingsStream(prefixedLink.GetStream());
            }
        }

        node = folderTree.FindNode(WelriTec.BookmarkStart.b("", 68));
        // Options go back to defaults before the remaining parts are read, so values loaded from
        // those parts start from a clean state; this is skipped when Settings is null.
        if (document.Settings != null)
        {
            document.Settings.GetOptions().Reset();
        }

        if (node.Files().ContainsKey(WelriTec.BookmarkStart.b("", 79)))
        {
            ReadFromStream(node.Files()[WelriTec.BookmarkStart.b("", 79)].GetStream());
        }

        if (node.Files().ContainsKey(WelriTec.BookmarkStart.b("", 83)))
        {
            ReadFontInfo(node.Files()[WelriTec.BookmarkStart.b("", 83)].GetStream());
        }

        if (node.Files().ContainsKey(WelriTec.BookmarkStart.b("", 98)))
        {
            ReadDocumentStream(node.Files()[WelriTec.BookmarkStart.b("", 98)].GetStream());
        }

        if (node.Files().ContainsKey(WelriTec.BookmarkStart.b("", 82)))
        {
            ContentPart listPart = node.Files()[WelriTec.BookmarkStart.b("", 82)];
            // A missing or zero-length list stream is skipped rather than opening a reader on it;
            // the shared xmlReader field is closed once the definitions are read.
            if (listPart != null && listPart.GetStream() != null && listPart.GetStream().Length > 0)
            {
                xmlReader = XmlReaderFactory.CreateReader(listPart.GetStream());
                ReadListDefinitions(xmlReader);
                xmlReader.Close();
            }
        }

        if (node.Files().ContainsKey(WelriTec.BookmarkStart.b("", 81)))
        {
            LoadFromStream(node.Files()[WelriTec.BookmarkStart.b("", 81)].GetStream());
        }

        if (node.Files().ContainsKey(WelriTec.BookmarkStart.b("", 80)))
        {
            LoadWebSettings(node.Files()[WelriTec.BookmarkStart.b("", 80)].GetStream());
        }

        // Every file key is checked: a key is read as a document when ignoredPrefix contains it as
        // a substring, or when it equals the folder's own key.
        foreach (string s in node.Files().Keys)
        {
            if (!string.IsNullOrEmpty(this.ignoredPrefix) && this.ignoredPrefix.Contains(s))
            {
                ReadDocument(node.Files()[s].GetStream());
            }
            else if (s != null && s == WelriTec.BookmarkStart.b("", 68))
            {
                ReadDocument(node.Files()[s].GetStream());
            }
        }

        // Runs after the document parts so that document.Sections and the page flags gathered
        // during reading are available.
        ApplySectionPageSetup();

        if (node.Files().ContainsKey(WelriTec.BookmarkStart.b("", 84)))
        {
            SetVbaProject(node.Files()[WelriTec.BookmarkStart.b("", 84)].GetStream());
        }

        if (node.Files().ContainsKey(WelriTec.BookmarkStart.b("", 99)))
        {
            ReadMainPart(node.Files()[WelriTec.BookmarkStart.b("", 99)].GetStream());
        }

        if (paragraphs != null)
        {
            AdjustParagraphTabs();
        }

    }

    /// <summary>
    /// Only tabs with IsPTab set are moved. Centered ones go to half the client width and right
    /// ones to the full width, so a width of 468 gives 234 and 468. Other justifications keep their
    /// position. The width is read once, from the owner section of the first paragraph that has
    /// such a tab, and reused for all later paragraphs.
    /// </summary>
    private void AdjustParagraphTabs()
    {
        if (paragraphs == null || paragraphs.Count <= 0)
        {
            return;
        }

        WelriTec.Section section = null;
        float clientWidth = 0f;
        foreach (WelriTec.Documents.Paragraph paragraph in paragraphs)
        {
            WelriTec.Collections.TabCollection tabs = paragraph.Format.Tabs;
            foreach (WelriTec.Tab tab in tabs)
            {
                if (!tab.IsPTab)
                {
                    continue;
                }
                if (section == null)
                {
                    section = paragraph.GetOwnerSection();
                    clientWidth = section.PageSetup.ClientWidth;
                }
                switch (tab.Justification)
                {
                    case WelriTec.Documents.TabJustification.Centered:
                        tab.Position = clientWidth / 2f;
                        break;
                    case WelriTec.Documents.TabJustification.Right:
                        tab.Position = clientWidth;
                        break;
                }
            }
        }
    }
    #endregion

    #region Section

    #region page and  header & footer

    /// <summary>
    /// Copies values held by the reader into each section. GutterAtTop is set every time; the
    /// border flags are set only when borders are measured from the text. The spacing mode changes
    /// only when pendingText3 matches one of three known values, and otherwise the section keeps
    /// its current mode.
    /// </summary>
    private void ApplySectionPageSetup()
    {            
        foreach (WelriTec.Section section in document.Sections)
        {
            string value;
            section.PageSetup.GutterAtTop = gutterAtTop;
            if (section.PageSetup.PageBorderOffsetFrom == WelriTec.Documents.PageBorderOffsetFrom.Text)
            {
                section.PageSetup.AlignBordersAndEdges = this.alignBordersAndEdges;
                section.PageSetup.PageBorderIncludeFooter = this.hasHeader;
                section.PageSetup.PageBorderIncludeHeader = this.hasBookmarksFlag;
            }
            value = pendingText3;
            if (value == WelriTec.BookmarkStart.b("", 85))
            {
                section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.doNotCompress;
            }
            else if (value == WelriTec.BookmarkStart.b("", 86))
            {
                section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuation;
            }
            else if (value == WelriTec.BookmarkStart.b("", 87))
            {
                section.PageSetup.CharacterSpacingControl = WelriTec.CharacterSpacing.compressPunctuationAndJapaneseKana;
            }
        }

        // Only the first section gets separate odd and even headers and footers, and only when
        // hasTrackChangesFlag is set.
        if (hasTrackChangesFlag && document.Sections.Count > 0)
        {
            document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
        }
    }
    #endregion


    #endregion

    #region Web Settings
    /// <summary>
    /// load web settings from the document
    /// </summary>
    /// <param name="stream">The source data</param>
    private void LoadWebSettings(Stream stream)
    {
        // Rewinds so that parsing starts at the beginning whatever the stream's current position
        // is.
        stream.Position = 0;

        XmlReader reader = XmlReaderFactory.CreateReader(stream);
        if (reader == null)
        {
            throw new Exception(WelriTec.BookmarkStart.b("", 5));
        }

        // Steps past declarations, whitespace and comments to reach the root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != WelriTec.BookmarkStart.b("", 5) && reader.LocalName != WelriTec.BookmarkStart.b("", 5))
        {
            throw new XmlException(WelriTec.BookmarkStart.b("", 5) + reader.LocalName);
        }

        // An empty root has no child settings, so WebSettings is left as it is, which may be null.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // EnterNamespace is paired with the ExitNamespace call at the end; the child elements are
        // read between the two.
        EnterNamespace(reader, WelriTec.BookmarkStart.b("", 5));
        if (document.WebSettings == null)
        {
            // Created on demand so that the setters called in ReadWebSettingsElement always have a
            // target.
            document.WebSettings = new WebSettingsModel(document);
        }
        // Moves past the root start tag so the loop begins at the root's first child.
        reader.Read();
        ReadWebSettingsElement(reader, WelriTec.BookmarkStart.b("", 5));
        ExitNamespace();
    }

    /// <summary>
    /// Walks nodes until one has the local name WBSettingStart, which is the root's closing tag.
    /// Non-element nodes are skipped. Each element name is mapped through
    /// LookupTables.WebSettingsKeys to a case index, and names not in the table are ignored. After
    /// each handled element the reader advances one node.
    /// </summary>
    private void ReadWebSettingsElement(XmlReader reader, string WBSettingStart)
    {

        while (reader.LocalName != WBSettingStart)
        {

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string webAttrKey = reader.LocalName;
            if (webAttrKey != null)
            {
                // The table is static and shared, so it is built once and later readers reuse it.
                // Each name maps to the case number handled in the switch below.
                if (LookupTables.WebSettingsKeys == null)
                {
                    Dictionary<string, int> wbKeys = new Dictionary<string, int>(10);
                    {
                        wbKeys.Add(WelriTec.BookmarkStart.b("", 90), 0);
                        wbKeys.Add(WelriTec.BookmarkStart.b("", 91), 1);
                        wbKeys.Add(WelriTec.BookmarkStart.b("", 92), 2);
                        wbKeys.Add(WelriTec.BookmarkStart.b("", 81), 3);
                        wbKeys.Add(WelriTec.BookmarkStart.b("", 80), 4);
                        wbKeys.Add(WelriTec.BookmarkStart.b("", 93), 5);
                        wbKeys.Add(WelriTec.BookmarkStart.b("", 94), 6);
                        wbKeys.Add(WelriTec.BookmarkStart.b("", 2), 7);
                        wbKeys.Add(WelriTec.BookmarkStart.b("", 95), 8);
                        wbKeys.Add(WelriTec.BookmarkStart.b("", 96), 9);

                    }
                    LookupTables.WebSettingsKeys = wbKeys;
                }

                if (LookupTables.WebSettingsKeys.TryGetValue(webAttrKey, out int i))
                {
                    switch (i)
                    {
                        case 0:
                            {
                                // Unlike case 1, this case first moves to a named child element
                                // and reads the border there.
                                MoveToNamedElement(reader, WelriTec.BookmarkStart.b("", 88), WelriTec.BookmarkStart.b("", 88));
                                document.WebSettings.GetFrames().Add(ReadBorder(reader, 0));
                                break;
                            }
                        case 1:
                            document.WebSettings.GetFrames().Add(ReadBorder(reader, 0));
                            break;
                        case 2:
                            document.WebSettings.SetOptimizeForBrowser(ShouldSkipElement(reader));
                            // After the flag is taken from the element itself, its remaining
                            // attributes are scanned for the browser target.
                            while (reader.MoveToNextAttribute())
                            {
                                if (reader.LocalName == WelriTec.BookmarkStart.b("", 97))
                                {
                                    document.WebSettings.SetBrowserTarget(ParseAttributeKind(reader.Value));
                                }
                            }
                            break;
                        case 3:
                            document.WebSettings.SetRelyOnVml(ShouldSkipElement(reader));
                            break;
                        case 4:
                            document.WebSettings.SetAllowPng(ShouldSkipElement(reader));
                            break;
                        case 5:
                            document.WebSettings.SetDoNotRelyOnCss(ShouldSkipElement(reader));
                            break;
                        case 6:
                            document.WebSettings.SetDoNotSaveAsSingleFile(ShouldSkipElement(reader));
                            break;
                        case 7:
                            document.WebSettings.SetDoNotOrganizeInFolder(ShouldSkipElement(reader));
                            break;
                        case 8:
                            document.WebSettings.SetPixelsPerInch(ReadIntAttribute(reader, 0));
                            break;
                        case 9:
                            {
                                // The attribute is read in the namespace that namespaceUris holds
                                // under the same key as the attribute's local name; the model then
                                // turns the name into an encoding.
                                string encodingName = reader.GetAttribute(WelriTec.BookmarkStart.b("", 89), namespaceUris[WelriTec.BookmarkStart.b("", 89)]);
                                document.WebSettings.SetEncoding(document.WebSettings.GetEncoding(encodingName));
                                break;
                            }
                        default:
                            break;
                    }
                }
            }

            reader.Read();
        }
    }



    #endregion

    #region Parts
    /// <summary>
    /// Remove a part from the package folder and close its stream
    /// </summary>
    /// <param name="partName">Part name</param>
    /// <param name="folderName">Folder name</param>
    private void ReleasePart(string partName, string folderName)
    {
        // Does nothing when the folder has no part of that name. The part is removed from the
        // folder before its stream is closed, so the folder never keeps a part whose stream is
        // closed.
        FolderNode folder = document.DocxPackage.FindNode(folderName);
        if (folder.Files().ContainsKey(partName))
        {
            ContentPart bkInfo = folder.Files()[partName];
            folder.Files().Remove(partName);
            bkInfo.GetStream().Close();
            bkInfo = null;
        }

    }
    #endregion

    #endregion
}
