/*
 * Reads workbook-level XML elements with a forward-only XmlTextReader and copies their attributes
 * into the shared workbook object. Each Read method starts with the reader on its element and
 * leaves it past that element through Skip or ReadEndElement, so the calling loop can go on to the
 * next sibling. The list readers walk child nodes until the parent's EndElement, send matching
 * local names to per-element readers, and skip the rest. ReadSheetFormat turns widths into column
 * settings through ApplyDefaultColumnWidth, and ReadReference uses the static PrefixResolver.anid
 * table to look up cells by id.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class StyleSheetReader4
{
    /// <summary>
    /// Attributes are read first with GetAttribute, which does not move the reader, and the
    /// children are read after that.
    /// </summary>
    private void ReadWorkbookProperties(XmlTextReader reader)
    {
        string value = reader.GetAttribute(CellsColor.b("", 19));
        if (value != null && value.Length > 0)
        {
            workbook.ares(value);
        }

        // This is assigned even when the attribute is absent, so xyj becomes null in that case.
        workbook.arcr.xyj = reader.GetAttribute(CellsColor.b("", 19));

        string flag = reader.GetAttribute(CellsColor.b("", 19));
        if (flag != null)
        {
            // A present attribute passes true only on an exact match and false for any other
            // value. An absent attribute leaves ardn uncalled.
            workbook.ardn(flag == CellsColor.b("", 19));
        }

        string code = reader.GetAttribute(CellsColor.b("", 19));
        if (code != null)
        {
            // If both attributes are present, ares runs twice and this converted value is passed
            // second.
            workbook.ares(ValueConverter4.advo(code));
        }

        // An empty element has no end tag, so ReadEndElement below would fail; Skip steps past the
        // whole element instead.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                if (reader.LocalName == CellsColor.b("", 19))
                {
                    string setting = reader.GetAttribute(CellsColor.b("", 19));
                    if (setting != null)
                    {
                        // arfk is called only when the attribute exists, and nfh gets true only on
                        // an exact match.
                        StyleRecord4 record = workbook.arfk();
                        record.nfh(setting == CellsColor.b("", 19));
                    }

                    reader.Skip();
                }
                else if (reader.LocalName == CellsColor.b("", 19))
                {
                    workbook.ardd = CommentWriter.alnm(reader, StyleSheet);
                }
                else if (reader.LocalName == CellsColor.b("", 19))
                {
                    ReadCalculationProperties(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        // This consumes the parent's end tag and leaves the reader on the next sibling.
        reader.ReadEndElement();
    }

    private void ReadCalculationProperties(XmlTextReader reader)
    {
        // Each matching attribute can only clear a flag to false. Absent or non-matching values
        // leave aolb and aolc as they were.
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == CellsColor.b("", 9))
                {
                    if (reader.Value == CellsColor.b("", 9))
                    {
                        workbook.argg().aolb = false;
                    }
                }
                else if (reader.LocalName == CellsColor.b("", 9))
                {
                    if (reader.Value == CellsColor.b("", 9))
                    {
                        workbook.argg().aolc = false;
                    }
                }
            }

            // Return from the last attribute node to the element so that Skip moves past the
            // element itself.
            reader.MoveToElement();
        }

        reader.Skip();
    }

    /// <summary>
    /// Converts a width in characters to pixels and stores a reduced width through xky. For
    /// example, width 8 with an fgq result of 7 gives 56 pixels, so xky gets 51/7 ≈ 7.29; with
    /// padding it is 66 pixels, so xky gets 61/7 ≈ 8.71.
    /// </summary>
    private void ApplyDefaultColumnWidth(double width, bool addPadding)
    {
        // Widths within 0.0001 of zero, positive or negative, store 0 without reading the
        // character width.
        if (Math.Abs(width) < 0.0001)
        {
            workbook.ardu().xky(0d);
            return;
        }

        int charWidth = StyleSheet.Owner.ahgx().fgq();
        double pixels = width * charWidth;
        if (addPadding)
        {
            pixels += 10d;
        }

        if (pixels > 5d)
        {
            workbook.ardu().xky((pixels - 5d) / charWidth);
            return;
        }

        // For widths of 5 pixels or less, xky gets 0, and the pixel count is rounded to the
        // nearest integer for apel. For example, 3.5 pixels becomes (int)4.0 = 4.
        workbook.ardu().xky(0d);
        ColumnFormat format = workbook.ardu().xma();
        // apel is reached only when atvj is null, so an existing atvj is left untouched.
        if (format.atvj == null)
        {
            format.atvm().apel((int)(pixels + 0.5));
        }
    }

    private void ReadSheetFormat(XmlTextReader reader)
    {
        bool hidden = false;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace are considered.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }

                if (reader.LocalName == CellsColor.b("", 0))
                {
                    workbook.ardu().xkr(ValueConverter4.adtk(reader.Value));
                }
                else if (reader.LocalName == CellsColor.b("", 0))
                {
                    double width = ValueConverter4.adtk(reader.Value);
                    ApplyDefaultColumnWidth(width, false);
                }
                else if (reader.LocalName == CellsColor.b("", 0))
                {
                    double width = ValueConverter4.adtk(reader.Value);
                    // This branch ignores a zero value, unlike the earlier width branch, which
                    // stores 0 through ApplyDefaultColumnWidth.
                    if (width != 0d)
                    {
                        ApplyDefaultColumnWidth(width, true);
                    }
                }
                else if (reader.LocalName == CellsColor.b("", 0))
                {
                    workbook.ardu().xlb((byte)ValueConverter4.adtl(reader.Value));
                }
                else if (reader.LocalName == CellsColor.b("", 0))
                {
                    workbook.ardu().xlf((byte)ValueConverter4.adtl(reader.Value));
                }
                else if (reader.LocalName == CellsColor.b("", 0)
                    && reader.Value == CellsColor.b("", 0))
                {
                    // The attribute is handled here only when its value matches. With any other
                    // value the test fails and the later branches are tried.
                    workbook.ardu().xlb(true);
                }
                else if (reader.LocalName == CellsColor.b("", 0))
                {
                    if (reader.Value == CellsColor.b("", 0))
                    {
                        hidden = true;
                    }
                }
            }

            reader.MoveToElement();
        }

        reader.Skip();
        // xlf(bool) always runs once, after Skip, with true unless the matching attribute set
        // hidden.
        workbook.ardu().xlf(!hidden);
    }

    private void ReadPartTarget(XmlTextReader reader)
    {
        // The target is stored in the static anie, so it stays visible to other PrefixResolver
        // code after this call.
        PrefixResolver.anie = reader.GetAttribute(CellsColor.b("", 4), NamespaceUri);
        // Skip runs before the null check, so the reader has already moved past the element when
        // the exception is thrown.
        reader.Skip();
        if (PrefixResolver.anie == null)
        {
            throw new FormulaException3(ErrorCode.InvalidFormat, CellsColor.b("", 4));
        }

        string target = PrefixResolver.anio(PrefixResolver.anie);
        // The prefix is joined with the resolved target minus its first two characters, or minus
        // three when it starts with '/'. For example, "abcd" keeps "cd" and "/abcd" keeps "bcd".
        if (target[0] != '/')
        {
            workbook.arcr.xyi = CellsColor.b("", 4) + target.Substring(2);
        }
        else
        {
            workbook.arcr.xyi = CellsColor.b("", 4) + target.Substring(3);
        }
    }

    private void ReadReferenceList(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        ValueConverter4.adru(reader);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                if (reader.LocalName == CellsColor.b("", 5))
                {
                    ReadReference(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private void ReadReference(XmlTextReader reader)
    {
        if (!reader.HasAttributes)
        {
            throw new FormulaException3(ErrorCode.InvalidFormat, CellsColor.b("", 12));
        }

        string range = null;
        string id = null;
        string text = null;
        string address = null;
        string qualifier = null;

        // Only the id attribute must be in NamespaceUri; the qualifier attribute is accepted from
        // any namespace.
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == CellsColor.b("", 12) && reader.NamespaceURI == "")
            {
                range = reader.Value;
            }
            else if (reader.LocalName == CellsColor.b("", 12) && reader.NamespaceURI == NamespaceUri)
            {
                id = reader.Value;
            }
            else if (reader.LocalName == CellsColor.b("", 12) && reader.NamespaceURI == "")
            {
                text = reader.Value;
            }
            else if (reader.LocalName == CellsColor.b("", 12) && reader.NamespaceURI == "")
            {
                address = reader.Value;
            }
            else if (reader.LocalName == CellsColor.b("", 12))
            {
                qualifier = reader.Value;
            }
        }

        // The element is consumed before the range check, so the reader has moved on even when the
        // exception below is thrown.
        reader.MoveToElement();
        reader.Skip();

        if (range == null)
        {
            throw new FormulaException3(ErrorCode.InvalidFormat, CellsColor.b("", 12));
        }

        CellRange5 cells = ValueConverter4.adsb(range);
        if (id != null)
        {
            // When the id names a cell in anid, that cell's lwu is used as the text, or put in
            // front of the attribute text with a separator.
            Hashtable entries = PrefixResolver.anid;
            if (entries != null && entries.ContainsKey(id))
            {
                Cell5 cell = (Cell5)entries[id];
                if (text != null)
                {
                    text = cell.lwu + CellsColor.b("", 12) + text;
                }
                else
                {
                    text = cell.lwu;
                }
            }
        }

        // Without text no hyperlink is created, and the address and qualifier are dropped.
        if (text == null)
        {
            return;
        }

        // The counts are inclusive spans. For example, afra 2 and lastColumn 4 give 3, and afrc 5
        // and afrd 5 give 1. The returned index is then used to fetch the new entry.
        int index = workbook.arff().ahnm(cells.afra, cells.afrc, cells.lastColumn - cells.afra + 1, cells.afrd - cells.afrc + 1, text);
        Hyperlink4 reference = workbook.arff().ahnm(index);
        if (address != null)
        {
            reference.StoreAddress(address);
        }

        if (qualifier != null)
        {
            reference.Qualifier(qualifier);
        }
    }

    /// <summary>
    /// Unlike the other list readers, this one does not check the namespace, so any child with the
    /// matching local name reaches ReadStyle with the same isDefault flag.
    /// </summary>
    internal void ReadStyleList(XmlTextReader reader, bool isDefault)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        ValueConverter4.adru(reader);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == CellsColor.b("", 13))
                {
                    ReadStyle(reader, isDefault);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }
}
