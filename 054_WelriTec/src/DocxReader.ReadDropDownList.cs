/*
 * Reads pieces of a Word package: content-control settings (drop-down lists, combo boxes and
 * dates), relationship-style entries, and the glossary, custom UI and custom XML folders. The
 * three control readers walk the same way: they advance to the element, skip it if it is empty,
 * then read its children until they reach a node with the same local name. ReadCustomProperties
 * brackets its work with PushNamespace and PopNamespace, which keep attributeNames matched to the
 * current namespace tag. ReadCustomParts runs each linked part through ReadCustomProperties, picks
 * the package folders, and ends by calling ReplaceBookmarkContent for every collected name in
 * NameList.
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
    /// Adds one SdtListItem to dropDownList.ListItems for each listItem child. Its display text and
    /// value come from attributes resolved through attributeNames, so PushNamespace must already
    /// have set that map.
    /// </summary>
    private void ReadDropDownList(XmlReader reader, SdtDropDownList dropDownList)
    {
        // Skips leading non-element nodes such as declarations or whitespace, so the reader rests
        // on the element itself.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        // A self-closing element has no children, and reading past it would run into sibling
        // content.
        if (reader.IsEmptyElement)
        {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // Stops at the first node whose local name matches the starting element, which is normally
        // its end tag, or at end of input. A nested element with that same local name would also
        // end the loop.
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "listItem")
            {
                string displayText = reader.GetAttribute(BookmarkStart.b("", 16), this.attributeNames[BookmarkStart.b("", 16)]);
                string value = reader.GetAttribute(BookmarkStart.b("", 16), this.attributeNames[BookmarkStart.b("", 16)]);
                SdtListItem newItem = new SdtListItem(displayText, value);
                dropDownList.ListItems.Add(newItem);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }
    /// <summary>
    /// Uses the same walk as ReadDropDownList, but fills comboBox.ListItems instead.
    /// </summary>
    private void ReadComboBox(XmlReader reader, SdtComboBox comboBox)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "listItem")
            {
                string displayText = reader.GetAttribute(BookmarkStart.b("", 5), this.attributeNames[BookmarkStart.b("", 5)]);
                string value = reader.GetAttribute(BookmarkStart.b("", 5), this.attributeNames[BookmarkStart.b("", 5)]);
                SdtListItem newItem = new SdtListItem(displayText, value);
                comboBox.ListItems.Add(newItem);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }
    /// <summary>
    /// Sets DateFormat, Lid and CalendarType on date from child elements, choosing the property by
    /// each child's local name. Children it does not recognise are passed over.
    /// </summary>
    private void ReadDate(XmlReader reader, SdtDate date)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string text = reader.LocalName;
                if (text == BookmarkStart.b("", 16))
                {
                    date.DateFormat = reader.GetAttribute(BookmarkStart.b("", 16), this.attributeNames[BookmarkStart.b("", 16)]);
                }
                else if (text == BookmarkStart.b("", 16))
                {
                    string lid = reader.GetAttribute(BookmarkStart.b("", 16), this.attributeNames[BookmarkStart.b("", 16)]);
                    // Lid is set only for a non-empty string that IsLocaleId accepts; any other
                    // value leaves the existing Lid unchanged.
                    if (!string.IsNullOrEmpty(lid) && IsLocaleId(lid))
                    {
                        date.Lid = GetLocaleId(lid);
                    }
                }
                else if (text == BookmarkStart.b("", 16))
                {
                    date.CalendarType = ToCalendarType(reader.GetAttribute(BookmarkStart.b("", 16), this.attributeNames[BookmarkStart.b("", 16)]));
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }
    /// <summary>
    /// Maps an attribute string to a CalendarType through a shared lookup table. For example, a key
    /// that maps to index 7 returns Hijri. Null or unknown strings return CalendarType.None.
    /// </summary>
    private CalendarType ToCalendarType(string value)
    {
        if (value != null)
        {
            // Builds the table on first use and stores it in ElementIndexTable, so later calls
            // reuse the same 13 entries.
            if (ElementIndexTable.CalendarTypeIndex == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(13);
                table.Add(BookmarkStart.b("", 2), 0);
                table.Add(BookmarkStart.b("", 2), 1);
                table.Add(BookmarkStart.b("", 2), 2);
                table.Add(BookmarkStart.b("", 2), 3);
                table.Add(BookmarkStart.b("", 2), 4);
                table.Add(BookmarkStart.b("", 2), 5);
                table.Add(BookmarkStart.b("", 2), 6);
                table.Add(BookmarkStart.b("", 2), 7);
                table.Add(BookmarkStart.b("", 2), 8);
                table.Add(BookmarkStart.b("", 2), 9);
                table.Add(BookmarkStart.b("", 2), 10);
                table.Add(BookmarkStart.b("", 2), 11);
                table.Add(BookmarkStart.b("", 2), 12);
                ElementIndexTable.CalendarTypeIndex = table;
            }
            int index;
            // The index from the table picks the enum member, so table order and switch cases must
            // stay in step.
            if (ElementIndexTable.CalendarTypeIndex.TryGetValue(value, out index))
            {
                switch (index)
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
                }
            }
        }
        return CalendarType.None;
    }
    /// <summary>
    /// Wraps the stream in a reader and loads its entries into Entries.
    /// </summary>
    private void Load(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.Create(stream);
        ReadCustomProperties(reader, Entries);
    }
    /// <summary>
    /// Records each child element that has all three of id, target and type as relations[id] =
    /// (type, target). Dictionary.Add throws if an id repeats. Entries with a matching type also
    /// add their target to NameList once, and external-mode entries set FieldFlags[id] to true.
    /// </summary>
    private void ReadCustomProperties(XmlReader reader, Dictionary<string, DictionaryEntry> relations)
    {
        PushNamespace(reader, BookmarkStart.b("", 6));
        // If the root is not the expected element, its content is consumed and nothing is
        // recorded. The early return also skips PopNamespace, so the pushed tag stays on the
        // stack.
        if (reader.LocalName != BookmarkStart.b("", 6))
        {
            reader.ReadInnerXml();
            return;
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string id = null;
        string target = null;
        string type = null;
        string mode = null;
        do
        {
            reader.Read();
            SkipWhitespace(reader);
            id = reader.GetAttribute(BookmarkStart.b("", 6));
            target = reader.GetAttribute(BookmarkStart.b("", 6));
            type = reader.GetAttribute(BookmarkStart.b("", 6));
            if (id != null && target != null && type != null)
            {
                // Drops exactly one leading character when the target starts with the given
                // prefix.
                if (target.StartsWith(BookmarkStart.b("", 6)))
                {
                    target = target.Remove(0, 1);
                }
                DictionaryEntry value = new DictionaryEntry(type, target);
                relations.Add(id, value);
                if (type.Equals(BookmarkStart.b("", 6)) && !NameList.Contains(target))
                {
                    NameList.Add(target);
                }
                mode = reader.GetAttribute(BookmarkStart.b("", 6));
                bool isExternal = mode == BookmarkStart.b("", 6);
                // Only true flags are stored; an id with a non-external mode gets no entry.
                if (isExternal && !FieldFlags.ContainsKey(id))
                {
                    FieldFlags.Add(id, isExternal);
                }
            }
        }
        while (reader.LocalName != BookmarkStart.b("", 6));
        PopNamespace();
    }
    /// <summary>
    /// Saves the current namespace tag on nameStack, makes tag current, and reloads attributeNames
    /// for it. Each call must be paired with a later PopNamespace.
    /// </summary>
    private void PushNamespace(XmlReader reader, string tag)
    {
        reader.MoveToContent();
        this.nameStack.Push(this.currentNamespace);
        this.currentNamespace = tag;
        ReadNamespaceAttributes(reader);
        reader.MoveToContent();
        this.attributeNames = this.document.DocxNameSpace.NameSpace()[this.currentNamespace];
    }
    private void PopNamespace()
    {
        // Restores the previous tag. If that tag is null or empty, attributeNames becomes null, so
        // lookups through it fail until the next push.
        this.currentNamespace = this.nameStack.Pop();
        Dictionary<string, string> cNamespace;
        if (string.IsNullOrEmpty(this.currentNamespace))
        {
            cNamespace = null;
        }
        else
        {
            cNamespace = this.document.DocxNameSpace.NameSpace()[this.currentNamespace];
        }
        this.attributeNames = cNamespace;
    }
    /// <summary>
    /// Sets GlossaryContainer only when the folder's lower-cased name matches and the folder holds
    /// at least one file.
    /// </summary>
    private void ReadGlossary(OpcPackage package)
    {
        PartContainer part = package.GetFolder2(BookmarkStart.b("", 1));
        if (part.GetName().ToLower(CultureInfo.InvariantCulture).Equals(BookmarkStart.b("", 1)) && part.EnsureFiles().Count > 0)
        {
            this.document.GlossaryContainer = part;
        }
    }
    private void ReadCustomParts(OpcPackage package)
    {
        foreach (KeyValuePair<string, ContentPart> current in package.GetAllLinks())
        {
            Dictionary<string, DictionaryEntry> relations = new Dictionary<string, DictionaryEntry>();
            // Parses each linked part into a throwaway relations map. Afterwards the stream is
            // rewound to the start so later reads of that part begin at the beginning.
            XmlReader reader = XmlReader.Create(current.Value.GetStream());
            ReadCustomProperties(reader, relations);
            current.Value.GetStream().Position = 0L;
        }
        PartContainer part = package.GetFolder2(BookmarkStart.b("", 0));
        if (part.EnsureFiles().ContainsKey(BookmarkStart.b("", 0)))
        {
            this.document.CustomUIPartContainer = part;
        }
        part = package.GetFolder2(BookmarkStart.b("", 0));
        // Falls back to a second folder lookup when the first one has no links, files or
        // subfolders.
        if (part.EnsureLinks().Count == 0 && part.EnsureFiles().Count == 0 && part.EnsureFolders().Count == 0)
        {
            part = package.GetFolder2(BookmarkStart.b("", 0));
        }
        // CustomXMLContainer is set only when the chosen folder's lower-cased name matches the
        // expected name.
        if (part.GetName().ToLower(CultureInfo.InvariantCulture).Equals(BookmarkStart.b("", 0)))
        {
            this.document.CustomXMLContainer = part;
        }
        // Each name gathered into NameList by ReadCustomProperties has its bookmark content
        // replaced in the package.
        if (NameList.Count > 0)
        {
            foreach (string target in NameList)
            {
                this.ReplaceBookmarkContent(package, target);
            }
        }
    }
    #endregion
}
