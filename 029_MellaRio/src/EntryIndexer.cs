using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class EntryIndexer : IDisposable
{
    private SheetContext Sheet;

    private IRecordReader Output;

    private ChartView PageOutput;

    private PagePreview TableOutput;

    private ConverterSetting ConverterSettings;

    private Workbook2 RenderSettings;

    private bool HasContent;

    internal bool IsEnabled;

    private InternalLicense License;

    private bool IsClosed;

    private bool CanRender = true;

    internal EntryIndexer(ConverterSetting converterSetting)
    {
        this.ConverterSettings = converterSetting;
        if (this.ConverterSettings == null)
        {
            this.ConverterSettings = new ConverterSetting();
        }
    }

    private bool CanExport(SheetContext sheet)
    {
        if (sheet.StyledCell.GetHeightPixels() == 0)
        {
            return false;
        }
        if (sheet.StyledCell.GetWidthPixels() == 0)
        {
            return false;
        }
        switch (sheet.Kind())
        {
            case FunctionId.Macro:
            case FunctionId.MacroSheet:
            case FunctionId.Module:
            case FunctionId.Dialog:
                return false;
            default:
                return true;
        }
    }

    private Canvas RenderImage(SheetContext sheet, Stream stream, ImageFormat format)
    {
        this.InitializeRenderer(sheet);
        int mode = EmfExportFactory.ExportModeFlag;
        Canvas canvas = EmfExportFactory.CreateExport(mode, this.Output.GetImageSize().Width, this.Output.GetImageSize().Height, format, this.ConverterSettings, stream, (IObjectReference)this.Output);
        return canvas;
    }

    internal void Save(string fileName, SheetContext sheet)
    {
        if (!this.CanExport(sheet))
        {
            return;
        }
        ImageFormat bmp = ImageFormat.Bmp;
        bmp = ImageFormatHelper.GetImageFormat(Path.GetExtension(fileName), bmp);
        this.SaveAs(fileName, bmp, sheet);
    }

    internal void SetLicense(InternalLicense license)
    {
        this.License = license;
    }

    internal Bitmap RenderBitmap(SheetContext sheet)
    {
        if (!this.CanExport(sheet))
        {
            return null;
        }
        Canvas canvas = this.RenderImage(sheet, null, ImageFormat.Bmp);
        if (canvas == null)
        {
            return null;
        }
        Bitmap result = canvas.CreateBitmap();
        Graphics graphics = Graphics.FromImage(result);
        this.DrawWatermark(graphics);
        return result;
    }

    private void DrawWatermark(Graphics graphics)
    {
        LicenseType type;
        if (this.License != null && LicenseHelper.ValidateAssemblyList(this.License))
        {
            type = LicenseType.Full;
        }
        else
        {
            System.ComponentModel.License license = null;
            LicenseManager.IsValid(typeof(MellaRio.Workbook), this, out license);
            type = LicenseHelper.GetLicenseType(license);
        }
        if (this.License != null && this.License.ProductName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 16))
        {
            return;
        }
        if (type == LicenseType.Full)
        {
            return;
        }
        Font font = new Font(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 16), 10f);
        string[] lines = new string[1] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 16) + SpreadsheetUtilities.GetDefaultSheetName() };
        SizeF[] sizes = new SizeF[lines.Length];
        PointF location = new PointF(0f, 0f);
        for (int i = 0; i < lines.Length; i++)
        {
            sizes[i] = graphics.MeasureString(lines[i], font);
        }
        location.Y = 20f;
        location.X = 10f;
        for (int j = 0; j < lines.Length; j++)
        {
            graphics.DrawString(lines[j], font, new SolidBrush(Color.FromArgb(153, 255, 0, 0)), new RectangleF(location, sizes[j]));
            location.Y += sizes[j].Height;
        }
    }

    internal void SaveAs(string fileName, ImageFormat format, SheetContext sheet)
    {
        if (!this.CanExport(sheet))
        {
            return;
        }
        FileStream fileStream = null;
        try
        {
            fileStream = new FileStream(fileName, FileMode.Create);
            Canvas canvas = this.RenderImage(sheet, fileStream, format);
            if (canvas != null)
            {
                canvas.Prepare();
            }
        }
        finally
        {
            if (fileStream != null)
            {
                ((IDisposable)fileStream).Dispose();
            }
        }
    }

    internal void SaveAsJpeg(string fileName, long quality, SheetContext sheet)
    {
        if (!this.CanExport(sheet))
        {
            return;
        }
        ImageFormat jpeg = ImageFormat.Jpeg;
        ConverterSettings.JPEGQuality = (int)quality;
        this.SaveAs(fileName, jpeg, sheet);
    }

    internal void WriteJpeg(Stream stream, long quality, SheetContext sheet)
    {
        if (!this.CanExport(sheet))
        {
            return;
        }
        ImageFormat jpeg = ImageFormat.Jpeg;
        ConverterSettings.JPEGQuality = (int)quality;
        this.WriteImage(stream, jpeg, sheet);
    }

    internal void WriteImage(Stream stream, ImageFormat format, SheetContext sheet)
    {
        if (!this.CanExport(sheet))
        {
            return;
        }
        Canvas canvas = this.RenderImage(sheet, stream, format);
        if (canvas != null)
        {
            canvas.Prepare();
        }
    }

    internal ShapeGroup RenderPreview(SheetContext sheet)
    {
        if (!this.CanExport(sheet))
        {
            return null;
        }
        IRecordReader output = this.InitializeRenderer(sheet);
        int mode = EmfExportFactory.AltExportModeFlag;
        EmfPageConverter converter = (EmfPageConverter)EmfExportFactory.CreateExport(mode, Output.GetImageSize().Width, Output.GetImageSize().Height, ImageFormat.Bmp, null, null, (IObjectReference)output);
        return converter.GetTransform();
    }

    internal static IRecordReader CreateRenderer(SheetContext sheet)
    {
        IRecordReader result;
        using (EntryIndexer renderer = new EntryIndexer(null))
        {
            IRecordReader output = null;
            try
            {
                if (sheet.Parent().Workbook().IsPending)
                {
                    output = renderer.BuildTable(sheet);
                }
                else
                {
                    output = renderer.BuildPage(sheet);
                }
                result = output;
            }
            finally
            {
                if (output != null && output.GetRenderContext() != null)
                {
                    output.GetRenderContext().Paint();
                }
            }
        }
        return result;
    }

    internal ChartView BuildPage(SheetContext sheet)
    {
        if (!this.CanExport(sheet))
        {
            return null;
        }
        this.RenderImage(sheet, null, ImageFormat.Bmp);
        this.PageOutput.RenderPreview();
        return this.PageOutput;
    }

    internal PagePreview BuildTable(SheetContext sheet)
    {
        if (!this.CanExport(sheet))
        {
            return null;
        }
        this.RenderImage(sheet, null, ImageFormat.Bmp);
        this.TableOutput.RenderPreview();
        return this.TableOutput;
    }

    private IRecordReader InitializeRenderer(SheetContext sheet)
    {
        this.RenderSettings = sheet.Parent().Workbook();
        if (!this.IsEnabled)
        {
            this.CanRender = this.RenderSettings.IsPending;
        }
        else if (sheet.ContentMode != ContentMode.Chart)
        {
            this.CanRender = false;
        }
        else
        {
            this.CanRender = true;
        }
        this.Sheet = sheet;
        this.HasContent = sheet.ReferenceText != null && sheet.ReferenceText.Length > 0;
        if (this.HasContent && sheet.Records.Count == 0)
        {
            sheet.ApplyReference();
        }
        Font font = this.CreateFont(sheet.RootNode().GetDisplay());
        Color color = Color.Empty;
        if (!sheet.RootNode().GetDisplay().formatData.IsSystem() && !sheet.RootNode().GetDisplay().GetColor().IsEmpty)
        {
            if (sheet.RootNode().GetDisplay().GetColor().A != 0)
            {
                color = sheet.RootNode().GetDisplay().GetColor();
            }
            else
            {
                Color fontColor = sheet.RootNode().GetDisplay().GetColor();
                color = Color.FromArgb(fontColor.ToArgb() | -16777216);
            }
        }
        if (!this.CanRender)
        {
            this.PageOutput = new ChartView(font, color);
            this.Output = this.PageOutput;
        }
        else
        {
            this.TableOutput = new PagePreview(font, color);
            this.Output = this.TableOutput;
        }
        this.Output.SetTitle(SpreadsheetUtilities.GetDefaultSheetName());
        this.Output.RendererHost(this.Sheet.Shapes.Sheet.Records().Workbook().Document().Settings());
        this.FillDocumentInfo();
        this.Rebuild();
        this.WriteCollection();
        if (!this.CanRender)
        {
            this.Populate(sheet, this.PageOutput);
        }
        else
        {
            this.Populate(sheet, this.TableOutput);
        }
        this.RenderChildren();
        return this.Output;
    }

    private void FillDocumentInfo()
    {
        this.Output.SetTitle(this.Sheet.Parent().Workbook().Document().Title());
        this.Output.ActivePage(this.Sheet.GetZoom());
        if (this.Output.ActivePage() == -1)
        {
            this.Output.ActivePage(2);
        }
        this.FillColorPalette(this.Sheet.Parent().Workbook());
        this.Output.SetChartType(Formatter.ToColorCode(this.Sheet.Kind()));
        // The chart's flags byte (SheetContext.Flags): neither output holds chart flags nor does any renderer read them.
#if MELLARIO_UNSETTLED_CHART_FLAGS
        this.Output.SetFlags(this.Sheet.Flags);
#endif
        this.WriteRootInfo();
        this.WriteItemProperties();
        this.WriteContent();
        this.WriteSummary();
        if (!this.CanRender)
        {
            if (this.Sheet.TitleSource() != null)
            {
                if (this.Sheet.Title().Text != null)
                {
                    if (this.Sheet.Title().Text != "")
                    {
                        this.WriteCell(this.Sheet.Title(), this.Output.Title(), true);
                    }
                }
                else if (this.Sheet.Title().GetAutoSized() && this.Sheet.Records.Count == 1 && this.Sheet.Records.GetAt(0).CellValue() != null)
                {
                    string text = this.ResolveCellText(this.Sheet.Records.GetAt(0));
                    if (text != null)
                    {
                        this.Output.Title().SetText(text);
                        this.WriteCell(this.Sheet.Title(), this.Output.Title(), true);
                    }
                }
            }
            else if (this.Sheet.Records.Count == 1 && this.Sheet.Records.GetAt(0).CellValue() != null)
            {
                string text = this.ResolveCellText(this.Sheet.Records.GetAt(0));
                if (text != null)
                {
                    this.Output.Title().SetText(text);
                }
            }
        }
        else if (this.Sheet.TitleSource() != null)
        {
            if (!this.Sheet.Title().GetTextLocked() || (this.Sheet.Title().Text != null && this.Sheet.Title().Text != ""))
            {
                this.WriteCell(this.Sheet.Title(), this.Output.Title(), true);
            }
        }
        if (!ShapeCollection2.IsFormType(this.Sheet.Kind()))
        {
            return;
        }
        this.Output.SetChartType(this.Sheet.GapWidth);
        // The chart's perspective (SheetContext.Perspective): neither output holds a perspective nor does any renderer read one.
#if MELLARIO_UNSETTLED_CHART_PERSPECTIVE
        this.Output.SetHeight(this.Sheet.RowHeight());
#endif
        this.Output.IsGridVisible(this.Sheet.Elevation);
        this.Output.SetRotation(this.Sheet.Rotation);
        this.Output.IsDirty(this.Sheet.IsDirty());
        // The right-angle-axes flag: no output slot takes it (OffsetX is the pie-of-pie bar size the layout computes) and no renderer reads one.
#if MELLARIO_UNSETTLED_CHART_RIGHT_ANGLE_AXES
        this.Output.OffsetX(this.Sheet.ColumnOffset());
#endif
        this.Output.SetVisible(this.Sheet.DepthPercent);
        this.Output.set_BorderWidth((int)this.Sheet.HeightPercent);
        if (this.Sheet.PeekControlHost() != null)
        {
            this.WriteContainerStyle(this.Sheet.ControlHost, this.Output.GetLegendStyleBase());
        }
        if (this.Sheet.PeekPanel() != null)
        {
            this.WriteGroupStyle(this.Sheet.Panel, this.Output.GetAxisHost());
        }
        if (this.Sheet.PeekSecondaryPanel() != null)
        {
            this.WriteGroupStyle(this.Sheet.SecondaryPanel, this.Output.BodyBandView());
        }
        else if (this.Sheet.PeekPanel() != null)
        {
            this.WriteGroupStyle(this.Sheet.Panel, this.Output.BodyBandView());
        }
        if (this.Sheet.PeekPanel() != null)
        {
            this.WriteGroupStyle(this.Sheet.Panel, this.Output.FooterBandView());
        }
        else if (this.Sheet.PeekPanel() != null)
        {
            this.WriteGroupStyle(this.Sheet.Panel, this.Output.FooterBandView());
        }
    }

    private void RenderChildren()
    {
        foreach (DrawingObject item in this.Sheet.Shapes)
        {
            if (item.Mode() != ShapeKind.Chart)
            {
                continue;
            }
            StyledCell styledCell = (StyledCell)item;
            SheetContext childSheet = styledCell.Style25();
            EntryIndexer renderer = new EntryIndexer(this.ConverterSettings);
            IRecordReader output = renderer.InitializeRenderer(childSheet);
            output.SetVisible(false);
            output.OffsetX(item.GetColumnOffset());
            output.OffsetY(item.GetRowOffset());
            this.Output.PageCollection().Add(output);
        }
    }
}
