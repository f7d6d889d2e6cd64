/*
 * Serializes a workbook into an in-memory stream of nested records and passes it to
 * SpreadsheetPackageWriter.WriteStreamEntry under the given name. Save drives the work: record 628
 * opens the book, then come a name section framed by 630 and 631 and a sheets section framed by
 * 633 and 634 with one block per entry, and record 629 closes it.
 */
using System;
internal partial class WorkbookWriter {
    internal WorkbookWriter(SpreadsheetPackageWriter A_0, PackageWriter4 A_1) {
        packageWriter = A_0;
        parts = A_1;
        stream = new System.IO.MemoryStream();
        sheetIndexByName = new System.Collections.Hashtable();
        int i = 0;
        while (i < A_1.Workbook.Rows().Count) {
            CellEntry2 tSheetSavingExtension = A_1.Workbook.Rows().EntryAt(i);
            // Only the first index for each Label is kept; a repeated label is skipped instead of
            // being passed to Hashtable.Add, which throws on a duplicate key.
            if (sheetIndexByName[tSheetSavingExtension.Label] != null) {
                i++;
                continue;
            }
            sheetIndexByName.Add(tSheetSavingExtension.Label, i);
            i++;
        }
    }
    internal void Save(string A_0, ArchiveWriter A_1) {
        WriteBookSection();
        SpreadsheetPackageWriter.WriteStreamEntry(A_0, stream, A_1);
        // The stream is closed and cleared, so a writer can be saved only once.
        stream.Close();
        stream = null;
    }
    internal void WriteBookSection() {
        BiffRecord tBOF = new BiffRecord(628);
        tBOF.WriteTo(stream);
        WriteSheetNameSection();
        WriteSheetsSection();
        BiffRecord tEOF = new BiffRecord(629);
        tEOF.WriteTo(stream);
    }
    private void WriteSheetNameSection() {
        BiffRecord tBOF = new BiffRecord(630);
        tBOF.WriteTo(stream);
        // Only the first entry's label is written, and this needs at least one entry.
        CellEntry2 tWorksheetBase = parts.Workbook.Rows().EntryAt(0);
        string tName = tWorksheetBase.Label;
        SheetNameRecord tSheet = new SheetNameRecord(tName);
        tSheet.WriteTo(stream);
        BiffRecord tEOF = new BiffRecord(631);
        tEOF.WriteTo(stream);
    }
    private void WriteSheetsSection() {
        BiffRecord tBOF = new BiffRecord(633);
        tBOF.WriteTo(stream);
        int i = 0;
        while (i < parts.Workbook.Rows().Count) {
            CellEntry2 tWorksheetBase = parts.Workbook.Rows().EntryAt(i);
            WriteSheet(tWorksheetBase);
            i++;
        }
        BiffRecord tEOF = new BiffRecord(634);
        tEOF.WriteTo(stream);
    }
    private void WriteSheet(CellEntry2 A_0) {
        ObjectBoundsRecord tSYMBOL = new ObjectBoundsRecord(0, A_0);
        tSYMBOL.WriteTo(stream);
        // Index records are written only when the entry's format has text; each sheet block ends
        // with record 636.
        if (A_0.Format.Text() != null) {
            IndexRecordWriter tPROTECTION = new IndexRecordWriter();
            tPROTECTION.WriteSheetRecords(A_0.Format, parts.ContentRegistry);
            tPROTECTION.WriteTo(stream);
        }
        BiffRecord tEOF = new BiffRecord(636);
        tEOF.WriteTo(stream);
    }
    private PackageWriter4 parts;
    private System.IO.MemoryStream stream;
    private SpreadsheetPackageWriter packageWriter;
    private System.Collections.Hashtable sheetIndexByName;
}
