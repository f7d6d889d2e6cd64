/*
 * Wraps a PageImageExporter that lays out workbook pages and then saves, renders or prints them.
 * The constructor attaches a chart painter and prepares layout only for TIFF image output or PCL
 * and PostScript save formats; it takes the page count from the prepared segments. Save methods
 * write every page in one call, and the render methods produce images for one page or all pages.
 * Printing shares the zero-based currentPage cursor across ConfigurePrinter, DrawPage and
 * OnPrintPage. PageNumber is the one-based view of that cursor, and pageLimit bounds the default
 * print handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;

internal class PageExporter
{
    private Workbook2 workbook;
    private ConverterSetting setting;
    private PageImageExporter exporter;
    /// <summary>
    /// Zero-based cursor of the next page to print.
    /// </summary>
    private int currentPage;
    private int pageNumber;
    /// <summary>
    /// Upper bound for OnPrintPage. It defaults to 0, at which the default handler prints nothing,
    /// so it must be set before printing.
    /// </summary>
    private int pageLimit;
    private int totalPages;

    public int TotalPages
    {
        get
        {
            return totalPages;
        }
        set
        {
            totalPages = value;
        }
    }

    public int PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            // Setting page 1 places the cursor at index 0.
            currentPage = value - 1;
            pageNumber = value;
        }
    }

    public int PageLimit
    {
        get
        {
            return pageLimit;
        }
        set
        {
            pageLimit = value;
        }
    }

    internal List<ImageRenderer> CollectPages
    {
        get
        {
            List<ImageRenderer> pages = new List<ImageRenderer>();
            // Builds a new list on each read, casting every segment to ImageRenderer.
            if (exporter.PageSegments.Count > 0)
            {
                for (int i = 0; i < exporter.PageSegments.Count; i++)
                {
                    ImageRenderer page = (ImageRenderer)exporter.PageSegments[i];
                    pages.Add(page);
                }
            }
            return pages;
        }
    }

    internal PageExporter(Workbook2 workbook, ConverterSetting setting)
    {
        this.workbook = workbook;
        this.setting = setting;
        exporter = new PageImageExporter(this.workbook, setting);
        exporter.ChartDrawing = new ChartPainter2();
        // Any other combination of formats throws before a page count is set.
        if (setting.ImageFormat == ImageFormat.Tiff
            || setting.SaveFormat == BuiltinFormat.Pcl
            || setting.SaveFormat == BuiltinFormat.PostScript)
        {
            exporter.PrepareLayout(this.setting);
        }
        else
        {
            throw new CriteriaException(StatusCode.UnsupportedFormat, "");
        }
        if (exporter.PageSegments != null)
        {
            // TotalPages stays 0 when the exporter produced no segment list.
            totalPages = exporter.PageSegments.Count;
        }
    }

    public Size GetPageSize(int pageIndex)
    {
        ImageRenderer page = (ImageRenderer)exporter.PageSegments[pageIndex];
        if (setting.ImageFormat == ImageFormat.Tiff)
        {
            // The size is the page's LeftMargin and TopMargin scaled by dpi and rounded up, plus 2
            // pixels for TIFF: 8.5 at 200 dpi gives 1700 + 2 = 1702.
            return new Size((int)Math.Ceiling(page.LeftMargin * setting.XDpi) + 2, (int)Math.Ceiling(page.TopMargin * setting.YDpi) + 2);
        }
        if (setting.ImageFormat == ImageFormat.Emf)
        {
            // EMF ignores the setting's dpi and uses 96, adding 1: 8.5 gives 816 + 1 = 817.
            return new Size((int)Math.Ceiling(page.LeftMargin * 96d) + 1, (int)Math.Ceiling(page.TopMargin * 96d) + 1);
        }
        return new Size((int)Math.Ceiling(page.LeftMargin * setting.XDpi) + 1, (int)Math.Ceiling(page.TopMargin * setting.YDpi) + 1);
    }

    public void Save(Stream stream)
    {
        // A null stream is ignored without an error.
        if (stream == null)
        {
            return;
        }
        exporter.SaveAllPages(stream, setting);
    }

    public void SaveToFile(string fileName)
    {
        // FileMode.Create overwrites any existing file. All pages are rendered into memory first
        // and then copied to the file.
        FileStream file = new FileStream(fileName, FileMode.Create);
        MemoryStream buffer = new MemoryStream();
        exporter.SaveAllPages(buffer, setting);
        buffer.Position = 0L;
        buffer.WriteTo(file);
        buffer.Close();
        file.Close();
    }

    internal void ApplyLicense(InternalLicense license)
    {
        exporter.SetLicense(license);
    }

    public Image RenderImage(int pageIndex, float dpiX, float dpiY)
    {
        // Only the dpi values are set, truncated to integers (150.7 becomes 150); every other
        // option keeps ConverterSetting's defaults.
        ConverterSetting imageSetting = new ConverterSetting();
        imageSetting.XDpi = (int)dpiX;
        imageSetting.YDpi = (int)dpiY;
        return exporter.RenderPageBitmapChecked(pageIndex, imageSetting, true);
    }

    public Image RenderImage(int pageIndex, ConverterSetting imageSetting)
    {
        return exporter.RenderPageBitmapChecked(pageIndex, imageSetting, true);
    }

    public void RenderToStream(int pageIndex, Stream stream, ConverterSetting imageSetting)
    {
        exporter.SavePage(pageIndex, stream, imageSetting);
    }

    public Queue<byte[]> GetImageBuffers()
    {
        return exporter.EncodePagesToBytes();
    }

    public Image[] RenderAllPages(float dpiX, float dpiY)
    {
        ConverterSetting imageSetting = new ConverterSetting();
        imageSetting.XDpi = (int)dpiX;
        imageSetting.YDpi = (int)dpiY;
        List<Image> images = new List<Image>();
        for (int i = 0; i < exporter.PageSegments.Count; i++)
        {
            // Pages that render to null are dropped. The array can then be shorter than the page
            // count, and its indexes need not match page indexes.
            Image image = exporter.RenderPageBitmapChecked(i, imageSetting, false);
            if (image != null)
            {
                images.Add(image);
            }
        }
        return images.ToArray();
    }

    public PrintDocument PrintDocument
    {
        get
        {
            PrintDocument document = new PrintDocument();
            // Paper and orientation come from the page at the current cursor, which is reset to 0
            // only afterwards. A PageNumber set earlier therefore affects this setup but not where
            // printing starts.
            ConfigurePrinter(document);
            currentPage = 0;
            // A caller-supplied handler replaces OnPrintPage, so pageLimit is then not checked by
            // this class.
            if (setting.PrintPageEventHandler == null)
            {
                document.PrintPage += new PrintPageEventHandler(OnPrintPage);
            }
            else
            {
                document.PrintPage += setting.PrintPageEventHandler;
            }
            // When the flag is false, a StandardPrintController replaces the default controller,
            // so no printing status dialog is shown.
            if (!setting.UseStandardPrintController)
            {
                document.PrintController = new StandardPrintController();
            }
            return document;
        }
    }

    internal void ConfigurePrinter(PrintDocument document)
    {
        // With no pages the document keeps its default settings.
        if (exporter.PageSegments.Count == 0)
        {
            return;
        }
        Worksheet2 sheet = ((ImageRenderer)exporter.PageSegments[currentPage]).Book;
        // An orientation value of 0 selects landscape; any other value selects portrait.
        if (sheet.ActiveCell().Orientation() == 0)
        {
            document.DefaultPageSettings.Landscape = true;
        }
        else
        {
            document.DefaultPageSettings.Landscape = false;
        }
        int paperKind = (int)sheet.ActiveCell().PaperSize();
        // Matches the sheet's paper size by numeric kind against the printer's available sizes.
        // When nothing matches, the printer's default paper stays.
        foreach (PaperSize paperSize in document.DefaultPageSettings.PrinterSettings.PaperSizes)
        {
            if ((int)paperSize.Kind == paperKind)
            {
                document.DefaultPageSettings.PaperSize = paperSize;
                break;
            }
        }
    }

    public int DrawPage(bool moveNext, PrintPageEventArgs e)
    {
        // Unlike OnPrintPage, this ignores pageLimit and the PrintPage result and never sets
        // HasMorePages; the caller must drive paging from the returned cursor.
        if (exporter != null)
        {
            exporter.PrintPage(currentPage, setting, e);
        }
        if (moveNext)
        {
            currentPage++;
        }
        return currentPage;
    }

    private void OnPrintPage(object sender, PrintPageEventArgs e)
    {
        // For example, with pageLimit 3 the handler prints pages 0, 1 and 2. After page 2 the
        // cursor is 3, so HasMorePages becomes false.
        if (currentPage >= pageLimit)
        {
            return;
        }
        // When a page fails to print, the cursor stays where it is and HasMorePages is left unset,
        // which ends the job.
        if (!exporter.PrintPage(currentPage, setting, e))
        {
            return;
        }
        currentPage++;
        e.HasMorePages = currentPage < pageLimit;
    }
}
