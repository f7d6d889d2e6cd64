using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
class PageImageExporter
{
    internal const Int32 MaxCellIndex = 16383;
    internal const Int32 DefaultPadding = 8;
    Workbook2 workbook;
    WorkbookContext context;
    Worksheet2 currentSheet;
    Hashtable pageTable;
    Stream output;
    Spire.License.InternalLicense license;
    Double[] scales;
    CellFormat7 cellFormat;
    Int32 indexOffset;
    SizeF pageSize;
    Hashtable hyperlinkTargets;
    Hashtable labels;
    Hashtable labelTexts;
    Hashtable labelCells;
    Hashtable anchors;
    internal ChartCanvas ChartDrawing;
    ArrayList layouts;
    internal ArrayList PageSegments;
    BufferStream buffer;
    internal PdfWriterSettings PdfSettings;
    MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting;
    internal PageImageExporter(Workbook2 book) : this(book, null)
    {
    }
    internal PageImageExporter(Workbook2 book, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        setting = converterSetting;
        workbook = book;
        if (setting != null)
        {
            if (setting.IsReCalculateOnConvert)
            {
                Boolean calcEnabled = book.Document().AutoRecalc();
                book.Document().AutoRecalc(false);
                book.Recalculate();
                book.Sheets().rho();
                book.Document().AutoRecalc(calcEnabled);
            }
        }
        context = book.Sheets();
        Double[] initialScales = { 1, 1 };
        scales = initialScales;
        cellFormat = book.Sheets().GetPageLayout();
        pageTable = new Hashtable();
        pageSize = new SizeF(0, 0);
        indexOffset = -(book.Sheets().rig() + book.Sheets().rif() + 2);
        PdfSettings = new PdfWriterSettings();
        PdfSettings.SetCompression(LanvoDex.PdfCompressionLevel.BelowNormal);
        PdfSettings.SetCompression(PdfImageCompressionCore.Flate);
        buffer = new BufferStream();
        try
        {
            PdfSettings.SetAuthor((string)book.Styles[RecordTableEnumerator.Decrypt("|I]t?a}hycp)I", 8)].Value);
            PdfSettings.SetTitle((string)book.Styles[RecordTableEnumerator.Decrypt("|I]t?a}hycp)I", 8)].Value);
            PdfSettings.SetSubject((string)book.Styles[RecordTableEnumerator.Decrypt("|I]t?a}hycp)I", 8)].Value);
            PdfSettings.SetKeywords((string)book.Styles[RecordTableEnumerator.Decrypt("|I]t?a}hycp)I", 8)].Value);
        }
        catch
        {
        }
        layouts = new ArrayList();
        PageSegments = new ArrayList();
        labelCells = new Hashtable();
        labelTexts = new Hashtable();
        anchors = new Hashtable();
        labels = new Hashtable();
    }
    internal Hashtable Styles = new Hashtable();
    internal Hashtable Fonts = new Hashtable();
    internal void SetLicense(Spire.License.InternalLicense value)
    {
        license = value;
    }
    ImageFormat GetImageFormat(String fileName, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        if ((fileName != null))
        {
            String extension = System.IO.Path.GetExtension(fileName);
            String lowered = extension.ToLower();
            if ((LookupTables.LookupTable070 == null))
            {
                LookupTables.LookupTable070 = new Dictionary<String, Int32>(8)
                {
                    {RecordTableEnumerator.Decrypt("|I]t?a}hycp)I", 14), 0},
                    {RecordTableEnumerator.Decrypt("jeig?#cx~ofl#ln#adl#`~#`it+", 14), 1},
                    {RecordTableEnumerator.Decrypt("ohdcg+", 14), 2},
                    {RecordTableEnumerator.Decrypt("oluyt+", 14), 3},
                    {RecordTableEnumerator.Decrypt("kncu#kpi#Ofl", 14), 4},
                    {RecordTableEnumerator.Decrypt("ofl+stf", 14), 5},
                    {RecordTableEnumerator.Decrypt("ofl+ghf", 14), 6},
                    {RecordTableEnumerator.Decrypt("ofl+gxf", 14), 7}
                };
            }
            Int32 formatIndex;
            if ((LookupTables.LookupTable070.TryGetValue(lowered, out formatIndex)))
            {
                switch (formatIndex)
                {
                    case 0:
                        {
                            return ImageFormat.Bmp;
                        }

                    case 1:
                        {
                            return ImageFormat.Emf;
                        }

                    case 2:
                    case 3:
                        {
                            return ImageFormat.Jpeg;
                        }

                    case 4:
                        {
                            return ImageFormat.Png;
                        }

                    case 5:
                        {
                            return ImageFormat.Gif;
                        }

                    case 6:
                    case 7:
                        {
                            return ImageFormat.Tiff;
                        }

                }
            }
        }
        return converterSetting.ImageFormat;
    }
    internal Int32[] RenderPageWithSize(Int32 index, Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        Int32[] size = { 1, 1 };
        try
        {
            if (index >= PageSegments.Count)
            {
                return null;
            }
            if (index >= 0)
            {
                converterSetting.IsPaginated = true;
            }
            else
            {
                converterSetting.IsPaginated = false;
            }
            ImageRenderer page = (ImageRenderer)PageSegments[index];
            Bitmap bitmap = ImageHelper.CreateArgbBitmap((Int32)Math.Ceiling(page.LeftMargin * converterSetting.XDpi) + 1, (Int32)Math.Ceiling(page.TopMargin * converterSetting.YDpi) + 1);
            size[0] = bitmap.Size.Width;
            size[1] = bitmap.Size.Height;
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.Clear(Color.White);
            ChartPainter2 painter = (ChartPainter2)(((object)(ChartDrawing)));
            painter.ImageFormat = converterSetting.ChartImageType;
            painter.Render(page, graphics);
            ChartDrawing.Finish();
            bitmap.Dispose();
            bitmap = null;
            graphics.Save();
            graphics.Dispose();
            stream.Seek(0, SeekOrigin.Begin);
        }
        catch (System.Exception error)
        {
            throw new CriteriaException(StatusCode.ExportFailed, error.Message);
        }
        return size;
    }
    internal void SavePage(Int32 index, Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        try
        {
            if (index >= PageSegments.Count)
            {
                return;
            }
            if (index >= 0)
            {
                converterSetting.IsPaginated = true;
            }
            else
            {
                converterSetting.IsPaginated = false;
            }
            ImageRenderer page = (ImageRenderer)PageSegments[index];
            page.License = license;
            ChartImageExporter.WriteMetafile(page, stream, ChartDrawing, converterSetting);
        }
        catch (System.Exception error)
        {
            throw new CriteriaException(StatusCode.ExportFailed, error.Message);
        }
    }
    internal void SavePageImage(Int32 index, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting, Stream stream)
    {
        ImageFormat format = GetImageFormat("", converterSetting);
        if (format == ImageFormat.Emf)
        {
            SavePage(index, stream, converterSetting);
            stream.Position = 0;
            return;
        }
        if (format == ImageFormat.Jpeg)
        {
            Bitmap jpeg = RenderPageBitmapChecked(index, converterSetting, true);
            if (jpeg != null)
            {
                ImageHelper.SaveJpeg((Image)jpeg, stream, (Int64)converterSetting.JPEGQuality);
                jpeg.Dispose();
                jpeg = null;
            }
            return;
        }
        if (format == ImageFormat.Bmp || format == ImageFormat.Png || format == ImageFormat.Gif)
        {
            Bitmap image = RenderPageBitmapChecked(index, converterSetting, true);
            if (image != null)
            {
                image.Save(stream, format);
                stream.Position = 0;
                image.Dispose();
                image = null;
            }
            return;
        }
        if (format == ImageFormat.Tiff)
        {
            Encoder saveFlag = Encoder.SaveFlag;
            EncoderParameters parameters = new EncoderParameters(2);
            parameters.Param[0] = new EncoderParameter(saveFlag, (Int64)EncoderValue.MultiFrame);
            Int64 compression = (Int64)EncoderValue.CompressionLZW;
            parameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
            ImageCodecInfo codec = null;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (Int32 encoderIndex = 0; encoderIndex < encoders.Length - 1; encoderIndex++)
            {
                if (encoders[encoderIndex].FormatDescription.ToUpper().Equals(RecordTableEnumerator.Decrypt("lps$kkC#Lddg@", 5)))
                {
                    codec = encoders[encoderIndex];
                }
            }
            Bitmap tiff = RenderPageBitmapChecked(index, converterSetting, true);
            tiff.Save(stream, codec, parameters);
            tiff.Dispose();
            tiff = null;
            return;
        }
        if (converterSetting.SaveFormat == BuiltinFormat.Xps)
        {
#if MELLARIO_UNSETTLED_XPSEXPORTER
            // the XPS page exporter ChartImageExporter2 (a ChartCanvas) is held in no folder
            ChartImageExporter2 exporter = new ChartImageExporter2();
            exporter.ChartImageType = converterSetting.ChartImageType;
            ImageRenderer page = (ImageRenderer)PageSegments[index];
            exporter.Draw(page);
            exporter.Finish();
            exporter.GetWriter().Save(stream);
            stream.Position = 0;
#endif
        }
    }
    internal void SavePageToFile(Int32 index, String fileName, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        FileStream file = new FileStream(fileName, FileMode.Create);
        SavePageImage(index, converterSetting, file);
        file.Flush();
        file.Close();
    }
    internal Boolean PrintPage(Int32 index, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting, PrintPageEventArgs args)
    {
        Graphics graphics = args.Graphics;
        graphics.PageUnit = GraphicsUnit.Display;
        graphics.Clear(Color.White);
        if (PageSegments.Count == 0)
        {
            return false;
        }
        ImageRenderer page = (ImageRenderer)PageSegments[index];
        if ((index > 0))
        {
            ImageRenderer previous = (ImageRenderer)PageSegments[index - 1];
            if (previous.Book.Count() != page.Book.Count())
            {
                ChartDrawing.NewSection();
            }
        }
        ((ChartPainter2)(((object)(ChartDrawing)))).HighQuality = true;
        ((ChartPainter2)(((object)(ChartDrawing)))).Draw(page, new SizeF((Single)page.PageDimensions[0], (Single)page.PageDimensions[1]), graphics, 0, 0, args.PageBounds.Width, args.PageBounds.Height);
        if ((index < PageSegments.Count - 1))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    internal Boolean DrawPage(Int32 index, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting, Graphics graphics)
    {
        ImageRenderer page = null;
        try
        {
            if (index >= PageSegments.Count)
            {
                return false;
            }
            if (index >= 0)
            {
                converterSetting.IsPaginated = true;
            }
            else
            {
                converterSetting.IsPaginated = false;
            }
            page = (ImageRenderer)PageSegments[index];
            graphics.PageUnit = GraphicsUnit.Point;
            graphics.Clear(Color.White);
            graphics.ScaleTransform(converterSetting.XDpi / 96f, converterSetting.YDpi / 96f);
            ChartPainter2 painter = (ChartPainter2)(((object)(ChartDrawing)));
            painter.Render(page, graphics);
            painter.Finish();
            graphics.Save();
            return true;
        }
        catch (System.Exception error)
        {
            throw new CriteriaException(StatusCode.ExportFailed, error.Message);
        }
    }
    internal Bitmap RenderPageBitmapChecked(Int32 index, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting, Boolean bySheet)
    {
        if (bySheet)
        {
            Int32 position = 0;
            for(; position < PageSegments.Count ; ++position)
            {
                if (index == ((ImageRenderer)PageSegments[position]).Book.RowCount())
                {
                    index = position;
                    break;
                }
            }
        }
        return RenderPageBitmap(index, converterSetting);
    }
    internal Bitmap RenderPageBitmap(Int32 index, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        Int32[] size = { 1, 1 };
        Bitmap bitmap = null;
        ImageRenderer page = null;
        if (index >= PageSegments.Count)
        {
            return null;
        }
        if (index >= 0)
        {
            converterSetting.IsPaginated = true;
        }
        else
        {
            converterSetting.IsPaginated = false;
        }
        page = (ImageRenderer)PageSegments[index];
        bitmap = ImageHelper.CreateArgbBitmap((Int32)Math.Ceiling(page.LeftMargin * converterSetting.XDpi) + 1, (Int32)Math.Ceiling(page.TopMargin * converterSetting.YDpi) + 1);
        size[0] = bitmap.Size.Width;
        size[1] = bitmap.Size.Height;
        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.PageUnit = GraphicsUnit.Point;
        graphics.Clear(Color.White);
        graphics.ScaleTransform(converterSetting.XDpi / 96f, converterSetting.YDpi / 96f);
        ChartPainter2 painter = (ChartPainter2)(((object)(ChartDrawing)));
        painter.HighQuality = true;
        painter.ImageFormat = converterSetting.ChartImageType;
        painter.Monochrome = converterSetting.BlackAndWhite;
        painter.Render(page, graphics);
        bitmap.SetResolution((Single)converterSetting.XDpi, (Single)converterSetting.YDpi);
        painter.Finish();
        graphics.Save();
        graphics.Dispose();
        if (page != null && page.Book.ActiveCell().BlackAndWhite())
        {
            return MonochromeConverter.ConvertToMonochrome(bitmap);
        }
        if (converterSetting.BlackAndWhite)
        {
            return MonochromeConverter.ConvertToMonochrome(bitmap);
        }
        return bitmap;
    }
    internal List<Image> RenderAllPages(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        List<Image> images = new List<Image>();
        converterSetting.IsPaginated = false;
        GetImageFormat(null, converterSetting);
        Encoder saveFlag = Encoder.SaveFlag;
        EncoderParameters parameters = new EncoderParameters(2);
        parameters.Param[0] = new EncoderParameter(saveFlag, (Int64)EncoderValue.MultiFrame);
        Int64 compression = (Int64)EncoderValue.CompressionLZW;
        parameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
        Bitmap frame = null;
        Int32 frameCount = 0;
        ImageCodecInfo codec = null;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        for (Int32 encoderIndex = 0; encoderIndex < encoders.Length - 1; encoderIndex++)
        {
            if (encoders[encoderIndex].FormatDescription.ToUpper().Equals(RecordTableEnumerator.Decrypt("lps$kkC#Lddg@", 9)))
            {
                codec = encoders[encoderIndex];
            }
        }
        Int32 previousSheet = -1;
        MemoryStream frames = new MemoryStream();
        for (Int32 pageIndex = 0; pageIndex < PageSegments.Count; pageIndex++)
        {
            ImageRenderer page = (ImageRenderer)PageSegments[pageIndex];
            if (page.Book.Count() != previousSheet && previousSheet != -1)
            {
                ChartDrawing.NewSection();
            }
            if (frameCount != 0)
            {
                parameters.Param[0] = new EncoderParameter(saveFlag, (Int64)EncoderValue.FrameDimensionPage);
                Bitmap next = RenderPageBitmap(pageIndex, converterSetting);
                frame.SaveAdd(next, parameters);
                next.Dispose();
                next = null;
            }
            else
            {
                frame = RenderPageBitmap(pageIndex, converterSetting);
                frame.Save(frames, codec, parameters);
            }
            if (frameCount == PageSegments.Count - 1)
            {
                parameters.Param[0] = new EncoderParameter(saveFlag, (Int64)EncoderValue.LastFrame);
                frame.SaveAdd(parameters);
            }
            frameCount++;
            previousSheet = page.Book.Count();
        }
        if (frame == null)
        {
            Bitmap blank = ImageHelper.CreateArgbBitmap(793, 1122);
            frame = blank;
            if (!converterSetting.BlackAndWhite)
            {
                images.Add(frame);
                return images;
            }
            frame = MonochromeConverter.ConvertToMonochrome(blank);
            images.Add(frame);
            return images;
        }
        Image image = Image.FromStream(frames);
        images.Add(image);
        frame.Dispose();
        frame = null;
        return images;
    }
    internal Boolean SaveAllPages(Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        converterSetting.IsPaginated = false;
        ImageFormat format = GetImageFormat(null, converterSetting);
        if (format == ImageFormat.Tiff)
        {
            Encoder saveFlag = Encoder.SaveFlag;
            EncoderParameters parameters = new EncoderParameters(2);
            parameters.Param[0] = new EncoderParameter(saveFlag, (Int64)EncoderValue.MultiFrame);
            Int64 compression = (Int64)EncoderValue.CompressionLZW;
            parameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
            Bitmap frame = null;
            Int32 frameCount = 0;
            ImageCodecInfo codec = null;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (Int32 encoderIndex = 0; encoderIndex < encoders.Length - 1; encoderIndex++)
            {
                if (encoders[encoderIndex].FormatDescription.ToUpper().Equals(RecordTableEnumerator.Decrypt("oh4coHD#ocl`#2D", 19)))
                {
                    codec = encoders[encoderIndex];
                }
            }
            Int32 previousSheet = -1;
            for (Int32 pageIndex = 0; pageIndex < PageSegments.Count; pageIndex++)
            {
                ImageRenderer page = (ImageRenderer)PageSegments[pageIndex];
                if (page.Book.Count() != previousSheet && previousSheet != -1)
                {
                    ChartDrawing.NewSection();
                }
                if (frameCount != 0)
                {
                    parameters.Param[0] = new EncoderParameter(saveFlag, (Int64)EncoderValue.FrameDimensionPage);
                    Bitmap next = RenderPageBitmap(pageIndex, converterSetting);
                    frame.SaveAdd(next, parameters);
                    next.Dispose();
                    next = null;
                }
                else
                {
                    frame = RenderPageBitmap(pageIndex, converterSetting);
                    frame.Save(stream, codec, parameters);
                }
                if (frameCount == PageSegments.Count - 1)
                {
                    parameters.Param[0] = new EncoderParameter(saveFlag, (Int64)EncoderValue.LastFrame);
                    frame.SaveAdd(parameters);
                }
                frameCount++;
                previousSheet = page.Book.Count();
            }
            if (frame == null)
            {
                Bitmap blank = ImageHelper.CreateArgbBitmap(793, 1122);
                frame = blank;
                if (!converterSetting.BlackAndWhite)
                {
                    frame.Save(stream, codec, parameters);
                    return true;
                }
                frame = MonochromeConverter.ConvertToMonochrome(blank);
                frame.Save(stream, codec, parameters);
                return true;
            }
            stream.Position = 0;
            frame.Dispose();
            frame = null;
            return true;
        }
        if (converterSetting.SaveFormat != BuiltinFormat.Xps)
        {
            return false;
        }
#if MELLARIO_UNSETTLED_XPSEXPORTER
        // the XPS page exporter ChartImageExporter2 (a ChartCanvas) is held in no folder
        ChartImageExporter2 exporter = new ChartImageExporter2();
        exporter.ChartImageType = converterSetting.ChartImageType;
#endif
        Int32 lastSheet = -1;
        for (Int32 pageIndex = 0; pageIndex < PageSegments.Count; pageIndex++)
        {
            ImageRenderer page = (ImageRenderer)PageSegments[pageIndex];
            if (page.Book.Count() != lastSheet && lastSheet != -1)
            {
#if MELLARIO_UNSETTLED_XPSEXPORTER
                // the XPS page exporter ChartImageExporter2 (a ChartCanvas) is held in no folder
                exporter.NewSection();
#endif
            }
            if (pageIndex % 50 == 0 && pageIndex != 0)
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
            try
            {
#if MELLARIO_UNSETTLED_XPSEXPORTER
                // the XPS page exporter ChartImageExporter2 (a ChartCanvas) is held in no folder
                exporter.Draw(page);
#endif
            }
            catch (System.Exception)
            {
            }
            lastSheet = page.Book.Count();
            workbook.CheckEncryption();
        }
        if (PageSegments.Count == 0)
        {
            Double width = 595.2755905511812;
            Double height = 841.8897637795276;
            if (workbook != null && workbook.Sheets().Count > 0)
            {
                PageSetup2 pageSetup = workbook.Sheets().GetSheet(0).ActiveCell();
                ColorConverter2.GetPaperSize(pageSetup, out width, out height);
                width = width * 72;
                height = height * 72;
            }
            CanvasTarget canvas = new CanvasTarget(((Single)(width)), ((Single)(height)));
#if MELLARIO_UNSETTLED_XPSEXPORTER
            // the XPS page exporter ChartImageExporter2 (a ChartCanvas) is held in no folder
            exporter.Draw(canvas);
#endif
        }
#if MELLARIO_UNSETTLED_XPSEXPORTER
        // the XPS page exporter ChartImageExporter2 (a ChartCanvas) is held in no folder
        exporter.Finish();
        exporter.GetWriter().Save(stream);
#endif
        stream.Position = 0;
        return true;
    }
    internal Queue<Byte[]> EncodePagesToBytes()
    {
#if MELLARIO_UNSETTLED_SVGWRITER
        // the SVG page writer ChartMarkupWriter is held in no folder
        ChartMarkupWriter writer = new ChartMarkupWriter();
#endif
        Queue<Byte[]> pages = new Queue<Byte[]>();
        Int32 index = 0;
        for(; index < PageSegments.Count ; ++index)
        {
            CanvasTarget page = (ImageRenderer)PageSegments[index];
            ((ImageRenderer)page).layoutMode2 = BuiltinFormat.Svg;
            if (index % 50 == 0 && index != 0)
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
            try
            {
#if MELLARIO_UNSETTLED_SVGWRITER
                // the SVG page writer ChartMarkupWriter is held in no folder
                String markup = writer.Write(ref page, true);
                Byte[] bytes = System.Text.Encoding.UTF8.GetBytes(markup);
                pages.Enqueue(bytes);
#endif
            }
            catch (System.Exception)
            {
            }
            workbook.CheckEncryption();
        }
        if (PageSegments.Count == 0)
        {
            Double width = 595.2755905511812;
            Double height = 841.8897637795276;
            if (workbook != null && workbook.Sheets().Count > 0)
            {
                PageSetup2 pageSetup = workbook.Sheets().GetSheet(0).ActiveCell();
                ColorConverter2.GetPaperSize(pageSetup, out width, out height);
                width = width * 72;
                height = height * 72;
            }
            CanvasTarget blank = new CanvasTarget(((Single)(width)), ((Single)(height)));
#if MELLARIO_UNSETTLED_SVGWRITER
            // the SVG page writer ChartMarkupWriter is held in no folder
            String blankMarkup = writer.Write(ref blank, false);
            Byte[] blankBytes = System.Text.Encoding.UTF8.GetBytes(blankMarkup);
            pages.Enqueue(blankBytes);
#endif
        }
        return pages;
    }
    internal void PrepareLayout(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        Int32 pageCount = 0;
        BuildLayout(converterSetting, ref pageCount);
    }
    internal void BuildLayout(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting, ref Int32 pageCount)
    {
        CollectHyperlinks();
        cellFormat = workbook.PageLayout;
        PageLayoutBuilder builder = new PageLayoutBuilder(workbook);
        IEnumerator sheets = workbook.Sheets().GetEnumerator();
        try
        {
            while (sheets.MoveNext())
            {
                Worksheet2 sheet = (Worksheet2)sheets.Current;
                if (!sheet.CellsEmpty())
                {
                    continue;
                }
                if (sheet.Colors2() != null && sheet.Colors2().Count > 0)
                {
                    for (Int32 index = 0; index < sheet.Colors2().Count; index++)
                    {
                        if (!sheet.CellsEmpty())
                        {
                            continue;
                        }
                        if (sheet.Colors2().GetItem(index).IsHidden)
                        {
                            continue;
                        }
                        if (!converterSetting.IsReCalculateOnConvert)
                        {
                            continue;
                        }
                        sheet.Colors2().GetItem(index).RunUpdate();
                        sheet.Colors.GetItem(index).RefreshCells();
                    }
                }
                builder.Configure(sheet, converterSetting);
            }
        }
        finally
        {
            IDisposable disposable = sheets as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        PageSegments = new ArrayList();
        Int32 previousSheet = -1;
        Int32 pageNumber = 1;
        Int32 layoutIndex = 0;
        while (layoutIndex < builder.Pages.Count)
        {
            PageLayout layout = (PageLayout)builder.Pages[layoutIndex];
            Worksheet2 layoutSheet = workbook.Sheets().GetSheet(layout.Flags);
            if (layoutSheet.Count() != previousSheet)
            {
                if (!layoutSheet.ActiveCell().AutoFirstPageNumber)
                {
                    pageNumber = layoutSheet.ActiveCell().FirstPageNumber();
                }
            }
            ImageRenderer page = new ImageRenderer(layoutSheet, layout, pageNumber, builder.Pages.Count, builder.Pages, converterSetting, this);
            pageNumber++;
            previousSheet = layoutSheet.Count();
            PageSegments.Add(page);
            layoutIndex++;
        }
        pageCount = builder.Pages.Count;
    }
    internal void AddSheetLayout(Worksheet2 sheet, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting)
    {
        CollectHyperlinks();
        cellFormat = workbook.PageLayout;
        currentSheet = sheet;
        PageLayoutBuilder builder = new PageLayoutBuilder(workbook);
        builder.Configure(sheet, converterSetting);
        PageSegments = new ArrayList();
        Int32 previousSheet = -1;
        Int32 pageNumber = 1;
        Int32 layoutIndex = 0;
        while (layoutIndex < builder.Pages.Count)
        {
            PageLayout layout = (PageLayout)builder.Pages[layoutIndex];
            Worksheet2 layoutSheet = workbook.Sheets().GetSheet(layout.Flags);
            if (layoutSheet.Count() != previousSheet)
            {
                if (!layoutSheet.ActiveCell().AutoFirstPageNumber)
                {
                    pageNumber = layoutSheet.ActiveCell().FirstPageNumber();
                }
            }
            ImageRenderer page = new ImageRenderer(layoutSheet, layout, pageNumber, builder.Pages.Count, builder.Pages, converterSetting, this);
            pageNumber++;
            previousSheet = layoutSheet.Count();
            PageSegments.Add(page);
            layoutIndex++;
        }
    }
    internal void SaveToFile(String fileName)
    {
        try
        {
            output = File.Create(fileName);
            RenderDocument();
            PageSegments = null;
        }
        catch (System.Exception error)
        {
            throw new CriteriaException(StatusCode.ExportFailed, error.Message);
        }
        finally
        {
            if (output != null)
            {
                output.Close();
            }
        }
    }
    internal void SaveToStream(Stream stream)
    {
        try
        {
            output = stream;
            RenderDocument();
            if (output.CanSeek)
            {
                output.Seek(0, SeekOrigin.Begin);
            }
            PageSegments = null;
        }
        catch (System.Exception error)
        {
            throw new CriteriaException(StatusCode.ExportFailed, error.Message);
        }
    }
    void CollectHyperlinks()
    {
        Hashtable names = new Hashtable();
        IEnumerator records = workbook.Sheets().GetNamedRanges().GetEnumerator();
        try
        {
            while (records.MoveNext())
            {
                CellRecord record = (CellRecord)records.Current;
                names[record.Text()] = record;
            }
        }
        finally
        {
            IDisposable disposable = records as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        hyperlinkTargets = new Hashtable();
        Int32 sheetIndex = 0;
        while (sheetIndex < workbook.Sheets().Count)
        {
            Worksheet2 sheet = workbook.Sheets().GetSheet(sheetIndex);
            if (sheet.PrintMode() != BoundSheetType.Worksheet || !sheet.CellsEmpty())
            {
                sheetIndex++;
                continue;
            }
            for (Int32 index = 0; index < sheet.Workbook().Count; index++)
            {
                Hyperlink link = sheet.Workbook()[index];
                ResolveHyperlink(names, link);
            }
            IEnumerator drawings = sheet.Sorting().GetEnumerator();
            try
            {
                while (drawings.MoveNext())
                {
                    DrawingObject drawing = (DrawingObject)drawings.Current;
                    Hyperlink drawingLink = drawing.GetImageData();
                    if (drawingLink != null)
                    {
                        ResolveHyperlink(names, drawingLink);
                    }
                }
            }
            finally
            {
                IDisposable disposable = drawings as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            sheetIndex++;
        }
    }
    void ResolveHyperlink(Hashtable names, Hyperlink link)
    {
        String address = link.Address().ToLower();
        if (address.IndexOf(RecordTableEnumerator.Decrypt("$", 3)) == -1)
        {
            if (!names.Contains(link.Address()))
            {
                return;
            }
            CellRecord record = (CellRecord)names[link.Address()];
            CellRange6[] ranges = record.GetRanges;
            if (ranges == null)
            {
                return;
            }
            if (ranges.Length == 0)
            {
                return;
            }
            CellRange6 range = ranges[0];
            Int32 sheetIndex = range.SheetData().RowCount();
            Cell target = workbook.Sheets().GetSheet(sheetIndex).Context().GetCell(range.FirstColumn, range.FirstRow, false);
            if (hyperlinkTargets[link] == null)
            {
                hyperlinkTargets.Add(link, target);
            }
            return;
        }
        Char[] separators = new Char[] { '!' };
        String[] parts = address.Split(separators);
        if (parts[1] == null)
        {
            return;
        }
        if (parts[1] == "")
        {
            return;
        }
        if (parts[1].IndexOf(RecordTableEnumerator.Decrypt("$", 3)) != -1)
        {
            return;
        }
        if (!SpreadsheetUtilities.IsValidCellAddress(parts[1]))
        {
            return;
        }
        String sheetName = parts[0];
        if ((sheetName[0] == '\''))
        {
            sheetName = sheetName.Substring(1, sheetName.Length - 2);
        }
        Worksheet2 sheet = workbook.Sheets().FindSheet(sheetName);
        if (sheet == null)
        {
            return;
        }
        try
        {
            parts[1] = parts[1].Replace(RecordTableEnumerator.Decrypt("$", 3), "");
            Int32 column, row;
            FormatDetector.ParseCellAddress(parts[1], out column, out row);
            Cell cell = sheet.Context().GetCell(column, row, false);
            if (hyperlinkTargets[link] == null)
            {
                hyperlinkTargets.Add(link, cell);
            }
        }
        catch { }
    }
    void WriteEmbeddedFont(DocumentSource source, ExportOptions options, Stream stream)
    {
        XlsWorkbookLoader loader = new XlsWorkbookLoader(false);
#if MELLARIO_UNSETTLED_FONTSUBSET
        // the subset descriptor's Initialize/SetStyle/SetEmbedded are held nowhere (twin PageImageExporter.2 abbr/abbu/abbw); no built code makes the ExportOptions this callback gets
        ByteTableReader table = new ByteTableReader();
        table.Initialize(options.GetFontName(), (object[])options.GetGlyphs());
        table.SetStyle(options.GetStyle());
        table.SetEmbedded(options.IsEmbedded());
        loader.WriteDocument(XlsWorkbookLoader.LoadSheetByName(source.Name, source.Style, false), table, stream, false, false);
#endif
    }
    void RenderDocument()
    {
        workbook.SaveOptions();
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting;
        if (null == setting)
        {
            converterSetting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }
        else
        {
            converterSetting = setting;
        }
        PdfSettings.FontWriter = new PdfWriterSettings.FontWriterCallback(WriteEmbeddedFont);
        ChartDrawing = new PdfDocument(buffer, PdfSettings);
        CollectHyperlinks();
        cellFormat = workbook.PageLayout;
        PageLayoutBuilder builder = new PageLayoutBuilder(workbook);
        IEnumerator sheets = workbook.Sheets().GetEnumerator();
        try
        {
            while (sheets.MoveNext())
            {
                Worksheet2 sheet = (Worksheet2)sheets.Current;
                if (!sheet.CellsEmpty())
                {
                    continue;
                }
                if (sheet.Colors2() != null && sheet.Colors2().Count > 0)
                {
                    for (Int32 index = 0; index < sheet.Colors2().Count; index++)
                    {
                        if (!sheet.CellsEmpty())
                        {
                            continue;
                        }
                        if (sheet.Colors2().GetItem(index).IsHidden)
                        {
                            continue;
                        }
                        if (!converterSetting.IsReCalculateOnConvert)
                        {
                            continue;
                        }
                        sheet.Colors2().GetItem(index).RunUpdate();
                        sheet.Colors.GetItem(index).RefreshCells();
                    }
                }
                if (workbook.ExportSettings().IsCellAutoFit)
                {
                    sheet.Reset();
                }
                builder.Configure(sheet, converterSetting);
            }
        }
        finally
        {
            IDisposable disposable = (sheets as IDisposable);
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        Int32 previousSheet = -1;
        Int32 pageNumber = 1;
        Int32 layoutIndex = 0;
        while (layoutIndex < builder.Pages.Count)
        {
            PageLayout layout = (PageLayout)builder.Pages[layoutIndex];
            if (layout.Flags != previousSheet)
            {
                if (previousSheet != -1)
                {
                    ChartDrawing.NewSection();
                }
            }
            if (layoutIndex % 200 == 0)
            {
                if (layoutIndex != 0)
                {
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }
            }
            Worksheet2 layoutSheet = workbook.Sheets().GetSheet(layout.Flags);
            if (layout.Flags != previousSheet)
            {
                if (!layoutSheet.ActiveCell().AutoFirstPageNumber)
                {
                    pageNumber = layoutSheet.ActiveCell().FirstPageNumber();
                }
            }
            ImageRenderer page = new ImageRenderer(layoutSheet, layout, pageNumber, builder.Pages.Count, builder.Pages, converterSetting, this);
            page.License = license;
            pageNumber++;
            page.Hyperlinks = hyperlinkTargets;
            page.Anchors = anchors;
            page.LabelCells = labelCells;
            page.LabelTexts = labelTexts;
            page.Labels = labels;
            ChartDrawing.SetMonochrome(layoutSheet.ActiveCell().BlackAndWhite() || converterSetting != null && converterSetting.BlackAndWhite);
            ChartDrawing.Draw(page);
            previousSheet = layout.Flags;
            buffer.WriteTo(output);
            buffer.Rebase();
            workbook.CheckEncryption();
            page = null;
            layoutIndex++;
        }
        if (builder.Pages.Count == 0)
        {
            DrawDefaultPage((PdfDocument)(((object)(ChartDrawing))));
        }
        ApplyLabelTexts();
        ChartDrawing.Finish();
        buffer.WriteTo(output);
        buffer.Close();
        buffer = null;
        builder = null;
        ChartDrawing = null;
    }
    internal List<Dictionary<Int32, MellaRio.Core.Converter.Exporting.EMF.PageColRow>> CollectPageColRows()
    {
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting;
        List<Dictionary<Int32, MellaRio.Core.Converter.Exporting.EMF.PageColRow>> pageColRows = new List<Dictionary<Int32, MellaRio.Core.Converter.Exporting.EMF.PageColRow>>();
        workbook.SaveOptions();
        if (null == setting)
        {
            converterSetting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }
        else
        {
            converterSetting = setting;
        }
        PdfSettings.FontWriter = new PdfWriterSettings.FontWriterCallback(WriteEmbeddedFont);
        ChartDrawing = new PdfDocument(buffer, PdfSettings);
        CollectHyperlinks();
        cellFormat = workbook.PageLayout;
        PageLayoutBuilder builder = new PageLayoutBuilder(workbook);
        Dictionary<Int32, MellaRio.Core.Converter.Exporting.EMF.PageColRow> sheetColRows = null;
        IEnumerator sheets = workbook.Sheets().GetEnumerator();
        try
        {
            while (sheets.MoveNext())
            {
                Worksheet2 sheet = (Worksheet2)sheets.Current;
                if (!sheet.CellsEmpty())
                {
                    continue;
                }
                if (sheet.Colors2() != null && sheet.Colors2().Count > 0)
                {
                    for (Int32 index = 0; index < sheet.Colors2().Count; index++)
                    {
                        if (!sheet.CellsEmpty())
                        {
                            continue;
                        }
                        if (sheet.Colors2().GetItem(index).IsHidden)
                        {
                            continue;
                        }
                        sheet.Colors2().GetItem(index).Commit();
                    }
                }
                builder.Configure(sheet, converterSetting);
                sheetColRows = builder.pageColRows;
                if (sheetColRows != null)
                {
                    pageColRows.Add(sheetColRows);
                }
            }
        }
        finally
        {
            IDisposable disposable = (sheets as IDisposable);
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        ChartDrawing.Finish();
        buffer.Close();
        buffer = null;
        builder = null;
        ChartDrawing = null;
        return pageColRows;
    }
    void DrawDefaultPage(PdfDocument document)
    {
        Double width = 595.2755905511812;
        Double height = 841.8897637795276;
        CanvasTarget canvas;
        if (workbook != null && workbook.Sheets().Count > 0)
        {
            PageSetup2 pageSetup = workbook.Sheets().GetSheet(0).ActiveCell();
            ColorConverter2.GetPaperSize(pageSetup, out width, out height);
            width = width * 72;
            height = height * 72;
        }
        canvas = new CanvasTarget(((Single)(width)), ((Single)(height)));
        ChartDrawing.Draw(canvas);
    }
    void ApplyLabelTexts()
    {
        if (!(ChartDrawing is PdfDocument))
        {
            return;
        }
        if (null == labelCells)
        {
            return;
        }
        if (labelCells.Count <= 0)
        {
            return;
        }
        IEnumerator keys = labelCells.Keys.GetEnumerator();
        try
        {
            while (keys.MoveNext())
            {
                Object key = keys.Current;
                Cell cell = (Cell)(labelCells[key]);
                String text = (String)(labelTexts[cell]);
                if (text == null || text.Length <= 0)
                {
                    continue;
                }
                String[] parts = text.Split(new Char[] { '_' });
                Int32 pageIndex = Int32.Parse(parts[0]);
                Single x = Single.Parse(parts[1]);
                Single y = Single.Parse(parts[2]);
                ChartLayoutItem label = (ChartLayoutItem)labels[key];
                IEnumerator runs = ((PdfDocument)(((object)(ChartDrawing)))).GetCatalog().TextRuns.GetEnumerator();
                try
                {
                    while (runs.MoveNext())
                    {
                        LinkRun run = (LinkRun)(runs.Current);
                        if (run.GetName() == label.GetName())
                        {
                            run.SetText((String)(labelTexts[cell]));
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = (runs as IDisposable);
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                label.GetName();
                label.SetText((String)(labelTexts[cell]));
                ((PdfDocument)(((object)(ChartDrawing)))).GetCatalog().Anchors[label.GetName()] = new ImageAnchor(pageIndex, new PointF(x, y));
            }
        }
        finally
        {
            IDisposable disposable = (keys as IDisposable);
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
