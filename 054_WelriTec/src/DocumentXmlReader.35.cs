/*
 * Reads content-control settings (check box, drop-down list, combo box, date) and a key/value
 * entry map out of XML with a forward-only XmlReader. The four control readers share one pattern:
 * move to the first element, return at once if it is self-closing, remember its local name, then
 * step node by node until a node with that name comes up again, handling the child elements whose
 * names they recognise. ReadDate relies on ParseCalendarType, which builds a shared
 * string-to-index table on first use and turns the index into a CalendarType. ReadFromStream opens
 * a reader on a stream and passes it with GetEntryMap to ReadDictionary, which also records
 * flagged keys in GetFlagMap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec.Documents;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// read SdtCheckBox
    /// </summary>
    private void ReadCheckBox(XmlReader reader, SdtCheckBox checkBox)
    {
        string endName;
        string name;

        // Skips whitespace, declarations and other non-element nodes so the reader sits on the
        // element whose children are read below.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // A self-closing element has no children and no end tag, so the loop below could never
        // find its closing node; the check box is left unchanged.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The loop stops at the first node with this local name, which is normally the end tag but
        // would also be a nested element of the same name.
        endName = reader.LocalName;
        // Steps past the start tag and any whitespace so the first pass of the loop sees the first
        // child node.
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != endName)
        {
            // Only start elements are matched; end tags and text inside children fall through to
            // the Read at the bottom of the loop.
            if (reader.NodeType == XmlNodeType.Element)
            {
                name = reader.LocalName;
                if (name == Spire.CompoundFile.Doc.ClipboardData.b("ӡҀԣӂᒥএҧԩࠫԭ", 4))
                {
                    // The attribute is turned into a bool by ReadBoolAttribute before it is passed
                    // to cli.
                    checkBox.cli(ReadBoolAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠ", 4)));
                }
                else if (name == Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠΥӦধᗩԫղ", 4))
                {
                    // GetAttribute with a local name and a namespace URI returns null when no such
                    // attribute is present, so a missing attribute reaches SetDocAttValueText as
                    // null.
                    checkBox.CheckedState.SetDocAttValueText(SdtCheckBox.cli(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠ", 4), Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠ", 4))));
                    checkBox.CheckedState.SetDocAttValueText(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠ", 4), Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠ", 4)));
                }
                else if (name == Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠΥӦধᗩԫղ", 4))
                {
                    checkBox.UncheckedState.SetDocAttValueText(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠ", 4), Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠ", 4)));
                    checkBox.UncheckedState.SetDocAttValueText(SdtCheckBox.cli(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠ", 4), Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠ", 4))));
                }
            }

            // Advances exactly one node per pass; when the method returns the reader is positioned
            // on the closing node, and the caller continues from there.
            reader.Read();
        }
    }

    /// <summary>
    /// read SdtDropDownList
    /// </summary>
    private void ReadDropDownList(XmlReader reader, SdtDropDownList dropDownList)
    {
        string endName;
        string displayText, value;
        SdtListItem item;

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != endName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                // Each matching child adds one SdtListItem in document order, with no check for
                // duplicates and none for missing attributes.
                if (name == Spire.CompoundFile.Doc.ClipboardData.b("ӡҠԣခࠥρݧԩ", 5))
                {
                    displayText = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ᒠӣҠԡ", 5), Spire.CompoundFile.Doc.ClipboardData.b("ᒠӣҠԡ", 5));
                    value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ᒠӣҠԡ", 5), Spire.CompoundFile.Doc.ClipboardData.b("ᒠӣҠԡ", 5));
                    item = new SdtListItem(displayText, value);
                    // Items are appended, so items already in ListItems are kept in front of the
                    // ones read here.
                    dropDownList.ListItems.Add(item);
                }
            }

            reader.Read();
        }
    }

    /// <summary>
    /// read SdtCombo
    /// </summary>
    private void ReadComboBox(XmlReader reader, SdtComboBox comboBox)
    {
        string endName;
        string displayText, value;
        SdtListItem item;

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != endName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                // Same walk as ReadDropDownList, but the items go into the combo box's ListItems.
                if (name == Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠԡ", 7))
                {
                    displayText = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠԡ", 7), Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠԡ", 7));
                    value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠԡ", 7), Spire.CompoundFile.Doc.ClipboardData.b("ԡᒠӣҠԡ", 7));
                    item = new SdtListItem(displayText, value);
                    comboBox.ListItems.Add(item);
                }
            }

            reader.Read();
        }
    }

    /// <summary>
    /// read SdtDate
    /// </summary>
    private void ReadDate(XmlReader reader, SdtDate date)
    {
        string endName, localeId, name;

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != endName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                name = reader.LocalName;
                if (name == Spire.CompoundFile.Doc.ClipboardData.b("ԤࡧԡҀԣ", 9))
                {
                    // DateFormat takes the attribute as read, including null when it is absent.
                    date.DateFormat = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ࡧԡҀԣ", 9), Spire.CompoundFile.Doc.ClipboardData.b("ࡧԡҀԣ", 9));
                }
                else if (name == Spire.CompoundFile.Doc.ClipboardData.b("ꄧ०ҠԤఏѯ", 9))
                {
                    localeId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ꄧ०ҠԤఏѯ", 9), Spire.CompoundFile.Doc.ClipboardData.b("ꄧ०ҠԤఏѯ", 9));
                    // Lid changes only when the attribute is non-empty and IsValidLocaleId accepts
                    // it; otherwise the previous Lid stays.
                    if (!string.IsNullOrEmpty(localeId) && IsValidLocaleId(localeId))
                    {
                        date.Lid = ParseLocaleId(localeId);
                    }
                }
                else if (name == Spire.CompoundFile.Doc.ClipboardData.b("ԥꀧׯӡҀԣࠥ؏", 9))
                {
                    // ParseCalendarType maps a missing attribute (null) and any unknown text to
                    // CalendarType.None.
                    date.CalendarType = ParseCalendarType(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ꀧׯӡҀԣࠥ؏", 9), Spire.CompoundFile.Doc.ClipboardData.b("ꀧׯӡҀԣࠥ؏", 9)));
                }
            }

            reader.Read();
        }
    }

    /// <summary>
    /// date_string to CalendarType
    /// </summary>
    private CalendarType ParseCalendarType(string value)
    {
        int index;

        // A null value returns before the lookup table is touched, since a null key cannot be
        // looked up in a Dictionary.
        if (value == null)
        {
            return CalendarType.None;
        }

        // The table is built on the first call only and then kept in LookupTables.vyk, so later
        // calls from any reader reuse it; the capacity of 13 matches the 13 entries added.
        if (LookupTables.vyk == null)
        {
            LookupTables.vyk = new Dictionary<string, int>(13);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 0);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("ΡȦԣѤΦƨʫ҅ڭŧױ࠯", 19), 1);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("ѡôԣ˧̦ͨʪЫ߭૱", 19), 7);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("ѡյԣȹ̦εȪʫ۩", 19), 6);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("աŢԣΤļ̨̪", 19), 11);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("ѡŰԣեȯ̪", 19), 3);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("ӡąԣѤϦʫҫુଯแ", 19), 12);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("ѡȾԣΞȦ̮̪ͬ", 19), 2);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("ӡŠԣѤʦ΍ͫКѭԯࡱࡷࠩଭ൯ѱ", 19), 4);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("ѡŸԣХǦǨα̪", 19), 5);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("ӡŴԣΤ˦", 19), 9);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("ѡáԣϤL̨΄", 19), 10);
            LookupTables.vyk.Add(Spire.CompoundFile.Doc.ClipboardData.b("פư˧̤̦ʨѪ~ե֭", 19), 8);
        }
        // Text that is not a key in the table skips the switch and ends at None.
        if (LookupTables.vyk.TryGetValue(value, out index))
        {
            // The stored number picks the enum value, for example a key stored with 7 gives Hijri
            // and one stored with 3 gives GregorianEnglish.
            switch (index)
            {
            case 0: return CalendarType.Default;
            case 1: return CalendarType.GregorianArabic;
            case 2: return CalendarType.GregorianMiddleEastFrench;
            case 3: return CalendarType.GregorianEnglish;
            case 4: return CalendarType.GregorianTransliteratedEnglish;
            case 5: return CalendarType.GregorianTransliteratedFrench;
            case 6: return CalendarType.Hebrew;
            case 7: return CalendarType.Hijri;
            case 8: return CalendarType.Japan;
            case 9: return CalendarType.Korean;
            case 10: return CalendarType.Saka;
            case 11: return CalendarType.Taiwan;
            case 12: return CalendarType.Thai;
            }
        }
        return CalendarType.None;
    }

    /// <summary>
    /// read the entry map from a stream
    /// </summary>
    private void ReadFromStream(Stream stream)
    {
        // The reader comes from XmlReaderFactory.pdc, and the entries it yields are added to the
        // map that GetEntryMap returns.
        XmlReader reader = XmlReaderFactory.pdc(stream);
        ReadDictionary(reader, GetEntryMap());
    }

    /// <summary>
    /// read dictionary entries
    /// </summary>
    private void ReadDictionary(XmlReader reader, Dictionary<string, DictionaryEntry> entries)
    {
        string key, value, type, flagText;
        bool isFlagged;
        DictionaryEntry entry;

        // MoveToContent skips the XML declaration, comments and whitespace so the root element's
        // name can be checked.
        reader.MoveToContent();
        // With any other root element, ReadInnerXml consumes its content and the method returns
        // with the map untouched.
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b(" ᐡԣݥġɧҩࠫǭخŰѲաݫث", 0))
        {
            reader.ReadInnerXml();
            return;
        }

        key = null;
        value = null;
        type = null;
        flagText = null;
        // Each pass reads one node and asks for three attributes; a node missing any of them, such
        // as whitespace or an end tag, is skipped, because continue in a do-while goes straight to
        // the loop condition.
        do
        {
            reader.Read();
            key = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ᐡԣݥġɧҩࠫǭخ", 0));
            value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ᐡԣݥġɧҩࠫǭخŰѲաݫث", 0));
            type = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ᐡԣݥġɧҩࠫǭخŰѲաݫؽٿݱ", 0));
            if (key == null || value == null || type == null)
            {
                continue;
            }

            // When the value starts with the marker string, only its first character is removed,
            // so the marker is assumed to be one character long.
            if (value.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("ߡ", 0)))
            {
                value = value.Remove(0, 1);
            }

            entry = new DictionaryEntry(type, value);
            // Dictionary.Add throws ArgumentException if the key is already in the map, so a
            // repeated key stops the read partway through.
            entries.Add(key, entry);
            flagText = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ԧ", 0));
            // isFlagged is true only when the flag attribute equals the compared string exactly; a
            // missing attribute gives null here.
            isFlagged = flagText == Spire.CompoundFile.Doc.ClipboardData.b("", 0);
            // The ContainsKey check keeps Add from throwing when a key is flagged more than once;
            // unflagged keys are never added to the flag map.
            if (isFlagged && !GetFlagMap().ContainsKey(key))
            {
                GetFlagMap().Add(key, isFlagged);
            }
        }
        while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b(" ᐡԣݥġɧҩࠫǭخŰѲաݫث", 0));
    }
}
