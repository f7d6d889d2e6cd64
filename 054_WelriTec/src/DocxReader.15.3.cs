/*
 * Reads content-control settings and structured entries out of WordprocessingML XML, and finds
 * glossary, custom UI and custom XML folders in an OPC package. The drop-down list, combo box and
 * date readers walk one element's children with a shared pattern and fill the given control
 * object. ReadEntries stores entries in a dictionary keyed by id and fills the shared TextRuns and
 * BoolFlags collections as side effects. PushNamespace must come before the attribute lookups and
 * PopNamespace after, because both set the prefix and the attributeNames map used to read
 * attributes. ReadCustomParts runs ReadEntries over every part, then calls AddCustomXmlPart once
 * per collected text run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable
{
    #region Methods

    /// <summary>
    /// Moves to the first element, then walks its children until a node with the same local name
    /// (normally its end tag) or EOF; each child element with the item name adds one SdtListItem,
    /// in document order.
    /// </summary>
    private void ReadDropDownList(XmlReader reader, SdtDropDownList sdt)
    {
        // Skips leading non-element nodes so parentName is taken from the container element
        // itself.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespaceNodes(reader);
        }

        // An empty element has no children and no end tag, so the loop below would never find a
        // closing node for it.
        if (reader.IsEmptyElement)
            return;

        string parentName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                // Child elements with other names are stepped over without reading their
                // attributes.
                if (reader.LocalName == BookmarkStart.DecodeString("", 5))
                {
                    // Both attributes are looked up in the namespace URI that attributeNames maps
                    // for the current prefix; a missing attribute comes back as null.
                    string listItemDispalyText = reader.GetAttribute(BookmarkStart.DecodeString("", 5), attributeNames[BookmarkStart.DecodeString("", 5)]);
                    string listItemValue = reader.GetAttribute(BookmarkStart.DecodeString("", 5), attributeNames[BookmarkStart.DecodeString("", 5)]);
                    SdtListItem listItem = new SdtListItem(listItemDispalyText, listItemValue);
                    sdt.ListItems.Add(listItem);
                }

                reader.Read();
            }

            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Uses the same walk as ReadDropDownList but adds the items to the combo box's own list.
    /// </summary>
    private void ReadComboBox(XmlReader reader, SdtComboBox combobox)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespaceNodes(reader);
        }

        if (reader.IsEmptyElement)
            return;

        string parentName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                if (reader.LocalName == BookmarkStart.DecodeString("", 0))
                {
                    string listItemDispalyText = reader.GetAttribute(BookmarkStart.DecodeString("", 0), attributeNames[BookmarkStart.DecodeString("", 0)]);
                    string listItemValue = reader.GetAttribute(BookmarkStart.DecodeString("", 0), attributeNames[BookmarkStart.DecodeString("", 0)]);
                    SdtListItem listItem = new SdtListItem(listItemDispalyText, listItemValue);
                    combobox.ListItems.Add(listItem);
                }

                reader.Read();
            }

            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Uses the same child walk to set the date control's format, locale id and calendar type from
    /// whichever matching child elements appear.
    /// </summary>
    private void ReadDate(XmlReader reader, SdtDate sdtDate)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespaceNodes(reader);
        }

        if (reader.IsEmptyElement)
            return;

        string parentName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != parentName && !reader.EOF)
        {
            // Non-element nodes are consumed here, so the name checks below only ever see
            // elements.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespaceNodes(reader);
                continue;
            }

            string name = reader.LocalName;

            // Gets the dateFormat.
            if (name == BookmarkStart.DecodeString("", 4))
            {
                // Assigns null when the attribute is absent, replacing any earlier format.
                sdtDate.DateFormat = reader.GetAttribute(BookmarkStart.DecodeString("", 4), attributeNames[BookmarkStart.DecodeString("", 4)]);
            }
            // Gets language id.
            else if (name == BookmarkStart.DecodeString("", 4))
            {
                string val = reader.GetAttribute(BookmarkStart.DecodeString("", 4), attributeNames[BookmarkStart.DecodeString("", 4)]);
                // Lid changes only for a non-empty value that IsLocaleDefined accepts; otherwise
                // it keeps its previous value.
                if (!string.IsNullOrEmpty(val) && IsLocaleDefined(val))
                {
                    sdtDate.Lid = GetLocaleId(val);
                }
            }
            // Gets calendarType.
            else if (name == BookmarkStart.DecodeString("", 4))
            {
                // Values ParseCalendarType does not know become CalendarType.None.
                sdtDate.CalendarType = ParseCalendarType(reader.GetAttribute(BookmarkStart.DecodeString("", 4), attributeNames[BookmarkStart.DecodeString("", 4)]));
            }

            reader.Read();
            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Exact, case-sensitive match of the calendar name: "buddhist" gives Thai, while "Buddhist",
    /// null or any unlisted value falls through to None.
    /// </summary>
    private CalendarType ParseCalendarType(string val)
    {
        switch (val)
        {
            case "irohaFullWidth":
                return CalendarType.Japan;
            case "ah1428":
                return CalendarType.Hijri;
            case "hebrew2":
                return CalendarType.Hebrew;
            case "buddhist":
                return CalendarType.Thai;
            case "default":
                return CalendarType.Default;
            case "taiwan":
                return CalendarType.Taiwan;
            case "gregorian":
                return CalendarType.GregorianEnglish;
            case "middleEastFrench":
                return CalendarType.GregorianMiddleEastFrench;
            case "saka":
                return CalendarType.Saka;
            case "gregorianArabic":
                return CalendarType.GregorianArabic;
            case "gregorianXlitFrench":
                return CalendarType.GregorianTransliteratedFrench;
            case "gregorianXlitEnglish":
                return CalendarType.GregorianTransliteratedEnglish;
            case "ganadaKoreanNumber":
                return CalendarType.Korean;
        }

        return CalendarType.None;
    }

    /// <summary>
    /// Entries from the main document go into the dictionary returned by FieldData().
    /// </summary>
    private void ReadDocument(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.Create(stream);
        ReadEntries(reader, FieldData());
    }

    /// <summary>
    /// Reads the flat list of entries under one root element: every node that carries all three id,
    /// content and tag attributes becomes a (tag, content) entry under its id. Some entries also
    /// add their content to TextRuns or their id to BoolFlags. The loop stops when the reader
    /// reaches a node with the root's local name.
    /// </summary>
    private void ReadEntries(XmlReader reader, Dictionary<string, System.Collections.DictionaryEntry> tags)
    {
        string id = null;
        string content = null;
        string tag = null;
        string val = null;
        bool isFlagged = false;

        this.PushNamespace(reader, BookmarkStart.DecodeString("", 19));
        // A different root is consumed whole and nothing is recorded from it.
        if (reader.LocalName != BookmarkStart.DecodeString("", 19))
        {
            reader.ReadInnerXml();
            return;
        }

        if (reader.IsEmptyElement)
            return;

        do
        {
            reader.Read();
            SkipWhitespaceNodes(reader);
            // GetAttribute returns null on end tags and text nodes, so the three-way check below
            // passes over them.
            id = reader.GetAttribute(BookmarkStart.DecodeString("", 19));
            content = reader.GetAttribute(BookmarkStart.DecodeString("", 19));
            tag = reader.GetAttribute(BookmarkStart.DecodeString("", 19));
            if (id != null && content != null && tag != null)
            {
                if (content.StartsWith(BookmarkStart.DecodeString("", 19)))
                {
                    // Drops just the first character of the content, keeping the rest.
                    content = content.Remove(0, 1);
                }

                DictionaryEntry de = new DictionaryEntry(tag, content);
                // Dictionary.Add throws ArgumentException on a repeated id, which ends the whole
                // read.
                tags.Add(id, de);

                // TextRuns later drives AddCustomXmlPart, and the Contains check keeps each
                // content value only once.
                if (tag.Equals(BookmarkStart.DecodeString("", 19)) && !this.TextRuns().Contains(content))
                {
                    this.TextRuns().Add(content);
                }

                val = reader.GetAttribute(BookmarkStart.DecodeString("", 19));
                isFlagged = val == BookmarkStart.DecodeString("", 19);
                // Only a set flag is stored, and only the first time an id is seen; an id missing
                // from BoolFlags means not flagged.
                if (isFlagged && !this.BoolFlags().ContainsKey(id))
                {
                    this.BoolFlags().Add(id, isFlagged);
                }
            }
        }
        while (reader.LocalName != BookmarkStart.DecodeString("", 19));

        // Restores the prefix saved by PushNamespace.
        this.PopNamespace();
    }

    /// <summary>
    /// Moves to the root element, saves the current prefix on nameStack, makes val current and
    /// loads its attribute-name map; the loop body runs exactly once.
    /// </summary>
    private void PushNamespace(XmlReader reader, string val)
    {
        while (true)
        {
            reader.MoveToContent();
            this.nameStack.Push(this.currentPrefix);
            this.currentPrefix = val;

            // Document attributes are read before the map is looked up.
            ReadDocumentAttributes(reader);
            reader.MoveToContent();
            this.attributeNames = document.DocxNameSpace.GetNamespaces()[this.currentPrefix];

            break;
        }
    }

    /// <summary>
    /// Restores the saved prefix; a null or empty prefix leaves attributeNames null, so no
    /// attribute lookups should happen until the next push.
    /// </summary>
    private void PopNamespace()
    {
        while (true)
        {
            this.currentPrefix = this.nameStack.Pop();
            this.attributeNames = string.IsNullOrEmpty(this.currentPrefix) ? null : document.DocxNameSpace.GetNamespaces()[this.currentPrefix];

            break;
        }
    }

    /// <summary>
    /// The glossary folder is kept only if its path matches without regard to case and it holds at
    /// least one file; an empty folder leaves GlossaryContainer unset.
    /// </summary>
    private void ReadGlossary(OpcPackage package)
    {
        FolderNode folder = package.GetFolder(BookmarkStart.DecodeString("", 7));
        if (folder.Path().ToLower(CultureInfo.InvariantCulture).Equals(BookmarkStart.DecodeString("", 7)) && folder.Files().Count > 0)
        {
            this.document.GlossaryContainer = folder;
        }
    }

    /// <summary>
    /// Scans every part with ReadEntries into a throwaway dictionary, so only TextRuns and
    /// BoolFlags keep anything. It then picks the custom UI and custom XML folders and adds one
    /// custom XML part per recorded run.
    /// </summary>
    private void ReadCustomParts(OpcPackage package)
    {
        Dictionary<string, LinkItem> parts = package.Parts();
        foreach (KeyValuePair<string, LinkItem> part in parts)
        {
            Dictionary<string, System.Collections.DictionaryEntry> tags = new Dictionary<string, System.Collections.DictionaryEntry>();

            XmlReader reader = XmlReader.Create(part.Value.GetStream());
            ReadEntries(reader, tags);
            reader = null;
            tags = null;
            // Rewinds the part's stream so later readers start from its beginning.
            part.Value.GetStream().Position = 0;
        }

        FolderNode folder = package.GetFolder(BookmarkStart.DecodeString("", 9));
        if (folder.Files().ContainsKey(BookmarkStart.DecodeString("", 9)))
        {
            this.document.CustomUIPartContainer = folder;
        }

        folder = package.GetFolder(BookmarkStart.DecodeString("", 9));
        // Falls back to another folder when the first has no links, files or subfolders.
        if (folder.Links().Count == 0 && folder.Files().Count == 0 && folder.Folders().Count == 0)
        {
            folder = package.GetFolder(BookmarkStart.DecodeString("", 9));
        }

        // The custom XML container is set only when the chosen folder's path matches without
        // regard to case.
        if (folder.Path().ToLower(CultureInfo.InvariantCulture).Equals(BookmarkStart.DecodeString("", 9)))
        {
            this.document.CustomXMLContainer = folder;
        }

        // TextRuns holds no duplicates, so each name triggers one AddCustomXmlPart call.
        if (this.TextRuns().Count > 0)
        {
            foreach (string partName in this.TextRuns())
            {
                AddCustomXmlPart(package, partName);
            }
        }
    }
    #endregion
}
