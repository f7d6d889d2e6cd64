/*
 * Serializes a worksheet's ignored-error ranges and custom properties as XML elements, and writes
 * a comments document for the sheet. WriteErrorIndicators checks first whether any entry has flags
 * set, then has each entry write one ignoredError element whose sqref comes from RangeToString and
 * whose boolean attributes come from the flag-matching overload. WriteCustomProperties gets a
 * relation id and a zip entry for each property, then writes the property's value into that
 * entry's stream. WriteWorksheetExtensions writes comment authors before the comments, then gives
 * the sheet a comments part name if it has none.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter5
{
    private void WriteErrorIndicators(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        IgnoreErrorCollection iecoll = sheet.ErrorIndicators;
        if (iecoll == null) return;

        int len = iecoll.Count;
        if (len == 0) return;

        // The check runs before the start tag so that no empty ignoredErrors element is written
        // when every entry has zero options.
        bool hasErrors = false;
        for (int i = 0; i < len; i++)
        {
            if (iecoll[i].GetIgnoreOptions() != 0)
            {
                hasErrors = true;
                break;
            }
        }
        if (!hasErrors) return;

        writer.WriteStartElement("ignoredErrors");

        len = iecoll.Count;
        for (int i = 0; i < len; i++)
        {
            IgnoredErrorRanges indicator = iecoll[i];

            SerializeIgnoreErrorsElement(writer, indicator);
        }

        writer.WriteEndElement();
    }

    private void SerializeIgnoreErrorsElement(XmlWriter writer, IgnoredErrorRanges indicator)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (indicator == null)
            throw new ArgumentNullException("indicator");

        // Entries with no flags write nothing here as well, because the outer loop passes every
        // entry.
        if (indicator.GetIgnoreOptions() == 0) return;

        writer.WriteStartElement("ignoredError");
        string sqRef = RangeToString(indicator);
        writer.WriteAttributeString("sqref", sqRef);

        SerializeIgnoreErrorsElement(writer, indicator.GetIgnoreOptions());

        writer.WriteEndElement();
    }

    private void SerializeIgnoreErrorsElement(XmlWriter writer, IgnoreErrorType errorType)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // ErrorAttributes and AuxiliaryNames are read at the same index, so AuxiliaryNames must
        // hold at least as many names as ErrorAttributes has flags. For example, flags matching
        // ErrorAttributes[0] and [2] write AuxiliaryNames[0] and AuxiliaryNames[2], both with the
        // value "true".
        int len = ErrorAttributes.Length;
        for (int i = 0; i < len; i++)
        {
            if ((errorType & ErrorAttributes[i]) != 0)
                writer.WriteAttributeString(AuxiliaryNames[i], "true");
        }
    }

    private string RangeToString(IgnoredErrorRanges indicator)
    {
        if (indicator == null)
            throw new ArgumentNullException("indicator");

        List<Rectangle> ranges = indicator.Rectangles;

        const char separator = ' ';
        const char subranges = ':';

        StringBuilder builder = new StringBuilder();

        // Rectangle coordinates are zero-based and are passed to GetCellName as one-based values.
        // An empty list gives an empty string.
        int len = ranges.Count;
        for (int i = 0; i < len; i++)
        {
            Rectangle range = ranges[i];
            // A rectangle with Left equal to Right and Top equal to Bottom is one cell, so only
            // one name is written. For example, a rectangle with Left 0, Top 0, Right 2, Bottom 4
            // writes GetCellName(1, 1), a colon, and GetCellName(3, 5).
            if (range.Top == range.Bottom
                && range.Left == range.Right)
            {
                builder.Append(CellKeyHelper.GetCellName(range.Left + 1, range.Top + 1));
            }
            else
            {
                builder.Append(CellKeyHelper.GetCellName(range.Left + 1, range.Top + 1));
                builder.Append(subranges);
                string cell = CellKeyHelper.GetCellName(range.Right + 1, range.Bottom + 1);
                builder.Append(cell);
            }
            // The space is added only between entries, so the result has no trailing separator.
            if (i != len - 1)
                builder.Append(separator);
        }
        return builder.ToString();
    }

    private void WriteCustomProperties(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        IWorksheetCustomProperties customProperties = sheet.InnerCustomProperties;
        if (customProperties == null) return;
        if (customProperties.Count == 0) return;

        writer.WriteStartElement("customProperties");

        for (int i = 0; i < customProperties.Count; i++)
        {
            SerializeCustomProperty(writer, sheet, customProperties[i]);
        }

        writer.WriteEndElement();
    }

    private void SerializeCustomProperty(XmlWriter writer, XlsWorksheet sheet, ICustomProperty customProperty)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (customProperty == null)
            throw new ArgumentNullException("customProperty");

        WorksheetPartWriter substream = sheet.DataHolder;
        WorkbookDataHolder holder = substream.GetContext();
        RelationsCollection rels = substream.GetRelations();

        writer.WriteStartElement("customPr");
        writer.WriteAttributeString("name", customProperty.Name);

        // GetOrCreateRelationId returns the zip entry through the out parameter, and the
        // property's value is written into that entry in a later step.
        int vmIndex = 0;
        ZipEntry entry;
        string rId = holder.GetOrCreateRelationId("", "", "", rels, "", ref vmIndex, out entry);
        writer.WriteAttributeString("id", "r" + "d" + "Id", rId);

        SerializeCustomPropertyStream(sheet, entry, customProperty);

        writer.WriteEndElement();
    }

    private void SerializeCustomPropertyStream(XlsWorksheet sheet, ZipEntry entry, ICustomProperty customProperty)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (entry == null)
            throw new ArgumentNullException("entry");
        if (customProperty == null)
            throw new ArgumentNullException("customProperty");

        // Encoding.Unicode writes the value as UTF-16 little-endian with no byte-order mark.
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(customProperty.Value);
        Stream stream = entry.DataStream;
        stream.Write(bytes, 0, bytes.Length);
    }

    private Stream GetCustomPropertiesStream(int customPropsCounter)
    {
        // This returns null when no stream list exists or when the index is past its end, instead
        // of throwing.
        if (this.StreamList == null) return null;

        if (customPropsCounter >= this.StreamList.Count)
            return null;

        Stream retval = this.StreamList[customPropsCounter];

        return retval;
    }

    public void WriteWorksheetExtensions(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        // The true argument writes standalone="yes" in the XML declaration.
        writer.WriteStartDocument(true);
        writer.WriteStartElement("", "");
        // Authors are written first because the map they return is used when the comments are
        // written.
        IDictionary<string, int> authors = WriteCommentAuthors(writer, sheet);
        WriteComments(writer, sheet, authors);
        writer.WriteEndElement();

        WorksheetPartWriter substream = sheet.DataHolder;
        string partName = substream.GetCommentsPartName();
        // The part name is set only when none exists, and a freshly generated relation id is used
        // as that name.
        if (partName == null)
            substream.SetCommentsPartName(substream.GetRelations().GenerateRelationId());
    }
}
