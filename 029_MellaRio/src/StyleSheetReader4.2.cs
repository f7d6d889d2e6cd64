/*
 * Reads spreadsheet style and range data from XML with an XmlTextReader and copies each element's
 * attributes into workbook objects. ReadRootElement requires one attribute, passes it to
 * node.awmd, then walks the child elements and hands each matching one to ReadStyleCollection or
 * ReadContainer. ReadContainer first lets ReadProperties set flags, bounds and caption on a
 * RangeSelection, then sends matching children to ReadItem. ReadItem turns one element into a
 * CellValue5 and, when it has a reference, adds one entry per row or column of that range.
 * ReadStyleElement2 applies boolean, hex and Base64 attributes through an ItemWriter taken from
 * the workbook.
 */
using System;
using System.Globalization;
using System.Xml;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal partial class StyleSheetReader4
{
    /// <summary>
    /// An element with no attributes is skipped before ApplyDefaultOptions runs, so the defaults
    /// are applied only when there are attributes to read.
    /// </summary>
    private void ReadStyleElement2(XmlTextReader reader)
    {
        int key = 15;
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        this.ApplyDefaultOptions();
        ItemWriter writer = workbook.ardm();
        while (reader.MoveToNextAttribute())
        {
            // Only unqualified attributes are matched. Namespace declarations such as xmlns are
            // reported by XmlReader with a namespace URI, so they fall through here.
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            if (reader.LocalName == CellsColor.b("", key))
            {
                // Parses the value as a hexadecimal ushort under the invariant culture, so "1A"
                // gives 26. Text that is not hex throws FormatException, and values above FFFF
                // throw OverflowException.
                writer.fsc(ushort.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                // In this and the following boolean branches, the result of ValueConverter4.advo
                // is negated before it reaches the writer.
                writer.fsu(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fte(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fsf(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fso(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fsr(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fsi(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fsx(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fsc(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fsw(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fse(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fsb(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fst(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.ftg(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fsl(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fta(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fsp(!ValueConverter4.advo(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                // This branch and the next three set fields on the object returned by
                // writer.fsb(), not on the writer itself.
                writer.fsb().lir = reader.Value;
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                // Convert.FromBase64String throws FormatException on malformed text, which ends
                // the whole read.
                writer.fsb().lis = Convert.FromBase64String(reader.Value);
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fsb().lit = Convert.FromBase64String(reader.Value);
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                writer.fsb().liu = ValueConverter4.adtl(reader.Value);
            }
        }
        // MoveToElement returns from the last attribute to the element itself, so that Skip passes
        // over the whole element and its children.
        reader.MoveToElement();
        reader.Skip();
    }

    internal static void ReadContainer(XmlTextReader reader, RangeSelection selection)
    {
        int key = 15;
        // When the element has attributes, ReadProperties leaves the reader on the element, so
        // IsEmptyElement below is tested on the container itself.
        ReadProperties(reader, selection);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Steps into the first child. The loop then runs until it reaches the container's end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions to the
            // next content node.
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == CellsColor.b("", key))
                {
                    ReadItem(reader, selection);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                // Text and other non-element nodes are skipped, so each pass of the loop moves the
                // reader forward.
                reader.Skip();
            }
        }
        // Consumes the container's end tag, leaving the reader on whatever follows it.
        reader.ReadEndElement();
    }

    private static void ReadItem(XmlTextReader reader, RangeSelection selection)
    {
        int key = 15;
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        CellValue5 item = new CellValue5(selection);
        // Stays null unless the reference attribute is present. In that case the item is dropped
        // after its attributes are read and nothing is added.
        string reference = null;
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == CellsColor.b("", key))
            {
                item.Text = reader.Value;
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                item.Sheet = ValueConverter4.advo(reader.Value) ? FlagKind.On : FlagKind.Off;
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                // The parsed index selects an entry through selection.Source.ahgx().ffj().qix.
                // That entry is applied to a new CellFormat7, and the format goes to
                // AssignFormula.
                int formatIndex = ValueConverter4.adtl(reader.Value);
                CellFormat7 format = new CellFormat7(selection.Source.ahgx());
                format.apam(selection.Source.ahgx().ffj().qix(formatIndex));
                item.AssignFormula(format);
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                // BindRange takes both a range and an index. This branch keeps the current Range
                // and replaces the index; the next branch does the opposite.
                item.BindRange(item.Range, ValueConverter4.adtl(reader.Value));
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                item.BindRange(ValueConverter4.aduh(reader.Value), item.Index);
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                reference = reader.Value;
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                // A kind that matches none of the four names leaves ValueKind as it was.
                string kind = reader.Value;
                if (kind == CellsColor.b("", key))
                {
                    item.ValueKind = AuthMode.None;
                }
                else if (kind == CellsColor.b("", key))
                {
                    item.ValueKind = AuthMode.Basic;
                }
                else if (kind == CellsColor.b("", key))
                {
                    item.ValueKind = AuthMode.Standard;
                }
                else if (kind == CellsColor.b("", key))
                {
                    item.ValueKind = AuthMode.Full;
                }
            }
        }
        if (reference == null)
        {
            reader.MoveToElement();
            reader.Skip();
            return;
        }
        // The original item is added first and is followed by its copies.
        selection.AddEntry(item);
        CellRange5 range = ValueConverter4.adsb(reference);
        int current;
        int last;
        // item.Owner.IsLocked chooses which pair of bounds from the parsed range drives the
        // expansion.
        if (item.Owner.IsLocked)
        {
            current = range.afra;
            last = range.lastColumn;
        }
        else
        {
            current = range.afrc;
            last = range.afrd;
        }
        // For example, with current 3 and last 5, the item gets row 3 and copies get rows 4 and 5,
        // giving three entries. If last is not greater than current, only the item is added.
        item.Row = current;
        while (current < last)
        {
            current++;
            CellValue5 copy = new CellValue5(selection);
            // Row is set after CopyFrom, so each copy differs from the item only in its row.
            copy.CopyFrom(item);
            copy.Row = current;
            selection.AddEntry(copy);
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Unlike the element readers, a successful read ends on the element without skipping it, so
    /// the caller can still read its children.
    /// </summary>
    private static void ReadProperties(XmlTextReader reader, RangeSelection selection)
    {
        int key = 4;
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == CellsColor.b("", key))
            {
                selection.IsDirty = ValueConverter4.advo(reader.Value);
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                selection.IsLocked = ValueConverter4.advo(reader.Value);
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                selection.Bounds = ValueConverter4.adsb(reader.Value);
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
                selection.Caption = reader.Value;
            }
        }
        reader.MoveToElement();
    }

    internal static void ReadRootElement(XmlTextReader reader, ElementNode node)
    {
        int key = 14;
        // With an empty namespace URI, GetAttribute matches only an unqualified attribute. It
        // returns null when the attribute is absent, which raises FormulaException3 with
        // MissingAttribute.
        string value = reader.GetAttribute(CellsColor.b("", key), "");
        if (value == null)
        {
            throw new FormulaException3(ErrorCode.MissingAttribute, CellsColor.b("", key));
        }
        node.awmd(value);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == CellsColor.b("", key))
                {
                    ReadStyleCollection(reader, node);
                }
                else if (reader.LocalName == CellsColor.b("", key))
                {
                    // The RangeSelection that ReadContainer fills comes from node.awmc(), so its
                    // entries stay reachable through the node.
                    ReadContainer(reader, node.awmc());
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
        // Consumes the root element's end tag after all children have been read or skipped.
        reader.ReadEndElement();
    }
}
