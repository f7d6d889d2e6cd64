/*
 * Prints the pages of a PDF document through a System.Drawing PrintDocument, using one of three
 * layout modes chosen by the settings. The constructor hooks four PrintDocument events. BeginPrint
 * builds the list of 1-based page numbers and resets the cursor, QueryPageSettings picks
 * orientation and paper source for the next sheet, and PrintPage draws one sheet and reports
 * whether more follow. The pages array and the currentPage cursor are shared across these events,
 * and split mode also keeps the current page's metafile, clip list and clip cursor from sheet to
 * sheet. Page sizes are carried in display units (hundredths of an inch) and converted to points
 * or 96-dpi pixels for drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Print;

/// <summary>
/// Dispose releases only the cached split-page metafile; the settings and document are used but not
/// disposed here.
/// </summary>
internal class PdfPrintAdapter : IDisposable
{
    private PdfPrintSettings settings;
    private PdfDocumentBase document;
    /// <summary>
    /// Index into pages, not a page number. Each Print* method advances it after a page, or in
    /// split mode after that page's last clip.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// 1-based page numbers in print order, filtered by InitPages; duplicates from the settings are
    /// kept.
    /// </summary>
    private int[] pages;
    /// <summary>
    /// Split mode only: the image of the page being tiled, reused for every clip of that page and
    /// replaced when the next page starts.
    /// </summary>
    private Metafile metafile;
    private RectangleF renderArea;
    /// <summary>
    /// Regions of renderArea, one per sheet, from SplitPageLayout.pug; null until the first split
    /// sheet is printed.
    /// </summary>
    private List<RectangleF> clips;
    /// <summary>
    /// Index of the next clip to print; when it reaches clips.Count the next split sheet loads a
    /// new page.
    /// </summary>
    private int currentClip;
    private RectangleF printArea;
    private Boolean disposed;

    internal PdfPrintAdapter(PdfPrintSettings s, PdfDocumentBase d)
    {   
        settings = s;
        document = d;
        // Nothing in this class detaches these handlers, so they stay on the settings'
        // PrintDocument after printing ends.
        settings.PrintDocument.BeginPrint += new PrintEventHandler(OnBeginPrint);
        settings.PrintDocument.QueryPageSettings += new QueryPageSettingsEventHandler(OnQueryPageSettings);
        settings.PrintDocument.PrintPage += new PrintPageEventHandler(OnPrintPage);
        settings.PrintDocument.EndPrint += new PrintEventHandler(OnEndPrint);
    }

    internal void AssignPreviewDocument(PrintPreviewControl previewControl)
    {
        // The preview control raises the same print events, so the preview goes through the same
        // layout code as a real print.
        previewControl.Document = settings.PrintDocument;
    }

    internal void PrintNow()
    {
        PrintDocument printDocument = settings.PrintDocument;
        // Print raises BeginPrint, then QueryPageSettings and PrintPage for each sheet, then
        // EndPrint, before returning.
        printDocument.Print();
    }

    internal virtual void OnBeginPrint(object sender, PrintEventArgs e)
    {
        // All three modes build the page list the same way; any other mode leaves pages as it was
        // before.
        switch (settings.PageLayoutMode)
        {
            case PdfPageLayoutMode.SinglePage:
                BeginSinglePage();
                break;
            case PdfPageLayoutMode.SplitPage:
                BeginSplitPage();
                break;
            case PdfPageLayoutMode.MultiPage:
                BeginMultiPage();
                break;
        }
        settings.fxj(sender, e);
    }

    internal void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
    {
        switch (settings.PageLayoutMode)
        {
            case PdfPageLayoutMode.SinglePage:
                QuerySinglePageSettings(e);
                break;
            case PdfPageLayoutMode.SplitPage:
                QuerySplitPageSettings(e);
                break;
            case PdfPageLayoutMode.MultiPage:
                QueryMultiPageSettings(e);
                break;
        }

        // The number passed is the cursor position plus one, not the document page number: with
        // pages {3, 5}, the first sheet reports 1.
        PdfPaperSettingsEventArgs paperArgs = new PdfPaperSettingsEventArgs(currentPage + 1, settings.PrintDocument.PrinterSettings.PaperSources, e.PageSettings.PaperSource);
        settings.fxl(document, paperArgs);
        // Whatever source the callback leaves in CurrentPaperSource is applied to this sheet.
        e.PageSettings.PaperSource = paperArgs.CurrentPaperSource;
        settings.fxl(sender, e);
    }

    internal virtual void OnPrintPage(object sender, PrintPageEventArgs e)
    {
        settings.fxl(sender, e);
        switch (settings.PageLayoutMode)
        {
            case PdfPageLayoutMode.SinglePage:
                PrintSinglePage(e);
                break;
            case PdfPageLayoutMode.SplitPage:
                PrintSplitPage(e);
                break;
            case PdfPageLayoutMode.MultiPage:
                PrintMultiPage(e);
                break;
        }
    }

    internal virtual void OnEndPrint(object sender, PrintEventArgs e)
    {
        settings.fxl(sender, e);
    }

    private void BeginSinglePage()
    {
        InitPages();
    }

    private void BeginMultiPage()
    {
        InitPages();
    }

    private void BeginSplitPage()
    {
        InitPages();
    }

    private void QuerySinglePageSettings(QueryPageSettingsEventArgs e)
    {
        // Orientation follows the page shape only when zoe() returns true; otherwise the printer's
        // setting stays. A wider-than-tall page turns landscape, and a square page stays portrait.
        if (settings.SinglePageLayout.zoe())
        {
            // pages holds 1-based numbers, while document.Pages is indexed from 0.
            int index = pages[currentPage] - 1;
            RectangleF pageBounds = GetBounds(document.Pages[index].RenderPage);
            if (pageBounds.Width > pageBounds.Height)
            {
                e.PageSettings.Landscape = true;
            }
            else
            {
                e.PageSettings.Landscape = false;
            }
        }
    }

    private void QueryMultiPageSettings(QueryPageSettingsEventArgs e)
    {
        // Multi and split modes print every sheet in the single orientation set by
        // settings.Landscape.
        e.PageSettings.Landscape = settings.Landscape;
    }

    private void QuerySplitPageSettings(QueryPageSettingsEventArgs e)
    {
        e.PageSettings.Landscape = settings.Landscape;
    }

    private void PrintSinglePage(PrintPageEventArgs e)
    {
        int index = pages[currentPage] - 1;
        // pageBounds is the margin box cut down to the printable area, while pageMargins is the
        // margin box alone; zoe uses both to place the page.
        RectangleF pageBounds = GetBounds(e.PageSettings, true);
        RectangleF pageMargins = GetBounds(e.PageSettings, false);
        RectangleF sizeF = GetBounds(document.Pages[index].RenderPage);
        RectangleF rect = settings.SinglePageLayout.zoe(pageBounds, pageMargins, sizeF);

        OnPrintPage(e, document.Pages[index], rect);

        currentPage++;
        // Single mode prints exactly one page per sheet.
        e.HasMorePages = (currentPage < pages.Length) ;
    }

    private void PrintMultiPage(PrintPageEventArgs e)
    {
        RectangleF pageArea = GetBounds(e.PageSettings, true);
        // Pages fill the returned cells in order until the list runs out. With 4 cells and 6
        // pages, sheet 1 holds pages 1–4 and sheet 2 holds pages 5–6 with two empty cells.
        List<RectangleF> rectangles = settings.MultiPageLayout.ambi(pageArea);
        foreach (RectangleF rectangle in rectangles)
        {
            if (currentPage < pages.Length)
            {
                int index = pages[currentPage] - 1;
                OnPrintPage(e, document.Pages[index], rectangle);
                // OnDrawPage draws only while the cursor is 0; the OnPrintPage overload above also
                // calls it at its end with the same cursor.
                OnDrawPage(e.Graphics, currentPage);
                currentPage++;
            }
            else
            {
                break;
            }
        }

        e.HasMorePages = (currentPage < pages.Length);
    }

    private void PrintSplitPage(PrintPageEventArgs e)
    {
        // Once the previous page's clips are used up, currentPage has already advanced, so this
        // index already names the next page to load.
        int index = pages[currentPage] - 1;
        // A page is loaded when no clips exist yet or the last clip of the previous page was
        // printed; the old metafile is disposed before being replaced.
        if (clips == null || currentClip == clips.Count)
        {
            currentClip = 0;
            printArea = GetBounds(e.PageSettings, true);
            if (metafile != null)
            {
                metafile.Dispose();
            }
            metafile = GetMetafile(index);
            renderArea = GetBounds(document.Pages[index].RenderPage);
            clips = settings.SplitPageLayout.pug(renderArea, printArea);
        }

        OnPrintPage(e, metafile, renderArea, clips[currentClip], printArea);
        currentClip++;

        if (currentClip == clips.Count)
        {
            currentPage++;
        }

        // Example: 2 pages of 3 clips each. Sheets 1–3 print page 1, currentPage becomes 1 after
        // the third, and sheet 4 loads page 2.
        e.HasMorePages = ((currentClip < clips.Count) || (currentPage < pages.Length));
    }

    private void OnDrawPage(Graphics sender, Int32 pageIndex)
    {
        if (document != null && pageIndex == 0)
        {
            GraphicsState gs = sender.Save();
            // The world transform is reset to identity so bik draws without the caller's offsets
            // or scaling; Restore then brings those back.
            sender.Transform = new Matrix();
            document.bik(sender, default(Rectangle));
            sender.Restore(gs);
        }
    }

    private void InitPages()
    {
        // Numbers outside 1..Pages.Count are dropped, and an empty or null result falls back to
        // every page. On a 5-page document, {0, 2, 9} gives {2} and {0, 9} gives {1, 2, 3, 4, 5}.
        pages = settings.PrintPages;
        if (pages != null)
        {
            List<int> pl = new List<int>();
            for (int i = 0; i < pages.Length; i++)
            {
                if (pages[i] <= document.Pages.Count && pages[i] >= 1)
                {
                    pl.Add(pages[i]);
                }
            }
            pages = pl.ToArray();
        }

        if (pages == null || pages.Length == 0)
        {
            pages = new int[document.Pages.Count];
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i] = i + 1;
            }
        }
        currentPage = 0;
    }

    private Metafile GetMetafile(Int32 pageIndex)
    {
        return document.bik(document.WriteWarning, pageIndex) as Metafile;
    }

    private RectangleF GetBounds(PageSettings pageSettings, bool intersectsClip)
    {
        // Bounds and Margins are in hundredths of an inch, so this is the area inside the margins.
        RectangleF clipBounds = new RectangleF(
            pageSettings.Bounds.X + pageSettings.Margins.Left,
            pageSettings.Bounds.Y + pageSettings.Margins.Top,
            pageSettings.Bounds.Width - pageSettings.Margins.Left - pageSettings.Margins.Right,
            pageSettings.Bounds.Height - pageSettings.Margins.Top - pageSettings.Margins.Bottom);

        if (intersectsClip)
        {
            RectangleF printableArea;
            // PrintableArea is reported in portrait orientation, so its width and height are
            // swapped for landscape; X and Y are kept.
            if (pageSettings.Landscape)
            {
                RectangleF landscapeRect = pageSettings.PrintableArea;
                printableArea = new RectangleF(landscapeRect.X, landscapeRect.Y, landscapeRect.Height, landscapeRect.Width);
            }
            else
            {
                printableArea = pageSettings.PrintableArea;
            }

            clipBounds = RectangleF.Intersect(clipBounds, printableArea);
        }

        // Multiplying by 10 gives thousandths of an inch, and converting to Display divides by 10
        // again. 850 becomes 8500 and then 850 again, so values come back in hundredths of an
        // inch.
        return new RectangleF(
            ((float)PrinterUnitConvert.Convert(clipBounds.X * 10, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display)),
            ((float)PrinterUnitConvert.Convert(clipBounds.Y * 10, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display)),
            ((float)PrinterUnitConvert.Convert(clipBounds.Width * 10, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display)),
            ((float)PrinterUnitConvert.Convert(clipBounds.Height * 10, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display)));
    }

    private RectangleF GetBounds(DocumentHost page)
    {
        // zvd and zvc are taken as points: multiplying by 1000/72 gives thousandths of an inch.
        // 612 gives 8500 thousandths, which is 850 display units or 8.5 in.
        float w = ((float)PrinterUnitConvert.Convert(page.zvd() * 1000 / 72, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display));
        float h = ((float)PrinterUnitConvert.Convert(page.zvc() * 1000 / 72, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display));
        return new RectangleF(0, 0, w, h);
    }

    private void OnPrintPage(PrintPageEventArgs e, PdfPageBase page, RectangleF target)
    {
        Graphics g = e.Graphics;
        float factor;
        RectangleF fitted;
        RectangleF renderArea = GetBounds(page.RenderPage);

        // The smaller ratio scales the page uniformly to fit, centred on the other axis. For a
        // target of 800×1000 and a page of 850×1100, sy ≈ 0.909 wins, the fitted width is ≈772.7
        // and x ≈ 13.6.
        float sx = target.Width / renderArea.Width;
        float sy = target.Height / renderArea.Height;

        if (sx <= sy)
        {
            factor = sx;
            fitted = new RectangleF(0, (target.Height - (renderArea.Height * factor)) / 2,
                target.Width, (renderArea.Height * factor));
        }
        else
        {
            factor = sy;
            fitted = new RectangleF((target.Width - (renderArea.Width * factor)) / 2, 0,
                (renderArea.Width * factor), target.Height);
        }

        GraphicsState state = g.Save();
        // Drawing switches to points; target and fitted are converted from hundredths of an inch
        // to points (multiply by 10, divide by 1000, multiply by 72).
        g.PageUnit = GraphicsUnit.Point;

        RectangleF targetMM = new RectangleF(((float)PrinterUnitConvert.Convert(target.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 72),
            ((float)PrinterUnitConvert.Convert(target.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 72),
            ((float)PrinterUnitConvert.Convert(target.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 72),
            ((float)PrinterUnitConvert.Convert(target.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 72));
        RectangleF fittedMM = new RectangleF(((float)PrinterUnitConvert.Convert(fitted.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 72),
            ((float)PrinterUnitConvert.Convert(fitted.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 72),
            ((float)PrinterUnitConvert.Convert(fitted.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 72),
            ((float)PrinterUnitConvert.Convert(fitted.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 72));
        // HardMargin values are hundredths of an inch, turned into points here. Subtracting them
        // moves the origin from the printable-area corner to the paper edge.
        g.TranslateTransform(-(e.PageSettings.HardMarginX / 100f * 72), -(e.PageSettings.HardMarginY / 100f * 72));
        g.TranslateTransform(targetMM.X, targetMM.Y);
        g.TranslateTransform(fittedMM.X, fittedMM.Y);
        // The clip is set before scaling, so it is measured in unscaled points matching the fitted
        // cell.
        g.SetClip(new RectangleF(0, 0, fittedMM.Width, fittedMM.Height));

        g.ScaleTransform(factor, factor);
        // After scaling, any gap between the clip and visible clip bottoms is applied as a
        // vertical shift before rendering.
        float offset = g.ClipBounds.Bottom - g.VisibleClipBounds.Bottom;

        // zuz is called when zvi() is null or its yaf() is 0, so the renderer has content to draw.
        if (page.RenderPage.zvi() == null || page.RenderPage.zvi().yaf() == 0)
        {
            page.RenderPage.zuz(page, true);
        }

        using (Type3GlyphRenderer p = new Type3GlyphRenderer(page.RenderPage.zvi(), page.RenderPage.zvj(), g, page.RenderPage, true))
        {
            if (offset != 0)
            {
                g.TranslateTransform(0, offset);
            }
            p.EndRender();
        }

        g.Restore(state);
        GraphicsState xState = g.Save();

        // The border is drawn in display units after PageUnit is restored. Single mode also goes
        // through this check on MultiPageLayout.ambg().
        if (settings.MultiPageLayout.ambg())
        {
            g.TranslateTransform(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY);

            g.TranslateTransform(target.X, target.Y);
            g.DrawRectangle(Pens.Black, fitted.X, fitted.Y, fitted.Width, fitted.Height);
        }

        g.Restore(xState);
        OnDrawPage(g, currentPage);
    }

    private void OnPrintPage(PrintPageEventArgs e, Metafile metafile, RectangleF source, RectangleF target, RectangleF pageArea)
    {
        Graphics g = e.Graphics;

        // sx and sy are the page size in 96-dpi pixels divided by the metafile size. For a source
        // width of 850 (816 px) and a metafile width of 1632, sx is 0.5.
        float sx = (float)PrinterUnitConvert.Convert(source.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 96 / metafile.Width;
        float sy = (float)PrinterUnitConvert.Convert(source.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 96 / metafile.Height;

        // The clip is expressed in metafile pixels by dividing by the scale. With sx 0.5, a clip x
        // of 425 (408 px) becomes 816.
        float x = (float)PrinterUnitConvert.Convert(target.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 96 / sx;
        float y = (float)PrinterUnitConvert.Convert(target.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 96 / sy;

        float w = (float)PrinterUnitConvert.Convert(target.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 96 / sx;
        float h = (float)PrinterUnitConvert.Convert(target.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000 * 96 / sy;

        GraphicsState xState = g.Save();

        float transX = -e.PageSettings.HardMarginX;
     
        float transY = -e.PageSettings.HardMarginY;

        g.TranslateTransform(transX, transY);
        // pageArea is in display units, the Graphics default for printing, so the sheet's
        // printable origin is applied before scaling.
        g.TranslateTransform(pageArea.X, pageArea.Y);
        g.ScaleTransform(sx, sy);

        // The metafile's own resolution is folded into the scale, so the selected source rectangle
        // lands on paper at the clip's printed size.
        g.ScaleTransform(metafile.HorizontalResolution / 96, metafile.VerticalResolution / 96);
        g.DrawImage(metafile, 0, 0, new RectangleF(x, y, w, h), GraphicsUnit.Pixel);

        g.Restore(xState);
    }

    ~PdfPrintAdapter()
    {
        // The finalizer passes false, so the managed metafile is not touched from the finalizer
        // thread.
        Dispose4(false);
    }

    public void Dispose()
    {
        Dispose4(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Repeated calls are no-zalnenor.
    /// </summary>
    protected virtual void Dispose4(Boolean disposing)
    {
        if (disposed)
        {
            return;
        }

        // The metafile is released only on an explicit Dispose; the flag is set either way.
        if (disposing && metafile != null)
        {
            metafile.Dispose();
        }
        disposed = true;
    }
}
