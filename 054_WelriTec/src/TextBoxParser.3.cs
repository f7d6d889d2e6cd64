/*
 * Reads parts out of an OPC package in a fixed order and then shapes the document model from what
 * was read. ReadSettings passes part streams from three package containers to the reader methods.
 * After that it calls ApplyPageSettings, which copies field values into every section's page
 * setup, and then AdjustTabPositions, which places PTab tabs using the owning section's client
 * width. ReadWebSettings checks the root element, creates the WebSettings model if it is missing,
 * and passes each child element to ReadWebSetting. That method maps child names to handlers
 * through a lookup table built once and cached. RemovePart detaches one named part from a
 * container and closes its stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

/// <summary>
/// WordDocxReader,Reader word 2007 settings info.
/// </summary>
internal partial class TextBoxParser : IDisposable
{
    #region read settings part
    private void ReadSettings(OpcPackage package)
    {
        // Each lookup checks that the part exists before reading it, so a package that lacks a
        // part simply skips that step.
        PartContainer container = package.GetContainer("");
        if (container.GetParts().ContainsKey(""))
        {
            LoadTheme(container.GetParts()[""].GetStream());
        }

        container = package.GetContainer("");
        if (container.GetContentParts().ContainsKey(""))
        {
            // A direct mapping part takes priority, and the name built from lastFontName is tried
            // only when that part is absent.
            ContentPart mappingPart = container.GetContentParts()[""];
            ReadMappingsFromStream(mappingPart.GetStream());
        }
        else if (!string.IsNullOrEmpty(lastFontName))
        {
            // Builds a part name from lastFontName with some characters stripped out, then reads
            // mappings only if a part with that name exists.
            StringBuilder builder = new StringBuilder();
            builder.Append("");
            builder.Append(lastFontName.Replace("", string.Empty));
            builder.Append("");
            string fontPartName = builder.ToString();
            if (container.GetContentParts().ContainsKey(fontPartName))
            {
                ContentPart fontPart = container.GetContentParts()[fontPartName];
                ReadMappingsFromStream(fontPart.GetStream());
            }
        }

        container = package.GetContainer("");
        if (document.Settings != null)
        {
            // The options are reset before any section or document part is parsed, so values left
            // from earlier reading do not carry into this document.
            document.Settings.GetOptions().Reset();
        }
        if (container.GetParts().ContainsKey(""))
        {
            ParseSections(container.GetParts()[""].GetStream());
        }
        if (container.GetParts().ContainsKey(""))
        {
            ReadFontTable(container.GetParts()[""].GetStream());
        }
        if (container.GetParts().ContainsKey(""))
        {
            ReadStream(container.GetParts()[""].GetStream());
        }
        if (container.GetParts().ContainsKey(""))
        {
            DocumentPart numberingPart = container.GetParts()[""];
            // An absent or zero-length numbering stream is skipped, because creating an XML reader
            // on it would fail. The shared xmlReader field is reassigned here and closed straight
            // after ReadNumbering.
            if (numberingPart != null && numberingPart.GetStream() != null &&
                numberingPart.GetStream().Length > 0L)
            {
                xmlReader = DocumentIoHelpers.CreateXmlReader(numberingPart.GetStream());
                ReadNumbering(xmlReader);
                xmlReader.Close();
            }
        }
        if (container.GetParts().ContainsKey(""))
        {
            LoadDocument(container.GetParts()[""].GetStream());
        }
        if (container.GetParts().ContainsKey(""))
        {
            ReadWebSettings(container.GetParts()[""].GetStream());
        }

        // Reads every part whose name occurs inside lastFontName, plus the one fixed name. Because
        // of the else-if, a part that matches both tests is read only once.
        foreach (string partName in container.GetParts().Keys)
        {
            if (!string.IsNullOrEmpty(lastFontName) && lastFontName.Contains(partName))
            {
                ReadPartStream(container.GetParts()[partName].GetStream());
            }
            else if (partName == "")
            {
                ReadPartStream(container.GetParts()[partName].GetStream());
            }
        }

        // Runs after the parts above have been read, so it copies the fields as that reading left
        // them. Tab adjustment comes last because it needs each section's final client width.
        ApplyPageSettings();
        if (container.GetParts().ContainsKey(""))
        {
            ReadVbaProject(container.GetParts()[""].GetStream());
        }
        if (container.GetParts().ContainsKey(""))
        {
            ReadDocumentRoot(container.GetParts()[""].GetStream());
        }
        AdjustTabPositions();
    }

    private void AdjustTabPositions()
    {
        // A null or empty paragraph list means there are no tabs to place.
        if (paragraphs == null || paragraphs.Count <= 0)
        {
            return;
        }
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
                // The section and its client width are taken once, from the first paragraph that
                // has a PTab, and reused for all later paragraphs.
                if (section == null)
                {
                    section = paragraph.GetOwnerSection();
                    clientWidth = section.PageSetup.ClientWidth;
                }
                // For example, a client width of 468 puts a centered tab at 234 and a right tab at
                // 468. Other justifications keep their position.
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

    //<w:characterSpacingControl  w:val="compressPunctuationAndJapaneseKana"/>
    //<w:characterSpacingControl w:val="compressPunctuation"/>
    private void ApplyPageSettings()
    {
        foreach (Section section in document.Sections)
        {
            section.PageSetup.GutterAtTop = embedFonts;
            // The three border flags are applied only to sections whose page border is measured
            // from the text.
            if (section.PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
            {
                section.PageSetup.AlignBordersAndEdges = alignBordersAndEdges;
                section.PageSetup.PageBorderIncludeFooter = isKeepNext;
                section.PageSetup.PageBorderIncludeHeader = hasDocxProps;
            }
            // Any value of currentKey other than these three leaves CharacterSpacingControl
            // unchanged.
            switch (currentKey)
            {
                case "doNotCompress":
                    section.PageSetup.CharacterSpacingControl = CharacterSpacing.doNotCompress;
                    break;

                case "compressPunctuation":
                    section.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
                    break;

                case "compressPunctuationAndJapaneseKana":
                    section.PageSetup.CharacterSpacingControl =
                        CharacterSpacing.compressPunctuationAndJapaneseKana;
                    break;
            }
        }

        // When hasBackgroundShape is set and at least one section exists, only the first section
        // gets separate odd and even headers and footers.
        if (!hasBackgroundShape || document.Sections.Count == 0)
        {
            return;
        }
        document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
    }

    private void RemovePart(string partName, string containerName)
    {
        PartContainer container = document.DocxPackage.GetContainer(containerName);
        // A part name that is not present makes the call do nothing.
        if (!container.GetParts().ContainsKey(partName))
        {
            return;
        }
        DocumentPart part = container.GetParts()[partName];
        // The part is removed from the container before its stream is closed, so the container
        // never holds a part whose stream is closed.
        container.GetParts().Remove(partName);
        part.GetStream().Close();
        part = null;
    }

    private void ReadWebSettings(Stream stream)
    {
        // The stream is rewound first so it is read from the start even if it has been read
        // before.
        stream.Position = 0L;
        XmlReader settingReader = DocumentIoHelpers.CreateXmlReader(stream);
        if (settingReader == null)
        {
            throw new Exception(("w:settings"));
        }
        // Skips the declaration, whitespace and comments until the reader reaches the root
        // element.
        while (settingReader.NodeType != XmlNodeType.Element)
        {
            settingReader.Read();
        }
        if (settingReader.LocalName != ("w:settings"))
        {
            throw new XmlException(("w:settings") + settingReader.LocalName);
        }
        // An empty root has no children, so the method returns without creating a WebSettings
        // model.
        if (settingReader.IsEmptyElement)
        {
            return;
        }
        // EnterNamespace and ExitNamespace bracket the child loop so the namespace state applies
        // only while the children are read.
        EnterNamespace(settingReader, ("w:settings"));
        if (document.WebSettings == null)
        {
            document.WebSettings = new WebSettingsModel(document);
        }
        // Moves past the root's start tag so the loop begins on its first child.
        settingReader.Read();
        ReadWebSetting(settingReader, ("w:settings"));
        ExitNamespace();
    }

    private void ReadWebSetting(XmlReader settingReader, string tagString)
    {
        // Loops until the reader reaches a node whose local name equals tagString. Non-element
        // nodes are skipped, and the reader moves on after each element.
        while (settingReader.LocalName != tagString)
        {
            if (settingReader.NodeType != XmlNodeType.Element)
            {
                settingReader.Read();
                continue;
            }
            string tagName = settingReader.LocalName;
            if (tagName != null)
            {
                // The ten names map to the ids 0 through 9. The table is built on first use and
                // kept in LookupTables, so later calls reuse it. Names that are not in the table
                // are ignored.
                if (LookupTables.WebSettingKeys == null)
                {
                    Dictionary<string, int> keys = new Dictionary<string, int>(10);
                    keys.Add("_GoBack", 0);
                    keys.Add("HYPERLINK", 1);
                    keys.Add("w:p", 2);
                    keys.Add("custum", 3);
                    keys.Add("w:tbl", 4);
                    keys.Add("w:t", 5);
                    keys.Add("w:body", 6);
                    keys.Add("w:footnote", 7);
                    keys.Add("w:r", 8);
                    keys.Add("w:tr", 9);
                    LookupTables.WebSettingKeys = keys;
                }
                int id;
                if (LookupTables.WebSettingKeys.TryGetValue(tagName, out id))
                {
                    switch (id)
                    {
                        case 0:
                            // Id 0 first seeks to a nested element before calling ReadBorders,
                            // while id 1 reads at the current position.
                            SeekElement(settingReader, "", "");
                            document.WebSettings.GetItems().Add(ReadBorders(settingReader, 0));
                            break;

                        case 1:
                            document.WebSettings.GetItems().Add(ReadBorders(settingReader, 0));
                            break;

                        case 2:
                            document.WebSettings.SetFirstOption(ReadFlagAttribute(settingReader));
                            // After reading the flag, the remaining attributes are scanned and one
                            // named attribute is parsed as a mode.
                            while (settingReader.MoveToNextAttribute())
                            {
                                if (settingReader.LocalName == "")
                                {
                                    document.WebSettings.Apply(ParseMode(settingReader.Value));
                                }
                            }
                            break;

                        case 3:
                            document.WebSettings.SetSecondOption(ReadFlagAttribute(settingReader));
                            break;

                        case 4:
                            document.WebSettings.Apply(ReadFlagAttribute(settingReader));
                            break;

                        case 5:
                            document.WebSettings.SetThirdOption(ReadFlagAttribute(settingReader));
                            break;

                        case 6:
                            document.WebSettings.SetFourthOption(ReadFlagAttribute(settingReader));
                            break;

                        case 7:
                            document.WebSettings.SetFifthOption(ReadFlagAttribute(settingReader));
                            break;

                        case 8:
                            document.WebSettings.Apply(ReadIntAttribute(settingReader, 0));
                            break;

                        case 9:
                            // The attribute is looked up by a namespace URI from namespaceUris.
                            // Its value goes through Apply, and the result is passed to Apply
                            // again.
                            document.WebSettings.Apply(document.WebSettings.Apply(
                                settingReader.GetAttribute("", namespaceUris[""])));
                            break;
                    }
                }
            }
            settingReader.Read();
        }
    }

    #endregion
}
