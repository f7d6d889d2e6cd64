/*
 * Renders an element into an EMF metafile, or into a PNG when a bitmap is required, and writes the
 * result to the caller's stream. MetaRend records through a Graphics bound to a reference device
 * context taken from a 1x1 bitmap. It uses EMF+ only for semi-transparent fills. When
 * ResampleAtDpi is set and buffering is not disabled, the first pass records into a memory stream,
 * and a second pass redraws that image at the configured DPI into the output. MetafileHeaderUpdate
 * then rescales the EMF header bounds and device size to that DPI, and the stream is rewound for
 * the reader.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal class MetafileExporter : ImageExporterBase
{
    internal MetafileExporter(int width, int height, ConverterSetting setting, Stream stream, ElementBase render)
    {
        this.mStream = stream;
        this.mWidth = width;
        this.mHeight = height;

        // A null setting is replaced by defaults, so later reads of ResampleAtDpi, XDpi and YDpi
        // need no null checks.
        if (setting == null)
            mSetting = new ConverterSetting();
        else
            mSetting = setting;

        this.mXlsRender = render;
    }

    public override void MetaRend()
    {
        // Without a target stream nothing is drawn.
        if (this.mStream == null)
            return;

        MemoryStream mMemoryStream = null;
        Bitmap image = null;
        Graphics imageGraphics = null;
        IntPtr ptrDc = IntPtr.Zero;
        Metafile mMetaData = null;
        bool savedAsPng = false;
        try
        {
            // The 1x1 bitmap only supplies a reference device context for the Metafile
            // constructors; the metafile frame comes from the RectangleF.
            image = new Bitmap(1, 1);
            imageGraphics = Graphics.FromImage(image);
            ptrDc = imageGraphics.GetHdc();

            var item = mXlsRender as LayoutItem;
            // For a rotated layout item, the width and height are recomputed from the rotation
            // before any frame or bitmap is sized.
            if (item != null && item.Rotation() != 0)
                GeometryHelper.RectangleTransformation(item.Rotation, mWidth, mHeight, out mWidth, out mHeight);

            // Buffering is checked first, so while resampling is on, even an item that would need
            // a bitmap is recorded as a metafile in memory.
            if (!mDisableBuffer && mSetting.ResampleAtDpi)
            {
                mMemoryStream = new MemoryStream();
                mMetaData = new Metafile(mMemoryStream, ptrDc, new RectangleF(0, 0, mWidth, mHeight), MetafileFrameUnit.Pixel, mEmfType);
            }
            else if (item == null)
            {
                mMetaData = new Metafile(this.mStream, ptrDc, new RectangleF(0, 0, mWidth, mHeight), MetafileFrameUnit.Pixel, mEmfType);
            }
            else if ((item.Command == ShapeKind5.Fill || item.Command == ShapeKind5.FillAndStroke)
                && item.LayoutHandler.GetColor().A != 255
                && item.LayoutHandler.GetColor().A != 0)
            {
                // This branch is taken only for a fill whose alpha is strictly between 0 and 255;
                // for example, alpha 128 gets EmfPlusOnly, while alpha 255 or 0 falls through to
                // the checks below.
                mMetaData = new Metafile(this.mStream, ptrDc, new RectangleF(0, 0, mWidth, mHeight), MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
            }
            else if (GeometryHelper.RequiresBitmap(item))
            {
                // This is the only path without a metafile, and the finally block saves this
                // full-size bitmap as PNG.
                image = new Bitmap(mWidth, mHeight);
            }
            else
            {
                mMetaData = new Metafile(this.mStream, ptrDc, new RectangleF(0, 0, mWidth, mHeight), MetafileFrameUnit.Pixel, mEmfType);
            }

            if (mMetaData != null)
            {
                graphics = Graphics.FromImage(mMetaData);
            }
            else
            {
                graphics = Graphics.FromImage(image);
                // The bitmap is cleared to transparent so the PNG keeps transparency wherever
                // nothing is drawn.
                graphics.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, mWidth, mHeight));
            }

            // MetaClipping gets a text measurer over whichever surface was just chosen, metafile
            // or bitmap.
            MetaClipping(new GraphicsTextMeasurer(graphics));
            graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, mWidth, mHeight);
            // Refresh runs only after graphics points at the chosen surface.
            mXlsRender.Refresh();
        }
        finally
        {
            // With no metafile, the bitmap is saved as PNG, and savedAsPng keeps the EMF header
            // patch below from touching PNG bytes.
            if (mMetaData != null)
            {
                mMetaData.Dispose();
            }
            else
            {
                savedAsPng = true;
                image.Save(this.mStream, ImageFormat.Png);
            }
            if (ptrDc != IntPtr.Zero)
                imageGraphics.ReleaseHdc(ptrDc);
            if (imageGraphics != null)
                imageGraphics.Dispose();
            if (image != null)
                image.Dispose();

            // In buffered mode, the memory copy is rewound so Image.FromStream can read it from
            // the start; otherwise the output's header is patched and the output is rewound.
            if (!mDisableBuffer && mSetting.ResampleAtDpi)
            {
                mMemoryStream.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                if (!savedAsPng)
                    MetafileHeaderUpdate(this.mStream);
                this.mStream.Seek(0, SeekOrigin.Begin);
            }
            // EndDrawing runs even when drawing throws.
            EndDrawing();
        }

        // The second pass runs only after a buffered first pass.
        if (mDisableBuffer || !mSetting.ResampleAtDpi || mMemoryStream == null)
            return;

        Graphics graphics1 = null;
        try
        {
            image = new Bitmap(1, 1);
            imageGraphics = Graphics.FromImage(image);
            ptrDc = imageGraphics.GetHdc();
            var bitmap = Image.FromStream(mMemoryStream);
            // Pixel size is scaled from the reference resolution to the target DPI and rounded to
            // nearest; for example, 200 px at XDpi 192 against 96 gives 200*192/96+0.5 = 400.5,
            // which becomes 400.
            var width = (int)((float)(bitmap.Width * mSetting.XDpi) / image.HorizontalResolution + 0.5f);
            var height = (int)((float)(bitmap.Height * mSetting.YDpi) / image.VerticalResolution + 0.5f);
            mMetaData = new Metafile(this.mStream, ptrDc, new RectangleF(0, 0, width, height), MetafileFrameUnit.Pixel, mEmfType);
            graphics1 = Graphics.FromImage(mMetaData);
            graphics1.DrawImage(bitmap, 0, 0, width, height);
        }
        finally
        {
            if (mMetaData != null)
                mMetaData.Dispose();
            if (ptrDc != IntPtr.Zero)
                imageGraphics.ReleaseHdc(ptrDc);
            if (imageGraphics != null)
                imageGraphics.Dispose();
            if (image != null)
                image.Dispose();
            // The header is patched only after the metafile is disposed, and then the stream is
            // rewound for the reader.
            MetafileHeaderUpdate(this.mStream);
            this.mStream.Seek(0, SeekOrigin.Begin);
            if (graphics1 != null)
            {
                graphics1.Dispose();
                graphics1 = null;
            }
            if (mMemoryStream != null)
            {
                mMemoryStream.Close();
                mMemoryStream = null;
            }
        }
    }

    /// <summary>
    /// Reads the EMF header's bounds rectangle at offset 8, its frame rectangle at 24, its device
    /// size in pixels at 72 and its size in millimetres at 80. It then scales both rectangles and
    /// the device size to the target DPI.
    /// </summary>
    private void MetafileHeaderUpdate(Stream mStream)
    {
        mStream.Seek(8, SeekOrigin.Begin);
        var temp1 = new byte[16];
        mStream.Read(temp1, 0, 16);
        var left1 = BitConverter.ToInt32(temp1, 0);
        var top1 = BitConverter.ToInt32(temp1, 4);
        var right1 = BitConverter.ToInt32(temp1, 8);
        var bottom1 = BitConverter.ToInt32(temp1, 12);
        mStream.Seek(24, SeekOrigin.Begin);
        var temp2 = new byte[16];
        mStream.Read(temp2, 0, 16);
        var left2 = BitConverter.ToInt32(temp2, 0);
        var top2 = BitConverter.ToInt32(temp2, 4);
        var right2 = BitConverter.ToInt32(temp2, 8);
        var bottom2 = BitConverter.ToInt32(temp2, 12);
        mStream.Seek(72, SeekOrigin.Begin);
        var temp3 = new byte[8];
        mStream.Read(temp3, 0, 8);
        var deviceWidth = BitConverter.ToInt32(temp3, 0);
        var deviceHeight = BitConverter.ToInt32(temp3, 4);
        var temp4 = new byte[8];
        mStream.Read(temp4, 0, 8);
        var mmWidth = BitConverter.ToInt32(temp4, 0);
        var mmHeight = BitConverter.ToInt32(temp4, 4);
        // The device DPI is pixels divided by inches; for example, 1920 px over 508 mm gives 96.
        // With XDpi 192 the scale is 0.5, so the rectangles are halved and the device width
        // becomes 3840.
        var oldDeviceDpiX = deviceWidth / ((float)mmWidth / 25.4f);
        var oldDeviceDpiY = deviceHeight / ((float)mmHeight / 25.4f);
        var newDpiWidthScale = oldDeviceDpiX / mSetting.XDpi;
        var newDpiHeightScale = oldDeviceDpiY / mSetting.YDpi;
        // Eight ints are written back from offset 8, covering both rectangles, and then the device
        // size at 72. The millimetre size stays as it was, and each value is truncated toward zero
        // by the int cast.
        mStream.Seek(8, SeekOrigin.Begin);

        mStream.Write(BitConverter.GetBytes((int)(left1 * newDpiWidthScale)), 0, 4);
        mStream.Write(BitConverter.GetBytes((int)(top1 * newDpiHeightScale)), 0, 4);
        mStream.Write(BitConverter.GetBytes((int)(right1 * newDpiWidthScale)), 0, 4);
        mStream.Write(BitConverter.GetBytes((int)(bottom1 * newDpiHeightScale)), 0, 4);
        mStream.Write(BitConverter.GetBytes((int)(left2 * newDpiWidthScale)), 0, 4);
        mStream.Write(BitConverter.GetBytes((int)(top2 * newDpiHeightScale)), 0, 4);
        mStream.Write(BitConverter.GetBytes((int)(right2 * newDpiWidthScale)), 0, 4);
        mStream.Write(BitConverter.GetBytes((int)(bottom2 * newDpiHeightScale)), 0, 4);
        mStream.Seek(72, SeekOrigin.Begin);
        mStream.Write(BitConverter.GetBytes((int)(deviceWidth / newDpiWidthScale)), 0, 4);
        mStream.Write(BitConverter.GetBytes((int)(deviceHeight / newDpiHeightScale)), 0, 4);
    }

    public override Bitmap CreatePreviewBitmap()
    {
        // This exporter does not make previews, so callers get InvalidOperationException.
        throw new System.InvalidOperationException();
    }

    public override void DisposeGraphics()
    {
        if (graphics != null)
        {
            graphics.Dispose();
            // Clearing the field makes repeated calls harmless.
            graphics = null;
        }
    }

    public override void FinishExport()
    {
        CloseExport();
    }

    static MetafileExporter()
    {
        // All instances use EmfOnly for every metafile they create, except on the semi-transparent
        // fill path.
        mEmfType = EmfType.EmfOnly;
    }
}
