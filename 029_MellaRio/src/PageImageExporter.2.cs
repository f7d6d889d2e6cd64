/*
 * Renders the pages held in the pages list to images, metafiles, printer pages, multi-frame TIFF
 * or XPS, or writes the whole workbook to a file or caller stream. The constructor can recalculate
 * the workbook first, then sets defaults such as scale, style sheet, header offset and export
 * options. Each per-page method finds a page object by position, casts the shared renderer field
 * to a page renderer, and draws onto a GDI+ surface sized from the page's dimensions times the
 * DPI. CollectPageColRows creates its own exporter over the temporary buffer, runs the layout
 * engine for each qualifying sheet and disposes of both afterwards. The per-page methods need
 * pages filled and renderer set before they are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using Spire.License;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PageImageExporter
{
    internal const int MaxImageSize = 16383;
    internal const int ColorDepth = 8;

    private Workbook3 workbook;
    private Workbook2 worksheets;
    private SheetContext activeSheet;
    private Hashtable sheetTable;
    private Stream outputStream;
    private InternalLicense license;
    private double[] scale;
    private SheetShape styleSheet;
    private int headerOffset;
    private SizeF pageSize;
    private Hashtable spareTable;
    private Hashtable linkedItems;
    private Hashtable cellLinks;
    private Hashtable linkedCells;
    private Hashtable markerTable;
    /// <summary>
    /// Shared renderer for every drawing method. CollectPageColRows replaces it and then sets it to
    /// null, so a renderer must be assigned again before pages are drawn.
    /// </summary>
    internal ChartImageOptions renderer;
    private ArrayList sheetPages;
    /// <summary>
    /// Page objects in output order, indexed by position. SaveToFile and Open set it to null, so it
    /// has to be filled again before any per-page method runs.
    /// </summary>
    internal ArrayList pages;
    /// <summary>
    /// Backing stream for the exporter created in CollectPageColRows, which closes it and sets it
    /// to null.
    /// </summary>
    private TempBuffer tempBuffer;
    internal ExportOptions exportOptions;
    private ConverterSetting setting;

    /// <summary>
    /// Passes a null setting, so the workbook is not recalculated.
    /// </summary>
    internal PageImageExporter(Workbook3 workbook) : this(workbook, null)
    {
    }

    internal PageImageExporter(Workbook3 workbook, ConverterSetting setting)
    {
        // These maps are declared after the constructor but are filled first, before any workbook
        // work that could depend on them.
        shapeMap = new Hashtable();
        cellMap = new Hashtable();
        this.setting = setting;
        this.workbook = workbook;
        // The model flag's current value is saved before it is switched off for the recalculation,
        // and the same value is restored afterwards.
        if (this.setting != null && this.setting.IsReCalculateOnConvert)
        {
            bool enabled = workbook.BookModel().xgi();
            workbook.BookModel().xgj(false);
            workbook.Recalculate();
            workbook.acym().rey();
            workbook.BookModel().xgj(enabled);
        }
        worksheets = workbook.acym();
        // Scale starts at 1 on both the X and Y axes.
        scale = new double[] { 1d, 1d };
        styleSheet = workbook.acym().rfh();
        sheetTable = new Hashtable();
        pageSize = new SizeF(0f, 0f);
        // Negated sum of two sheet-collection values plus 2. For example, values 3 and 4 give -9.
        headerOffset = -(workbook.acym().rfq() + workbook.acym().rfp() + 2);
        exportOptions = new ExportOptions();
        exportOptions.__n5feceb66ffc86f38d952786c((PdfCompressionCore)3);
        exportOptions.__n5feceb66ffc86f38d952786c((PdfImageCompressionCore)3);
        tempBuffer = new TempBuffer();
        // Each option is read from a defined-name lookup. Any failure, such as a missing name, is
        // swallowed, and the options set above stay in place.
        try
        {
            exportOptions.__nef2d127de37b942baad06145((string)workbook.GetDefinedNames()[RecordTableEnumerator.b("", 10)].kkg());
            exportOptions.__n5feceb66ffc86f38d952786c((string)workbook.GetDefinedNames()[RecordTableEnumerator.b("", 10)].kkg());
            exportOptions.__n6b86b273ff34fce19d6b804e((string)workbook.GetDefinedNames()[RecordTableEnumerator.b("", 10)].kkg());
            exportOptions.__n4e07408562bedb8b60ce05c1((string)workbook.GetDefinedNames()[RecordTableEnumerator.b("", 10)].kkg());
        }
        catch
        {
        }
        sheetPages = new ArrayList();
        pages = new ArrayList();
        linkedCells = new Hashtable();
        cellLinks = new Hashtable();
        markerTable = new Hashtable();
        linkedItems = new Hashtable();
    }

    internal Hashtable shapeMap;
    internal Hashtable cellMap;

    internal void SetLicense(InternalLicense license)
    {
        this.license = license;
    }

    /// <summary>
    /// A null file name uses the setting's format. Otherwise the lower-cased extension is looked up
    /// in a shared table of eight entries that is built on first use. Indices 2 and 3 both map to
    /// JPEG, and 6 and 7 both map to TIFF. An unknown extension falls back to the setting's format.
    /// </summary>
    private ImageFormat GetImageFormat(string fileName, ConverterSetting setting)
    {
        if (fileName == null)
        {
            return setting.ImageFormat;
        }
        string extension = Path.GetExtension(fileName).ToLower();
        if (FunctionTable.azhc == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(8);
            table.Add(RecordTableEnumerator.b("", 8), 0);
            table.Add(RecordTableEnumerator.b("", 8), 1);
            table.Add(RecordTableEnumerator.b("", 8), 2);
            table.Add(RecordTableEnumerator.b("", 8), 3);
            table.Add(RecordTableEnumerator.b("", 8), 4);
            table.Add(RecordTableEnumerator.b("", 8), 5);
            table.Add(RecordTableEnumerator.b("", 8), 6);
            table.Add(RecordTableEnumerator.b("", 8), 7);
            FunctionTable.azhc = table;
        }
        int index;
        if (!FunctionTable.azhc.TryGetValue(extension, out index))
        {
            return setting.ImageFormat;
        }
        switch (index)
        {
            case 0:
                return ImageFormat.Bmp;
            case 1:
                return ImageFormat.Emf;
            case 2:
            case 3:
                return ImageFormat.Jpeg;
            case 4:
                return ImageFormat.Png;
            case 5:
                return ImageFormat.Gif;
            case 6:
            case 7:
                return ImageFormat.Tiff;
        }
        return setting.ImageFormat;
    }

    /// <summary>
    /// Sizes a bitmap from the page and draws the page into it. It returns the pixel size, or null
    /// when pageIndex is past the end. For example, a width of 8.5 at XDpi 96 gives ceil(816) + 1 =
    /// 817 pixels. The stream is only rewound here. Any exception is rethrown as a RecordException
    /// that carries only the original message.
    /// </summary>
    internal int[] RenderChartPage(int pageIndex, Stream stream, ConverterSetting setting)
    {
        int[] size = new int[] { 1, 1 };
        try
        {
            if (pageIndex >= pages.Count)
            {
                return null;
            }
            // A negative index marks the output as unpaginated. The same rule appears in every
            // per-page method.
            setting.IsPaginated = pageIndex >= 0;
            CellRecordWriter4 page = (CellRecordWriter4)pages[pageIndex];
            Bitmap bitmap = BitmapFactory.rof((int)Math.Ceiling(page.aypd * setting.XDpi) + 1, (int)Math.Ceiling(page.aype * setting.YDpi) + 1);
            size[0] = bitmap.Size.Width;
            size[1] = bitmap.Size.Height;
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.Clear(Color.White);
            ChartPageRenderer pageRenderer = (ChartPageRenderer)(object)renderer;
            renderer.__n8527a891e224136950ff32ca = setting.ChartImageType;
            pageRenderer.__n6f4b6612125fb3a0daecd279((ChartPageData)page, graphics);
            renderer.__n670671cd97404156226e5079();
            bitmap.Dispose();
            bitmap = null;
            graphics.Save();
            graphics.Dispose();
            stream.Seek(0, SeekOrigin.Begin);
        }
        catch (Exception e)
        {
            throw new RecordException(ErrorCode.fht, e.Message);
        }
        return size;
    }

    /// <summary>
    /// Gives the page the stored license and then writes it as a metafile through the shared
    /// renderer. Indexes past the end are ignored without error.
    /// </summary>
    internal void WritePage(int pageIndex, Stream stream, ConverterSetting setting)
    {
        try
        {
            if (pageIndex >= pages.Count)
            {
                return;
            }
            setting.IsPaginated = pageIndex >= 0;
            CellRecordWriter4 page = (CellRecordWriter4)pages[pageIndex];
            page.SetLicense(license);
            MetafileRenderer.RenderToMetafile(page, stream, renderer, setting);
        }
        catch (Exception e)
        {
            throw new RecordException(ErrorCode.fht, e.Message);
        }
    }

    /// <summary>
    /// Chooses the output path from the resolved format: EMF, JPEG with the setting's quality,
    /// BMP/PNG/GIF, or single-frame LZW TIFF. XPS is tried only when none of these formats match.
    /// The bitmap paths call GetPageBitmap with byPageNumber set, so pageIndex is treated as a page
    /// number.
    /// </summary>
    internal void SaveImage(int pageIndex, ConverterSetting setting, Stream stream)
    {
        ImageFormat format = GetImageFormat("", setting);
        if (format == ImageFormat.Emf)
        {
            WritePage(pageIndex, stream, setting);
            // Rewinds the stream so the caller can read the metafile from its start.
            stream.Position = 0;
            return;
        }
        if (format == ImageFormat.Jpeg)
        {
            Bitmap jpegBitmap = GetPageBitmap(pageIndex, setting, true);
            if (jpegBitmap != null)
            {
                BitmapFactory.rof(jpegBitmap, stream, setting.JPEGQuality);
                jpegBitmap.Dispose();
                jpegBitmap = null;
            }
            return;
        }
        if (format == ImageFormat.Bmp || format == ImageFormat.Png || format == ImageFormat.Gif)
        {
            Bitmap bitmap = GetPageBitmap(pageIndex, setting, true);
            if (bitmap != null)
            {
                bitmap.Save(stream, format);
                stream.Position = 0;
                bitmap.Dispose();
                bitmap = null;
            }
            return;
        }
        if (format == ImageFormat.Tiff)
        {
            Encoder saveFlag = Encoder.SaveFlag;
            // Two encoder parameters are used: the multi-frame save flag and LZW compression.
            EncoderParameters parameters = new EncoderParameters(2);
            parameters.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.MultiFrame);
            long compression = (long)EncoderValue.CompressionLZW;
            parameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
            ImageCodecInfo tiffCodec = null;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            // The encoder list is scanned by format description. The last match found wins, and
            // tiffCodec stays null if nothing matches.
            for (int i = 0; i < encoders.Length - 1; i++)
            {
                if (encoders[i].FormatDescription.ToUpper().Equals(RecordTableEnumerator.b("", 9)))
                {
                    tiffCodec = encoders[i];
                }
            }
            Bitmap tiffBitmap = GetPageBitmap(pageIndex, setting, true);
            tiffBitmap.Save(stream, tiffCodec, parameters);
            tiffBitmap.Dispose();
            tiffBitmap = null;
            return;
        }
        if (setting.SaveFormat == TokenKind4.Xps)
        {
            ChartImageRenderer imageRenderer = new ChartImageRenderer();
            ((ChartImageOptions)imageRenderer).__n8527a891e224136950ff32ca = setting.ChartImageType;
            CellRecordWriter4 page = (CellRecordWriter4)pages[pageIndex];
            imageRenderer.__n6f4b6612125fb3a0daecd279((ChartPageData)page);
            ((ChartImageOptions)imageRenderer).__n670671cd97404156226e5079();
            ((ChartStreamWriter)imageRenderer.__n785f3ec7eb32f30b90cd0fcf()).__nd4735e3a265e16eee03f5971(stream);
            stream.Position = 0;
        }
    }

    /// <summary>
    /// FileMode.Create truncates any existing file with this name.
    /// </summary>
    internal void SavePageToFile(int pageIndex, string fileName, ConverterSetting setting)
    {
        FileStream stream = new FileStream(fileName, FileMode.Create);
        SaveImage(pageIndex, setting, stream);
        stream.Flush();
        stream.Close();
    }

    /// <summary>
    /// Draws one page into a print event's graphics, scaled to the page bounds. It returns true
    /// while more pages follow, which suits HasMorePages. For example, with 3 pages, index 1 gives
    /// true and index 2 gives false. An empty pages list only clears the surface and returns false.
    /// </summary>
    internal bool PrintPage(int pageIndex, ConverterSetting setting, PrintPageEventArgs e)
    {
        Graphics graphics = e.Graphics;
        graphics.PageUnit = GraphicsUnit.Display;
        graphics.Clear(Color.White);
        if (pages.Count == 0)
        {
            return false;
        }
        CellRecordWriter4 page = (CellRecordWriter4)pages[pageIndex];
        if (pageIndex > 0)
        {
            CellRecordWriter4 previous = (CellRecordWriter4)pages[pageIndex - 1];
            // When the sheet identifier differs from the previous page's, the renderer is reset
            // before this page is drawn.
            if (previous.ayou.jtv() != page.ayou.jtv())
            {
                renderer.__neb1e33e8a81b697b75855af6();
            }
        }
        ChartPageRenderer pageRenderer = (ChartPageRenderer)(object)renderer;
        pageRenderer.__n785f3ec7eb32f30b90cd0fcf = true;
        SizeF size = new SizeF((float)page.ayqj[0], (float)page.ayqj[1]);
        pageRenderer.__n6f4b6612125fb3a0daecd279((ChartPageData)page, size, graphics, 0f, 0f, e.PageBounds.Width, e.PageBounds.Height);
        return pageIndex < pages.Count - 1;
    }

    /// <summary>
    /// Draws a page onto a caller-supplied graphics object, working in points scaled by DPI/96. For
    /// example, 192 DPI doubles both axes. It returns false only when the index is past the end.
    /// </summary>
    internal bool DrawPage(int pageIndex, ConverterSetting setting, Graphics graphics)
    {
        try
        {
            if (pageIndex >= pages.Count)
            {
                return false;
            }
            setting.IsPaginated = pageIndex >= 0;
            CellRecordWriter4 page = (CellRecordWriter4)pages[pageIndex];
            graphics.PageUnit = GraphicsUnit.Point;
            graphics.Clear(Color.White);
            graphics.ScaleTransform(setting.XDpi / 96f, setting.YDpi / 96f);
            ChartPageRenderer pageRenderer = (ChartPageRenderer)(object)renderer;
            pageRenderer.__n6f4b6612125fb3a0daecd279((ChartPageData)page, graphics);
            renderer.__n670671cd97404156226e5079();
            graphics.Save();
        }
        catch (Exception e)
        {
            throw new RecordException(ErrorCode.fht, e.Message);
        }
        return true;
    }

    /// <summary>
    /// When byPageNumber is true, the first page whose number matches pageIndex supplies the list
    /// position. If no page matches, pageIndex is used unchanged as a position.
    /// </summary>
    internal Bitmap GetPageBitmap(int pageIndex, ConverterSetting setting, bool byPageNumber)
    {
        if (byPageNumber)
        {
            for (int i = 0; i < pages.Count; i++)
            {
                if (pageIndex == ((CellRecordWriter4)pages[i]).ayou.juy())
                {
                    pageIndex = i;
                    break;
                }
            }
        }
        return RenderPageBitmap(pageIndex, setting);
    }

    /// <summary>
    /// Renders a page into a new white bitmap sized as in RenderChartPage, with drawing in points
    /// scaled by DPI/96. It returns null when the index is past the end.
    /// </summary>
    internal Bitmap RenderPageBitmap(int pageIndex, ConverterSetting setting)
    {
        int[] size = new int[] { 1, 1 };
        Bitmap bitmap = null;
        CellRecordWriter4 page = null;
        if (pageIndex >= pages.Count)
        {
            return null;
        }
        setting.IsPaginated = pageIndex >= 0;
        page = (CellRecordWriter4)pages[pageIndex];
        bitmap = BitmapFactory.rof((int)Math.Ceiling(page.aypd * setting.XDpi) + 1, (int)Math.Ceiling(page.aype * setting.YDpi) + 1);
        size[0] = bitmap.Size.Width;
        size[1] = bitmap.Size.Height;
        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.PageUnit = GraphicsUnit.Point;
        graphics.Clear(Color.White);
        graphics.ScaleTransform(setting.XDpi / 96f, setting.YDpi / 96f);
        ChartPageRenderer pageRenderer = (ChartPageRenderer)(object)renderer;
        pageRenderer.__n785f3ec7eb32f30b90cd0fcf = true;
        renderer.__n8527a891e224136950ff32ca = setting.ChartImageType;
        pageRenderer.__n6f4b6612125fb3a0daecd279 = setting.kk;
        pageRenderer.__n6f4b6612125fb3a0daecd279((ChartPageData)page, graphics);
        // Stores the DPI in the bitmap so saved files record the intended resolution.
        bitmap.SetResolution((float)setting.XDpi, (float)setting.YDpi);
        renderer.__n670671cd97404156226e5079();
        graphics.Save();
        graphics.Dispose();
        // The bitmap is converted to bilevel when the page's own check says so or when setting.kk
        // is true. In every other case the colour bitmap is returned.
        if (page != null && page.ayou.juh().txg())
        {
            return BitmapBinarizer.ConvertToBilevel(bitmap);
        }
        if (setting.kk)
        {
            return BitmapBinarizer.ConvertToBilevel(bitmap);
        }
        return bitmap;
    }

    /// <summary>
    /// Encodes every page into one LZW multi-frame TIFF in a memory stream and returns the image
    /// loaded back from that stream. The first page creates the file with Save, later pages are
    /// appended with SaveAdd, and the last page flushes it. For example, with 3 pages, frame 0 is
    /// saved, frames 1 and 2 are added, and the flush follows frame 2.
    /// </summary>
    internal List<Image> ExportAllImages(ConverterSetting setting)
    {
        List<Image> images = new List<Image>();
        setting.IsPaginated = false;
        Encoder saveFlag = Encoder.SaveFlag;
        EncoderParameters parameters = new EncoderParameters(2);
        parameters.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.MultiFrame);
        long compression = (long)EncoderValue.CompressionLZW;
        parameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
        Bitmap tiff = null;
        int frameCount = 0;
        ImageCodecInfo tiffCodec = null;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < encoders.Length - 1; i++)
        {
            if (encoders[i].FormatDescription.ToUpper().Equals(RecordTableEnumerator.b("", 1)))
            {
                tiffCodec = encoders[i];
            }
        }
        int lastSheet = -1;
        MemoryStream stream = new MemoryStream();
        for (int pageIndex = 0; pageIndex < pages.Count; pageIndex++)
        {
            CellRecordWriter4 page = (CellRecordWriter4)pages[pageIndex];
            // The renderer is reset whenever a page belongs to a different sheet from the page
            // before it. The first page is skipped because lastSheet starts at -1.
            if (page.ayou.jtv() != lastSheet && lastSheet != -1)
            {
                renderer.__neb1e33e8a81b697b75855af6();
            }
            if (frameCount == 0)
            {
                tiff = RenderPageBitmap(pageIndex, setting);
                tiff.Save(stream, tiffCodec, parameters);
            }
            else
            {
                // Every frame after the first switches the save flag to page-dimension append.
                parameters.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.FrameDimensionPage);
                Bitmap frame = RenderPageBitmap(pageIndex, setting);
                // Appended frames are disposed at once. The first bitmap is kept because it
                // carries the encoder state until the flush.
                tiff.SaveAdd(frame, parameters);
                frame.Dispose();
                frame = null;
            }
            if (frameCount == pages.Count - 1)
            {
                parameters.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.Flush);
                tiff.SaveAdd(parameters);
            }
            frameCount++;
            lastSheet = page.ayou.jtv();
        }
        Image image = Image.FromStream(stream);
        images.Add(image);
        if (tiff == null)
        {
            // When no page was rendered, a blank bitmap of these dimensions is added as well,
            // converted to bilevel when setting.kk is true.
            Bitmap blank = BitmapFactory.rof(793, 1122);
            tiff = blank;
            if (!setting.kk)
            {
                images.Add(tiff);
                return images;
            }
            tiff = BitmapBinarizer.ConvertToBilevel(blank);
            images.Add(tiff);
            return images;
        }
        tiff.Dispose();
        tiff = null;
        return images;
    }

    /// <summary>
    /// Runs the page pass with a counter passed by reference that starts at zero.
    /// </summary>
    internal void ExportPageCount(ConverterSetting setting)
    {
        int pageCount = 0;
        wqg(setting, ref pageCount);
    }

    /// <summary>
    /// Creates or overwrites the file, runs the export into outputStream and clears pages. The
    /// finally block closes the file even when the export throws.
    /// </summary>
    internal void SaveToFile(string fileName)
    {
        try
        {
            outputStream = File.Create(fileName);
            wqh();
            pages = null;
        }
        catch (Exception e)
        {
            throw new RecordException(ErrorCode.fht, e.Message);
        }
        finally
        {
            if (outputStream != null)
            {
                outputStream.Close();
            }
        }
    }

    /// <summary>
    /// Exports into a stream owned by the caller, which is left open. It is rewound when seekable
    /// so the caller can read from its start.
    /// </summary>
    internal void Open(Stream stream)
    {
        try
        {
            outputStream = stream;
            wqh();
            if (outputStream.CanSeek)
            {
                outputStream.Seek(0, SeekOrigin.Begin);
            }
            pages = null;
        }
        catch (Exception e)
        {
            throw new RecordException(ErrorCode.fht, e.Message);
        }
    }

    /// <summary>
    /// Callback that CollectPageColRows hands to the export options. It fills a glyph visitor from
    /// the model's data and then has a font registry write the document to the stream.
    /// </summary>
    private void SaveDocument(Document4 document, DocumentModel model, Stream stream)
    {
        FontRegistry fonts = new FontRegistry(false);
        GlyphVisitor visitor = new GlyphVisitor();
        visitor.abbr(model.__ne7f6c011776e8db7cd330b54(), (object[])model.__nd4735e3a265e16eee03f5971());
        visitor.abbu(model.__n4b227777d4dd1fc61c6f884f());
        visitor.abbw(model.__n2c624232cdd221771294dfbb());
        fonts.aoci(document, visitor, stream, false, false);
    }

    /// <summary>
    /// Runs the layout engine over the workbook and returns one page column/row map per qualifying
    /// sheet, skipping null maps. It uses the stored setting or a default one. A fresh exporter
    /// over the temporary buffer is created first and then finished and released at the end.
    /// </summary>
    internal List<Dictionary<int, PageColRow>> CollectPageColRows()
    {
        List<Dictionary<int, PageColRow>> result = new List<Dictionary<int, PageColRow>>();
        workbook.DocumentProperties();
        ConverterSetting converterSetting;
        if (setting == null)
        {
            converterSetting = new ConverterSetting();
        }
        else
        {
            converterSetting = setting;
        }
        // The delegate must be in place before the exporter is built from these options.
        exportOptions.__n5feceb66ffc86f38d952786c = new ExportOptions.__n5feceb66ffc86f38d952786c(SaveDocument);
        renderer = new ChartExporter((Stream)tempBuffer, exportOptions);
        wqj();
        styleSheet = workbook.StyleSheet();
        PageLayoutEngine engine = new PageLayoutEngine(workbook);
        foreach (SheetContext sheet in workbook.acym())
        {
            // Sheets that fail this check are skipped, so they neither run their entry step nor
            // get a map.
            if (!sheet.juq())
            {
                continue;
            }
            if (sheet.jss() != null && sheet.jss().Count > 0)
            {
                for (int i = 0; i < sheet.jss().Count; i++)
                {
                    if (sheet.juq() && !sheet.jss()[i].eoy)
                    {
                        // The step runs only on entries whose flag is still false.
                        sheet.jss()[i].epk();
                    }
                }
            }
            engine.Configure(sheet, converterSetting);
            Dictionary<int, PageColRow> map = engine.pageColRowMap;
            if (map != null)
            {
                result.Add(map);
            }
        }
        renderer.__n670671cd97404156226e5079();
        tempBuffer.Close();
        tempBuffer = null;
        renderer = null;
        return result;
    }

    /// <summary>
    /// Copies link targets onto exported chart elements. It runs only when the renderer is a
    /// ChartExporter and linked cells exist. Each link text has the form sheet_x_y, so "2_10.5_40"
    /// gives sheet 2 at point (10.5, 40). Empty texts are skipped, and text that is not in this
    /// form throws during parsing.
    /// </summary>
    private void UpdateCellPositions()
    {
        if (!(renderer is ChartExporter))
        {
            return;
        }
        if (linkedCells == null || linkedCells.Count <= 0)
        {
            return;
        }
        ChartExporter exporter = (ChartExporter)(object)renderer;
        foreach (object key in linkedCells.Keys)
        {
            Cell3 cell = (Cell3)linkedCells[key];
            string text = (string)cellLinks[cell];
            if (text == null || text.Length <= 0)
            {
                continue;
            }
            string[] parts = text.Split(new char[] { '_' });
            int sheetIndex = int.Parse(parts[0]);
            float x = float.Parse(parts[1]);
            float y = float.Parse(parts[2]);
            ChartLayoutItem item = (ChartLayoutItem)linkedItems[key];
            foreach (ChartElement3 element in exporter.__n6f4b6612125fb3a0daecd279().__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c)
            {
                // Elements are matched by the linked item's identifier, and each match gets the
                // link text.
                if (element.__n4ec9599fc203d176a301536c() == item.__n29db0c6782dbd5000559ef4d())
                {
                    element.__n4523540f1504cd17100c4835((string)cellLinks[cell]);
                }
            }
            item.__n29db0c6782dbd5000559ef4d();
            item.__n7b1a278f5abe8e9da907fc9c((string)cellLinks[cell]);
            // Records the parsed location under the item's identifier, replacing any earlier entry
            // for it.
            exporter.__n6f4b6612125fb3a0daecd279().__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e[item.__n29db0c6782dbd5000559ef4d()] = new PointLocation(sheetIndex, new PointF(x, y));
        }
    }
}
