using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing.Printing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Print;

/// <summary>
/// Represents objects that manage how a LanvoDex.PdfDocumentBase gets printed.
/// </summary>
internal class PdfPrintController:IDisposable
{
    //Calling code api
    private PdfPrintSettings m_PrintSettings;

    //LanvoDex api
    private PdfDocumentBase m_Document;

    //Current printed page index in print pages
    private int m_CurrentPageIndex;

    //Printed pages. Pdf document page index, not print page number!
    private int[] m_PrintPages;

    //cached metafile
    private Metafile m_cachedMetafile;

    //size of cached metafile. unit - point
    private RectangleF m_cachedMetafileSize;

    //separated metafile area on printed page
    private List<RectangleF> m_splitPageRegions;

    //count of printed metafile area on printed page
    private int m_SplitPageCount;

    // size of printed page
    private RectangleF m_PrintPageSize;

    // for disposing cached metafile only once
    private bool m_disposed = false;

    internal PdfPrintController(PdfPrintSettings settings, PdfDocumentBase document)
    {
        m_PrintSettings = settings;
        m_Document = document;

        // Preview and Print both drive the same PrintDocument, so this controller handles both
        // through these four events.
        m_PrintSettings.PrintDocument.BeginPrint += new PrintEventHandler(OnBeginPrint);
        m_PrintSettings.PrintDocument.QueryPageSettings += new QueryPageSettingsEventHandler(OnQueryPageSettings);
        m_PrintSettings.PrintDocument.PrintPage += new PrintPageEventHandler(OnPrintPage);
        m_PrintSettings.PrintDocument.EndPrint += new PrintEventHandler(OnEndPrint);
    }

    internal void SetPreviewDocument(PrintPreviewControl sender)
    {
        sender.Document = m_PrintSettings.PrintDocument;
    }

    internal void Print()
    {
        PrintDocument document = m_PrintSettings.PrintDocument;
        document.Print();
    }

    #region "PrintDocument events"

    /// <summary>
    /// The page list and index are rebuilt on every BeginPrint, so a preview followed by a print
    /// each start from the first listed page.
    /// </summary>
    internal virtual void OnBeginPrint(object sender, PrintEventArgs e)
    {
        switch (m_PrintSettings.PageLayoutMode)
        {
            case PdfPageLayoutMode.MultiPage:
                m_PrintSettings_MultiPage_BeginPrint();
                break;
            case PdfPageLayoutMode.SplitPage:
                m_PrintSettings_SplitPage_BeginPrint();
                break;
            case PdfPageLayoutMode.SinglePage:
                m_PrintSettings_SinglePage_BeginPrint();
                break;
        }
        // The user handler runs after the page list is ready.
        m_PrintSettings.InvokeBeginPrint(sender, e);
    }
    internal void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
    {
        PdfPaperSettingsEventArgs args;
        switch (m_PrintSettings.PageLayoutMode)
        {
            case PdfPageLayoutMode.MultiPage:
                m_PrintSettings_MultiPage_QueryPageSettings(e);
                break;
            case PdfPageLayoutMode.SplitPage:
                m_PrintSettings_SplitPage_QueryPageSettings(e);
                break;
            case PdfPageLayoutMode.SinglePage:
                m_PrintSettings_SinglePage_QueryPageSettings(e);
                break;
        }
        // The number passed is the position in the print list plus one, not the PDF page number.
        // In split mode every piece of a page reports the same value. In multi-page mode it is the
        // first page on the sheet.
        args = new PdfPaperSettingsEventArgs(m_CurrentPageIndex + 1, m_PrintSettings.PrintDocument.PrinterSettings.PaperSources, e.PageSettings.PaperSource);
        m_PrintSettings.InvokeQueryPaperSource(m_Document, args);
        // Whatever tray the handler chose is written back to the sheet.
        e.PageSettings.PaperSource = args.CurrentPaperSource;
        m_PrintSettings.InvokeQueryPageSettings(sender, e);
    }
    internal virtual void OnPrintPage(object sender, PrintPageEventArgs e)
    {
        // Any HasMorePages value set by this handler is overwritten by the layout step below.
        m_PrintSettings.InvokePrintPage(sender, e);
        switch (m_PrintSettings.PageLayoutMode)
        {
            case PdfPageLayoutMode.MultiPage:
                m_PrintSettings_MultiPage_PrintPage(e);
                break;
            case PdfPageLayoutMode.SplitPage:
                m_PrintSettings_SplitPage_PrintPage(e);
                break;
            case PdfPageLayoutMode.SinglePage:
                {
                    m_PrintSettings_SinglePage_PrintPage(e);
                    break;
                }
        }
    }

    internal virtual void OnEndPrint(object sender, PrintEventArgs e)
    {
        m_PrintSettings.InvokeEndPrint(sender, e);
    }

    #endregion


    #region"SinglePage print behavior"


    private void m_PrintSettings_SinglePage_BeginPrint()
    {
        GetPrintPages();
    }

    /// <summary>
    /// Queries the page settings.
    /// </summary>
    /// <param name="e">The <see cref="QueryPageSettingsEventArgs"/> instance containing the event data.</param>
    private void m_PrintSettings_SinglePage_QueryPageSettings(QueryPageSettingsEventArgs e)
    {
        if (m_PrintSettings.SinglePageLayout.AutoRotateLandscape)
        {
            {
                // Orientation is chosen per page from the rendered size. A square page stays
                // portrait.
                int index = m_PrintPages[m_CurrentPageIndex] - 1;
                RectangleF metafileSize = GetMetafileSize(m_Document.Pages[index].RenderPage);

                if (metafileSize.Width > metafileSize.Height)
                {
                    e.PageSettings.Landscape = true;
                }
                else
                {
                    e.PageSettings.Landscape = false;
                }
            }
        }
    }

    /// <summary>
    /// Prints the current page on its own sheet.
    /// </summary>
    /// <param name="e">The <see cref="System.Drawing.Printing.PrintPageEventArgs"/> instance containing the event data.</param>
    private void m_PrintSettings_SinglePage_PrintPage(PrintPageEventArgs e)
    {
        int printpage = m_PrintPages[m_CurrentPageIndex] - 1;

        //Calculate printable area
        RectangleF printableArea = GetPageBounds(e.PageSettings, true);

        //Calculate margin
        RectangleF printMarginArea = GetPageBounds(e.PageSettings, false);

        //Get metafile size
        RectangleF metafileSize = GetMetafileSize(m_Document.Pages[printpage].RenderPage);

        //Layout area
        RectangleF layoutArea = m_PrintSettings.SinglePageLayout.GetLayoutArea(printableArea, printMarginArea, metafileSize);

        PrintPdfPage(e, m_Document.Pages[printpage], layoutArea);

        m_CurrentPageIndex++;
        // This is the only place the single-page mode advances, at one list entry per sheet.
        e.HasMorePages = m_CurrentPageIndex < m_PrintPages.Length;
    }


    #endregion

    #region"MultiPage print behavior"

    private void m_PrintSettings_MultiPage_BeginPrint()
    {
        GetPrintPages();
    }

    /// <summary>
    /// Queries the page settings.
    /// </summary>
    /// <param name="e">The <see cref="QueryPageSettingsEventArgs"/> instance containing the event data.</param>
    private void m_PrintSettings_MultiPage_QueryPageSettings(QueryPageSettingsEventArgs e)
    {
        e.PageSettings.Landscape = m_PrintSettings.Landscape;
    }

    /// <summary>
    /// Prints several pages on one sheet.
    /// </summary>
    /// <param name="e">The <see cref="System.Drawing.Printing.PrintPageEventArgs"/> instance containing the event data.</param>
    private void m_PrintSettings_MultiPage_PrintPage(PrintPageEventArgs e)
    {
        //Calculate printable area
        RectangleF printableArea = GetPageBounds(e.PageSettings, true);

        //Get layout area
        List<RectangleF> layoutAreas = m_PrintSettings.MultiPageLayout.GetLayoutArea(printableArea);

        // When the pages run out, the remaining cells on the last sheet stay empty.
        foreach (RectangleF layoutArea in layoutAreas)
        {
            //current page
            if (m_CurrentPageIndex >= m_PrintPages.Length)
            {
                break;
            }
            int printpage = m_PrintPages[m_CurrentPageIndex] - 1;

            PrintPdfPage(e, m_Document.Pages[printpage], layoutArea);

            //paint page border
            PaintPageBorder(e.Graphics, m_CurrentPageIndex);
            //next page
            m_CurrentPageIndex++;
        }

        e.HasMorePages = m_CurrentPageIndex < m_PrintPages.Length;
    }


    #endregion

    #region"SplitPage print behavior"


    private void m_PrintSettings_SplitPage_BeginPrint()
    {
        GetPrintPages();
    }

    /// <summary>
    /// Queries the page settings.
    /// </summary>
    /// <param name="e">The <see cref="QueryPageSettingsEventArgs"/> instance containing the event data.</param>
    private void m_PrintSettings_SplitPage_QueryPageSettings(QueryPageSettingsEventArgs e)
    {
        e.PageSettings.Landscape = m_PrintSettings.Landscape;
    }

    /// <summary>
    /// Prints the next part of a page that is split across several sheets.
    /// </summary>
    /// <param name="e">The <see cref="System.Drawing.Printing.PrintPageEventArgs"/> instance containing the event data.</param>
    private void m_PrintSettings_SplitPage_PrintPage(PrintPageEventArgs e)
    {
        // m_PrintPages holds 1-based page numbers, and the document pages are indexed from 0.
        int printpage = m_PrintPages[m_CurrentPageIndex] - 1;
        // A new PDF page begins when no regions exist yet or when every region of the previous
        // page has been printed. The metafile, its size and its regions are then rebuilt once and
        // reused for every sheet of that page.
        if (m_splitPageRegions == null || m_SplitPageCount == m_splitPageRegions.Count)
        {
            m_SplitPageCount = 0;
            // The page bounds are captured once per PDF page, so all of its pieces share the same
            // printable area.
            m_PrintPageSize = GetPageBounds(e.PageSettings, true);

            //release the previous page to avoid running out of memory
            if (m_cachedMetafile != null)
            {
                m_cachedMetafile.Dispose();
            }

            m_cachedMetafile = GetMetafile(printpage);
            m_cachedMetafileSize = GetMetafileSize(m_Document.Pages[printpage].RenderPage);

            m_splitPageRegions = m_PrintSettings.SplitPageLayout.GetLayoutArea(m_cachedMetafileSize, m_PrintPageSize);
        }
        PrintMetafile(e, m_cachedMetafile, m_cachedMetafileSize, m_splitPageRegions[m_SplitPageCount], m_PrintPageSize);

        m_SplitPageCount++;

        // The print list advances only after the last piece of this page.
        if (m_SplitPageCount == m_splitPageRegions.Count)
        {
            m_CurrentPageIndex++;
        }
        // More sheets follow if pieces of this page remain or if more pages are listed.
        e.HasMorePages = m_SplitPageCount < m_splitPageRegions.Count || m_CurrentPageIndex < m_PrintPages.Length;

    }


    #endregion

    /// <summary>
    /// Determines which pages of the LanvoDex.PdfDocumentBase get printed based on the print settings.
    /// </summary>
    private void GetPrintPages()
    {
        m_PrintPages = m_PrintSettings.PrintPages;
        if (m_PrintPages != null)
        {
            List<int> pages = new List<int>();
            for (int i = 0; i < m_PrintPages.Length; i++)
            {
                // Numbers outside 1..page count are dropped. Duplicates and order are kept.
                if (m_PrintPages[i] >= 1 && m_PrintPages[i] <= m_Document.Pages.Count)
                {
                    pages.Add(m_PrintPages[i]);
                }
            }
            m_PrintPages = pages.ToArray();
        }
        // A null list, or one where every entry was dropped, means printing all pages in order.
        if (m_PrintPages == null || m_PrintPages.Length == 0)
        {
            m_PrintPages = new int[m_Document.Pages.Count];
            for (int i = 0; i < m_PrintPages.Length; i++)
            {
                m_PrintPages[i] = i + 1;
            }
        }
        // The index is reset so that each print job starts at the first listed page.
        m_CurrentPageIndex = 0;
    }

    private Metafile GetMetafile(int page)
    {
        return this.m_Document.SaveToMetafileSaver(m_Document.WriteWarning, page) as Metafile;
    }
    /// <summary>
    /// Retrieves the size of a page in display units.
    /// </summary>
    /// <param name="renderPage">The page to measure.</param>
    /// <returns></returns>
    private RectangleF GetMetafileSize(PdfRenderContext renderPage)
    {
        //point to inch, and conver to 1/1000 printer unit.
        float width = (float)PrinterUnitConvert.Convert(renderPage.GetWidth() * 1000 / 72, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display);
        // This uses the same conversion as the width. A 612x792 pt page becomes 8500x11000
        // thousandths, which is 850x1100 display units.
        float height = (float)PrinterUnitConvert.Convert(renderPage.GetHeight() * 1000 / 72, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display);

        return new RectangleF(0.0f, 0.0f, width, height);
    }

    private RectangleF GetPageBounds(PageSettings settings, bool printableArea)
    {
        //calculate margin
        RectangleF rect1 = new RectangleF(settings.Bounds.X + settings.Margins.Left,
             settings.Bounds.Y + settings.Margins.Top,
             settings.Bounds.Width - settings.Margins.Left - settings.Margins.Right,
             settings.Bounds.Height - settings.Margins.Top - settings.Margins.Bottom);

        //calculate printable area
        RectangleF rect2 = settings.Landscape ? new RectangleF(settings.PrintableArea.X, settings.PrintableArea.Y,
            settings.PrintableArea.Height, settings.PrintableArea.Width) :
            settings.PrintableArea;


        // Intersecting with the printer's printable area is done only when asked for. Otherwise
        // the result is the margin rectangle alone. The *10 below turns hundredths into
        // thousandths, so the values come back as display units.
        if (printableArea)
        {
            rect1 = RectangleF.Intersect(rect1, rect2);
        }

        //return
        return new RectangleF(
            (float)PrinterUnitConvert.Convert(rect1.X * 10, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display),
            (float)PrinterUnitConvert.Convert(rect1.Y * 10, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display),
            (float)PrinterUnitConvert.Convert(rect1.Width * 10, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display),
            (float)PrinterUnitConvert.Convert(rect1.Height * 10, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display));
    }

    /// <summary>
    /// Prints a pdf page into a layout area.
    /// </summary>
    /// <param name="e">The <see cref="System.Drawing.Printing.PrintPageEventArgs"/> instance containing the event data.</param>
    /// <param name="page">The pdf page.</param>
    /// <param name="layoutArea">The layout area.</param>
    private void PrintPdfPage(PrintPageEventArgs e, PdfPageBase page, RectangleF layoutArea)
    {
        Graphics graph = e.Graphics;
        RectangleF pageSize = GetMetafileSize(page.RenderPage);
        float scale = 1.0f;
        float scaleX = layoutArea.Width / pageSize.Width;
        float scaleY = layoutArea.Height / pageSize.Height;
        // The page is fitted by the smaller factor, which keeps its aspect ratio. For example, an
        // 850x1100 page in an 800x800 cell gives scaleX 0.94 and scaleY 0.73, so the scale is
        // 0.73.
        scale = scaleX < scaleY ? scaleX : scaleY;
        RectangleF realArea;
        // realArea is relative to the layout area and is centred along the loose axis. In the
        // example above, the width is 850*0.73=618 and x is (800-618)/2=91.
        if (scaleX <= scaleY)
        {
            realArea = new RectangleF(0, (layoutArea.Height - pageSize.Height * scale) / 2, layoutArea.Width, pageSize.Height * scale);
        }
        else
        {
            realArea = new RectangleF((layoutArea.Width - pageSize.Width * scale) / 2, 0, pageSize.Width * scale, layoutArea.Height);
        }

        var state1 = graph.Save();
        // The drawing below works in points. A display-unit value becomes points through
        // thousandths of an inch, /1000 and *72. For example, 100 display units become 1000
        // thousandths, which is 1 inch or 72 pt.
        graph.PageUnit = GraphicsUnit.Point;
        RectangleF rect1 = new RectangleF(((float)(PrinterUnitConvert.Convert(layoutArea.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000)) * 72,
            ((float)(PrinterUnitConvert.Convert(layoutArea.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000)) * 72,
            ((float)(PrinterUnitConvert.Convert(layoutArea.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000)) * 72,
            ((float)(PrinterUnitConvert.Convert(layoutArea.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000)) * 72);

        RectangleF rect2 = new RectangleF(((float)(PrinterUnitConvert.Convert(realArea.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000)) * 72,
            ((float)(PrinterUnitConvert.Convert(realArea.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000)) * 72,
            ((float)(PrinterUnitConvert.Convert(realArea.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000)) * 72,
            ((float)(PrinterUnitConvert.Convert(realArea.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000)) * 72);

        // HardMarginX and HardMarginY are in hundredths of an inch, so /100*72 gives points. They
        // are subtracted because the printer Graphics origin sits at the hard margin, while the
        // layout areas are measured from the sheet edge.
        float hardMarginX = -e.PageSettings.HardMarginX / 100 * 72;
        float hardMarginY = -e.PageSettings.HardMarginY / 100 * 72;
        graph.TranslateTransform(hardMarginX, hardMarginY);
        graph.TranslateTransform(rect1.X, rect1.Y);
        graph.TranslateTransform(rect2.X, rect2.Y);
        // The clip is set after the translations and before the scale, so it covers exactly the
        // fitted area in unscaled points.
        graph.SetClip(new RectangleF(0, 0, rect2.Width, rect2.Height));

        //Set scale
        graph.ScaleTransform(scale, scale);

        //Calculate offset
        RectangleF clip = graph.ClipBounds;
        RectangleF newClip = graph.VisibleClipBounds;
        // After scaling, the clip bounds and the visible clip bounds can end at different bottoms.
        // Rendering is shifted by that gap so the page stays aligned inside the clip.
        float offsetY = clip.Bottom - newClip.Bottom;

        // Page contents are loaded only when none are loaded yet, so a page printed again is not
        // loaded twice.
        if (page.RenderPage.GetContents() == null || page.RenderPage.GetContents().GetCount() == 0)
            page.RenderPage.LoadContents(page, true);

        using (PageRenderContext mr = new PageRenderContext(page.RenderPage.GetContents(), page.RenderPage.GetResources(), graph, page.RenderPage, true))
        {
            if (offsetY != 0)
            {
                graph.TranslateTransform(0, offsetY);
            }
            mr.Render();
        }
        // The state is restored before the border so that the border is drawn in the Graphics' own
        // units rather than points.
        graph.Restore(state1);
        var state2 = graph.Save();

        if (m_PrintSettings.MultiPageLayout.HasPageBorder)
        {
            // The shift here is in hundredths of an inch, not points, because the point page unit
            // was undone by the restore above.
            graph.TranslateTransform(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY);
            graph.TranslateTransform(layoutArea.X, layoutArea.Y);
            graph.DrawRectangle(System.Drawing.Pens.Black, realArea.X, realArea.Y, realArea.Width, realArea.Height);
        }
        graph.Restore(state2);
        // paint page border
        PaintPageBorder(graph, m_CurrentPageIndex);
    }
    /// <summary>
    /// Prints the metafile.
    /// </summary>
    /// <param name="e">The <see cref="System.Drawing.Printing.PrintPageEventArgs"/> instance containing the event data.</param>
    /// <param name="metafile">The metafile.</param>
    /// <param name="metafileArea">Size of the metafile.</param>
    /// <param name="clipArea">The part of the metafile to print.</param>
    /// <param name="printableArea">The printable area.</param>
    private void PrintMetafile(PrintPageEventArgs e, Metafile metafile, RectangleF metafileArea, RectangleF clipArea, RectangleF printableArea)
    {
        //get graph
        Graphics graph = e.Graphics;

        //Calculate scale
        float scaleX = (float)PrinterUnitConvert.Convert(metafileArea.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch)
            / 1000 * 96 / metafile.Width;
        // This is the metafile's size in 96-per-inch pixels divided by its own pixel size. For
        // example, 850 display units are 8.5 in, which is 816 px. With a metafile width of 1700,
        // scaleX is 0.48.
        float scaleY = (float)PrinterUnitConvert.Convert(metafileArea.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch)
            / 1000 * 96 / metafile.Height;

        //Calculate clip area
        float clipX = (float)PrinterUnitConvert.Convert(clipArea.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch)
            / 1000 * 96 / scaleX;
        // The region is converted into metafile pixels by dividing by the scale. For example,
        // clipX of 425 display units is 408 px, and 408/0.48 gives 850 metafile pixels.
        float clipY = (float)PrinterUnitConvert.Convert(clipArea.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch)
            / 1000 * 96 / scaleY;
        float clipWidth = (float)PrinterUnitConvert.Convert(clipArea.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch)
            / 1000 * 96 / scaleX;
        float clipHeight = (float)PrinterUnitConvert.Convert(clipArea.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch)
            / 1000 * 96 / scaleY;

        //save state
        var state = graph.Save();

        // The hard margin is in hundredths of an inch, the same display units as the printable
        // area, and is applied before the metafile scale.
        float hardMarginX = -e.PageSettings.HardMarginX;
        float hardMarginY = -e.PageSettings.HardMarginY;
        graph.TranslateTransform(hardMarginX, hardMarginY);
        graph.TranslateTransform(printableArea.X, printableArea.Y);
        //Update graph transform to show metafile
        graph.ScaleTransform(scaleX, scaleY);
        //correct resoution, if current device resoution is different from metafile's
        graph.ScaleTransform(metafile.HorizontalResolution / 96f, metafile.VerticalResolution / 96f);

        //Paint metafile
        graph.DrawImage(
            metafile,
            0, 0,
            new RectangleF(clipX, clipY, clipWidth, clipHeight),
            GraphicsUnit.Pixel);

        //Restore graph transform
        graph.Restore(state);
    }

    #region IDisposable Members

    /// <summary>
    /// Releases unmanaged resources and performs other cleanup operations before the instance
    /// is reclaimed by garbage collection.
    /// </summary>
    ~PdfPrintController()
    {
        Dispose4(false);
    }

    /// <summary>
    /// Releases managed and unmanaged resources held by the current instance of the class.
    /// </summary>
    public void Dispose()
    {
        Dispose4(true);

        GC.SuppressFinalize(this);
    }


    /// <summary>
    /// When overrided by in a derived class, releases unmanaged, optionally releases managed resources, held by the current instance of the class.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to releases only unmanaged resources.</param>
    protected virtual void Dispose4(bool disposing)
    {
        // This guard makes repeated Dispose calls release the metafile only once.
        if (!m_disposed)
        {
            // On the finalizer path the metafile is left alone, because other managed objects may
            // already have been finalized.
            if (disposing)
            {
                //Release managed resource
                if (m_cachedMetafile != null)
                {
                    m_cachedMetafile.Dispose();
                }

            }

            m_disposed = true;
        }
    }

    #endregion


    #region"PaintPageBorder"
    private void PaintPageBorder(Graphics g, int PageIndex)
    {
        if (m_Document == null)
        {
            return;
        }
        // The drawing below is made only while the first listed page is printed.
        if (PageIndex != 0)
        {
            return;
        }
        GraphicsState state = g.Save();
        // The identity transform places this drawing relative to the device origin regardless of
        // the current transforms. The caller's state is restored afterwards.
        g.Transform = new Matrix();
        m_Document.DrawWarning(g, default(Rectangle));
        g.Restore(state);
    }


    #endregion
}
