/*
 * Reads parts of a Word XML package into the document model: list items of combo box and drop-down
 * controls, the date format, locale and calendar of date controls, and name/id/value settings
 * entries, and it attaches glossary, custom UI and custom XML folders of a package to the
 * document. The three control readers share one pattern: skip to the first element, return if it
 * is self-closing, remember its local name, then read node by node until that name comes round
 * again or EOF. ReadSettingsEntries works between EnterNamespace and PopNamespace, which push and
 * pop the current namespace and swap attributeNames, the namespace lookup every GetAttribute call
 * here indexes. ReadPackageParts runs ReadSettingsEntries over each file, rewinds it, and finally
 * calls ApplyStoreItem once per collected paragraph text id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class WordXmlImporter : IDisposable
{
    #region Read ComboBox

    /// <summary>
    /// Adds one SdtListItem per child element whose local name equals type, taking value and
    /// display text from attributes resolved through attributeNames, so that lookup must already
    /// hold the current namespace.
    /// </summary>
    void ReadComboBox(XmlReader reader, SdtComboBox comboBox)
    {
        string type = BookmarkStart.b("357", 19);

        // Steps over whitespace, comments and other non-element nodes so the reader stands on the
        // control's own element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();

            SkipToElement(reader);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        // The element's name is kept so the loop stops at its end tag; other descendants are
        // walked through and ignored unless their name matches type.
        string parentName = reader.LocalName;

        reader.Read();

        SkipToElement(reader);

        // The EOF test ends the loop on truncated input, where Read no longer advances and the
        // name would never match.
        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == type)
            {
                string value = reader.GetAttribute(BookmarkStart.b("357", 19), this.attributeNames[BookmarkStart.b("357", 19)]);

                string displayName = reader.GetAttribute(BookmarkStart.b("357", 19), this.attributeNames[BookmarkStart.b("357", 19)]);

                SdtListItem listItem = new SdtListItem(value, displayName);

                comboBox.ListItems.Add(listItem);
            }

            // Read then SkipToElement guarantees each pass advances at least one node.
            reader.Read();

            SkipToElement(reader);
        }
    }
    #endregion

    #region Read DropDownList
    /// <summary>
    /// Fills the drop-down list's ListItems in the same way as ReadComboBox, one SdtListItem per
    /// matching child element.
    /// </summary>
    void ReadDropDownList(XmlReader reader, SdtDropDownList dropDownList)
    {
        string type = BookmarkStart.b("357", 17);

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();

            SkipToElement(reader);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string parentName = reader.LocalName;

        reader.Read();

        SkipToElement(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == type)
            {
                string value = reader.GetAttribute(BookmarkStart.b("357", 17), this.attributeNames[BookmarkStart.b("357", 17)]);

                string displayName = reader.GetAttribute(BookmarkStart.b("357", 17), this.attributeNames[BookmarkStart.b("357", 17)]);

                SdtListItem listItem = new SdtListItem(value, displayName);

                dropDownList.ListItems.Add(listItem);
            }

            reader.Read();

            SkipToElement(reader);
        }
    }
    #endregion

    #region Read Date
    /// <summary>
    /// Sets DateFormat, Lid and CalendarType from three kinds of child element; a later matching
    /// child overwrites an earlier value, and properties whose element is absent keep what they
    /// had.
    /// </summary>
    void ReadDateControl(XmlReader reader, SdtDate sdtDate)
    {
        string lid = null;
        string type = BookmarkStart.b("357", 17);

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();

            SkipToElement(reader);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string parentName = reader.LocalName;

        reader.Read();

        SkipToElement(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string str = reader.LocalName;

                if (str == type)
                {
                    sdtDate.DateFormat = reader.GetAttribute(BookmarkStart.b("357", 17), this.attributeNames[BookmarkStart.b("357", 17)]);
                }
                else if (str == BookmarkStart.b("357", 17))
                {
                    lid = reader.GetAttribute(BookmarkStart.b("357", 17), this.attributeNames[BookmarkStart.b("357", 17)]);

                    // Lid changes only for a non-empty attribute that IsLocaleIdDefined accepts;
                    // anything else leaves the previous Lid in place.
                    if (!string.IsNullOrEmpty(lid) && IsLocaleIdDefined(lid))
                    {
                        sdtDate.Lid = ParseLocaleId(lid);
                    }
                }
                else if (str == BookmarkStart.b("357", 17))
                {
                    // A missing attribute gives null, which ParseCalendarType turns into
                    // CalendarType.None.
                    sdtDate.CalendarType = this.ParseCalendarType(reader.GetAttribute(BookmarkStart.b("357", 17), this.attributeNames[BookmarkStart.b("357", 17)]));
                }
            }

            reader.Read();

            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Maps the attribute text to an index 0 to 12 through a shared dictionary, then the switch
    /// maps the index to a CalendarType; null or an unknown string gives None. For example, the
    /// string stored with index 7 returns Hijri.
    /// </summary>
    private CalendarType ParseCalendarType(string calendarType)
    {
        if (calendarType == null)
            return CalendarType.None;

        // The map is built on the first call only and kept in LookupTables, so later calls reuse
        // it; the capacity of 13 matches the entries added.
        if (LookupTables.calendarMap == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(13);
            map.Add(BookmarkStart.b("", 9), 0);
            map.Add(BookmarkStart.b("", 9), 1);
            map.Add(BookmarkStart.b("", 9), 2);
            map.Add(BookmarkStart.b("", 9), 3);
            map.Add(BookmarkStart.b("", 9), 4);
            map.Add(BookmarkStart.b("", 9), 5);
            map.Add(BookmarkStart.b("", 9), 6);
            map.Add(BookmarkStart.b("", 9), 7);
            map.Add(BookmarkStart.b("", 9), 8);
            map.Add(BookmarkStart.b("", 9), 9);
            map.Add(BookmarkStart.b("", 9), 10);
            map.Add(BookmarkStart.b("", 9), 11);
            map.Add(BookmarkStart.b("", 9), 12);
            LookupTables.calendarMap = map;
        }

        int result;
        if (!LookupTables.calendarMap.TryGetValue(calendarType, out result))
            return CalendarType.None;

        // Case numbers follow the insertion order above, so adding or reordering a calendar means
        // changing both places together.
        switch (result)
        {
            case 0:
                return CalendarType.Default;
            case 1:
                return CalendarType.GregorianArabic;
            case 2:
                return CalendarType.GregorianMiddleEastFrench;
            case 3:
                return CalendarType.GregorianEnglish;
            case 4:
                return CalendarType.GregorianTransliteratedEnglish;
            case 5:
                return CalendarType.GregorianTransliteratedFrench;
            case 6:
                return CalendarType.Hebrew;
            case 7:
                return CalendarType.Hijri;
            case 8:
                return CalendarType.Japan;
            case 9:
                return CalendarType.Korean;
            case 10:
                return CalendarType.Saka;
            case 11:
                return CalendarType.Taiwan;
            case 12:
                return CalendarType.Thai;
            default:
                return CalendarType.None;
        }
    }
    #endregion

    #region Read Settings Entries

    /// <summary>
    /// Reads settings entries from the stream straight into the map returned by GetFieldEntryMap.
    /// </summary>
    void LoadFromStream(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.Create(stream);

        this.ReadSettingsEntries(reader, GetFieldEntryMap());
    }

    void ReadSettingsEntries(XmlReader reader, Dictionary<string, DictionaryEntry> innerPR)
    {
        string name = null, id = null, val = null, flag = null;

        bool state;

        this.EnterNamespace(reader, BookmarkStart.b("357", 18));

        // When the root is not the expected element, its inner XML is consumed and nothing is
        // recorded.
        if (reader.LocalName != BookmarkStart.b("357", 18))
        {
            reader.ReadInnerXml();

            return;
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        do
        {
            reader.Read();

            SkipToElement(reader);

            name = reader.GetAttribute(BookmarkStart.b("357", 18));

            id = reader.GetAttribute(BookmarkStart.b("357", 18));

            val = reader.GetAttribute(BookmarkStart.b("357", 18));

            // An element lacking any one of the three attributes is skipped whole, flag included.
            if (name != null && id != null && val != null)
            {
                if (id.StartsWith(BookmarkStart.b("357", 18)))
                {
                    // Drops exactly one leading character: an id of the prefix followed by "12" is
                    // stored as "12".
                    id = id.Remove(0, 1);
                }

                DictionaryEntry entry = new DictionaryEntry(val, id);

                // Dictionary.Add throws ArgumentException if the same name appears twice.
                innerPR.Add(name, entry);

                // Ids are collected once each; ReadPackageParts later calls ApplyStoreItem for
                // every id gathered here.
                if (val.Equals(BookmarkStart.b("357", 18)) && !this.GetParagraphTexts().Contains(id))
                {
                    this.GetParagraphTexts().Add(id);
                }

                flag = reader.GetAttribute(BookmarkStart.b("357", 18));

                state = flag == BookmarkStart.b("357", 18);

                // Only true flags are stored, and the first entry for a name wins.
                if (state && !this.GetElementFlagMap().ContainsKey(name))
                {
                    this.GetElementFlagMap().Add(name, state);
                }
            }
        }
        while (reader.LocalName != BookmarkStart.b("357", 18));

        this.PopNamespace();
    }

    #endregion

    #region Read NameSpace

    /// <summary>
    /// Saves the current namespace on the nil stack before switching, so each call must be matched
    /// by PopNamespace to restore it; the root's attributes are read before attributeNames is
    /// switched to the new namespace's table.
    /// </summary>
    void EnterNamespace(XmlReader reader, string nameSpaceId)
    {
        reader.MoveToContent();

        this.nil.Push(this.currentNamespace);

        this.currentNamespace = nameSpaceId;

        this.ReadAttributes2(reader);

        reader.MoveToContent();

        this.attributeNames = this.document.DocxNameSpace.GetNamespaces()[this.currentNamespace];
    }

    void PopNamespace()
    {
        // An empty or null restored namespace clears attributeNames instead of indexing the table.
        this.currentNamespace = this.nil.Pop();

        this.attributeNames =
             string.IsNullOrEmpty(this.currentNamespace)
             ? null
             : this.document.DocxNameSpace.GetNamespaces()[this.currentNamespace];
    }
    #endregion

    #region Found Part
    /// <summary>
    /// Attaches the resolved folder as the glossary container only if its lower-cased name matches
    /// and it holds at least one file.
    /// </summary>
    void BindGlossaryPart(DirectoryNode package)
    {
        VirtualFolder glossaryFolder = package.ResolvePath(BookmarkStart.b("110", 7));

        if (glossaryFolder.Name().ToLower(CultureInfo.InvariantCulture).Equals(BookmarkStart.b("356", 7))
            && glossaryFolder.Files().Count > 0)
        {
            this.document.GlossaryContainer = glossaryFolder;
        }
    }

    void ReadPackageParts(DirectoryNode package)
    {
        Dictionary<string, LabeledStream> streams = package.AllFiles();

        foreach (KeyValuePair<string, LabeledStream> keyvalue in streams)
        {
            // Each file gets a fresh dictionary that is then dropped, so this pass matters only
            // for what ReadSettingsEntries adds to the paragraph text list and the element flag
            // map.
            Dictionary<string, DictionaryEntry> xmlPR = new Dictionary<string, DictionaryEntry>();

            XmlReader customReader = XmlReader.Create(keyvalue.Value.BaseStream());

            this.ReadSettingsEntries(customReader, xmlPR);

            // Rewinding leaves each stream at its start for later readers of the same part.
            keyvalue.Value.BaseStream().Position = 0;
        }

        VirtualFolder customXMLPart = package.ResolvePath(BookmarkStart.b("357", 5));

        if (customXMLPart.Files().ContainsKey(BookmarkStart.b("357", 5)))
        {
            this.document.CustomUIPartContainer = customXMLPart;
        }

        customXMLPart = package.ResolvePath(BookmarkStart.b("357", 5));

        // A folder with no links, files or subfolders counts as absent, and another path is
        // resolved in its place.
        if (customXMLPart.Links().Count == 0 && customXMLPart.Files().Count == 0 && customXMLPart.Folders().Count == 0)
        {
            customXMLPart = package.ResolvePath(BookmarkStart.b("357", 5));
        }

        // Whichever folder was chosen becomes the custom XML container only when its lower-cased
        // name matches.
        if (customXMLPart.Name().ToLower(CultureInfo.InvariantCulture).Equals(BookmarkStart.b("357", 5)))
        {
            this.document.CustomXMLContainer = customXMLPart;
        }

        // With no collected ids, no store items are applied.
        if (this.GetParagraphTexts().Count <= 0)
        {
            return;
        }

        foreach (string id in this.GetParagraphTexts())
        {
            this.ApplyStoreItem(package, id);
        }
    }

    #endregion
}
