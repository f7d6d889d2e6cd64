/*
 * Turns a GDI+ bitmap into flat arrays held in lda, ldb and ldc, plus format facts such as
 * transparency and data size, for use through the BrushImageBase members. The constructor first
 * redraws unsupported formats onto a new bitmap, then encodes the bitmap as BMP in memory and
 * walks the decoded rows to split colour bytes from alpha bytes. The same file also holds a
 * thumbnail renderer that hands off to FallbackLayout, a numeric chart data point, a space layout
 * span and a path gradient brush that only stores its settings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal partial class BitmapImage2 : BrushImageBase {
    private BitmapImage2() {
    }
    /// <summary>
    /// Conversion must run before loading, because it sets pixelFormat, which HasAlphaChannel,
    /// IsIndexedFormat and the row arithmetic all read.
    /// </summary>
    internal BitmapImage2(Bitmap bitmap) {
        sourceBitmap = bitmap;
        ConvertToSupportedFormat();
        LoadPixelData();
    }
    private void ConvertToSupportedFormat() {
        Bitmap converted = null;
        // Formats other than 24bpp RGB, 32bpp RGB and 32bpp ARGB are drawn onto a same-sized
        // bitmap from ImageReader.irr, and sourceBitmap is replaced by it; pixelFormat then
        // records whatever format that bitmap has.
        if (sourceBitmap.PixelFormat != PixelFormat.Format32bppArgb
            && sourceBitmap.PixelFormat != PixelFormat.Format24bppRgb
            && sourceBitmap.PixelFormat != PixelFormat.Format32bppRgb) {
            converted = ImageReader.irr(sourceBitmap.Width, sourceBitmap.Height);
            using (Graphics graphics = Graphics.FromImage(converted)) {
                graphics.DrawImage(sourceBitmap, 0, 0);
                sourceBitmap = converted;
            }
        }
        pixelFormat = sourceBitmap.PixelFormat;
    }
    private void LoadPixelData() {
        if (!IsIndexedFormat) {
            LoadDirectPixels();
            return;
        }
        LoadIndexedPixels();
    }
    /// <summary>
    /// The bitmap is saved as BMP to memory so its pixels come back in one known byte layout. The
    /// header reads take the file size and the pixel-data offset, then skip the remaining header
    /// fields so the stream sits past them. The stride is the data length divided by the height: a
    /// 3-pixel-wide 24bpp image has 9 bytes of colour per row, padded to 12, so stride is 12.
    /// </summary>
    internal static void ReadBmpPixels(Bitmap bitmap, out byte[] pixels, out int stride) {
        MemoryStream stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Bmp);
        stream.Position = 0L;
        BinaryReader reader = new BinaryReader(stream);
        reader.ReadBytes(2);
        int fileSize = reader.ReadInt32();
        reader.ReadBytes(4);
        int dataOffset = reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        stream.Position = dataOffset;
        pixels = new byte[fileSize - dataOffset];
        stride = pixels.Length / bitmap.Height;
        // BMP stores rows bottom-up, so the first row read is written to the last slot; the result
        // is top-down.
        for (int row = bitmap.Height - 1; row >= 0; row--) {
            stream.Read(pixels, row * stride, stride);
        }
        stream.Close();
    }
    /// <summary>
    /// lda gets three bytes per pixel, and ldb gets one alpha byte per pixel only when the format
    /// has alpha. ldc stays empty because direct formats have no palette.
    /// </summary>
    private void LoadDirectPixels() {
        int colorLength = sourceBitmap.Width * sourceBitmap.Height * 3;
        lda = new byte[colorLength];
        int alphaLength = HasAlphaChannel ? sourceBitmap.Width * sourceBitmap.Height : 0;
        ldb = new byte[alphaLength];
        ldc = new Color[0];
        byte[] pixels = new byte[0];
        int stride = 0;
        ReadBmpPixels(sourceBitmap, out pixels, out stride);
        int colorIndex = stride < 0 ? lda.Length - sourceBitmap.Width * 3 : 0;
        int alphaIndex = stride < 0 ? ldb.Length - sourceBitmap.Width : 0;
        int sourceIndex = 0;
        // rowPadding is the stride minus the bytes actually used per row, for example 12 minus 9
        // is 3 for the 3-pixel 24bpp case, and it is skipped after each row.
        int rowPadding = stride - sourceBitmap.Width * (System.Drawing.Image.GetPixelFormatSize(pixelFormat) / 8);
        for (int row = 0; row < sourceBitmap.Height; row++) {
            for (int column = 0; column < sourceBitmap.Width; column++) {
                // BMP stores each pixel blue, green, red, so the three writes reverse the order
                // into red, green, blue in lda.
                lda[colorIndex + 2] = pixels[sourceIndex++];
                lda[colorIndex + 1] = pixels[sourceIndex++];
                lda[colorIndex] = pixels[sourceIndex++];
                colorIndex += 3;
                // For 32bpp RGB the fourth byte carries no alpha and is skipped. Any alpha below
                // 255 sets hasTransparency.
                if (sourceBitmap.PixelFormat == PixelFormat.Format32bppRgb) {
                    sourceIndex++;
                } else if (HasAlphaChannel) {
                    byte alpha = pixels[sourceIndex++];
                    if (alpha < 255) {
                        hasTransparency = true;
                    }
                    ldb[alphaIndex++] = alpha;
                }
            }
            if (stride < 0) {
                sourceIndex -= sourceBitmap.Width * 3 * 2;
            } else {
                sourceIndex += rowPadding;
            }
        }
    }
    /// <summary>
    /// Indexed rows are copied as packed palette indices. rowLength rounds the bit count up to
    /// whole bytes: 10 pixels at 4 bits give ceil(40 / 8) = 5 bytes. The palette entries go into
    /// ldc.
    /// </summary>
    private void LoadIndexedPixels() {
        int bits = __n4e07408562bedb8b60ce05c1;
        int rowLength = (int)Math.Ceiling(sourceBitmap.Width * (float)bits / 8f);
        lda = new byte[rowLength * sourceBitmap.Height];
        ldb = new byte[HasAlphaChannel ? sourceBitmap.Width * sourceBitmap.Height : 0];
        ldc = sourceBitmap.Palette.Entries;
        int targetIndex = 0;
        int sourceIndex = 0;
        byte[] pixels;
        int stride;
        ReadBmpPixels(sourceBitmap, out pixels, out stride);
        int rowPadding = stride - rowLength;
        if (HasAlphaChannel) {
            int alphaIndex = 0;
            // mask keeps the low bits of one index, for example 15 for 4 bits. Each shifted index
            // is looked up in the palette, and that entry's alpha is stored in ldb.
            int mask = (1 << bits) - 1;
            for (int row = 0; row < sourceBitmap.Height; row++) {
                for (int column = 0; column < rowLength; column++) {
                    lda[targetIndex] = pixels[sourceIndex++];
                    for (int shift = 8 - bits; shift > 0; shift -= bits) {
                        Color color = ldc[lda[targetIndex] >> shift & mask];
                        ldb[alphaIndex++] = color.A;
                        if (color.A < 255) {
                            hasTransparency = true;
                        }
                    }
                    targetIndex++;
                }
                sourceIndex += rowPadding;
            }
        } else {
            for (int row = 0; row < sourceBitmap.Height; row++) {
                for (int column = 0; column < rowLength; column++) {
                    lda[targetIndex++] = pixels[sourceIndex++];
                }
                sourceIndex += rowPadding;
            }
        }
    }
    internal override Image Image {
        get { return sourceBitmap; }
    }
    internal override int Width {
        get { return sourceBitmap.Width; }
    }
    internal override int Height {
        get { return sourceBitmap.Height; }
    }
    /// <summary>
    /// Gives 1 or 4 bits for the packed indexed formats, 8 for 8bpp indexed and the 24 and 32-bit
    /// formats, 16 for the 48 and 64-bit formats, and throws for any other format.
    /// LoadIndexedPixels uses this value as the width of each index.
    /// </summary>
    internal override int __n4e07408562bedb8b60ce05c1 {
        get {
            switch (pixelFormat) {
            case PixelFormat.Format1bppIndexed:
                return 1;
            case PixelFormat.Format4bppIndexed:
                return 4;
            case PixelFormat.Format8bppIndexed:
            case PixelFormat.Format24bppRgb:
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
                return 8;
            case PixelFormat.Format48bppRgb:
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                return 16;
            default:
                throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 14));
            }
        }
    }
    internal override ColorModel3 __nef2d127de37b942baad06145 {
        get {
            if (!IsIndexedFormat) {
                return ColorModel3.aabm();
            }
            return ColorModel3.aabo();
        }
    }
    internal override bool HasTransparency {
        get { return hasTransparency; }
    }
    /// <summary>
    /// A 32x32 24bpp image needs 3072 bytes, so it counts as compact unless it has transparency.
    /// </summary>
    internal override bool IsCompact {
        get { return ComputeDataSize < 4096 && !hasTransparency; }
    }
    /// <summary>
    /// Direct formats report alpha through GDI+. Indexed formats report alpha only when the palette
    /// flags have the HasAlpha bit (1) set.
    /// </summary>
    internal bool HasAlphaChannel {
        get {
            if (System.Drawing.Image.IsAlphaPixelFormat(pixelFormat)) {
                return true;
            }
            if (!IsIndexedFormat) {
                return false;
            }
            return (sourceBitmap.Palette.Flags & 1) == 1;
        }
    }
    internal bool IsIndexedFormat {
        get { return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed; }
    }
    /// <summary>
    /// Computes width times height times bits per pixel, divided by 8. Row padding is not counted.
    /// </summary>
    internal int ComputeDataSize {
        get { return sourceBitmap.Width * sourceBitmap.Height * System.Drawing.Image.GetPixelFormatSize(pixelFormat) / 8; }
    }
}
internal class ThumbnailRenderer : ImageElementBase {
    public ThumbnailRenderer(RenderContext3 context, RenderOptions options) : base(context, options) {
    }
    /// <summary>
    /// Rendering is handed to a FallbackLayout built from lfo() and lfm, which receives the size
    /// and the converted bounds.
    /// </summary>
    protected override PageObject Render(SizeF size, DrawBounds bounds) {
        ImageRendererBase renderer = new FallbackLayout(lfo(), lfm);
        return renderer.ldr(size, bounds.aoal());
    }
}
internal partial class NumericSeriesItem : DataPoint {
    /// <summary>
    /// This overload makes the point visible. Both constructors pass DmlChartValueType.None to the
    /// base.
    /// </summary>
    public NumericSeriesItem(int index, float value) : this(index, value, true) {
    }
    public NumericSeriesItem(int index, float value, bool isVisible) : base(index, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.None) {
        numericValue = value;
        visible = isVisible;
    }
    /// <summary>
    /// A numeric item has no text label and is never reported as missing.
    /// </summary>
    internal override string Label {
        get { return ""; }
    }
    internal override float __n5feceb66ffc86f38d952786c {
        get { return numericValue; }
    }
    internal override bool IsMissing {
        get { return false; }
    }
    internal override bool __nef2d127de37b942baad06145 {
        get { return visible; }
    }
}
internal class SpaceLayoutSpan : LayoutSpanBase {
    public override BasicLayoutSpanType SpanType {
        get { return BasicLayoutSpanType.Space; }
    }
    public SpaceLayoutSpan() {
    }
}
internal partial class PathGradientBrush2 : BrushBase {
    /// <summary>
    /// The brush starts with WrapMode.Clamp passed to reh. Surround colours, focus colour and focus
    /// point stay unset until they are assigned.
    /// </summary>
    public PathGradientBrush2(TextElement element, PointF point) : base(LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient) {
        Center = element;
        CenterPoint = point;
        reh(WrapMode.Clamp);
    }
    public TextElement Center {
        get { return center; }
        set { center = value; }
    }
    public PointF CenterPoint {
        get { return centerPoint; }
        set { centerPoint = value; }
    }
    public ColorValue[] SurroundColors {
        get { return surroundColors; }
        set { surroundColors = value; }
    }
    public ColorValue FocusColor {
        get { return focusColor; }
        set { focusColor = value; }
    }
    public PointF FocusPoint {
        get { return focusPoint; }
        set { focusPoint = value; }
    }
}
