/*
 * Turns a chart-bearing sheet into an image, a file, a stream or a renderer object. Every entry
 * point first calls IsExportable. CreateChartRenderer then builds a sink, either PageRenderer2 or
 * ChartData, stores it in _writer and fills it from the sheet. ImageExporter2.ExportImage draws
 * that sink onto a Canvas, and the Save overloads finish the canvas with Complete. The fields keep
 * the state of the most recent build, so each export rebuilds them, and RenderBitmap and
 * RenderMetafile read the sink left by the CreateExport call just before.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class CellRecordWriter : IDisposable
{
    /// <summary>
    /// The sheet being rendered; CreateChartRenderer sets it, and ApplyChartSettings and
    /// ApplyElements read it.
    /// </summary>
    private Worksheet2 _workbook;

    /// <summary>
    /// The active sink, which is bitmapRenderer or metafileRenderer depending on _usePalette;
    /// ExportImage draws from it.
    /// </summary>
    private CellSink2 _writer;

    /// <summary>
    /// Each build assigns only one of this field and metafileRenderer, so the other keeps whatever
    /// an earlier build left, or null.
    /// </summary>
    private ChartData bitmapRenderer;

    private PageRenderer2 metafileRenderer;

    /// <summary>
    /// Never null after construction; the JPEG overloads write their quality into it, so that
    /// quality stays in force for later exports through this instance.
    /// </summary>
    private MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting;

    private Workbook3 palette;

    private bool _includeHidden;

    /// <summary>
    /// When false, CreateChartRenderer picks the sink from the book's IsExcel97 flag; when true, it
    /// picks it from the sheet's Rendering mode.
    /// </summary>
    internal bool licenseChecked;

    private Spire.License.InternalLicense license;

    private bool isDisposed;

    /// <summary>
    /// True selects the PageRenderer2 sink, false selects the ChartData sink.
    /// </summary>
    private bool _usePalette = true;

    /// <summary>
    /// A null setting is replaced by a default one, so later code can use converterSetting without
    /// a null check.
    /// </summary>
    internal CellRecordWriter(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        converterSetting = setting;
        if (converterSetting == null)
        {
            converterSetting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }
    }

    /// <summary>
    /// Rejects a sheet whose page height or width is zero, or whose layout is one of the four
    /// listed kinds; callers then write nothing or return null.
    /// </summary>
    private bool IsExportable(Worksheet2 sheet)
    {
        if (sheet.PageSetup().GetHeightTwips() == 0)
        {
            return false;
        }
        if (sheet.PageSetup().GetWidthTwips() == 0)
        {
            return false;
        }
        TokenKind3 layout = sheet.Layout();
        switch (layout)
        {
            case TokenKind3.Histogram:
            case TokenKind3.Pareto:
            case TokenKind3.BoxAndWhisker:
            case TokenKind3.Waterfall:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Builds and fills the sink, then exports at the sink's page size; stream may be null, as in
    /// ToBitmap and RenderBitmap, and the returned canvas may be null.
    /// </summary>
    private Canvas CreateExport(Worksheet2 sheet, Stream stream, ImageFormat imageFormat)
    {
        CreateChartRenderer(sheet);
        int mode = ImageExporter2.DefaultMode;
        Canvas result = ImageExporter2.ExportImage(mode, _writer.PageSize().Width, _writer.PageSize().Height, imageFormat, converterSetting, stream, (ElementBase)_writer);
        return result;
    }

    internal void Save(string fileName, Worksheet2 sheet)
    {
        if (!IsExportable(sheet))
        {
            return;
        }
        ImageFormat imageFormat = ImageFormat.Bmp;
        // Bmp is the fallback when the resolver does not map the file extension to a format.
        imageFormat = ImageFormatResolver.Resolve(Path.GetExtension(fileName), imageFormat);
        Save(fileName, imageFormat, sheet);
    }

    internal void SetLicense(Spire.License.InternalLicense license)
    {
        this.license = license;
    }

    /// <summary>
    /// Returns null when the sheet is rejected or no canvas is produced; otherwise the watermark
    /// step draws onto the canvas bitmap before it is returned.
    /// </summary>
    internal Bitmap ToBitmap(Worksheet2 sheet)
    {
        if (!IsExportable(sheet))
        {
            return null;
        }
        ImageFormat imageFormat = ImageFormat.Bmp;
        Canvas context = CreateExport(sheet, null, imageFormat);
        if (context == null)
        {
            return null;
        }
        Bitmap bitmap = context.GetBitmap();
        Graphics graphics = Graphics.FromImage(bitmap);
        DrawWatermark(graphics);
        return bitmap;
    }

    /// <summary>
    /// The license type comes from the stored license when its assembly list validates, and
    /// otherwise from LicenseManager. The method returns without drawing for a licensed type or for
    /// a matching product name; otherwise it draws the text at the top left.
    /// </summary>
    private void DrawWatermark(Graphics graphics)
    {
        Spire.License.LicenseType licenseType = default(Spire.License.LicenseType);
        if (license != null && LicenseHelper.ValidateAssemblyList(license))
        {
            licenseType = Spire.License.LicenseType.Licensed;
        }
        else
        {
            System.ComponentModel.License componentLicense = null;
            System.ComponentModel.LicenseManager.IsValid(typeof(MellaRio.Workbook), this, out componentLicense);
            licenseType = LicenseHelper.GetLicenseType(componentLicense);
        }
        if (license != null && license.ProductName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            return;
        }
        if (licenseType == Spire.License.LicenseType.Licensed)
        {
            return;
        }
        Font font = new Font("Arial", 10f);
        // The lines are measured first and then stacked downward from (10, 20), each line moving
        // down by its measured height.
        string[] array = new string[1] { "Arial" + TextHelper.GetProductName() };
        SizeF[] array2 = new SizeF[array.Length];
        PointF location = new PointF(0f, 0f);
        float num = 0f;
        for (int i = 0; i < array.Length; i++)
        {
            array2[i] = graphics.MeasureString(array[i], font);
            num += array2[i].Height;
        }
        location.Y = 20f;
        location.X = 10f;
        for (int j = 0; j < array.Length; j++)
        {
            // An alpha of 153 out of 255 makes the red text about 60 percent opaque.
            SolidBrush solidBrush = new SolidBrush(Color.FromArgb(153, 255, 0, 0));
            graphics.DrawString(array[j], font, solidBrush, new RectangleF(location, array2[j]));
            location.Y += array2[j].Height;
        }
    }

    /// <summary>
    /// FileMode.Create creates or truncates the file before export starts. The finally block
    /// disposes the stream even if export throws, and Complete runs only when a canvas was
    /// returned.
    /// </summary>
    internal void Save(string fileName, ImageFormat imageFormat, Worksheet2 sheet)
    {
        if (!IsExportable(sheet))
        {
            return;
        }
        FileStream fileStream = new FileStream(fileName, FileMode.Create);
        try
        {
            Canvas context = CreateExport(sheet, fileStream, imageFormat);
            if (context != null)
            {
                context.Complete();
            }
        }
        finally
        {
            if (fileStream != null)
            {
                fileStream.Dispose();
            }
        }
    }

    internal void Save(string fileName, long jpgQuality, Worksheet2 sheet)
    {
        if (!IsExportable(sheet))
        {
            return;
        }
        ImageFormat jpeg = ImageFormat.Jpeg;
        // The long is cast to int and stored in the shared setting, so a quality of 85 also
        // applies to later saves by this instance.
        converterSetting.JPEGQuality = (int)jpgQuality;
        Save(fileName, jpeg, sheet);
    }

    internal void Save(Stream stream, long jpgQuality, Worksheet2 sheet)
    {
        if (!IsExportable(sheet))
        {
            return;
        }
        ImageFormat jpeg = ImageFormat.Jpeg;
        converterSetting.JPEGQuality = (int)jpgQuality;
        Save(stream, jpeg, sheet);
    }

    /// <summary>
    /// The caller owns the stream, and it is not closed here.
    /// </summary>
    internal void Save(Stream stream, ImageFormat imageFormat, Worksheet2 sheet)
    {
        if (IsExportable(sheet))
        {
            Canvas context = CreateExport(sheet, stream, imageFormat);
            if (context != null)
            {
                context.Complete();
            }
        }
    }

    /// <summary>
    /// Exports in AlternateMode with no setting and no stream. The cast assumes ExportImage returns
    /// an ImageExportCanvas; any other type throws InvalidCastException.
    /// </summary>
    internal ShapeGroup ToChartBitmap(Worksheet2 sheet)
    {
        if (!IsExportable(sheet))
        {
            return null;
        }
        CellSink2 writer = CreateChartRenderer(sheet);
        int mode = ImageExporter2.AlternateMode;
        ImageExportCanvas canvas = (ImageExportCanvas)ImageExporter2.ExportImage(mode, _writer.PageSize().Width, _writer.PageSize().Height, ImageFormat.Bmp, null, null, (ElementBase)writer);
        return canvas.GetGraphics();
    }

    /// <summary>
    /// Uses a temporary writer that the using block disposes. Its licenseChecked is false, so its
    /// sink type follows IsExcel97, the same flag that picks the metafile or bitmap path here.
    /// </summary>
    internal static CellSink2 CreateRenderer(Worksheet2 sheet)
    {
        using (CellRecordWriter writer = new CellRecordWriter(null))
        {
            CellSink2 result = null;
            try
            {
                if (sheet.Workbook().GetBook().IsExcel97())
                {
                    result = writer.RenderMetafile(sheet);
                }
                else
                {
                    result = writer.RenderBitmap(sheet);
                }
                return result;
            }
            finally
            {
                // Runs on both return and exception, and releases the result's resource whenever
                // it has one.
                if (result != null && result.GetResource() != null)
                {
                    result.GetResource().Release();
                }
            }
        }
    }

    internal ChartData RenderBitmap(Worksheet2 sheet)
    {
        if (!IsExportable(sheet))
        {
            return null;
        }
        ImageFormat bmp = ImageFormat.Bmp;
        CreateExport(sheet, null, bmp);
        // bitmapRenderer is refreshed by CreateExport only when _usePalette is false.
        bitmapRenderer.RenderPages();
        return bitmapRenderer;
    }

    internal PageRenderer2 RenderMetafile(Worksheet2 sheet)
    {
        if (!IsExportable(sheet))
        {
            return null;
        }
        ImageFormat bmp = ImageFormat.Bmp;
        CreateExport(sheet, null, bmp);
        // metafileRenderer is refreshed by CreateExport only when _usePalette is true.
        metafileRenderer.RenderPage();
        return metafileRenderer;
    }

    /// <summary>
    /// The steps run in this order: choose the sink type, compute font and back color, create the
    /// sink, write the product name and default font, apply chart settings, Synchronize,
    /// ProcessItems, write the parts that match the sink type, and add embedded charts last so they
    /// are appended to a filled sink.
    /// </summary>
    private CellSink2 CreateChartRenderer(Worksheet2 sheet)
    {
        palette = sheet.Workbook().GetBook();
        if (!licenseChecked)
        {
            _usePalette = palette.IsExcel97();
        }
        else if (sheet.Rendering() != AlignmentMode2.Classic)
        {
            _usePalette = false;
        }
        else
        {
            _usePalette = true;
        }
        _workbook = sheet;
        // A non-empty sheet name sets _includeHidden, and such a sheet with no cells gets its
        // cells initialized before rendering.
        _includeHidden = sheet.Name() != null && sheet.Name().Length > 0;
        if (_includeHidden && sheet.Cells().Count == 0)
        {
            sheet.InitializeCells();
        }
        Color backColor = Color.Empty;
        Font font = CreateFont(sheet.Filter().Format());
        // The back color stays Color.Empty when the fill is none or the color is empty.
        if (!sheet.Filter().Format().Fill.IsNone())
        {
            Color color = sheet.Filter().Format().GetColor();
            if (!color.IsEmpty)
            {
                if (sheet.Filter().Format().GetColor().A != 0)
                {
                    backColor = sheet.Filter().Format().GetColor();
                }
                else
                {
                    Color transparent = sheet.Filter().Format().GetColor();
                    // ORing with -16777216 (0xFF000000) keeps the RGB and forces full opacity, so
                    // ARGB 0x00336699 becomes 0xFF336699.
                    backColor = Color.FromArgb(transparent.ToArgb() | -16777216);
                }
            }
        }
        if (_usePalette)
        {
            metafileRenderer = new PageRenderer2(font, backColor);
            _writer = metafileRenderer;
        }
        else
        {
            bitmapRenderer = new ChartData(font, backColor);
            _writer = bitmapRenderer;
        }
        _writer.Apply(TextHelper.GetProductName());
        _writer.Configure(_workbook.Segments().GetOwner().GetWorkbook().GetBook().BookModel().GetDefaultFont());
        ApplyChartSettings();
        Synchronize();
        ProcessItems();
        if (_usePalette)
        {
            WriteSheetParts(sheet, metafileRenderer);
        }
        else
        {
            WriteRangeBounds(sheet, bitmapRenderer);
        }
        ApplyElements();
        return _writer;
    }

    /// <summary>
    /// Writes theme, style, palette, layout, headers and the title, then the settings that apply
    /// only when the layout passes IsNumericCode.
    /// </summary>
    private void ApplyChartSettings()
    {
        _writer.Apply(_workbook.Workbook().GetBook().BookModel().GetThemeName());
        _writer.SetStyle(_workbook.SheetIndex());
        // A style of -1 from the sheet index is replaced by style 2.
        if (_writer.GetStyle() == -1)
        {
            _writer.SetStyle(2);
        }
        WritePalette(_workbook.Workbook().GetBook());
        _writer.Apply(UnitConverter2.Convert(_workbook.Layout()));
        _writer.SetView(_workbook.ShowHeaders());
        CopyState();
        WriteDisplayFlags();
        WriteSettings();
        WriteShapes();
        if (_usePalette)
        {
            if (_workbook.TitleArea() != null)
            {
                if (!_workbook.Outline().IsAutoGenerated())
                {
                    WriteCell(_workbook.Outline(), _writer.Title(), true);
                }
                else if (_workbook.Outline().Text() != null && _workbook.Outline().Text() != "")
                {
                    WriteCell(_workbook.Outline(), _writer.Title(), true);
                }
            }
        }
        else if (_workbook.TitleArea() != null)
        {
            if (_workbook.Outline().Text() != null)
            {
                if (_workbook.Outline().Text() != "")
                {
                    WriteCell(_workbook.Outline(), _writer.Title(), true);
                }
            }
            else if (_workbook.Outline().UsesSeriesName() && _workbook.Cells().Count == 1 && _workbook.Cells()[0].GetName() != null)
            {
                string text = GetCellText(_workbook.Cells()[0]);
                if (text != null)
                {
                    _writer.Title().Apply(text);
                    WriteCell(_workbook.Outline(), _writer.Title(), true);
                }
            }
        }
        else if (_workbook.Cells().Count == 1 && _workbook.Cells()[0].GetName() != null)
        {
            string text = GetCellText(_workbook.Cells()[0]);
            if (text != null)
            {
                _writer.Title().Apply(text);
            }
        }
        // The zoom, perspective, tilt, rotation and wall or floor formats below apply only when
        // IsNumericCode accepts the layout.
        if (!SegmentCollection2.IsNumericCode(_workbook.Layout()))
        {
            return;
        }
        _writer.Configure(_workbook.ZoomPercent());
        _writer.SetPerspective(_workbook.Perspective());
        _writer.SetTilt(_workbook.Tilt());
        _writer.SetView(_workbook.Rotation());
        _writer.SetVisible(_workbook.Visible());
        _writer.SetSize(_workbook.AutoSize());
        _writer.SetEnabled(_workbook.Resolution());
        _writer.SetLineWidth((int)_workbook.LineWidth());
        if (_workbook.LegendArea() != null)
        {
            WriteElement(_workbook.Comments(), _writer.Legend());
        }
        if (_workbook.Walls() != null)
        {
            WriteElement(_workbook.Shapes(), _writer.PlotAreaFormat());
        }
        // A missing side wall or floor falls back to the shared wall format from Shapes, when
        // walls exist.
        if (_workbook.SideWall() != null)
        {
            WriteElement(_workbook.SideWallArea(), _writer.WallFormat());
        }
        else if (_workbook.Walls() != null)
        {
            WriteElement(_workbook.Shapes(), _writer.WallFormat());
        }
        if (_workbook.Floor() != null)
        {
            WriteElement(_workbook.FloorArea(), _writer.FloorFormat());
        }
        else if (_workbook.Walls() != null)
        {
            WriteElement(_workbook.Shapes(), _writer.FloorFormat());
        }
    }

    /// <summary>
    /// Each picture whose source is Chart gets its own writer with the same converter setting, and
    /// that writer builds a sink for the referenced sheet. The sink is disabled, sized from the
    /// picture's column pixels and row height, and added as a child of the current sink.
    /// </summary>
    private void ApplyElements()
    {
        foreach (CellStyle9 picture in _workbook.Pictures)
        {
            if (picture.Source() == RecordKind.Chart)
            {
                SharedFormulaRecord2 record = (SharedFormulaRecord2)picture;
                Worksheet2 chartSheet = record.FormulaSource();
                CellRecordWriter writer = new CellRecordWriter(converterSetting);
                CellSink2 sink = writer.CreateChartRenderer(chartSheet);
                sink.SetEnabled(false);
                sink.SetSize(picture.GetColumnPixels());
                sink.SetHeight(picture.GetRowHeight());
                _writer.Children().Add(sink);
            }
        }
    }
}
