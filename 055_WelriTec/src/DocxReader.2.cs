/*
 * Loads an OPC package into the document by looking up entries and parts by key in package folders
 * and passing each stream to a reader method, in a fixed order. The order is: the primary part,
 * then one package part, then a series of folder entries including numbering and web settings,
 * then the main document entries and finally the VBA entries. After the documents are read, flags
 * collected on the reader are copied onto each section's page setup, and positions of PTab tabs
 * are recomputed from the page width. ReplacePart removes an entry from a folder, and
 * ReadWebSettings checks the root element before filling document.WebSettings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Each lookup is guarded by ContainsKey, so a package lacking an entry simply skips that
    /// reader rather than failing.
    /// </summary>
    private void ProcessParts(OpcPackage package)
    {
        PackageFolder folder = package.GetFolder(ColumnCollection.b("", 12));
        if (folder.Entries().ContainsKey(ColumnCollection.b("", 12)))
        {
            ReadPrimaryPart(folder.Entries()[ColumnCollection.b("", 12)].GetStream());
        }

        // When no part exists under the fixed key, a part name is built instead: mainPartName with
        // one substring removed, wrapped in a prefix and a suffix; if that name is absent too,
        // nothing is read.
        folder = package.GetFolder(ColumnCollection.b("", 12));
        if (folder.Parts().ContainsKey(ColumnCollection.b("", 12)))
        {
            PackagePart part = folder.Parts()[ColumnCollection.b("", 12)];
            ReadPackage2(part.GetStream());
        }
        else if (!string.IsNullOrEmpty(mainPartName))
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(ColumnCollection.b("", 12));
            builder.Append(mainPartName.Replace(ColumnCollection.b("", 12), string.Empty));
            builder.Append(ColumnCollection.b("", 12));
            string partName = builder.ToString();
            if (folder.Parts().ContainsKey(partName))
            {
                PackagePart mainPart = folder.Parts()[partName];
                ReadPackage2(mainPart.GetStream());
            }
        }

        // The Settings options are reset before any of the following entries are parsed.
        folder = package.GetFolder(ColumnCollection.b("", 12));
        if (document.Settings != null)
        {
            document.Settings.GetOptions().Reset();
        }
        if (folder.Entries().ContainsKey(ColumnCollection.b("", 12)))
        {
            ParseDocumentStream(folder.Entries()[ColumnCollection.b("", 12)].GetStream());
        }
        if (folder.Entries().ContainsKey(ColumnCollection.b("", 12)))
        {
            ReadDocumentProperties(folder.Entries()[ColumnCollection.b("", 12)].GetStream());
        }
        if (folder.Entries().ContainsKey(ColumnCollection.b("", 12)))
        {
            ParseStream(folder.Entries()[ColumnCollection.b("", 12)].GetStream());
        }
        if (folder.Entries().ContainsKey(ColumnCollection.b("", 12)))
        {
            PackageEntry entry = folder.Entries()[ColumnCollection.b("", 12)];
            // Numbering is read only when the entry has a non-null, non-empty stream; the reader
            // is kept in the xmlReader field and closed right after ReadNumbering.
            if (entry != null && entry.GetStream() != null && entry.GetStream().Length > 0)
            {
                xmlReader = XmlReaderFactory.Create(entry.GetStream());
                ReadNumbering(xmlReader);
                xmlReader.Close();
            }
        }
        if (folder.Entries().ContainsKey(ColumnCollection.b("", 12)))
        {
            LoadFromStream(folder.Entries()[ColumnCollection.b("", 12)].GetStream());
        }
        if (folder.Entries().ContainsKey(ColumnCollection.b("", 12)))
        {
            ReadWebSettings(folder.Entries()[ColumnCollection.b("", 12)].GetStream());
        }

        // Every key is tested, so several entries can be read as documents: any key that appears
        // as a substring of mainPartName, plus the one fixed key.
        foreach (string key in folder.Entries().Keys)
        {
            if (!string.IsNullOrEmpty(mainPartName) && mainPartName.Contains(key))
            {
                ReadDocument(folder.Entries()[key].GetStream());
            }
            else if (key == ColumnCollection.b("", 12))
            {
                ReadDocument(folder.Entries()[key].GetStream());
            }
        }
        // This runs after the ReadDocument calls, so it applies to whatever sections those calls
        // left in document.Sections.
        ApplySectionSettings();

        if (folder.Entries().ContainsKey(ColumnCollection.b("", 12)))
        {
            SetVbaProject(folder.Entries()[ColumnCollection.b("", 12)].GetStream());
        }
        if (folder.Entries().ContainsKey(ColumnCollection.b("", 12)))
        {
            ReadVbaDocument(folder.Entries()[ColumnCollection.b("", 12)].GetStream());
        }
        AdjustParagraphTabs();
    }

    /// <summary>
    /// Only tabs with IsPTab change: Right moves to the client width and Centered to half of it.
    /// For example, a client width of 450 gives 450 and 225. Other justifications keep their
    /// position.
    /// </summary>
    private void AdjustParagraphTabs()
    {
        if (paragraphs == null || paragraphs.Count <= 0)
        {
            return;
        }
        Section section = null;
        float clientWidth = 0f;
        foreach (Paragraph paragraph in paragraphs)
        {
            foreach (Tab tab in paragraph.Format.Tabs)
            {
                if (!tab.IsPTab)
                    continue;
                // The section and its width are fetched once, from the first paragraph that has a
                // PTab, and reused for all later paragraphs.
                if (section == null)
                {
                    section = paragraph.GetOwnerSection();
                    clientWidth = section.PageSetup.ClientWidth;
                }
                TabJustification justification = tab.Justification;
                switch (justification)
                {
                    case TabJustification.Right:
                        tab.Position = clientWidth;
                        break;
                    case TabJustification.Centered:
                        tab.Position = clientWidth / 2;
                        break;
                }

            }
        }
    }

    /// <summary>
    /// Copies reader flags onto every section; the border-related flags are applied only where
    /// borders are measured from the text.
    /// </summary>
    private void ApplySectionSettings()
    {
        foreach (Section section in document.Sections)
        {
            section.PageSetup.GutterAtTop = SectionsEnumerated;

            if (section.PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
            {
                section.PageSetup.AlignBordersAndEdges = SectionIdFound;
                section.PageSetup.PageBorderIncludeFooter = HasTrackedChanges;
                section.PageSetup.PageBorderIncludeHeader = TitlePageFlag;

            }
            // A SettingsId other than these three strings, including null, leaves
            // CharacterSpacingControl as it was.
            switch (SettingsId)
            {
                case "doNotCompress":
                    section.PageSetup.CharacterSpacingControl = CharacterSpacing.doNotCompress;
                    break;
                case "compressPunctuation":
                    section.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
                    break;
                case "compressPunctuationAndJapaneseKana":
                    section.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuationAndJapaneseKana;
                    break;
            }
        }
        // With a background shape, only the first section gets different odd and even headers; an
        // empty section list skips this.
        if (!HasBackgroundShape)
        {
            return;
        }
        if (document.Sections.Count == 0)
        {
            return;
        }
        document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
    }

    /// <summary>
    /// Removes the entry keyed ID from the folder at Path and closes its stream; a missing key
    /// leaves the folder unchanged.
    /// </summary>
    private void ReplacePart(string ID, string Path)
    {
        PackageFolder folder = document.DocxPackage.GetFolder(Path);
        if (folder.Entries().ContainsKey(ID))
        {
            PackageEntry iro = folder.Entries()[ID];
            folder.Entries().Remove(ID);
            iro.GetStream().Close();
        }
    }

    private void ReadWebSettings(Stream Stream)
    {
        // The stream is rewound so parsing starts at its beginning whatever its current position.
        Stream.Position = 0;
        XmlReader reader = XmlReaderFactory.Create(Stream);
        if (reader == null)
        {
            throw new Exception(ColumnCollection.b("", 1));
        }
        // Skips non-element nodes up to the root element, which must match one of two accepted
        // names or an XmlException carrying the found name is thrown.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != ColumnCollection.b("", 1) && reader.LocalName != ColumnCollection.b("", 1))
        {
            throw new XmlException(ColumnCollection.b("", 1) + reader.LocalName);
        }
        // An empty root element returns before WebSettings is created, so it stays null if it was
        // null.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The namespace pushed here is popped once the content has been read.
        PushNamespace(reader, "uiCompat97To2003");
        if (document.WebSettings == null)
        {
            document.WebSettings = new WebSettings(document);
        }
        // Steps past the root start tag so ReadWebSettingsContent begins at the first child node.
        reader.Read();
        ReadWebSettingsContent(reader, ColumnCollection.b("", 1));
        PopNamespace();
    }
}
