/*
 * Reads style markup from an XmlTextReader into StyleRecord4 objects obtained from
 * workbook.arfk(). ReadStyleSheet first takes flag attributes from the current element. It then
 * walks the element's child elements in the main namespace, splitting each one's text into three
 * indexed sections with SplitEscapedList and passing them to the record. ReadCellStyle starts a
 * record from the baseline in ApplyDefaults, overrides it from unqualified attributes and applies
 * one deferred value last. Both readers expect the reader to be on a start element and leave it
 * past that element's end.
 */
using System;
using System.Xml;

internal partial class StyleSheetReader4
{
    /// <summary>
    /// Each attribute changes the record only when both its name and its value match, so unmatched
    /// attributes leave the record's existing values in place.
    /// </summary>
    private void ReadStyleSheet(System.Xml.XmlTextReader reader)
    {
        StyleRecord4 record = this.workbook.arfk();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
                {
                    if (reader.Value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
                    {
                        record.ngw(true);
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
                {
                    if (reader.Value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
                    {
                        record.nfo(true);
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
                {
                    if (reader.Value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
                    {
                        record.ngq(false);
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
                {
                    if (reader.Value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
                    {
                        record.nfc(false);
                    }
                }
            }
            // Returns from the last attribute to the element, because IsEmptyElement, Skip and
            // Read below must act on the element node, not on an attribute.
            reader.MoveToElement();
        }
        // A self-closing element has no children or end tag, so Skip consumes it whole and
        // ReadEndElement at the bottom must not run.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions so the
            // checks below see the next real node.
            reader.MoveToContent();
            // Namespaces are compared by reference, which only matches when mainNamespace is the
            // same string instance the reader's name table hands out. Any other node is skipped
            // with its whole subtree.
            if (reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals((object)reader.NamespaceURI, (object)this.mainNamespace))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
            {
                // ReadElementString consumes the child element and moves the reader past it. Its
                // text goes through one Replace before splitting, and the loop bound of 3 matches
                // the fixed size of the array SplitEscapedList returns.
                string[] sections = SplitEscapedList(reader.ReadElementString().Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9)));
                for (int i = 0; i < 3; i++)
                {
                    // A null section means that part was absent, so the record keeps whatever it
                    // already held for that index.
                    if (sections[i] != null)
                    {
                        record.nfv(i, sections[i]);
                    }
                }
            }
            else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
            {
                string[] sections = SplitEscapedList(reader.ReadElementString().Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9)));
                for (int i = 0; i < 3; i++)
                {
                    if (sections[i] != null)
                    {
                        record.nfc(i, sections[i]);
                    }
                }
            }
            else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
            {
                string[] sections = SplitEscapedList(reader.ReadElementString().Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9)));
                for (int i = 0; i < 3; i++)
                {
                    if (sections[i] != null)
                    {
                        record.nfh(i, sections[i]);
                    }
                }
            }
            else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
            {
                string[] sections = SplitEscapedList(reader.ReadElementString().Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9)));
                for (int i = 0; i < 3; i++)
                {
                    if (sections[i] != null)
                    {
                        record.ngc(i, sections[i]);
                    }
                }
            }
            else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
            {
                string[] sections = SplitEscapedList(reader.ReadElementString().Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9)));
                for (int i = 0; i < 3; i++)
                {
                    if (sections[i] != null)
                    {
                        record.nff(i, sections[i]);
                    }
                }
            }
            else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
            {
                string[] sections = SplitEscapedList(reader.ReadElementString().Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9)));
                for (int i = 0; i < 3; i++)
                {
                    if (sections[i] != null)
                    {
                        record.nfj(i, sections[i]);
                    }
                }
            }
            else
            {
                // Unrecognised elements in the main namespace are skipped with their whole
                // subtree.
                reader.Skip();
            }
        }
        // Consumes the closing tag so the caller resumes at the next sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Scans for an '&amp;' followed by L, C or R (either case), which switches output to section
    /// 0, 1 or 2. Text before any code lands in section 1, and each code's two characters are
    /// dropped. For "A&amp;Lb&amp;Rc": "A" goes to [1], then "b" to [0] and "c" to [2]. A code with
    /// nothing before it writes nothing, and a later section with the same index replaces an
    /// earlier one. Empty text returns three nulls.
    /// </summary>
    private static string[] SplitEscapedList(string text)
    {
        string[] sections = new string[3];
        int current = 1;
        int start = 0;
        for (int index = 0; index < text.Length; index++)
        {
            // An '&' in the last position has no code character after it and stays as plain text.
            if (text[index] != '&' || index + 1 >= text.Length)
            {
                continue;
            }
            char code = text[index + 1];
            int next;
            switch (code)
            {
                // "&&" is not a code: both characters are stepped over and remain part of the
                // current section's text.
                case '&':
                    index++;
                    continue;
                case 'L':
                case 'l':
                    next = 0;
                    break;
                case 'C':
                case 'c':
                    next = 1;
                    break;
                case 'R':
                case 'r':
                    next = 2;
                    break;
                // An unknown character after '&' leaves both characters as ordinary text.
                default:
                    continue;
            }
            if (index - start > 0)
            {
                sections[current] = text.Substring(start, index - start);
            }
            current = next;
            start = index + 2;
        }
        // Flushes the text after the last code. A code at the very end leaves start equal to
        // Length, so nothing is written.
        if (start < text.Length)
        {
            sections[current] = text.Substring(start);
        }
        return sections;
    }

    /// <summary>
    /// An element without attributes is skipped, and no record is requested from the workbook.
    /// </summary>
    private void ReadCellStyle(System.Xml.XmlTextReader reader)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        StyleRecord4 record = this.workbook.arfk();
        this.ApplyDefaults(record);
        bool applyValue = false;
        string pendingValue = null;
        while (reader.MoveToNextAttribute())
        {
            // This name is matched whatever the attribute's namespace, and it is checked before
            // the unqualified-only branch below.
            if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
            {
                this.PrefixResolver.anii = reader.Value;
            }
            else if (reader.NamespaceURI == "")
            {
                if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4) && reader.Value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    record.nfm(true);
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    // Several setters share the name nfc and differ by parameter type, so the
                    // converter's return type picks the overload.
                    record.nfc(ValueConverter4.adsd(reader.Value));
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4) && reader.Value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    record.nft(true);
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    record.nfc(ValueConverter4.adse(reader.Value));
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    // The flag and the value paired with it are only recorded here and applied
                    // after the loop, so their order among the attributes does not matter.
                    applyValue = ValueConverter4.advo(reader.Value);
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    pendingValue = reader.Value;
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    record.ngg(ValueConverter4.adtl(reader.Value));
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    record.ngb(ValueConverter4.adtl(reader.Value));
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    // Two different attributes feed the same setter through ApplyShortValue, so
                    // whichever comes later in the element wins.
                    this.ApplyShortValue(record, reader.Value);
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    this.ApplyShortValue(record, reader.Value);
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    record.nfc(ValueConverter4.adsc(reader.Value));
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    record.nfc(ValueConverter4.adsf(reader.Value));
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    record.nfc((CellFormat14)ValueConverter4.adtl(reader.Value));
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4))
                {
                    // Only values from 10 to 400 inclusive are applied; 5 or 401 leave the value
                    // from ApplyDefaults unchanged.
                    int scale = ValueConverter4.adtl(reader.Value);
                    if (scale >= 10 && scale <= 400)
                    {
                        record.nfr(scale);
                    }
                }
            }
        }
        reader.MoveToElement();
        // Skip moves past the whole element, so any child content of a cell style is ignored.
        reader.Skip();
        // The deferred value is applied only when the flag attribute converted to true and the
        // value attribute was present.
        if (applyValue && pendingValue != null)
        {
            try
            {
                // A conversion failure is swallowed, leaving the ngf(1) baseline from
                // ApplyDefaults.
                record.ngf(ValueConverter4.adtl(pendingValue));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Values longer than five characters are ignored. Conversion failures are swallowed, so the
    /// record keeps its current value, which is 600 from ApplyDefaults unless an earlier attribute
    /// set it.
    /// </summary>
    private void ApplyShortValue(StyleRecord4 record, string value)
    {
        if (value.Length <= 5)
        {
            try
            {
                record.nfl(ValueConverter4.adtl(value));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Sets the baseline every cell style starts from before its attributes are read, so an
    /// attribute that is absent, out of range or unparsable falls back to these values.
    /// </summary>
    private void ApplyDefaults(StyleRecord4 record)
    {
        record.nfm(false);
        record.nfc((FillPattern2)1);
        record.nft(false);
        record.nfc((BorderStyle5)2);
        record.ngf(1);
        record.nfw(true);
        record.nfl(600);
        record.nfc((PatternKind2)0);
        record.nfc((CellFormat14)1);
        record.ngq(true);
        record.nfc(true);
        record.ngw(false);
        record.nfo(false);
        // The nfq(100) step runs only when nfr() on the record returns true; otherwise that
        // setting is left as the record already had it.
        if (record.nfr())
        {
            record.nfq(100);
        }
    }
}
