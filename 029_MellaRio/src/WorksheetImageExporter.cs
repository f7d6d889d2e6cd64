/// <summary>
/// Drives page export for a workbook: the constructor builds a PageImageExporter, gives it a
/// ChartPainter2 renderer and calls its ExportPageCount, and every other method then works on that
/// exporter's page list. Pages can be rendered as images, written to a stream or file, or printed
/// through a PrintDocument. Printing shares one zero-based cursor, printPageIndex, set through the
/// one-based CurrentPage, read by ConfigurePrinter and advanced by PrintPageContent or OnPrintPage;
/// PageTotal bounds OnPrintPage and must be set before printing with the built-in handler.
/// </summary>
internal class WorksheetImageExporter
{
    private Workbook3 workbook;

    private MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting;

    private PageImageExporter exporter;

    private int printPageIndex;

    private int currentPage;

    /// <summary>
    /// Stays 0 unless set, and with 0 OnPrintPage prints nothing.
    /// </summary>
    private int pageTotal;

    private int pageCount;

    public int PageCount
    {
        get
        {
            return pageCount;
        }
        set
        {
            pageCount = value;
        }
    }

    public int CurrentPage
    {
        get
        {
            return currentPage;
        }
        set
        {
            // CurrentPage is one-based and the cursor zero-based, so setting 3 makes the next
            // printed page index 2.
            printPageIndex = value - 1;
            currentPage = value;
        }
    }

    public int PageTotal
    {
        get
        {
            return pageTotal;
        }
        set
        {
            pageTotal = value;
        }
    }

    internal System.Collections.Generic.List<CellRecordWriter4> BuildPageList()
    {
        System.Collections.Generic.List<CellRecordWriter4> result = new System.Collections.Generic.List<CellRecordWriter4>();
        if (exporter.pages.Count > 0)
        {
            for (int i = 0; i < exporter.pages.Count; i++)
            {
                CellRecordWriter4 item = (CellRecordWriter4)exporter.pages[i];
                result.Add(item);
            }
        }

        return result;
    }

    internal WorksheetImageExporter(Workbook3 workbook, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        this.workbook = workbook;
        this.setting = setting;
        exporter = new PageImageExporter(this.workbook, setting);
        exporter.renderer = new ChartPainter2();
        // Tiff is accepted with any save format; other image formats need an Excel2010 or
        // Excel2013 save format, or construction throws before pageCount is set.
        if (setting.ImageFormat == System.Drawing.Imaging.ImageFormat.Tiff)
        {
            exporter.ExportPageCount(this.setting);
        }
        else if (setting.SaveFormat == TokenKind4.Excel2010 || setting.SaveFormat == TokenKind4.Excel2013)
        {
            exporter.ExportPageCount(this.setting);
        }
        else
        {
            throw new RecordException(ErrorCode.UnsupportedOperation, "Worksheets: Unsupported Operation.");
        }

        // A null page list leaves pageCount at 0.
        if (exporter.pages != null)
        {
            pageCount = exporter.pages.Count;
        }
    }

    public System.Drawing.Size GetPageSize(int pageIndex)
    {
        CellRecordWriter4 page = (CellRecordWriter4)exporter.pages[pageIndex];
        if (setting.ImageFormat != System.Drawing.Imaging.ImageFormat.Tiff)
        {
            if (setting.ImageFormat == System.Drawing.Imaging.ImageFormat.Emf)
            {
                // Emf ignores the configured dpi and uses 96: an aypd of 8.5 gives ceil(816) + 1 =
                // 817 pixels wide.
                return new System.Drawing.Size((int)System.Math.Ceiling(page.aypd * 96.0) + 1, (int)System.Math.Ceiling(page.aype * 96.0) + 1);
            }

            return new System.Drawing.Size((int)System.Math.Ceiling(page.aypd * (double)setting.XDpi) + 1, (int)System.Math.Ceiling(page.aype * (double)setting.YDpi) + 1);
        }

        // Tiff adds 2 instead of 1: aypd 8.5 at XDpi 200 gives 1700 + 2 = 1702.
        return new System.Drawing.Size((int)System.Math.Ceiling(page.aypd * (double)setting.XDpi) + 2, (int)System.Math.Ceiling(page.aype * (double)setting.YDpi) + 2);
    }

    public void Save(System.IO.Stream stream)
    {
        if (stream != null)
        {
            exporter.wqg(stream, setting);
        }
    }

    public void SaveToFile(string fileName)
    {
        // FileMode.Create replaces any existing file; the output is built fully in memory and
        // copied to the file afterwards.
        System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
        System.IO.MemoryStream stream2 = new System.IO.MemoryStream();
        if (stream2 != null)
        {
            exporter.wqg(stream2, setting);
            stream2.Position = 0L;
            stream2.WriteTo(stream);
            stream2.Close();
            stream.Close();
        }
    }

    internal void SetLicense(Spire.License.InternalLicense license)
    {
        exporter.SetLicense(license);
    }

    public System.Drawing.Image RenderPageWithDpi(int pageIndex, float dpiX, float dpiY)
    {
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        // The float dpi values are truncated, so 150.9 becomes 150; every other setting keeps what
        // a new ConverterSetting holds.
        converterSetting.XDpi = (int)dpiX;
        converterSetting.YDpi = (int)dpiY;
        return exporter.GetPageBitmap(pageIndex, converterSetting, true);
    }

    public System.Drawing.Image RenderPage(int pageIndex, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        return exporter.GetPageBitmap(pageIndex, converterSetting, true);
    }

    public void SavePage(int pageIndex, System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        exporter.WritePage(pageIndex, stream, converterSetting);
    }

    public System.Collections.Generic.Queue<byte[]> GetPageBuffers()
    {
        return exporter.wqi();
    }

    public System.Drawing.Image[] RenderAllPages(float dpiX, float dpiY)
    {
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        converterSetting.XDpi = (int)dpiX;
        converterSetting.YDpi = (int)dpiY;
        System.Collections.Generic.List<System.Drawing.Image> list = new System.Collections.Generic.List<System.Drawing.Image>();
        for (int i = 0; i < exporter.pages.Count; i++)
        {
            System.Drawing.Image image = exporter.GetPageBitmap(i, converterSetting, false);
            // Null results are dropped, so the array can be shorter than the page count and its
            // positions may not match page indices.
            if (image != null)
            {
                list.Add(image);
            }
        }

        return list.ToArray();
    }

    public System.Drawing.Printing.PrintDocument CreatePrintDocument()
    {
        System.Drawing.Printing.PrintDocument printDocument = new System.Drawing.Printing.PrintDocument();
        ConfigurePrinter(printDocument);
        // ConfigurePrinter has already read the cursor, so orientation and paper come from the
        // page CurrentPage last selected, while printing restarts from the first page.
        printPageIndex = 0;
        if (setting.PrintPageEventHandler != null)
        {
            // A caller-supplied handler replaces OnPrintPage entirely and can drive pages with
            // PrintPageContent.
            printDocument.PrintPage += setting.PrintPageEventHandler;
        }
        else
        {
            printDocument.PrintPage += OnPrintPage;
        }

        // The flag set to false installs StandardPrintController; true leaves the document's own
        // controller.
        if (!setting.UseStandardPrintController)
        {
            printDocument.PrintController = new System.Drawing.Printing.StandardPrintController();
        }

        return printDocument;
    }

    internal void ConfigurePrinter(System.Drawing.Printing.PrintDocument printDocument)
    {
        // With no pages, the printer's default page settings stay as they are.
        if (exporter.pages.Count == 0)
        {
            return;
        }

        SheetContext context = ((CellRecordWriter4)exporter.pages[printPageIndex]).ayou;
        // A nonzero value means portrait, zero means landscape.
        if ((int)context.juh().tyi() != 0)
        {
            printDocument.DefaultPageSettings.Landscape = false;
        }
        else
        {
            printDocument.DefaultPageSettings.Landscape = true;
        }

        int paperKind = (int)context.juh().twz();
        // Paper is matched on the numeric PaperKind value; the first match wins, and with none the
        // printer's default paper stays.
        foreach (System.Drawing.Printing.PaperSize paperSize in printDocument.DefaultPageSettings.PrinterSettings.PaperSizes)
        {
            if ((int)paperSize.Kind == paperKind)
            {
                printDocument.DefaultPageSettings.PaperSize = paperSize;
                break;
            }
        }
    }

    /// <summary>
    /// The exporter's result is ignored here; the cursor moves only when advance is true, and the
    /// returned index lets the caller decide whether more pages remain.
    /// </summary>
    public int PrintPageContent(bool advance, System.Drawing.Printing.PrintPageEventArgs e)
    {
        if (exporter != null)
        {
            exporter.PrintPage(printPageIndex, setting, e);
        }

        if (advance)
        {
            printPageIndex++;
        }

        return printPageIndex;
    }

    private void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
    {
        // With pageTotal 3, calls print indices 0, 1 and 2, and the third sets HasMorePages false;
        // a false result from PrintPage leaves the cursor and HasMorePages untouched, so the job
        // ends on that page.
        if (printPageIndex < pageTotal && exporter.PrintPage(printPageIndex, setting, e))
        {
            printPageIndex++;
            e.HasMorePages = printPageIndex < pageTotal;
        }
    }
}
