/*
 * Turns worksheet cells into delimited text for clipboard data objects, and parses such text back
 * into a new one-sheet workbook. AppendRange refills the shared text buffer, and CreateDataObject
 * and WriteData hand its contents over under the data format set in the constructor. Reading goes
 * from ReadWorkbook through CreateWorkbook, where a MemoryStream is first decoded as UTF-16, to
 * FillWorksheet. FillWorksheet splits the text on the same two separators the writer emits, so any
 * change to them through the setters applies to both directions.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

internal class WorksheetClipboardHandler : ClipboardWriterBase
{
    private StringBuilder text;
    private string rowSeparator;
    private string columnSeparator;

    public WorksheetClipboardHandler()
        : this((IWorksheet)null)
    {
    }

    public WorksheetClipboardHandler(IWorksheet worksheet)
        : this(worksheet, (ClipboardWriterBase)null)
    {
    }

    public WorksheetClipboardHandler(IWorksheet worksheet, ClipboardWriterBase parent)
        : base(worksheet, parent)
    {
        // Both default separators and the data format name come from RecordTableEnumerator.b with
        // this key.
        int key = 12;
        this.text = new StringBuilder();
        this.rowSeparator = RecordTableEnumerator.b("‱描瑒", key);
        this.columnSeparator = RecordTableEnumerator.b("ⴱ", key);
        this.SetDataFormat(RecordTableEnumerator.b("ⴱ⌳ⴵ⌷", key));
    }

    public override IDataObject CreateDataObject()
    {
        this.AppendAllocatedRange();
        return new DataObject(this.GetDataFormat(), (object)this.text.ToString());
    }

    public override IDataObject CreateDataObject(IXLSRange range)
    {
        this.AppendRange(range);
        return new DataObject(this.GetDataFormat(), (object)this.text.ToString());
    }

    protected virtual void AppendAllocatedRange()
    {
        IXLSRange allocatedRange = this.GetWorksheet().AllocatedRange;
        this.AppendRange(allocatedRange);
    }

    protected virtual void AppendRange(IXLSRange range)
    {
        int firstColumn = range.Column;
        int lastColumn = range.LastColumn;
        int lastRow = range.LastRow;
        // This cast throws InvalidCastException unless the worksheet is an XlsWorksheet. Cells
        // without a record are skipped, leaving empty text between separators.
        XlsCellRecordCollection cellRecords = ((MellaRio.Core.Spreadsheet.XlsWorksheet)this.GetWorksheet()).CellRecords;
        int row = range.Row;
        // Clearing the buffer keeps repeated calls from piling up earlier output.
        this.text.Length = 0;
        while (row <= lastRow)
        {
            for (int column = firstColumn; column <= lastColumn; ++column)
            {
                if (cellRecords.Contains(row, column))
                    this.text.Append(this.GetWorksheet().AllocatedRange[row, column].Value);
                // RowSeparator goes between the cells of one row and ColumnSeparator ends every
                // row, the last one included. A 2x2 range a,b / c,d gives a R b C c R d C.
                if (column != lastColumn)
                    this.text.Append(this.RowSeparator());
            }
            this.text.Append(this.ColumnSeparator());
            ++row;
        }
    }

    protected override IWorkbook ReadWorkbook(IDataObject data, IWorkbooks workbooks)
    {
        // Returns null when data is null, lacks this format, or holds something other than a
        // string or a MemoryStream.
        if (data == null || !data.GetDataPresent(this.GetDataFormat()))
            return null;
        object content = data.GetData(this.GetDataFormat());
        if (content is string)
            return this.CreateWorkbook((string)content, workbooks);
        return content is MemoryStream ? this.CreateWorkbook((MemoryStream)content, workbooks) : null;
    }

    protected override void WriteData(IDataObject data)
    {
        this.AppendAllocatedRange();
        data.SetData(this.GetDataFormat(), (object)this.text.ToString());
    }

    protected override void WriteData(IDataObject data, IXLSRange range)
    {
        this.AppendRange(range);
        data.SetData(this.GetDataFormat(), (object)this.text.ToString());
    }

    private IWorkbook CreateWorkbook(string content, IWorkbooks workbooks)
    {
        int key = 2;
        if (content == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("ꈩ쐫뼭쨯ꔱ쌳옵놷넹\ue74b쀽", key));
        if (content.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.b("ꌩ옫귭늯닱\ue53d꘵ꔷ쌹䬻쌽\ue543냿눱뀳쀵쬷\ue54f牡쨳耵䨷\ue543唹謻磽噿脱르\ue73b", key), RecordTableEnumerator.b("萩洫辭ꈯ쨱稳ㄵ漷伹椻", key));
        if (workbooks == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("ꈩ밫넭귯뀱\ue53d꘵ꔷ쌹䬻쌽\ue543냿눱뀳쀵쬷\ue54f牡쨳耵䨷\ue543唹謻磽噿脱데", key));
        // The text fills the first sheet of a newly created one-sheet workbook.
        IWorkbook workbook = workbooks.Create(1);
        this.FillWorksheet(workbook.Worksheets[0], content);
        return workbook;
    }

    private IWorkbook CreateWorkbook(MemoryStream stream, IWorkbooks workbooks)
    {
        int key = 0;
        if (stream == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("ꌩ섫끭쐯뀱\ue53d꘵ꔷ쌹䬻쌽\ue543냿눱뀳쀵쬷\ue54f牡쨳耵䨷\ue543唹謻磽噿脱ꔳ", key));
        if (workbooks == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("ꌩ섫끭쐯뀱\ue53d꘵ꔷ쌹䬻쌽\ue543냿눱뀳쀵쬷\ue54f牡쨳耵䨷\ue543唹謻磽噿脱데", key));
        // ToArray copies the whole stream buffer whatever the current position.
        return this.CreateWorkbook(Encoding.Unicode.GetString(stream.ToArray()), workbooks);
    }

    private void FillWorksheet(IWorksheet worksheet, string content)
    {
        // Rows and columns count from 1, and start marks the beginning of the current cell's text.
        int position = 0;
        int column = 1;
        int row = 1;
        int start = 0;
        if (worksheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("킋納怏", 5));
        // These limits keep Substring inside the string: with length 10 and a 2-character
        // separator, comparisons run only at positions 0 to 8.
        int rowLimit = content.Length - this.RowSeparator().Length;
        int columnLimit = content.Length - this.ColumnSeparator().Length;
        while (position < content.Length)
        {
            if (content[position] == '"' || content[position] == '\'')
                position = this.SkipQuoted(content, position);
            else if (position <= rowLimit && content.Substring(position, this.RowSeparator().Length) == this.RowSeparator())
            {
                // A cell is stored only when a separator follows it; AppendRange ends each row
                // with ColumnSeparator, so its last cell is stored.
                worksheet.AllocatedRange[row, column].Value = content.Substring(start, position - start);
                start = position + this.RowSeparator().Length;
                position = start;
                ++column;
            }
            else if (position <= columnLimit && content.Substring(position, this.ColumnSeparator().Length) == this.ColumnSeparator())
            {
                worksheet.AllocatedRange[row, column].Value = content.Substring(start, position - start);
                start = position + this.ColumnSeparator().Length;
                position = start;
                ++row;
                column = 1;
            }
            else
                ++position;
        }
    }

    private int SkipQuoted(string content, int position)
    {
        // Finds the next instance of the same quote character. For 'ab'x starting at 0, the match
        // is at 3, so the scan resumes at 4. An unclosed quote returns the text length, ending the
        // scan.
        int closing = content.IndexOf(content[position], position + 1);
        return closing < 0 ? content.Length : closing + 1;
    }

    [SpecialName]
    public string RowSeparator()
    {
        return this.rowSeparator;
    }

    [SpecialName]
    public void RowSeparator(string value)
    {
        this.rowSeparator = value;
    }

    [SpecialName]
    public string ColumnSeparator()
    {
        return this.columnSeparator;
    }

    [SpecialName]
    public void ColumnSeparator(string value)
    {
        this.columnSeparator = value;
    }
}
