/*
 * Serializes parts of a workbook into spreadsheet XML through an XmlWriter: a sheet's frozen or
 * split pane, the list of tab sheets, defined names, fonts, relationship entries and comment nodes
 * copied from a stream. Each writer method opens its element, fills attributes from the workbook
 * or sheet objects and closes it, so callers must invoke them where the enclosing parent element
 * is already open. Sheet positions come from scanning workbook.TabSheets by name. Sheet relation
 * ids are created once and stored on the sheet's part writer. Cell references are built from
 * zero-based row and column values shifted to one-based names.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter5
{
    #region Methods

    /// <summary>
    /// Writes a pane element only when the sheet has freeze panes or a nonzero split, a pane record
    /// exists, and XSplit or YSplit is positive; otherwise nothing is written. A null sheet throws.
    /// </summary>
    private void WriteSheetView(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (sheet != null)
        {
            if (!sheet.IsFreezePanes && sheet.VerticalSplit == 0 && sheet.HorizontalSplit == 0)
                return;

            PaneRecord3 pane = sheet.Pane;

            if (pane == null)
                return;
            if (pane.XSplit > 0 || pane.YSplit > 0)
            {
                writer.WriteStartElement("pane");
                WriteIntAttribute(writer, "xSplit", pane.XSplit, 0);
                WriteIntAttribute(writer, "ySplit", pane.YSplit, 0);
                // Pane coordinates are zero-based, so adding one gives the one-based cell name;
                // LeftColumn 0 and TopRow 2 become column 1, row 3.
                string value = CellKeyHelper.GetCellName(pane.LeftColumn + 1, pane.TopRow + 1);
                writer.WriteAttributeString("topLeftCell", value);

                // The numeric ActivePane is cast to the enum so that the member name becomes the
                // attribute text.
                string actPane = ((ActivePaneKind.ActivePane)pane.ActivePane).ToString();
                writer.WriteAttributeString("activePane", actPane);
                IWindowTwoRecord windowTwo = sheet.WindowTwo;

                // A frozen window gives "frozenSplit" when IsFrozenNoSplit is false and "frozen"
                // when it is true; an unfrozen window adds no state attribute.
                if (windowTwo.IsFrozen && !windowTwo.IsFrozenNoSplit)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 13), "frozenSplit");
                }
                else if (windowTwo.IsFrozen && windowTwo.IsFrozenNoSplit)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 13), "frozen");
                }

                writer.WriteEndElement();
            }
        }
        else
            throw new ArgumentNullException("pane");
    }

    private void WriteComments(XmlWriter writer, Stream stream)
    {
        CopyNodes(writer, stream, "comment");
    }

    /// <summary>
    /// Copies the nodes of a serialized fragment into writer. After rewinding the stream, it skips
    /// leading nodes named elementName or "cmtContent", then writes node by node until an end tag
    /// of either name or the end of input; WriteNode advances the reader on each pass. A null or
    /// empty stream writes nothing.
    /// </summary>
    public static void CopyNodes(XmlWriter writer, Stream stream, string elementName)
    {
        XmlReader reader = null;
        if (stream != null && stream.Length > 0)
        {
            stream.Position = 0;
            reader = UtilityMethods.CreateReader(stream);

            while (reader.Name == elementName || reader.Name == "cmtContent")
                reader.Read();

            while (!reader.EOF)
            {
                if ((reader.Name == elementName || reader.Name == "cmtContent") && reader.NodeType == XmlNodeType.EndElement)
                    break;
                writer.WriteNode(reader, false);
            }
        }
    }

    /// <summary>
    /// Writes one element carrying the name and the flag's value and key; the target-mode attribute
    /// is added only when GetFlag returns true.
    /// </summary>
    private void WriteNamedFlag(XmlWriter writer, string name, NamedFlag flag)
    {
        if (writer == null)
            throw new ArgumentNullException("widows");
        if (name == null)
            throw new ArgumentNullException("comment");
        if (flag == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        writer.WriteStartElement(Relationship);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 3), name);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 3), flag.GetValue());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 3), flag.GetKey());

        if (flag.GetFlag())
            writer.WriteAttributeString(TargetMode, External);
        writer.WriteEndElement();
    }

    private void WriteTabSheets(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        writer.WriteStartElement(eWorkbookSheets);
        ITabSheets sheets = workbook.TabSheets;
        for (int index = 0, count = sheets.Count; index < count; ++index)
        {
            // Sheets whose DataHolder is null are skipped, so fewer entries than TabSheets.Count
            // can be written.
            if (((XlsWorksheetBase)sheets[index]).DataHolder == null)
                continue;
            WriteSheet(writer, sheets[index]);
        }

        writer.WriteEndElement();
    }

    private void WriteSheet(XmlWriter writer, ITabSheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("BookView");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        WorksheetPartWriter partWriter = ((XlsWorksheetBase)sheet).DataHolder;
        string relationId = partWriter != null ? partWriter.GetVmlRelationId() : null;
        // With no stored id, a new one is generated and saved back on the part writer, so later
        // calls for this sheet reuse the same id.
        if (relationId == null)
        {
            relationId = NewSheetId();
            if (partWriter != null)
                partWriter.SetVmlRelationId(relationId);
        }

        writer.WriteStartElement("sheet");
        writer.WriteAttributeString(eName, sheet.Name);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), relationId);
        writer.WriteAttributeString(eId, OfficeDocumentRelation, partWriter.GetCommentsRelationId());

        XLSXVisibility visibility = (XLSXVisibility)sheet.Visibility;
        // Visible sheets get no state attribute; other values have their enum name passed through
        // ToCamelCase.
        if (visibility != XLSXVisibility.Visible)
        {
            string state = visibility.ToString();
            state = ToCamelCase(state);
            writer.WriteAttributeString("state", state);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Joins two one-based cell names with ColonSymbol; bounds left 0, top 0, right 1, bottom 2
    /// become cell names for column 1 row 1 and column 2 row 3.
    /// </summary>
    private string GetRangeReference(MergeCellsRecord.CellRange2 area)
    {
        if (area == null)
            throw new ArgumentNullException("area");
        string start = CellKeyHelper.GetCellName(area.GetLeft() + 1, area.GetTop() + 1);
        string end = CellKeyHelper.GetCellName(area.GetRight() + 1, area.GetBottom() + 1);
        return start + DefinedNameCollection.ColonSymbol + end;
    }

    /// <summary>
    /// Names with a null or empty formula are skipped entirely. Local names get localSheetId from
    /// their worksheet's position in TabSheets, found by GetIndex.
    /// </summary>
    private void WriteDefinedName(XmlWriter writer, INamedRange namedRange)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (namedRange == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        string formula = ((XlsName)namedRange).GetValue();
        if (string.IsNullOrEmpty(formula))
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString("name", namedRange.Name);
        if (namedRange.IsLocal)
        {
            XlsName name = (XlsName)namedRange;
            XlsWorksheet sheet = (XlsWorksheet)name.Worksheet;
            int index = GetIndex(sheet);
            string localSheetId = index.ToString();
            writer.WriteAttributeString("localSheetId", localSheetId);
        }
        // The attribute value is the inverse of Visible, so a hidden name passes true.
        WriteAttribute(writer, RecordTableEnumerator.b("", 4), !namedRange.Visible, false);

        // The replacement runs only when the workbook lacks HasApostrophe and IsSimpleName returns
        // true, that is, when the formula holds at least one character that is neither a letter
        // nor a digit.
        if (!workbook.HasApostrophe && !IsSimpleName(formula))
            formula = formula.Replace(RecordTableEnumerator.b("", 4), "");
        if (formula.StartsWith(RecordTableEnumerator.b("", 4)))
            formula = RecordTableEnumerator.b("", 4);

        writer.WriteString(formula);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Matches by Name, so the first tab with an equal name wins. It throws ArgumentException
    /// instead of returning -1 when no tab matches.
    /// </summary>
    private int GetIndex(XlsWorksheet worksheet)
    {
        int index = -1;
        var workTabSheets = workbook.TabSheets;
        for (int i = 0; i < workTabSheets.Count; i++)
        {
            var tabsheet = workTabSheets[i];
            if (tabsheet.Name == worksheet.Name)
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            throw new ArgumentException("not found the sheet");
        }
        return index;
    }

    /// <summary>
    /// Returns true as soon as any character is not a letter or digit, and false for an empty
    /// string or one made only of letters and digits.
    /// </summary>
    private bool IsSimpleName(string value)
    {
        foreach (char c in value.ToCharArray())
        {
            if (!char.IsLetterOrDigit(c))
                return true;
        }
        return false;
    }

    private void WriteFonts(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        XlsFontsCollection fonts = workbook.InnerFonts;
        int count = fonts.Count;

        writer.WriteStartElement("fonts");

        // The count attribute equals InnerFonts.Count, and fonts follow in index order from 0 to
        // Count - 1.
        writer.WriteAttributeString("count", count.ToString());
        for (int i = 0; i < count; i++)
        {
            IFont font = fonts[i];
            WriteFont(writer, font, "font");
        }

        writer.WriteEndElement();
    }

    #endregion
}
