/*
 * Parses Word-style XML into the document model: the property blocks of check-box, drop-down,
 * combo-box and date content controls, a docParts map read from a settings stream, and the choice
 * of glossary container. Each property reader works the same way. It moves to the container
 * element and returns at once if that element is empty. It then visits child elements until it
 * reaches a node with the container's local name again, or the end of input, and acts on each
 * child by its local name. The property readers look up attributes through namespaceUris.
 * EnterNamespace sets that map for a prefix and ExitNamespace restores the previous one from a
 * stack, so the two calls must be paired in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class CharacterFormatReader : IDisposable
{
    #region SDT
    #region Check Box
    /// <summary>
    /// The reader may start before the properties element; any leading non-element nodes are
    /// skipped first. An empty element leaves sdt unchanged.
    /// </summary>
    void ReadCheckBoxProperties(XmlReader reader, SdtCheckBox sdt)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement) return;
        string value = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // The saved container name is the stop marker, which its end tag matches. The EOF check
        // ends the loop on truncated input.
        while (reader.LocalName != value && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string localName = reader.LocalName;
            if (localName != null)
            {
                if (localName == "checked")
                {
                    // The checked flag depends only on whether the val attribute exists, not on
                    // its text.
                    sdt.SetChecked(HasAttribute(reader, namespaceUris["val"]));
                }
                else if (localName == "checkedState")
                {
                    // The font name is derived from the val text through DefaultFontName, and the
                    // same text is then stored as the state's value. GetAttribute yields null when
                    // val is missing, and that null is passed on to both calls.
                    sdt.CheckedState.SetFontName(SdtCheckBox.DefaultFontName(reader.GetAttribute("val", namespaceUris["val"])));
                    sdt.CheckedState.SetValue(reader.GetAttribute("val", namespaceUris["val"]));
                }
                else if (localName == "uncheckedState")
                {
                    sdt.UncheckedState.SetValue(reader.GetAttribute("val", namespaceUris["val"]));
                    sdt.UncheckedState.SetFontName(SdtCheckBox.DefaultFontName(reader.GetAttribute("val", namespaceUris["val"])));
                }
            }
            // Each node, handled or not, is stepped past one at a time, so unknown child elements
            // are ignored rather than rejected.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    #endregion

    #region Drop Down List
    /// <summary>
    /// Each listItem child appends one SdtListItem in document order. Duplicates are kept, and
    /// existing items are not cleared first.
    /// </summary>
    void ReadDropDownProperties(XmlReader reader, SdtDropDownList sdt)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement) return;
        string value = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != value && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string localName = reader.LocalName;
            if (localName != null && localName == OpenXmlTypes.XmlElements.Key_ListItem)
            {
                // A missing displayText or value attribute reaches the SdtListItem constructor as
                // null.
                string a = reader.GetAttribute("displayText", namespaceUris["displayText"]);
                string b = reader.GetAttribute("value", namespaceUris["value"]);
                SdtListItem item = new SdtListItem(a, b);
                sdt.ListItems.Add(item);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    #endregion

    #region ComboBox
    /// <summary>
    /// Uses the same walk as the drop-down reader, but fills a combo box's list.
    /// </summary>
    void ReadComboBoxProperties(XmlReader reader, SdtComboBox sdt)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement) return;
        string value = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != value && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string localName = reader.LocalName;
            if (localName != null && localName == OpenXmlTypes.XmlElements.Key_ListItem)
            {
                string a = reader.GetAttribute("displayText", namespaceUris["displayText"]);
                string b = reader.GetAttribute("value", namespaceUris["value"]);
                SdtListItem item = new SdtListItem(a, b);
                sdt.ListItems.Add(item);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }
    #endregion

    #region Date
    void ReadDateProperties(XmlReader reader, SdtDate sdt)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement) return;
        string value = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != value && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string localName = reader.LocalName;
            if (localName != null)
            {
                // The date format text is stored as written, without validation.
                if (localName == "dateFormat")
                {
                    sdt.DateFormat = reader.GetAttribute("val", namespaceUris["val"]);
                }
                else if (localName == "lid")
                {
                    string str = reader.GetAttribute("val", namespaceUris["val"]);
                    // The locale is applied only when it is non-empty and passes IsValidLocaleId;
                    // otherwise sdt.Lid keeps its earlier value.
                    if (!string.IsNullOrEmpty(str) && IsValidLocaleId(str))
                    {
                        sdt.Lid = GetLocaleId(str);
                    }
                }
                else if (localName == "calendar")
                {
                    // A missing or unrecognised calendar name comes back as CalendarType.None.
                    sdt.CalendarType = ParseCalendarType(reader.GetAttribute("val", namespaceUris["val"]));
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Works in two steps: the name is mapped to an integer code through a shared table, and the
    /// switch then maps that code to a CalendarType. The lookup is case-sensitive under the
    /// dictionary's default comparer, so "Gregorian" is not found and returns None. For example,
    /// "gregorian" gives 0, which gives CalendarType.Default.
    /// </summary>
    CalendarType ParseCalendarType(string value)
    {
        if (value != null)
        {
            // The table is built on the first call with a non-null value and cached in
            // LookupTables for every later call.
            if (LookupTables.CalendarTypes == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(13);
                table.Add("gregorian", 0);
                table.Add("hijri", 1);
                table.Add("hebrew", 2);
                table.Add("taiwan", 3);
                table.Add("japan", 4);
                table.Add("korean", 5);
                table.Add("saka", 6);
                table.Add("gregorianUs", 7);
                table.Add("gregorianMeFrench", 8);
                table.Add("gregorianArabic", 9);
                table.Add("gregorianXlitEnglish", 10);
                table.Add("gregorianXlitFrench", 11);
                table.Add("thai", 12);
                LookupTables.CalendarTypes = table;
            }
            int flag;
            if (LookupTables.CalendarTypes.TryGetValue(value, out flag))
            {
                switch (flag)
                {
                    case 0:
                        {
                            return CalendarType.Default;
                        }
                    case 1:
                        {
                            return CalendarType.GregorianArabic;
                        }
                    case 2:
                        {
                            return CalendarType.GregorianMiddleEastFrench;
                        }
                    case 3:
                        {
                            return CalendarType.GregorianEnglish;
                        }
                    case 4:
                        {
                            return CalendarType.GregorianTransliteratedEnglish;
                        }
                    case 5:
                        {
                            return CalendarType.GregorianTransliteratedFrench;
                        }
                    case 6:
                        {
                            return CalendarType.Hebrew;
                        }
                    case 7:
                        {
                            return CalendarType.Hijri;
                        }
                    case 8:
                        {
                            return CalendarType.Japan;
                        }
                    case 9:
                        {
                            return CalendarType.Korean;
                        }
                    case 10:
                        {
                            return CalendarType.Saka;
                        }
                    case 11:
                        {
                            return CalendarType.Taiwan;
                        }
                    case 12:
                        {
                            return CalendarType.Thai;
                        }
                }
            }
        }
        return CalendarType.None;
    }
    #endregion
    #endregion

    /// <summary>
    /// Wraps the stream in a reader and fills the dictionary returned by Attributes() with the
    /// docParts entries.
    /// </summary>
    void LoadSettingsStream(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.GetXmlReader(stream);
        ReadPropertyMap(reader, Attributes());
    }

    void ReadPropertyMap(XmlReader reader, Dictionary<string, DictionaryEntry> parts)
    {
        string name, guid, galleryType, docPartObj;
        bool isAutoExplanTextSet;
        // Switches the namespace context and positions the reader on the root before the root name
        // is checked.
        EnterNamespace(reader, "docParts");
        if (reader.LocalName != "docParts")
        {
            // A root other than docParts is consumed whole, and nothing is recorded.
            reader.ReadInnerXml();
            return;
        }
        if (reader.IsEmptyElement) return;
        // The body runs at least once and stops after processing the first node whose local name
        // is docPart.
        do
        {
            reader.Read();
            SkipWhitespace(reader);

            // These attributes are read without a namespace. Nodes that lack any of the three,
            // such as whitespace or end tags, are passed over.
            name = reader.GetAttribute("w");
            guid = reader.GetAttribute("name");
            galleryType = reader.GetAttribute("val");
            if (name != null && guid != null && galleryType != null)
            {
                // Only a single leading brace is removed from the value.
                if (guid.StartsWith("{"))
                {
                    guid = guid.Remove(0, 1);
                }
                // Dictionary.Add throws ArgumentException if the same w value appears twice.
                parts.Add(name, new DictionaryEntry(galleryType, guid));
                // Each guid of docPart type is queued in PendingNames at most once.
                if (galleryType.Equals("docPart") && !PendingNames().Contains(guid))
                {
                    PendingNames().Add(guid);
                }
                docPartObj = reader.GetAttribute("w");
                isAutoExplanTextSet = docPartObj == "on";
                // Flags records a name only when its w attribute reads "on", and only the first
                // time that name appears.
                if (isAutoExplanTextSet && !Flags().ContainsKey(name))
                {
                    Flags().Add(name, isAutoExplanTextSet);
                }
            }
        }
        while (reader.LocalName != "docPart");
        // Restores the prefix that was current before this method's EnterNamespace call.
        ExitNamespace();
    }

    /// <summary>
    /// The current prefix is pushed before it is replaced, so ExitNamespace can restore it. The
    /// MoveToContent calls before and after reading namespace attributes skip declarations and
    /// whitespace, so the reader rests on an element.
    /// </summary>
    void EnterNamespace(XmlReader reader, string w)
    {
        reader.MoveToContent();
        prefixStack.Push(currentPrefix);
        currentPrefix = w;
        ReadNamespaceAttributes(reader);
        reader.MoveToContent();
        namespaceUris = document.DocxNameSpace.GetNamespaces()[currentPrefix];
    }

    /// <summary>
    /// When the restored prefix is null or empty, namespaceUris becomes null, so attribute lookups
    /// through it cannot be used until the next EnterNamespace.
    /// </summary>
    void ExitNamespace()
    {
        currentPrefix = prefixStack.Pop();
        namespaceUris = string.IsNullOrEmpty(currentPrefix) ? null : document.DocxNameSpace.GetNamespaces()[currentPrefix];
    }

    /// <summary>
    /// The node is assigned only when its name equals "s" ignoring case and it holds at least one
    /// file; otherwise GlossaryContainer is left untouched.
    /// </summary>
    void ReadGlossary(FolderTree tree)
    {
        FolderNode node = tree.FindNode("Word.Document.12");
        if (node.GetName().ToLower(CultureInfo.InvariantCulture).Equals("s"))
        {
            if (node.Files().Count > 0)
            {
                document.GlossaryContainer = node;
            }
        }
    }
}
