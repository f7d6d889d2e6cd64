/*
 * Writes a bitmap to an output stream as JPEG, TIFF or another GDI+ format, or returns it as a
 * Bitmap. When ImageWysiwyg is set, an EMF canvas is obtained from EmfRenderer with a fresh memory
 * stream and rendered, and ScaleToDpi then reads that stream back and redraws it at the configured
 * XDpi and YDpi. Otherwise the sheet page is finished and the bitmap is used as is. The
 * memoryStream field carries the rendered data from Render or GetExportBitmap to ScaleToDpi, so it
 * must be filled before scaling.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class BitmapEmfExporter : EmfExporterBase {
    private Bitmap bitImage;
    private ImageFormat tmpImgFormat;
    /// <summary>
    /// Never null after construction, because a missing setting is replaced by a default
    /// ConverterSetting.
    /// </summary>
    private ConverterSetting converterSetting;
    private Stream outStream;
    /// <summary>
    /// Created only in the WYSIWYG path; while it is null, ScaleToDpi returns bitmaps unscaled.
    /// </summary>
    private MemoryStream memoryStream;
    private ConverterContext sheetPage;

    internal BitmapEmfExporter(Graphics graphics, Bitmap bitImage, ImageFormat imgFormat, ConverterSetting setting, Stream outStr, ConverterContext sheetPage) : base(graphics) {
        this.bitImage = bitImage;
        this.tmpImgFormat = imgFormat;
        if (setting != null) {
            this.converterSetting = setting;
        } else {
            this.converterSetting = new ConverterSetting();
        }
        this.outStream = outStr;
        this.memoryStream = null;
        this.sheetPage = sheetPage;
    }

    public override void Render() {
        // Nothing is written when there is no bitmap or no output stream, and CompleteExport is
        // not reached then because these returns come before the try.
        if (this.bitImage == null) {
            return;
        }
        if (this.outStream == null) {
            return;
        }
        try {
            if (this.converterSetting.ImageWysiwyg) {
                this.memoryStream = new MemoryStream();
                ConverterSetting setting = null;
                Canvas context = EmfRenderer.CalcAppropriateEMFBitmap(EmfRenderer.BaseEMFImage, this.bitImage.Width, this.bitImage.Height, ImageFormat.Emf, setting, this.memoryStream, this.sheetPage);
                ((EmfPageExporter) (object) context).AutoPageUnitSetting = true;
                context.Render();
                this.RendererBitmap(this.bitImage, this.outStream);
            } else {
                this.sheetPage.FinishExport();
                this.RendererBitmap(this.bitImage, this.outStream);
            }
        }
        finally {
            this.CompleteExport();
        }
    }

    public override Bitmap GetExportBitmap() {
        if (this.bitImage == null) {
            return null;
        }
        try {
            if (this.converterSetting.ImageWysiwyg) {
                this.memoryStream = new MemoryStream();
                ConverterSetting setting = null;
                Canvas context = EmfRenderer.CalcAppropriateEMFBitmap(EmfRenderer.BaseEMFImage, this.bitImage.Width, this.bitImage.Height, ImageFormat.Emf, setting, this.memoryStream, this.sheetPage);
                ((EmfPageExporter) (object) context).AutoPageUnitSetting = true;
                context.Render();
                // ScaleToDpi disposes the bitmap held in bitImage and returns a new one, so the
                // caller receives a different object than the field references.
                return this.ScaleToDpi(this.bitImage);
            }
            this.sheetPage.FinishExport();
            return this.bitImage;
        }
        finally {
            this.ReleaseBaseResources();
        }
    }

    public override void ReleaseGraphics() {
        if (this.mgraphics != null) {
            this.mgraphics.Dispose();
            // Clearing the field makes a second call do nothing; ScaleToDpi reads DpiX and DpiY
            // from this graphics, so release it only after any scaling.
            this.mgraphics = null;
        }
    }

    public override void ReleaseResources() {
        if (this.bitImage != null) {
            this.bitImage.Dispose();
            this.bitImage = null;
        }
        this.ReleaseBaseResources();
    }

    private void RendererBitmap(Bitmap drawingImg, Stream oStream) {
        // JPEG and TIFF need encoder parameters, so they take their own save paths; any other
        // format is saved with default encoder settings.
        if (this.tmpImgFormat == ImageFormat.Jpeg) {
            this.SaveJpegImageByMemoryAndFormat(drawingImg, oStream);
            return;
        }
        if (this.tmpImgFormat == ImageFormat.Tiff) {
            this.SaveTiffImageByMemory(drawingImg, oStream);
            return;
        }
        Bitmap bitmap = this.ScaleToDpi(drawingImg);
        bitmap.Save(oStream, this.tmpImgFormat);
        // Without WYSIWYG, ScaleToDpi returns drawingImg itself, so this also disposes the
        // caller's bitmap.
        bitmap.Dispose();
    }

    private void SaveJpegImageByMemoryAndFormat(Bitmap drawingImg, Stream oStream) {
        ConverterSetting setting = this.converterSetting;
        // Quality must be 0 to 100 inclusive; the check runs before any scaling, so a bad value
        // leaves the bitmap untouched.
        if (setting.JPEGQuality < 0 || setting.JPEGQuality > 100) {
            throw new ArgumentOutOfRangeException("setting.JPEGQuality");
        }
        EncoderParameter parameter = new EncoderParameter(Encoder.Quality, (long) setting.JPEGQuality);
        ImageCodecInfo info = this.GetEncoderInfo("image/jpeg");
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = parameter;
        Bitmap bitmap = this.ScaleToDpi(drawingImg);
        bitmap.Save(oStream, info, parameters);
        bitmap.Dispose();
    }

    private void SaveTiffImageByMemory(Bitmap drawingImg, Stream oStream) {
        EncoderValue valueKey = EncoderValue.CompressionLZW;
        Bitmap bitmap = this.ScaleToDpi(drawingImg);
        // If no installed encoder has this MIME type, info is null and is passed to Save
        // unchanged.
        ImageCodecInfo info = this.GetEncoderInfo(Stubs.Stub_1eb3);
        EncoderParameters parameters = new EncoderParameters(1);
        EncoderParameter parameter = new EncoderParameter(Encoder.Compression, (long) valueKey);
        parameters.Param[0] = parameter;
        bitmap.Save(oStream, info, parameters);
        bitmap.Dispose();
    }

    internal Bitmap ScaleToDpi(Bitmap bitmap) {
        ConverterSetting setting = this.converterSetting;
        Stream memoryStream = this.memoryStream;
        if (!setting.ImageWysiwyg) {
            return bitmap;
        }
        if (memoryStream == null) {
            return bitmap;
        }
        memoryStream.Seek(0L, SeekOrigin.Begin);
        Image source = Image.FromStream(memoryStream);
        // The rendered image is resized by the ratio of target DPI to screen DPI, rounded to
        // nearest by adding 0.5 before truncation; for example, a 100-pixel width with XDpi 150
        // and DpiX 96 gives 156.25 + 0.5 = 156.75, hence 156.
        int width = (int) (source.Width * setting.XDpi / this.mgraphics.DpiX + 0.5f);
        int height = (int) (source.Height * setting.YDpi / this.mgraphics.DpiY + 0.5f);
        Bitmap image = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        image.SetResolution((float) setting.XDpi, (float) setting.YDpi);
        Graphics graphics = Graphics.FromImage(image);
        try {
            graphics.DrawImage(source, 0, 0, image.Width, image.Height);
        }
        finally {
            if (graphics != null) {
                graphics.Dispose();
            }
        }
        // The stream is closed here, so a later call on the same field fails at Seek until a new
        // stream is assigned.
        memoryStream.Close();
        // The input bitmap is disposed and a new 32-bit ARGB bitmap is returned, so callers must
        // use only the return value.
        if (bitmap != null) {
            bitmap.Dispose();
        }
        return image;
    }

    private ImageCodecInfo GetEncoderInfo(string mimeType) {
        ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        // Returns the first encoder whose MIME type matches exactly, or null when none does.
        for (int index = 0; index < imageEncoders.Length; index++) {
            if (imageEncoders[index].MimeType == mimeType) {
                return imageEncoders[index];
            }
        }
        return null;
    }
}
