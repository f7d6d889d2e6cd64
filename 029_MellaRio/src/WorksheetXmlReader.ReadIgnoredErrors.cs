/*
 * Reads worksheet XML elements with a forward-only XmlReader: ignored-error ranges, custom
 * properties, and the relation ids of drawing, legacy-drawing and header/footer shape parts. Each
 * method first checks that the reader is on the expected element and throws XmlException
 * otherwise. It then reads the attributes and advances past the element, so the caller's loop
 * resumes at the next sibling. Ignored errors become a flag set plus zero-based rectangles added
 * to ErrorIndicators. Custom property text and shape references are resolved through the
 * worksheet's DataHolder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
    #region Worksheet element
    private void ReadIgnoredErrors(XmlReader reader, XlsWorksheet worksheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (reader.LocalName != XMLTags.Worksheet_Ignored_Errors)
            throw new XmlException();

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // ReadIgnoredError consumes its whole element. Any other node is stepped over one Read
            // at a time until the parent's end tag is reached.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == XMLTags.Worksheet_Ignored_Error)
                    ReadIgnoredError(reader, worksheet);
                else
                    reader.Read();
            }
        }
        // Moves past the closing tag, or past the element itself when it was empty.
        reader.Read();
    }
    private void ReadIgnoredError(XmlReader reader, XlsWorksheet worksheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (reader.LocalName != XMLTags.Worksheet_Ignored_Error)
            throw new XmlException();

        IgnoreErrorType flags = IgnoreErrorType.None;
        string ranges = null;
        // Attributes are visited by index, so their order in the XML does not matter.
        int i = 0, count = reader.AttributeCount;
        for (; i < count; i++)
        {
            reader.MoveToAttribute(i);
            // The sqref attribute holds the target ranges as one space-separated string.
            if (reader.LocalName == XMLTags.Worksheet_Sqref)
            {
                ranges = reader.Value;
            }
            else if (XmlConvert.ToBoolean(reader.Value))
            {
                // Every non-sqref attribute must parse as an XML boolean ("true", "false", "1",
                // "0"), or XmlConvert throws. A true value is matched by name in AuxiliaryNames,
                // and the flag at the same index of ErrorAttributes is ORed in. False values and
                // unknown names add nothing.
                int index = Array.IndexOf<string>(WorksheetXmlWriter5.AuxiliaryNames, reader.LocalName);
                if (index >= 0)
                {
                    flags |= WorksheetXmlWriter5.ErrorAttributes[index];
                }
            }
        }
        // An ignoredError element without sqref is rejected.
        if (ranges == null)
            throw new XmlException();
        ApplyIgnoredErrorRanges(ranges, flags, worksheet);
        // Returns from the last attribute to the element, so Read advances past the element rather
        // than from an attribute node.
        reader.MoveToElement();
        reader.Read();
    }
    private void ApplyIgnoredErrorRanges(string ranges, IgnoreErrorType errorType, XlsWorksheet worksheet)
    {
        IgnoredErrorRanges errorRanges = new IgnoredErrorRanges(errorType);
        string[] parts = ranges.Split(' ');
        IWorkbook workbook = worksheet.Workbook;
        for (int i = 0; i < parts.Length; i++)
        {
            int firstRow, firstColumn, lastRow, lastColumn;
            CellKeyHelper.ParseAddress(parts[i], workbook, out firstRow, out firstColumn, out lastRow, out lastColumn);
            // Subtracts one from each parsed bound, and the last row and column become the right
            // and bottom edges. For example, first row 2, column 2 and last row 5, column 4 give
            // left 1, top 1, right 3, bottom 4, so Width is 2 and Height is 3.
            Rectangle rect = Rectangle.FromLTRB(firstColumn - 1, firstRow - 1, lastColumn - 1, lastRow - 1);
            errorRanges.AddMerged(rect);
        }
        // Each ignoredError element adds one IgnoredErrorRanges, which holds all its ranges under
        // a single flag set.
        worksheet.ErrorIndicators.Add(errorRanges);
    }

    private void ReadCustomProperties(XmlReader reader, XlsWorksheet worksheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (reader.LocalName != XMLTags.Worksheet_CustomProperties)
            throw new XmlException();

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Unknown children are skipped whole here, including their content.
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == XMLTags.Worksheet_CustomProperty)
                    ReadCustomProperty(reader, worksheet);
                else
                    reader.Skip();
            }
        }
        reader.Read();
    }

    private void ReadCustomProperty(XmlReader reader, XlsWorksheet worksheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (reader.LocalName != XMLTags.Worksheet_CustomProperty)
            throw new XmlException();

        string name = null;
        // Both the name attribute and the namespaced id attribute are required.
        if (reader.MoveToAttribute(XMLTags.Worksheet_Name))
            name = reader.Value;
        else
            throw new XmlException();

        if (!reader.MoveToAttribute(XMLTags.Worksheet_ID, XMLTags.Worksheet_NameSpace))
            throw new XmlException();

        string value = reader.Value;

        IWorksheetCustomProperties props = worksheet.CustomProperties;
        ICustomProperty prop = props.Add(name);
        // The id names a related part, and that part's text becomes the property value.
        prop.Value = this.ReadRelatedPartText(value, worksheet.DataHolder);


        reader.MoveToElement();
        // Skip moves past the element and any child content.
        reader.Skip();
    }

    private static int ParseIntegerValue(string name)
    {
        if (name.StartsWith(XMLTags.Worksheet_repeating_range_tag))
            return XmlConvert.ToInt32(name);

        // Values above int.MaxValue wrap on the cast, so "4294967295" returns -1.
        return (int)XmlConvert.ToUInt32(name);
    }

    private string ReadRelatedPartText(string name, WorksheetPartWriter dataHolder)
    {
        RelationsCollection relations = dataHolder.GetRelations();
        // The relation is looked up by id, then removed from the collection before its bytes are
        // read.
        NamedFlag rTable = relations[name];

        relations.Remove(name);

        string path = dataHolder.GetPart().GetArchivePath();
        // Keeps only the directory of the part, with forward slashes; on Windows
        // "xl/worksheets/sheet1.xml" becomes "xl/worksheets".
        path = Path.GetDirectoryName(path);
        path = path.Replace('\\', '/');

        byte[] table = dataHolder.GetContext().ReadRelationBytes(rTable, path, true);
        // The part's bytes are decoded as UTF-16 little-endian.
        return Encoding.Unicode.GetString(table, 0, table.Length);
    }

    #endregion

    #region Chart

    internal static void ReadHeaderFooterShapes(XmlReader reader, XlsWorksheetBase worksheet, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (reader.LocalName != XMLTags.Worksheet_LegacyDrawingHF)
            throw new XmlException(XMLTags.Worksheet_LegacyDrawingHF);

        if (!reader.MoveToAttribute(XMLTags.Worksheet_ID, XMLTags.Worksheet_NameSpace))
            throw new XmlException(XMLTags.Worksheet_ID);


        string dataID = reader.Value;
        WorksheetPartWriter holder = worksheet.DataHolder;

        // The id is recorded on the holder before WriteShapes fills HeaderFooterShapes using the
        // supplied relations.
        holder.SetShapesRelationId(dataID);
        holder.WriteShapes(worksheet.HeaderFooterShapes, dataID, relations);

        // The reader is still on the id attribute; returning to the element lets Skip pass the
        // whole element.
        reader.MoveToElement();

        reader.Skip();
    }

    private void ReadWorksheetReference(XmlReader reader, XlsWorksheet worksheet, Dictionary<string, object> dicSRFonts)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (reader.LocalName != XMLTags.Worksheet_Drawing)
            throw new XmlException(XMLTags.Worksheet_Drawing);

        if (!reader.MoveToAttribute(XMLTags.Worksheet_ID, XMLTags.Worksheet_NameSpace))
            throw new XmlException(XMLTags.Worksheet_ID);

        string dataID = reader.Value;
        WorksheetPartWriter holder = worksheet.DataHolder;

        // The drawing relation is written, with the font dictionary, before its id is stored as
        // the chart relation id.
        holder.WriteRelation(worksheet, dataID, dicSRFonts);
        holder.SetChartRelationId(dataID);

        reader.MoveToElement();

        reader.Skip();
    }

    private void ReadInnerShapes(XmlReader reader, XlsWorksheetBase worksheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (reader.LocalName != XMLTags.Worksheet_LegacyDrawing)
            throw new XmlException(XMLTags.Worksheet_LegacyDrawing);

        if (!reader.MoveToAttribute(XMLTags.Worksheet_ID, XMLTags.Worksheet_NameSpace))
            throw new XmlException(XMLTags.Worksheet_ID);

        string dataID = reader.Value;

        WorksheetPartWriter holder = worksheet.DataHolder;
        // Inner shapes are written with no relations collection, and the id is then kept as the
        // drawing relation id.
        holder.WriteShapes(worksheet.InnerShapes, dataID, null);
        holder.SetDrawingRelationId(dataID);

        reader.MoveToElement();

        reader.Skip();
    }

    #endregion
}
