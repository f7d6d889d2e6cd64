/*
 * Turns spreadsheet XML cell-format elements into ExtendedFormat2 entries for the workbook held in
 * aprt. BuildDefaultXfList registers a single default cell XF and returns its index.
 * ReadCellFormat checks the element and picks a parent style XF. It then applies include flags
 * through ReadStyleFlags and font, fill and border lists through its overload. Next it applies a
 * remapped number format, and last the child elements, which ReadStyleElement hands to
 * ReadAlignment or ReadFormatFlags. Every attribute read happens before ReadStyleElement, because
 * that method moves the reader back to the element and then into its children.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio = MellaRio;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Returns a one-element list with the index of a default cell XF whose parent index is
    /// aprt.MaxXFCount; the index is read from the object AddEntry returns, not from the one built
    /// here.
    /// </summary>
    private List<int> BuildDefaultXfList()
    {
        List<int> AF = new List<int>();
        ExtendedFormat2 s_XF = new ExtendedFormat2(aprt.AppImplementation, aprt);
        s_XF.SetIsStyleRecord(true);
        ExtendedFormatRecord rv = s_XF.GetFormatRecord();
        rv.ParentIndex = (ushort)aprt.MaxXFCount;
        rv.XfType = ExtendedFormatRecord.TXFType.XF_CELL;
        s_XF = aprt.InnerExtFormats.AddEntry(s_XF);
        AF.Add(s_XF.GetExtendedIndex());
        return AF;
    }

    /// <summary>
    /// Needs the reader on the expected element and non-null Fonts, Fills and Borders;
    /// StyleXfIndexes and Hidden may be null and change how the parent and include flags are
    /// chosen.
    /// </summary>
    private ExtendedFormat2 ReadCellFormat(XmlReader reader, List<int> Fonts, List<XlsFill> Fills, List<XlsBordersCollection> Borders, List<int> StyleXfIndexes, Nullable<bool> Hidden, string name)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (Fonts == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (Fills == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (Borders == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException(RecordTableEnumerator.b("", 2) + reader.LocalName);
        if (reader.LocalName != RecordTableEnumerator.b("", 2))
            throw new XmlException(RecordTableEnumerator.b("", 2) + reader.LocalName);

        ExtendedFormat2 xf = new ExtendedFormat2(aprt.AppImplementation, aprt);
        xf.SetIsStyleRecord(true);
        ExtendedFormatRecord rvXF = xf.GetFormatRecord();

        // The attribute value indexes StyleXfIndexes, so value 3 with indexes [0, 5, 9, 12] gives
        // parent 12; a value past the list's end throws ArgumentOutOfRangeException, and with a
        // null list ParentIndex keeps its constructed value while the type still becomes XF_STYLE.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
        {
            int styleIndex = XmlConvert.ToUInt16(reader.Value);
            if (StyleXfIndexes != null)
                rvXF.ParentIndex = (ushort)StyleXfIndexes[styleIndex];
            rvXF.XfType = ExtendedFormatRecord.TXFType.XF_STYLE;
        }
        else if (StyleXfIndexes != null)
        {
            // Without the attribute the first style XF becomes the parent; an empty list throws
            // here.
            rvXF.ParentIndex = (ushort)StyleXfIndexes[0];
            rvXF.XfType = ExtendedFormatRecord.TXFType.XF_STYLE;
        }
        else
        {
            // With no style list at all the record is a cell XF whose parent is aprt.MaxXFCount,
            // the same setup BuildDefaultXfList uses.
            rvXF.ParentIndex = (ushort)aprt.MaxXFCount;
            rvXF.XfType = ExtendedFormatRecord.TXFType.XF_CELL;
        }

        this.ReadStyleFlags(reader, xf, Hidden);
        this.ReadCellFormat(reader, xf, Fonts, Fills, Borders);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
        {
            if (xf.IsExtendedFormatShared())
                xf.SetIncludeNumberFormat(true);

            // If TryParse fails nFormatId stays 0, while a negative value makes Convert.ToUInt16
            // throw OverflowException.
            short nFormatId = 0;
            short.TryParse(reader.Value, out nFormatId);
            rvXF.FormatIndex = Convert.ToUInt16(nFormatId);

            // addedValues and addedIndices are read as parallel lists: the first i whose value
            // equals the parsed id replaces it with addedIndices[i], so id 164 found at i = 2 with
            // addedIndices[2] = 7 becomes 7; with no match the id is kept.
            for (int i = 0; i < aprt.InnerFormats.addedValues.Count; i++)
            {
                if ((ushort)aprt.InnerFormats.addedValues[i] == rvXF.FormatIndex)
                {
                    rvXF.FormatIndex = (ushort)aprt.InnerFormats.addedIndices[i];
                    break;
                }
            }
        }

        // Child elements come last because ReadStyleElement leaves the attributes and descends
        // into the element's content.
        this.ReadStyleElement(reader, rvXF);

        // After all reading, a shared format always ends up with alignment included, whatever the
        // attributes said.
        if (xf.IsExtendedFormatShared() && !xf.GetIncludeAlignment())
            xf.SetIncludeAlignment(true);

        return xf;
    }

    /// <summary>
    /// Returns at once for an empty element; otherwise walks the children up to the parent's end
    /// tag and leaves the reader on that end tag.
    /// </summary>
    private void ReadStyleElement(XmlReader reader, ExtendedFormatRecord rvXF)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        if (rvXF == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

        reader.MoveToElement();
        if (reader.IsEmptyElement)
            return;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == RecordTableEnumerator.b("", 0))
                    this.ReadAlignment(reader, rvXF);
                else if (localName == RecordTableEnumerator.b("", 0))
                    this.ReadFormatFlags(reader, rvXF);
                else
                    throw new NotImplementedException(reader.LocalName);
            }
            // Skip moves past every node, handled or not, including whole child subtrees, text and
            // whitespace, so the loop always advances; the handlers only read attributes.
            reader.Skip();
        }
    }

    private void ReadAlignment(XmlReader reader, ExtendedFormatRecord rvXF)
    {
        string strVerticalAlignment;
        string strHorizontalAlignment;

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (rvXF == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException();
        if (reader.LocalName != RecordTableEnumerator.b("", 17))
            throw new XmlException();

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            strHorizontalAlignment = reader.Value;
            // The name is parsed case-insensitively as HAlign2007 and cast by numeric value to
            // HorizontalAlignType; an unknown name throws ArgumentException, and the vertical
            // value below works the same way.
            rvXF.HorizontalAlignment = (global::MellaRio.HorizontalAlignType)Enum.Parse(typeof(global::MellaRio.HAlign2007), strHorizontalAlignment, true);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
            rvXF.Indent = XmlConvert.ToByte(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
            rvXF.JustifyLast = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
            rvXF.ReadingOrder = XmlConvert.ToUInt16(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
            rvXF.ShrinkToFit = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
            rvXF.Rotation = XmlConvert.ToUInt16(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
            rvXF.WrapText = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
        {
            strVerticalAlignment = reader.Value;
            rvXF.VerticalAlignment = (global::MellaRio.VerticalAlignType)Enum.Parse(typeof(global::MellaRio.VAlign2007), strVerticalAlignment, true);
        }
    }

    /// <summary>
    /// Copies two optional boolean attributes into FormulaHidden and Locked; absent attributes
    /// leave the record's values as they were.
    /// </summary>
    private void ReadFormatFlags(XmlReader reader, ExtendedFormatRecord rvXF)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (rvXF == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException(RecordTableEnumerator.b("", 16));
        if (reader.LocalName != RecordTableEnumerator.b("", 16))
            throw new XmlException(RecordTableEnumerator.b("", 16));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            rvXF.FormulaHidden = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            rvXF.Locked = XmlConvert.ToBoolean(reader.Value);
    }

    private void ReadStyleFlags(XmlReader reader, ExtendedFormat2 xf, Nullable<bool> Hidden)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        if (xf == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

        ExtendedFormatRecord rvXF = xf.GetFormatRecord();
        // Any non-null Hidden becomes true, so false and true act alike here, while null leaves
        // absent flags untouched.
        if (Hidden.HasValue)
            Hidden = new Nullable<bool>(true);

        // Each of the six flags follows one pattern: a present attribute goes through the xf
        // setter, and an absent one with Hidden set writes the record's Used field directly, so
        // Hidden = false with no attributes sets all six Used fields to true.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
            xf.SetIncludeAlignment(XmlConvert.ToBoolean(reader.Value));
        else if (Hidden.HasValue)
            rvXF.AlignmentUsed = Hidden.Value;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
            xf.SetIncludeBorder(XmlConvert.ToBoolean(reader.Value));
        else if (Hidden.HasValue)
            rvXF.BorderUsed = Hidden.Value;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
            xf.SetIncludeFont(XmlConvert.ToBoolean(reader.Value));
        else if (Hidden.HasValue)
            rvXF.FontUsed = Hidden.Value;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
            xf.SetIncludeNumberFormat(XmlConvert.ToBoolean(reader.Value));
        else if (Hidden.HasValue)
            rvXF.NumberFormatUsed = Hidden.Value;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
            xf.SetIncludePatterns(XmlConvert.ToBoolean(reader.Value));
        else if (Hidden.HasValue)
            rvXF.PatternsUsed = Hidden.Value;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
            xf.SetIncludeProtection(XmlConvert.ToBoolean(reader.Value));
        else if (Hidden.HasValue)
            rvXF.ProtectionUsed = Hidden.Value;
    }
}
