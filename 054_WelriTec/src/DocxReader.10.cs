/*
 * Reads pieces of a docx package with forward-only XmlReader passes. The content-control readers
 * walk the children of one element and fill drop-down, combo-box and date settings on the object
 * passed in. ReadKeyedElements turns child elements into entries keyed by id, and as a side effect
 * fills PendingNames and Flags. EnterNamespace and PopNamespace share currentName, nameStack and
 * namespaceUris, so each scope entered must be popped before the outer scope's lookups are used
 * again. ReadCustomParts parses each part only for those side effects, then sets document
 * containers and imports every pending name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Read content from the docx file.
/// </summary>
internal partial class DocxReader : IDisposable
{
    #region Methods
    #region Private

    /// <summary>
    /// Fills ddl.ListItems with one SdtListItem per listItem child, in document order. The reader
    /// may start on whitespace or other non-element nodes, so it is first advanced to the next
    /// element.
    /// </summary>
    private void ReadDropDownItems(XmlReader reader, SdtDropDownList ddl)
    {
        int key = 2;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }

        // A self-closing element has no children, so the list stays unchanged and the reader is
        // left on that element.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The loop stops at end of input or at the first later node whose local name equals this
        // one, normally the matching end tag. Children with other names, including unknown ones,
        // are stepped over.
        string startTagName = reader.LocalName;
        reader.Read(); // stepping to next element
        SkipToElement(reader);
        while (!reader.EOF && reader.LocalName != startTagName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case ("listItem"):
                        // Attributes are looked up in the namespace table set by EnterNamespace. A
                        // missing attribute gives null, which is passed on to SdtListItem as is.
                        string value = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                        string displayText = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);

                        SdtListItem listItem = new SdtListItem(value, displayText);
                        ddl.ListItems.Add(listItem);
                        break;
                    default:
                        break;
                }
                reader.Read();
                SkipToElement(reader);
            }
            else
            {
                reader.Read(); // move to next element
                SkipToElement(reader);
            }
        }
    }

    /// <summary>
    /// Uses the same walk as ReadDropDownItems but fills combo.ListItems, so keep the two
    /// traversals in step when changing either.
    /// </summary>
    private void ReadComboBoxItems(XmlReader reader, SdtComboBox combo)
    {
        int key = 4;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string startTagName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (!reader.EOF && reader.LocalName != startTagName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case ("listItem"):
                        string value = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                        string displayText = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);

                        SdtListItem listItem = new SdtListItem(value, displayText);
                        combo.ListItems.Add(listItem);
                        break;
                    default:
                        break;
                }
                reader.Read();
                SkipToElement(reader);
            }
            else
            {
                reader.Read(); // move to next element
                SkipToElement(reader);
            }
        }
    }

    /// <summary>
    /// Walks the children of the date element and copies attributes of recognised child elements
    /// onto date. A property whose element is absent keeps its existing value.
    /// </summary>
    private void ReadDate(XmlReader reader, SdtDate date)
    {
        int key = 8;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string startTagName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (!reader.EOF && reader.LocalName != startTagName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", key))
                {
                    date.DateFormat = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    string lid = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                    // An empty, missing or invalid locale is ignored rather than parsed, so
                    // date.Lid keeps its previous value.
                    if (!(string.IsNullOrEmpty(lid)) && IsValidLocale(lid))
                    {
                        date.Lid = ParseLocaleId(lid);
                    }
                }
                else if (name == BookmarkStart.b("", key))
                {
                    // A calendar value that matches no known name becomes CalendarType.None
                    // through ParseCalendarType.
                    date.CalendarType = ParseCalendarType(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
                }

                reader.Read();
                SkipToElement(reader);
            }
            else
            {
                reader.Read(); // move to next element
                SkipToElement(reader);
            }
        }
    }

    /// <summary>
    /// Compares the text against each known name in order and returns the first match. Because ==
    /// is an ordinal, case-sensitive comparison, text that differs only in casing matches none of
    /// them and yields CalendarType.None.
    /// </summary>
    private CalendarType ParseCalendarType(string typeString)
    {
        int key = 4;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.Default;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.GregorianArabic;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.GregorianMiddleEastFrench;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.GregorianEnglish;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.GregorianTransliteratedEnglish;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.GregorianTransliteratedFrench;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.Hebrew;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.Hijri;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.Japan;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.Korean;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.Saka;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.Taiwan;
        if (typeString == BookmarkStart.b("", key))
            return CalendarType.Thai;
        return CalendarType.None;
    }

    /// <summary>
    /// Parses the stream into the shared Entries dictionary, so entries from earlier loads stay and
    /// a repeated id makes Dictionary.Add throw.
    /// </summary>
    private void LoadFromStream(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.Create(stream);
        ReadKeyedElements(reader, Entries);
    }

    private void ReadKeyedElements(XmlReader reader, Dictionary<string, DictionaryEntry> entries)
    {
        int key = 15;
        EnterNamespace(reader, BookmarkStart.b("", key));
        // When the root element is not the expected one, its content is consumed and no entries
        // are added.
        if (reader.LocalName != BookmarkStart.b("", key))
        {
            reader.ReadInnerXml();
            return;
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string id = null, target = null, type = null, mode = null;
        // Each pass advances to the next element before reading attributes, so the root's own
        // attributes are never taken as an entry. Elements lacking any of the three attributes are
        // skipped.
        do
        {
            reader.Read(); // stepping to next element
            SkipToElement(reader);
            id = reader.GetAttribute(BookmarkStart.b("", key));
            target = reader.GetAttribute(BookmarkStart.b("", key));
            type = reader.GetAttribute(BookmarkStart.b("", key));
            if (id != null && target != null && type != null)
            {
                // A target with the matched prefix loses exactly its first character; for example,
                // a six-character target becomes five characters.
                if (target.StartsWith(BookmarkStart.b("", key)))
                {
                    target = target.Remove(0, 1);
                }

                DictionaryEntry value = new DictionaryEntry(type, target);
                // Dictionary.Add throws ArgumentException when id is already present, so a
                // duplicate id aborts the read.
                entries.Add(id, value);
                // Targets of the matched type are queued once each in PendingNames, which
                // ReadCustomParts later imports.
                if (type.Equals(BookmarkStart.b("", key)) && !PendingNames().Contains(target))
                {
                    PendingNames().Add(target);
                }

                mode = reader.GetAttribute(BookmarkStart.b("", key));
                // Only a true flag is stored, and only for the first occurrence of an id. An id
                // absent from Flags therefore means its mode did not match.
                bool flag = mode == BookmarkStart.b("", key);
                if (flag && !Flags().ContainsKey(id))
                {
                    Flags().Add(id, flag);
                }
            }
        }
        while (reader.LocalName != BookmarkStart.b("", key));

        // Restores the scope saved by EnterNamespace, so the caller's namespaceUris is valid
        // again.
        PopNamespace();
    }

    /// <summary>
    /// Saves the current scope name on nameStack before switching to shortname. It then reads the
    /// root's namespace declarations and points namespaceUris at the table for shortname.
    /// MoveToContent skips the declaration and whitespace first, so the root element is the node
    /// examined.
    /// </summary>
    private void EnterNamespace(XmlReader reader, string shortname)
    {
        reader.MoveToContent();
        nameStack.Push(currentName);
        currentName = shortname;

        ReadNamespaceAttributes(reader);
        reader.MoveToContent();
        namespaceUris = document.DocxNameSpace.GetNamespaces()[currentName];
    }

    private void PopNamespace()
    {
        // An empty or null restored name means there is no enclosing scope, so namespaceUris is
        // cleared rather than looked up.
        currentName = nameStack.Pop();
        namespaceUris = string.IsNullOrEmpty(currentName) ? null : document.DocxNameSpace.GetNamespaces()[currentName];
    }

    private void ReadGlossary(DirectoryTree tree)
    {
        int key = 19;
        VirtualFolder container = tree.FindFolder(BookmarkStart.b("", key));
        // The glossary container is set only when the found folder's name matches (compared in
        // invariant lower case) and the folder holds at least one file. Otherwise
        // GlossaryContainer is left unchanged.
        if (container.Name().ToLower(CultureInfo.InvariantCulture).Equals(BookmarkStart.b("", key))
            && container.Files().Count > 0)
        {
            document.GlossaryContainer = container;
        }
    }

    private void ReadCustomParts(DirectoryTree tree)
    {
        int key = 0;
        // Each part is parsed into a throwaway dictionary only for its effects on PendingNames and
        // Flags; the entries themselves are dropped.
        foreach (var kv in tree.GetParts())
        {
            var newDic = new Dictionary<string, DictionaryEntry>();
            var reader = XmlReader.Create(kv.Value.GetStream());
            ReadKeyedElements(reader, newDic);
            reader = null;
            newDic = null;
            // Rewinds the part's stream to the start so that a later reader sees it from the
            // beginning.
            kv.Value.GetStream().Position = 0;
        }

        var part = tree.FindFolder(BookmarkStart.b("", key));
        if (part.Files().ContainsKey(BookmarkStart.b("", key)))
        {
            document.CustomUIPartContainer = part;
        }

        part = tree.FindFolder(BookmarkStart.b("", key));
        // A folder with no entries, files or subfolders counts as not found, so a second location
        // is tried.
        if (part.Entries().Count == 0 && part.Files().Count == 0 && part.Folders().Count == 0)
        {
            part = tree.FindFolder(BookmarkStart.b("", key));
        }

        // The folder is assigned as the custom XML container only when its name matches in
        // invariant lower case.
        if (part.Name().ToLower(CultureInfo.InvariantCulture).Equals(BookmarkStart.b("", key)))
        {
            document.CustomXMLContainer = part;
        }

        // Runs after every part has been parsed, so names queued while reading any of the parts
        // above are imported.
        if (PendingNames().Count > 0)
        {
            foreach (var name in PendingNames())
            {
                ImportCustomXmlPart(tree, name);
            }
        }
    }
    #endregion
    #endregion
}
