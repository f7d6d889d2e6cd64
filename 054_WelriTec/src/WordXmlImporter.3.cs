/*
 * Reads the parts of a package folder tree into the importer's document in a fixed order, then
 * adjusts the sections and paragraph tabs that were read. ProcessBookmarks resolves folders in the
 * package and passes each part's stream to its reader method. It then calls ApplySectionSettings
 * and ApplyParagraphTabs, which use the importer flags and paragraph list. ReadWebSettings and
 * ReadWebSettingsElement parse one XML part into document.WebSettings, mapping element names to
 * actions through a lookup table that is built once. RemovePart deletes a named part from a folder
 * and closes its stream.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Every part is looked up with ContainsKey before it is read, so an absent part is skipped
    /// without error. ApplySectionSettings runs after the reading loop and reads importer flags
    /// rather than streams, so it must stay after the reads. ApplyParagraphTabs is the final step.
    /// </summary>
    private void ProcessBookmarks(DirectoryNode package)
    {
        string path;
        StreamHolder holder;
        string current;
        Dictionary<string, StreamHolder>.KeyCollection.Enumerator enumerator;
        VirtualFolder folder;
        LabeledStream link;
        StringBuilder builder;
        LabeledStream linked;

        // The folder variable is reassigned three times, and each block below looks up its parts
        // only in the folder most recently resolved.
        folder = package.ResolvePath(BookmarkStart.b("", 13));
        if (folder.Files().ContainsKey(BookmarkStart.b("", 13)))
        {
            this.LoadThemes(folder.Files()[BookmarkStart.b("", 13)].BaseStream());
        }

        folder = package.ResolvePath(BookmarkStart.b("", 13));
        // A link stored under the fixed key takes priority. Only when that key is missing and
        // LastText is non-empty is a second key built from LastText.
        if (folder.Links().ContainsKey(BookmarkStart.b("", 13)))
        {
            link = folder.Links()[BookmarkStart.b("", 13)];
            this.LoadFromStream(link.BaseStream());
        }
        else if (!string.IsNullOrEmpty(this.LastText))
        {
            // The fallback key is a fixed prefix, then LastText with one substring removed, then a
            // fixed suffix. If no link has that key, no link stream is loaded.
            builder = new StringBuilder();
            builder.Append(BookmarkStart.b("", 13));
            builder.Append(this.LastText.Replace(BookmarkStart.b("", 13), string.Empty));
            builder.Append(BookmarkStart.b("", 13));
            path = builder.ToString();
            if (folder.Links().ContainsKey(path))
            {
                linked = folder.Links()[path];
                this.LoadFromStream(linked.BaseStream());
            }
        }

        folder = package.ResolvePath(BookmarkStart.b("", 13));
        // The Settings call is guarded so that a document without settings does not throw before
        // the parts are read.
        if (this.document.Settings != null)
        {
            this.document.Settings.zie().zju();
        }
        if (folder.Files().ContainsKey(BookmarkStart.b("", 13)))
        {
            this.ReadDocument2(folder.Files()[BookmarkStart.b("", 13)].BaseStream());
        }
        if (folder.Files().ContainsKey(BookmarkStart.b("", 13)))
        {
            this.ReadFontTable(folder.Files()[BookmarkStart.b("", 13)].BaseStream());
        }
        if (folder.Files().ContainsKey(BookmarkStart.b("", 13)))
        {
            this.ReadDocumentStream(folder.Files()[BookmarkStart.b("", 13)].BaseStream());
        }
        if (folder.Files().ContainsKey(BookmarkStart.b("", 13)))
        {
            holder = folder.Files()[BookmarkStart.b("", 13)];
            // Numbering is read only from a non-null stream of nonzero length. The shared
            // xmlReader field is reassigned here and closed right after use.
            if (holder != null && holder.BaseStream() != null && holder.BaseStream().Length > 0L)
            {
                this.xmlReader = XmlReaderFactory.cmi(holder.BaseStream());
                this.ReadNumbering(this.xmlReader);
                this.xmlReader.Close();
            }
        }
        if (folder.Files().ContainsKey(BookmarkStart.b("", 13)))
        {
            this.LoadDocument(folder.Files()[BookmarkStart.b("", 13)].BaseStream());
        }
        if (folder.Files().ContainsKey(BookmarkStart.b("", 13)))
        {
            this.ReadWebSettings(folder.Files()[BookmarkStart.b("", 13)].BaseStream());
        }

        // The keys are matched by substring as well as by equality, so several files can be read
        // when LastText contains more than one key. Because the tests use else-if, a key that
        // passes both tests is read only once.
        enumerator = folder.Files().Keys.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                current = enumerator.Current;
                if (!string.IsNullOrEmpty(this.LastText) && this.LastText.Contains(current))
                {
                    this.ReadDocument(folder.Files()[current].BaseStream());
                }
                else if (current != null && current == BookmarkStart.b("", 13))
                {
                    this.ReadDocument(folder.Files()[current].BaseStream());
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        // Section settings are applied after the documents are read and before the last two parts
        // are loaded.
        this.ApplySectionSettings();

        if (folder.Files().ContainsKey(BookmarkStart.b("", 13)))
        {
            this.SetVbaProject(folder.Files()[BookmarkStart.b("", 13)].BaseStream());
        }
        if (folder.Files().ContainsKey(BookmarkStart.b("", 13)))
        {
            this.ReadDocumentBody(folder.Files()[BookmarkStart.b("", 13)].BaseStream());
        }
        this.ApplyParagraphTabs();
    }

    /// <summary>
    /// Repositions only tabs flagged IsPTab. Centered tabs move to half the client width and right
    /// tabs move to the full width; for example, a ClientWidth of 468 puts centered tabs at 234 and
    /// right tabs at 468. Other justifications keep their position. A null or empty paragraph list
    /// returns at once.
    /// </summary>
    private void ApplyParagraphTabs()
    {
        Section section;
        float clientWidth;
        Paragraph current;
        Tab tab;
        List<Paragraph>.Enumerator enumerator;
        IEnumerator enumerator2;
        TabCollection tabs;
        if (this.Paragraphs == null || this.Paragraphs.Count <= 0)
        {
            return;
        }
        section = null;
        clientWidth = 0f;
        enumerator = this.Paragraphs.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                current = enumerator.Current;
                tabs = current.Format.Tabs;
                enumerator2 = tabs.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        tab = (Tab) enumerator2.Current;
                        if (!tab.IsPTab)
                        {
                            continue;
                        }
                        // The section is resolved only once, from the first paragraph that has a
                        // PTab. Its client width is then reused for every later paragraph,
                        // whichever section that paragraph is in.
                        if (section == null)
                        {
                            section = current.adne();
                            clientWidth = section.PageSetup.ClientWidth;
                        }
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
                finally
                {
                    // The tab enumerator is a non-generic IEnumerator, so it is disposed only when
                    // it also implements IDisposable.
                    IDisposable disposable = enumerator2 as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// Copies the importer flags into the PageSetup of every section. The three border flags are
    /// copied only when the border offset is measured from text. A null PreviousText, or one that
    /// matches none of the compared strings, leaves CharacterSpacingControl unchanged.
    /// </summary>
    private void ApplySectionSettings()
    {
        Section current;
        string spacing;
        IEnumerator enumerator2;
        enumerator2 = this.document.Sections.GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                current = (Section) enumerator2.Current;
                current.PageSetup.GutterAtTop = this.IsFirstParagraph;
                if (current.PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
                {
                    current.PageSetup.AlignBordersAndEdges = this.IsPreserveSpace;
                    current.PageSetup.PageBorderIncludeFooter = this.IsTrimmed;
                    current.PageSetup.PageBorderIncludeHeader = this.IsHidden;
                }
                spacing = this.PreviousText;
                if (spacing != null)
                {
                    if (spacing == BookmarkStart.b("", 2))
                    {
                        current.PageSetup.CharacterSpacingControl = CharacterSpacing.doNotCompress;
                    }
                    else if (spacing == BookmarkStart.b("", 2))
                    {
                        current.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuation;
                    }
                    else if (spacing == BookmarkStart.b("", 2))
                    {
                        current.PageSetup.CharacterSpacingControl = CharacterSpacing.compressPunctuationAndJapaneseKana;
                    }
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator2 as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // The Count check keeps Sections[0] from failing on a document with no sections. Only the
        // first section gets the odd and even header footer setting.
        if (this.IsDeleted && this.document.Sections.Count != 0)
        {
            this.document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = true;
        }
    }

    /// <summary>
    /// Resolves the folder from document.DocxPackage rather than from a package argument. A name
    /// that is not present is a no-op. The entry is removed from the dictionary before its stream
    /// is closed.
    /// </summary>
    private void RemovePart(string partName, string folderPath)
    {
        VirtualFolder folder;
        StreamHolder holder;
        folder = this.document.DocxPackage.ResolvePath(folderPath);
        if (folder.Files().ContainsKey(partName))
        {
            holder = folder.Files()[partName];
            folder.Files().Remove(partName);
            holder.BaseStream().Close();
            holder = null;
        }
    }

    private void ReadWebSettings(Stream stream)
    {
        XmlReader reader;
        // Rewinds the stream so the part is read from the start even if it was read or positioned
        // before.
        stream.Position = 0L;
        reader = XmlReaderFactory.cmi(stream);
        if (reader == null)
        {
            throw new Exception(BookmarkStart.b("", 17));
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // Two root names are accepted. Any other name throws an XmlException whose message ends
        // with that name.
        if (reader.LocalName != BookmarkStart.b("", 17) && reader.LocalName != BookmarkStart.b("", 17))
        {
            throw new XmlException(BookmarkStart.b("", 17) + reader.LocalName);
        }
        // An empty root returns before the namespace push and before WebSettings is created, so
        // WebSettings can stay null in that case.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // EnterNamespace is paired with the PopNamespace call below, which runs after the child
        // elements have been read.
        this.EnterNamespace(reader, BookmarkStart.b("", 17));
        if (this.document.WebSettings == null)
        {
            // An existing WebSettings object is kept and filled further rather than replaced.
            this.document.WebSettings = new WebSettingsPart(this.document);
        }
        reader.Read();
        this.ReadWebSettingsElement(reader, BookmarkStart.b("", 17));
        this.PopNamespace();
    }

    /// <summary>
    /// Reads until the reader's local name equals endElementName. Non-element nodes are stepped
    /// over, and element names that are not in the table are ignored. Each handled element is
    /// followed by one Read.
    /// </summary>
    private void ReadWebSettingsElement(XmlReader reader, string endElementName)
    {
        string name;
        int index;
        while (reader.LocalName != endElementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            name = reader.LocalName;
            if (name != null)
            {
                // The static table maps ten element names to the indexes 0 through 9. It is built
                // on the first call and shared by all later calls.
                if (LookupTables.ahqi == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(10);
                    table.Add(BookmarkStart.b("", 14), 0);
                    table.Add(BookmarkStart.b("", 14), 1);
                    table.Add(BookmarkStart.b("", 14), 2);
                    table.Add(BookmarkStart.b("", 14), 3);
                    table.Add(BookmarkStart.b("", 14), 4);
                    table.Add(BookmarkStart.b("", 14), 5);
                    table.Add(BookmarkStart.b("", 14), 6);
                    table.Add(BookmarkStart.b("", 14), 7);
                    table.Add(BookmarkStart.b("", 14), 8);
                    table.Add(BookmarkStart.b("", 14), 9);
                    LookupTables.ahqi = table;
                }
                if (LookupTables.ahqi.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        // Case 0 first checks the element with IsMatchingElement and then reads a
                        // frame node, as case 1 does.
                        case 0:
                            this.IsMatchingElement(reader, BookmarkStart.b("", 14), BookmarkStart.b("", 14));
                            this.document.WebSettings.ndh().agxt(this.ReadFrameNode(reader, 0));
                            break;

                        case 1:
                            this.document.WebSettings.ndh().agxt(this.ReadFrameNode(reader, 0));
                            break;

                        case 2:
                            this.document.WebSettings.ndj(this.ReadBooleanProperty(reader));
                            // After the boolean value is read, the element's attributes are
                            // walked. Only the attribute with the matching name is passed through
                            // ParseAlignmentKind.
                            while (reader.MoveToNextAttribute())
                            {
                                if (reader.LocalName == BookmarkStart.b("", 14))
                                {
                                    this.document.WebSettings.ndl(this.ParseAlignmentKind(reader.Value));
                                }
                            }
                            break;

                        case 3:
                            this.document.WebSettings.ndm(this.ReadBooleanProperty(reader));
                            break;

                        case 4:
                            this.document.WebSettings.ndl(this.ReadBooleanProperty(reader));
                            break;

                        case 5:
                            this.document.WebSettings.ndo(this.ReadBooleanProperty(reader));
                            break;

                        case 6:
                            this.document.WebSettings.ndq(this.ReadBooleanProperty(reader));
                            break;

                        case 7:
                            this.document.WebSettings.ndr(this.ReadBooleanProperty(reader));
                            break;

                        case 8:
                            // Case 8 reads an integer attribute and passes 0 as the second
                            // argument to ReadIntAttribute.
                            this.document.WebSettings.ndl(this.ReadIntAttribute(reader, 0));
                            break;

                        case 9:
                            // Case 9 reads a namespaced attribute, with the namespace taken from
                            // the attributeNames lookup. The raw value goes through ndl once
                            // before the result is passed to ndl again.
                            this.document.WebSettings.ndl(this.document.WebSettings.ndl(reader.GetAttribute(BookmarkStart.b("", 14), this.attributeNames[BookmarkStart.b("", 14)])));
                            break;
                    }
                }
            }
            // Moves past the element just handled so the loop condition tests the next node.
            reader.Read();
        }
    }
}
