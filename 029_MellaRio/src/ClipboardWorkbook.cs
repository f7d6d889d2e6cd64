/*
 * Clipboard handler that moves workbook data through an IDataObject as an in-memory compound file.
 * Reading looks for one clipboard format, takes its value as a Stream and opens it as a workbook
 * with default parse options. Writing collects the records of the handler's current worksheet,
 * sets their offsets, writes them unencrypted into a named stream inside a new compound file and
 * stores the result under the format name set in the constructors. The range overloads put no data
 * on the clipboard.
 */
using System;
using System.IO;
using System.Windows.Forms;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal class ClipboardWorkbook : ClipboardHandlerBase
{
    public ClipboardWorkbook()
        : this((ClipboardHandlerBase)null)
    {
    }

    public ClipboardWorkbook(ClipboardHandlerBase copier)
        : base((IWorkbook)null, copier)
    {
        this.SetFormatName(ExcelStyle.CellsColor.b("", 19));
    }

    public ClipboardWorkbook(IWorksheet sheet, ClipboardHandlerBase copier)
        : base(sheet, copier)
    {
        this.SetFormatName(ExcelStyle.CellsColor.b("", 19));
    }

    protected override IWorkbook ReadWorkbook(IDataObject data, IWorkbooks appImp)
    {
        // Both calls pass true for autoConvert, so data that can be converted to the format also
        // counts. A missing format or a null value returns null rather than throwing.
        if (data != null && data.GetDataPresent(ExcelStyle.CellsColor.b("", 10), true))
        {
            Object obj = data.GetData(ExcelStyle.CellsColor.b("", 10), true);
            if (obj != null)
            {
                Stream stream = (Stream)obj;
                return appImp.Open(stream, ExcelParseOptions.Default);  //parse stream as workbook
            }
        }

        return null;
    }

    protected override void WriteData(IDataObject data)
    {
        // Only this overload rejects a null data object.
        if (data == null)
            throw new ArgumentNullException("data");

        data.SetData(this.GetFormatName(), this.CreateStream());
    }

    protected override void WriteData(IDataObject data, IXLSRange range)
    {
    }

    private MemoryStream CreateStream()
    {
        XlsWorkbook workbook = (XlsWorkbook)this.GetWorkbook();
        RecordArrayList records = new RecordArrayList();
        // Only the records of the handler's current worksheet are collected, not the whole
        // workbook.
        workbook.SaveSheetRecords(records, (XlsWorksheet)this.GetWorksheet());

        // Offsets are recomputed once the full record list is known and before any record is
        // written.
        records.UpdateBiffRecordsOffsets();

        MemoryStream stream = new MemoryStream();

        CompoundFileWriter streamWriter = workbook.AppImplementation.CreateCompoundWriter();
        using (streamWriter)
        {
            CompoundStorage storage = streamWriter.GetRootStorage();
            using (BufferStream stm = storage.CreateStream(ExcelStyle.CellsColor.b("", 12)))
            {
                using (BiffStreamWriter provider = new BiffStreamWriter(stm, false))
                {
                    provider.WriteRecords(records, null); // no encrypt!
                }
                stm.Flush();
            }

            // The compound file is saved into the memory stream only after the inner stream has
            // been flushed and its writers disposed.
            streamWriter.Save(stream);
        }

        return stream;
    }

    public override IDataObject CreateDataObject()
    {
        MemoryStream stream = this.CreateStream();
        // Builds a fresh stream from the current worksheet on every call.
        return new DataObject(this.GetFormatName(), stream);
    }

    public override System.Windows.Forms.IDataObject CreateDataObject(MellaRio.Core.IXLSRange range)
    {
        return new System.Windows.Forms.DataObject();
    }
}
