/*
 * Serializes one external link as an XML document, taking every value from the link and using the
 * workbook context only to resolve formulas of defined names. WriteDocument writes the declaration
 * and root element, then picks one of three branches by the link's record kind: external workbook,
 * DDE or OLE. The workbook branch writes sheet names, then defined names, then cached sheet data.
 * The DDE and OLE branches split the link target and then list the link's external names as items.
 * The caller owns the writer, and WriteDocument flushes it but does not close it.
 */
using System;
using System.Collections;
using System.Xml;

internal class StyleXmlWriter2
{
    /// <summary>
    /// Source of every value written: the record kind, sheet names, external names, per-sheet
    /// cached entries and the split target.
    /// </summary>
    private ExternalLink link;
    /// <summary>
    /// Read only by WriteDefinedNames, to get the formula context used to resolve each name's
    /// formula.
    /// </summary>
    private WorkbookContext4 context;

    internal StyleXmlWriter2(WorkbookContext4 context, ExternalLink link)
    {
        this.context = context;
        this.link = link;
    }

    /// <summary>
    /// Steps run in a fixed order: start the document, open the root, write the branch for the
    /// kind, close the root, end the document, then flush. An unknown kind throws after the root
    /// element has been opened, so the writer is left holding a partial document.
    /// </summary>
    internal void WriteDocument(XmlTextWriter xmlTextWriter)
    {
        // Passing true makes the XML declaration carry standalone="yes".
        xmlTextWriter.WriteStartDocument(true);
        xmlTextWriter.WriteStartElement("");
        xmlTextWriter.WriteAttributeString("", ValueConverter4.SpreadsheetNamespace);

        if (this.link.Kind() == RecordKind.ExternalBook)
        {
            this.WriteExternalBook(xmlTextWriter);
        }
        else if (this.link.Kind() == RecordKind.DdeLink)
        {
            this.WriteDdeLink(xmlTextWriter);
        }
        else if (this.link.Kind() == RecordKind.OleLink)
        {
            this.WriteOleLink(xmlTextWriter);
        }
        else
        {
            // The exception message ends with the unrecognized kind, appended to a fixed
            // resource-style key.
            throw new FormulaException3(ErrorCode.UnsupportedFormat, "ExcelStyleStyleSerializer_UnknownLayoutModelType" + this.link.Kind());
        }

        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndDocument();
        xmlTextWriter.Flush();
    }

    /// <summary>
    /// Each helper returns without writing anything when its source is empty, so a link with no
    /// sheets and no names yields only the wrapper element.
    /// </summary>
    private void WriteExternalBook(XmlTextWriter xmlTextWriter)
    {
        xmlTextWriter.WriteStartElement("");
        xmlTextWriter.WriteAttributeString("", "", null, "");
        xmlTextWriter.WriteAttributeString("", "");
        this.WriteSheetNames(xmlTextWriter);
        this.WriteDefinedNames(xmlTextWriter);
        this.WriteSheetDataSet(xmlTextWriter);
        xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// Uses two passes: the first checks whether any sheet has cached entries, so the wrapper
    /// element is never written empty; the second writes them.
    /// </summary>
    private void WriteSheetDataSet(XmlTextWriter xmlTextWriter)
    {
        string[] sheetNames = this.link.SheetNames();
        if (sheetNames == null || sheetNames.Length == 0)
        {
            return;
        }

        int count = sheetNames.Length;
        bool hasData = false;
        for (int i = 0; i < count; i++)
        {
            if (this.link.FindSheetEntry(sheetNames[i]) != null)
            {
                hasData = true;
                break;
            }
        }
        if (!hasData)
        {
            return;
        }

        xmlTextWriter.WriteStartElement("");
        for (int sheetIndex = 0; sheetIndex < count; sheetIndex++)
        {
            // Sheets without an entry are skipped, but the index attribute is the position in the
            // full sheet name list. For example, if only the third of three sheets has data, its
            // element carries index 2, which matches that sheet's place in WriteSheetNames.
            SortedEntryList sheetEntry = this.link.FindSheetEntry(sheetNames[sheetIndex]);
            if (sheetEntry == null)
            {
                continue;
            }

            xmlTextWriter.WriteStartElement("");
            xmlTextWriter.WriteAttributeString("", ValueConverter4.IntToString(sheetIndex));
            if (sheetEntry.buffer != null)
            {
                // An optional extra attribute comes from the entry buffer's property. It is cast
                // to string, so a value of another type throws.
                object extraValue = sheetEntry.buffer.GetProperty(PropertyKey2.SheetDataAttribute);
                if (extraValue != null)
                {
                    xmlTextWriter.WriteAttributeString("", (string)extraValue);
                }
            }

            if (sheetEntry.HasEntries())
            {
                ArrayList rows = sheetEntry.entries;
                int rowCount = rows.Count;
                for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                {
                    PackedRecord row = (PackedRecord)rows[rowIndex];
                    xmlTextWriter.WriteStartElement("");
                    // Row ids are zero-based and written one-based, so id 0 becomes "1".
                    xmlTextWriter.WriteAttributeString("", ValueConverter4.IntToString(row.GetId() + 1));
                    // Only extended rows read and write cell children; other rows are written as
                    // empty row elements.
                    if (row.IsExtended())
                    {
                        ArrayList cells = row.ReadEntries();
                        int cellCount = cells.Count;
                        for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
                        {
                            CellStyleItem cell = (CellStyleItem)cells[cellIndex];
                            xmlTextWriter.WriteStartElement("");
                            // The cell reference is built from the zero-based row id, not the
                            // one-based number written just above, together with the cell's
                            // column.
                            xmlTextWriter.WriteAttributeString("", DateConverter.GetCellName(row.GetId(), cell.Column));
                            string type = null;
                            string text = null;
                            this.GetCellValue(cell, out type, out text);
                            if (type != "")
                            {
                                xmlTextWriter.WriteAttributeString("", type);
                            }
                            xmlTextWriter.WriteElementString("", text);
                            xmlTextWriter.WriteEndElement();
                        }
                    }
                    xmlTextWriter.WriteEndElement();
                }
            }
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// Unboxes the cell value according to its kind. Number and DateTime share the double
    /// formatting, errors go through AddressEncoder.ErrorToString, and any other kind falls back to
    /// ToString. A boxed value that does not match its kind throws InvalidCastException, and a null
    /// value in the default case throws NullReferenceException.
    /// </summary>
    private void GetCellValue(CellStyleItem cell, out string type, out string text)
    {
        object value = cell.Value;
        switch (cell.Kind())
        {
            case CellKind6.Boolean:
                type = "";
                text = (bool)value ? "" : "";
                return;
            case CellKind6.Number:
            case CellKind6.DateTime:
                type = "";
                text = ValueConverter4.DoubleToString((double)value);
                return;
            case CellKind6.Error:
                type = "";
                text = AddressEncoder.ErrorToString((ErrorValue3)value);
                return;
            case CellKind6.String:
                type = "";
                text = (string)value;
                return;
            default:
                type = "";
                text = value.ToString();
                return;
        }
    }

    /// <summary>
    /// Writes one child per sheet name in array order. Sheet-data elements refer to this order
    /// through their index attribute.
    /// </summary>
    private void WriteSheetNames(XmlTextWriter xmlTextWriter)
    {
        string[] sheetNames = this.link.SheetNames();
        if (sheetNames == null || sheetNames.Length == 0)
        {
            return;
        }

        xmlTextWriter.WriteStartElement("");
        for (int i = 0; i < sheetNames.Length; i++)
        {
            string sheetName = sheetNames[i];
            xmlTextWriter.WriteStartElement("");
            xmlTextWriter.WriteAttributeString("", sheetName);
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// Requires ExternalNames to return a non-null list, because Count is read at once. The same
    /// list also feeds the DDE and OLE item writers.
    /// </summary>
    private void WriteDefinedNames(XmlTextWriter xmlTextWriter)
    {
        ArrayList names = this.link.ExternalNames();
        if (names.Count == 0)
        {
            return;
        }

        xmlTextWriter.WriteStartElement("");
        for (int i = 0; i < names.Count; i++)
        {
            FormulaRecord name = (FormulaRecord)names[i];
            xmlTextWriter.WriteStartElement("");
            xmlTextWriter.WriteAttributeString("", name.SourceText());
            // Only an index strictly between 0 and 65535 is written, reduced by one: 3 becomes
            // "2". A value of 0, 65535 or more leaves the attribute out.
            if (name.ShortIndex() < 65535 && name.ShortIndex() > 0)
            {
                xmlTextWriter.WriteAttributeString("", ValueConverter4.IntToString(name.ShortIndex() - 1));
            }
            // The formula attribute is left out when resolution returns null or an empty string.
            string formula = name.ResolveFormula(this.context.Workbook.GetFormulaContext());
            if (formula != null && formula != "")
            {
                xmlTextWriter.WriteAttributeString("", formula);
            }
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// SplitTarget divides the link target into service and topic through out parameters, and both
    /// are written as attributes before the items.
    /// </summary>
    private void WriteDdeLink(XmlTextWriter xmlTextWriter)
    {
        string service;
        string topic;
        xmlTextWriter.WriteStartElement("");
        this.link.SplitTarget(out service, out topic);
        xmlTextWriter.WriteAttributeString("", "", null, "");
        xmlTextWriter.WriteAttributeString("", service);
        xmlTextWriter.WriteAttributeString("", topic);
        this.WriteDdeItems(xmlTextWriter);
        xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// Each item adds a marker attribute for FlagBit3 and another for ExtraFlagBit0, each only when
    /// that flag is set.
    /// </summary>
    private void WriteDdeItems(XmlTextWriter xmlTextWriter)
    {
        ArrayList items = this.link.ExternalNames();
        if (items.Count == 0)
        {
            return;
        }

        xmlTextWriter.WriteStartElement("");
        for (int i = 0; i < items.Count; i++)
        {
            FormulaRecord item = (FormulaRecord)items[i];
            xmlTextWriter.WriteStartElement("");
            xmlTextWriter.WriteAttributeString("", item.SourceText());
            if (item.FlagBit3())
            {
                xmlTextWriter.WriteAttributeString("", "");
            }
            if (item.ExtraFlagBit0())
            {
                xmlTextWriter.WriteAttributeString("", "");
            }
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// Only the first part returned by SplitTarget is written, as the program id attribute, after
    /// two fixed attributes.
    /// </summary>
    private void WriteOleLink(XmlTextWriter xmlTextWriter)
    {
        string progId;
        string topic;
        xmlTextWriter.WriteStartElement("");
        this.link.SplitTarget(out progId, out topic);
        xmlTextWriter.WriteAttributeString("", "", null, "");
        xmlTextWriter.WriteAttributeString("", "");
        xmlTextWriter.WriteAttributeString("", progId);
        this.WriteOleItems(xmlTextWriter);
        xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// Reads the same external-name list as the DDE writer but tests ExtraFlagBit0 and
    /// ExtraFlagBit3, not FlagBit3.
    /// </summary>
    private void WriteOleItems(XmlTextWriter xmlTextWriter)
    {
        ArrayList items = this.link.ExternalNames();
        if (items.Count == 0)
        {
            return;
        }

        xmlTextWriter.WriteStartElement("");
        for (int i = 0; i < items.Count; i++)
        {
            FormulaRecord item = (FormulaRecord)items[i];
            xmlTextWriter.WriteStartElement("");
            xmlTextWriter.WriteAttributeString("", item.SourceText());
            if (item.ExtraFlagBit0())
            {
                xmlTextWriter.WriteAttributeString("", "");
            }
            if (item.ExtraFlagBit3())
            {
                xmlTextWriter.WriteAttributeString("", "");
            }
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteEndElement();
    }
}
