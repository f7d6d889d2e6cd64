using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

// Page writer over the HostAdapterOwner resource cache PdfResourceManager, made by nothing (out with it, LanvoDex.Front.props)
#if LANVODEX_024_HOSTADAPTER_WRITER
internal class PdfGraphicsWriter
{
    private readonly FontContext2 graphicsState;
    private readonly PdfStream contentStream;
    private readonly PdfResourceManager resourceManager;
    private static readonly float[] solid = new float[0];
    private static readonly float[] dash = new float[] { 3f, 1f };
    private static readonly float[] dot = new float[] { 1f, 1f };
    private static readonly float[] dashDot = new float[] { 3f, 1f, 1f, 1f };
    private static readonly float[] dashDotDot = new float[] { 3f, 1f, 1f, 1f, 1f, 1f };

    private PdfGraphicsWriter()
    {
    }

    internal PdfGraphicsWriter(FontContext2 graphicsState, PdfResourceManager resourceManager, PdfStream contentStream)
    {
        this.graphicsState = graphicsState;
        this.resourceManager = resourceManager;
        this.contentStream = contentStream;
    }

    internal void WriteStyle(PsPen pen)
    {
        WriteStrokeStyle(pen, false);
    }

    internal void WriteStrokeStyle(PsPen pen, bool useBrush)
    {
        if (pen.Kind != 0 || useBrush)
        {
            WriteElement(pen.Brush(), true);
        }
        else
        {
            graphicsState.FontCache().SetColor(pen.BaseColor, true, contentStream);
        }

        graphicsState.FontCache().SetLineWidth(pen.Width(), contentStream);
        int lineCap = GetLineCapStyle(pen);
        graphicsState.FontCache().SetLineCap(lineCap, contentStream);
        int lineJoin = GetLineJoinStyle(pen);
        graphicsState.FontCache().SetLineJoin(lineJoin, contentStream);
        if (pen.Join() == LineJoin.MiterClipped)
        {
            graphicsState.FontCache().SetMiterLimit(pen.MiterLimit(), contentStream);
        }

        if (pen.Dashing() == DashStyle.Solid)
        {
            return;
        }

        int dashCap = 0;
        if (lineCap == 0)
        {
            dashCap = GetDashCapStyle(pen);
            graphicsState.FontCache().SetLineCap(dashCap, contentStream);
        }

        bool hasCaps = lineCap != 0 || dashCap != 0;
        float[] pattern = GetDashPattern(pen, hasCaps);
        graphicsState.FontCache().SetDashPattern(pattern, pen.DashOffset(), contentStream);
    }

    internal void WriteElement(PsBrush brush, bool isStroke)
    {
        SolidBrush2 solidBrush = brush as SolidBrush2;
        if (solidBrush != null)
        {
            graphicsState.FontCache().SetColor(solidBrush.CreateDefault().ToColor(), isStroke, contentStream);
            return;
        }

        PsTextureBrush textureBrush = brush as PsTextureBrush;
        PsHatchBrush hatchBrush = brush as PsHatchBrush;
        if (hatchBrush == null && textureBrush == null)
        {
            return;
        }

        PdfPattern pattern = resourceManager.GetPattern(brush);
        graphicsState.FontCache().SetColorSpace(PdfPreset.Blank(), isStroke, contentStream);
        contentStream.WriteFormatLine(PdfNamedAction.DecryptString("", 11), pattern.get_ResourceName(), isStroke ? PdfNamedAction.DecryptString("", 11) : PdfNamedAction.DecryptString("", 11));
    }

    internal void DrawBitmap(Bitmap bitmap, PointF location, SizeF size)
    {
        BitmapPixelReader reader = new BitmapPixelReader(bitmap);
        DrawDrawable(reader, location, size);
    }

    internal void DrawJpeg(byte[] data, PointF location, SizeF size)
    {
        Size imageSize;
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            Image image = Image.FromStream(memoryStream);
            imageSize = image.Size;
        }
        JpegImageSource jpeg = new JpegImageSource(data, imageSize);
        graphicsState.Catalog().SetImageCompression(PdfImageCompressionCore.Jpeg);
        DrawDrawable(jpeg, location, size);
    }

    internal void DrawJpegObject(byte[] data, PointF location, SizeF size, long objectId)
    {
        Size imageSize;
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            Image image = Image.FromStream(memoryStream);
            imageSize = image.Size;
        }
        JpegImageSource jpeg = new JpegImageSource(data, imageSize);
        graphicsState.Catalog().SetImageCompression(PdfImageCompressionCore.Jpeg);
        DrawDrawableObject(jpeg, location, size, objectId);
    }

    internal void DrawBitmapObject(Bitmap bitmap, PointF location, SizeF size, long objectId)
    {
        BitmapPixelReader reader = new BitmapPixelReader(bitmap);
        DrawDrawableObject(reader, location, size, objectId);
    }

    internal void DrawDrawable(PdfImageSource image, PointF location, SizeF size)
    {
        graphicsState.FontCache().SaveState(contentStream);
        Matrix matrix = new Matrix(size.Width, 0f, 0f, -size.Height, location.X, location.Y + size.Height);
        graphicsState.FontCache().ConcatMatrix(matrix, contentStream);
        if (!image.IsIndexed() || image.GetFormat() == PdfPreset.Legacy())
        {
            PdfImageXObject imageObject = resourceManager.GetImage(image);
            contentStream.WriteFormatLine(PdfNamedAction.DecryptString("", 17), imageObject.get_ResourceName());
        }
        else
        {
            PdfImageXObject.WriteInline(contentStream, image);
        }
        graphicsState.FontCache().RestoreState(contentStream);
    }

    internal void DrawDrawableObject(PdfImageSource image, PointF location, SizeF size, long objectId)
    {
        graphicsState.FontCache().SaveState(contentStream);
        Matrix matrix = new Matrix(size.Width, 0f, 0f, -size.Height, location.X, location.Y + size.Height);
        graphicsState.FontCache().ConcatMatrix(matrix, contentStream);
        if (!image.IsIndexed() || image.GetFormat() == PdfPreset.Legacy())
        {
            PdfImageXObject imageObject = resourceManager.GetImage(image, objectId);
            contentStream.WriteFormatLine(PdfNamedAction.DecryptString("", 3), imageObject.get_ResourceName());
        }
        else
        {
            PdfImageXObject.WriteInline(contentStream, image);
        }
        graphicsState.FontCache().RestoreState(contentStream);
    }

    private static int GetLineCapStyle(PsPen pen)
    {
        switch (pen.StartCap())
        {
            case LineCap.Square:
                return 2;
            case LineCap.Round:
                return 1;
        }

        switch (pen.EndCap())
        {
            case LineCap.Square:
                return 2;
            case LineCap.Round:
                return 1;
        }

        return 0;
    }

    private static int GetLineJoinStyle(PsPen pen)
    {
        switch (pen.Join())
        {
            case LineJoin.Bevel:
                return 2;
            case LineJoin.Round:
                return 1;
            default:
                return 0;
        }
    }

    private static int GetDashCapStyle(PsPen pen)
    {
        DashCap dashCap = pen.DashEnd();
        if (dashCap == DashCap.Round)
        {
            return 1;
        }
        return 0;
    }

    private static float[] GetDashPattern(PsPen pen, bool hasCaps)
    {
        float[] array;
        switch (pen.Dashing())
        {
            case DashStyle.Solid:
                array = solid;
                break;
            case DashStyle.Dash:
                array = dash;
                break;
            case DashStyle.Dot:
                array = dot;
                break;
            case DashStyle.DashDot:
                array = dashDot;
                break;
            case DashStyle.DashDotDot:
                array = dashDotDot;
                break;
            case DashStyle.Custom:
                array = pen.DashPattern();
                break;
            default:
                throw new Exception(PdfNamedAction.DecryptString("", 0));
        }

        array = array.Clone() as float[];
        ScaleDashPattern(pen, array, hasCaps);
        return array;
    }

    private static void ScaleDashPattern(PsPen pen, float[] pattern, bool hasCaps)
    {
        float width = Math.Max(pen.Width(), 1f);
        for (int i = 0; i < pattern.Length; i++)
        {
            if (Utils.IsOdd(i))
            {
                float gap = pattern[i];
                if (hasCaps)
                {
                    gap++;
                }
                pattern[i] = gap * width;
            }
            else
            {
                float segment = pattern[i];
                if (hasCaps)
                {
                    segment--;
                }
                pattern[i] = segment * width;
            }
        }
    }
}
#endif

// Part of the small PDF writer of 062 (ContentStreamWriter/PdfDocument2), which nothing constructs: not built (LanvoDex.Front.props).
#if LANVODEX_062_SMALL_WRITER
internal class EmbeddedFontWriter : PdfObject2
{
    private PdfStream contentStream;

    private FontBase3 pdfFont;

    private PdfStream pdfFontStream;

    internal EmbeddedFontWriter(FontContext2 graphicsState, FontBase3 pdfFont)
        : base(graphicsState)
    {
        this.pdfFont = pdfFont;
        if (pdfFont.IsEmbeddable())
        {
            pdfFontStream = new PdfStream(graphicsState, true);
        }
    }

    public override void Write(CrossReferenceWriter writer)
    {
        WriteDescriptor(writer);
        if (!pdfFont.IsEmbeddable())
        {
            return;
        }

        if (pdfFont is EmbeddedTrueTypeFont)
        {
            (pdfFont as EmbeddedTrueTypeFont).Written = writer.CurrentReference;
        }

        pdfFont.Save(pdfFontStream.GetStream());
        ((PdfObject2)contentStream).Write(writer);
        pdfFontStream.GetStream().Position = 0L;
        ((PdfObject2)pdfFontStream).Write(writer);
    }

    private void WriteDescriptor(CrossReferenceWriter writer)
    {
        writer.RecordObjectOffset(this);
        writer.WriteDelimiter();
        writer.WriteKeyValue(PdfNamedAction.DecryptString("", 15), PdfNamedAction.DecryptString("", 15));
        writer.WriteKeyValue(PdfNamedAction.DecryptString("", 15), string.Format(PdfNamedAction.DecryptString("", 15), pdfFont.DisplayName()));
        ushort weight = pdfFont.metrics.TableDirectory().weightClass;
        writer.WriteInteger(PdfNamedAction.DecryptString("", 15), weight / 65 * (weight / 65));
        writer.WriteInteger(PdfNamedAction.DecryptString("", 15), pdfFont.Descent());
        writer.WriteInteger(PdfNamedAction.DecryptString("", 15), pdfFont.Ascent());
        writer.WriteInteger(PdfNamedAction.DecryptString("", 15), pdfFont.CapHeight());
        writer.WriteInteger(PdfNamedAction.DecryptString("", 15), pdfFont.Flags());
        writer.WriteNumber(PdfNamedAction.DecryptString("", 15), pdfFont.ItalicAngle());
        writer.WriteRectangle(PdfNamedAction.DecryptString("", 15), pdfFont.BoundingBox());
        writer.WriteInteger(PdfNamedAction.DecryptString("", 15), (int)weight);
        if (pdfFont.IsEmbeddable())
        {
            contentStream = new PdfStream(owner);
            contentStream.WriteByte(128);
            writer.WriteKeyValue(PdfNamedAction.DecryptString("", 15), contentStream.get_ResourceKey());
            writer.WriteKeyValue(PdfNamedAction.DecryptString("", 15), pdfFontStream.get_ResourceKey());
        }
        writer.WriteSeparator();
        writer.WriteXrefHeader();
    }
}

internal abstract class FontBase3 : PdfObject2
{
    protected string fontName;

    protected FontStyle fontStyle;

    internal FontMetrics metrics;

    protected string displayName;

    internal abstract string FontSubtype();

    protected abstract void Initialize();

    [SpecialName]
    internal abstract bool IsEmbeddable();

    protected FontBase3(FontContext2 graphicsState, string fontName, FontStyle fontStyle, bool useEmbeddedFont)
        : base(graphicsState)
    {
        this.fontName = fontName;
        this.fontStyle = fontStyle;
        metrics = FontProvider.Instance().GetFontMetrics(fontName, fontStyle, fontName);
        if (!useEmbeddedFont && metrics != null)
        {
            metrics.Style(fontStyle);
            metrics.PostScriptName(fontName);
        }
        if (metrics == null)
        {
            throw new Exception(fontName + Convert.ToString(fontStyle));
        }
        Initialize();
    }

    public virtual void Save(Stream stream)
    {
    }

    public static FontBase3 Create(FontContext2 graphicsState, string fontName, FontStyle fontStyle, bool useEmbeddedFont)
    {
        if (useEmbeddedFont)
        {
            return new EmbeddedTrueTypeFont(graphicsState, fontName, fontStyle);
        }
        return new SystemTrueTypeFont(graphicsState, fontName, fontStyle);
    }

    protected int ToGlyphUnits(int value)
    {
        return value * 1000 / metrics.UnitsPerEm();
    }

    [SpecialName]
    public bool IsItalic()
    {
        if ((fontStyle & FontStyle.Italic) != 0)
        {
            return (metrics.Style() & FontStyle.Italic) == 0;
        }
        return false;
    }

    [SpecialName]
    public bool IsBold()
    {
        if ((fontStyle & FontStyle.Bold) != 0)
        {
            return (metrics.Style() & FontStyle.Bold) == 0;
        }
        return false;
    }

    [SpecialName]
    public string DisplayName()
    {
        return displayName;
    }

    [SpecialName]
    public int Descent()
    {
        return -ToGlyphUnits(metrics.Descent());
    }

    [SpecialName]
    public int Ascent()
    {
        return ToGlyphUnits(metrics.Ascent());
    }

    [SpecialName]
    public int CapHeight()
    {
        return ToGlyphUnits(metrics.Weight());
    }

    [SpecialName]
    public int Flags()
    {
        int num = 0;
        num |= 32;
        num |= (((metrics.Style() & FontStyle.Italic) != 0) ? 64 : 0);
        num |= (((metrics.Style() & FontStyle.Bold) != 0) ? 262144 : 0);
        return num;
    }

    [SpecialName]
    public RectangleF BoundingBox()
    {
        return new RectangleF(ToGlyphUnits(metrics.MaxX()), ToGlyphUnits(metrics.MaxY()), ToGlyphUnits(metrics.StemV() - metrics.MaxX()), ToGlyphUnits(metrics.ItalicAngle() - metrics.MaxY()));
    }

    [SpecialName]
    public float ItalicAngle()
    {
        return metrics.PointSize();
    }

    [SpecialName]
    internal override PdfResourceType get_ResourceType()
    {
        return PdfResourceType.Font;
    }
}
#endif

internal abstract class StreamWrapper : Stream
{
    protected Stream innerStream;

    protected StreamWrapper(Stream stream)
    {
        innerStream = stream;
    }

    public override void Flush()
    {
        innerStream.Flush();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return innerStream.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        innerStream.SetLength(value);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return innerStream.Read(buffer, offset, count);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        innerStream.Write(buffer, offset, count);
    }

    public override bool CanRead
    {
        get
        {
            return innerStream.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return innerStream.CanSeek;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return innerStream.CanWrite;
        }
    }

    public override long Length
    {
        get
        {
            return innerStream.Length;
        }
    }

    public override long Position
    {
        get
        {
            return innerStream.Position;
        }
        set
        {
            innerStream.Position = value;
        }
    }
}
