using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;


// Part of the small PDF writer of 062 (ContentStreamWriter/PdfDocument2), which nothing constructs: not built (LanvoDex.Front.props).
#if LANVODEX_062_SMALL_WRITER
internal abstract class PdfPattern : PdfResourceObject
{
    protected PdfContentStream content;

    protected PdfPainter painter;

    private Matrix pageTransform;

    protected abstract int PaintType { get; }

    protected abstract System.Drawing.Drawing2D.Matrix PatternMatrix { get; }

    internal PdfPattern(FontContext2 context)
        : base(context, false)
    {
        this.content = new PdfContentStream(context);

        this.painter = new PdfPainter(this.owner, this.content, this);
        this.pageTransform = this.owner.FontCache().GetGraphicsState().GetTransform().Clone();
    }

    internal override void WriteBody(CrossReferenceWriter writer)
    {
        writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
        writer.WriteInteger(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), this.PaintType);
    }

    internal static PdfPattern Create(PsBrush brush, FontContext2 context)
    {
        PsTextureBrush textureBrush = brush as PsTextureBrush;
        if (textureBrush != null)
        {
            return new PdfTilingPattern(context, textureBrush);
        }
        PsHatchBrush hatchBrush = brush as PsHatchBrush;
        if (hatchBrush != null)
        {
            return new PdfTilingPattern(context, hatchBrush);
        }
        return null;
    }

    protected void WriteMatrix(CrossReferenceWriter writer)
    {
        Matrix matrix = null;
        if (this.PatternMatrix == null)
        {
            float scale = (float)Units.PixelsToPoints(1.0);
            matrix = new Matrix(scale, 0f, 0f, scale, 0f, 0f);
        }
        else
        {
            matrix = this.PatternMatrix.Clone();
            matrix.Multiply(this.pageTransform, MatrixOrder.Append);
        }
        writer.WriteFormat(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0), (object)PdfStreamWriter.FormatReals(matrix.Elements));
    }

    internal override LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType ResourceType
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Pattern;
        }
    }
}

internal class PdfTilingPattern : PdfPattern
{
    private const int ColoredPaintType = 1;

    private const int ConstantSpacingTiling = 2;

    private readonly PdfDrawable drawable;

    private readonly Matrix patternMatrix;

    internal PdfTilingPattern(FontContext2 context, PsTextureBrush brush)
        : base(context)
    {
        Bitmap bitmap = new Bitmap(new MemoryStream(brush.GetImageData()));
        this.drawable = new BitmapDrawable(bitmap);

        this.patternMatrix = brush.GetTransform().ToMatrix();
    }

    internal PdfTilingPattern(FontContext2 context, PsHatchBrush brush)
        : base(context)
    {
        HatchBrush hatchBrush = new HatchBrush(brush.GetHatchStyle(), brush.GetForegroundBrush().ToColor(), brush.GetBackgroundBrush().ToColor());
        this.drawable = new HatchDrawable(hatchBrush);
    }

    internal override void WriteBody(CrossReferenceWriter writer)
    {
        base.WriteBody(writer);
        writer.WriteInteger(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14), 1);
        writer.WriteInteger(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14), 2);
        writer.WriteRectangle(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14), new RectangleF(0f, 0f, (float)this.drawable.GetWidth(), (float)this.drawable.GetHeight()));
        writer.WriteInteger(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14), this.drawable.GetWidth());
        writer.WriteInteger(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14), this.drawable.GetHeight());
        writer.WriteRaw(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
        writer.WriteDelimiter();
        this.content.WriteResources(writer);
        writer.WriteSeparator();
        this.WriteMatrix(writer);
    }

    public override void Write(CrossReferenceWriter writer)
    {
        LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore compression = this.owner.Catalog().GetImageCompression();

        this.painter.DrawDrawable(this.drawable, PointF.Empty, new SizeF(this.drawable.GetWidth(), this.drawable.GetHeight()));
        base.Write(writer);
        this.content.Write(writer);
        this.owner.Catalog().SetImageCompression(compression);
    }

    protected override int PaintType
    {
        get
        {
            return 1;
        }
    }

    protected override System.Drawing.Drawing2D.Matrix PatternMatrix
    {
        get
        {
            return this.patternMatrix;
        }
    }
}
#endif

internal class ObjectTable2
{
    private const int StockHandleFlag = int.MinValue;

    private const int MaxStockIndex = 19;

    private readonly bool usesHandles;

    private int nextHandle;

    private readonly Hashtable objects = new Hashtable();

    internal ObjectTable2(bool usesHandles)
    {
        this.usesHandles = usesHandles;
    }

    internal GdiObject this[int handle]
    {
        get
        {
            return (GdiObject)this.objects[handle];
        }
    }

    // The metafile renderers (062 RenderContext, BoundsCalculator2) read the table by GetObject(index): the indexer above.
    internal GdiObject GetObject(int handle)
    {
        return this[handle];
    }

    internal void Add(GdiObject gdiObject)
    {
        int handle;
        if (this.usesHandles)
        {
            if (this.objects.Count > MaxStockIndex)
            {
                handle = gdiObject.Handle();
            }
            else
            {
                int current = this.nextHandle;
                this.nextHandle = current + 1;
                handle = current;
                handle |= StockHandleFlag;
                gdiObject.SetHandle(handle);
            }
        }
        else if (gdiObject != null)
        {
            handle = this.FindFreeSlot();
        }
        else
        {
            int current = this.nextHandle;
            this.nextHandle = current + 1;
            handle = current;
        }
        this.objects[handle] = gdiObject;
    }

    internal void Remove(int handle)
    {
        if (this.usesHandles)
        {
            if ((handle & StockHandleFlag) != StockHandleFlag)
            {
                this.objects.Remove(handle);
            }

            return;
        }
        this.objects[handle] = null;
    }

    private int FindFreeSlot()
    {
        for (int index = 0; index < this.objects.Count; index++)
        {
            if (!this.objects.ContainsKey(index))
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            }
            if (this.objects[index] == null)
            {
                return index;
            }
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
    }

    public void PadTo(int count)
    {
        for (uint index = 0u; index < count; index++)
        {
            this.Add(null);
        }
    }

    private void AddBrush(ArgbColor color)
    {
        GdiBrushObject brush = new GdiBrushObject();
        if (!ArgbColor.Equality(color, ArgbColor.PredefinedColor142))
        {
            brush.SetBackgroundColor(color);
        }
        else
        {
            brush.SetBrushStyle(GdiBrushStyle.Null);
        }
        this.Add(brush);
    }

    private void AddPen(ArgbColor color)
    {
        GdiPenObject pen = new GdiPenObject();
        if (!ArgbColor.Equality(color, ArgbColor.PredefinedColor142))
        {
            pen.SetBrush(color);
        }
        else
        {
            pen.SetPenStyle(GdiPenStyle.Null);
        }
        this.Add(pen);
    }

    private void AddFont(string faceName)
    {
        FontObject font = new FontObject();
        font.FaceName(faceName);
        this.Add(font);
    }

    private void AddPlaceholder()
    {
        GdiPlaceholderObject placeholder = new GdiPlaceholderObject();
        this.Add(placeholder);
    }

    public void InitializeDefaults()
    {
            this.AddBrush(ArgbColor.PredefinedColor137);
            this.AddBrush(ArgbColor.PredefinedColor008);
            this.AddBrush(ArgbColor.PredefinedColor050);
            this.AddBrush(new ArgbColor(64, 64, 64));
            this.AddBrush(ArgbColor.PredefinedColor008);
            this.AddBrush(ArgbColor.PredefinedColor142);
            this.AddPen(ArgbColor.PredefinedColor137);
            this.AddPen(ArgbColor.PredefinedColor008);
            this.AddPen(ArgbColor.PredefinedColor142);
            this.AddPen(ArgbColor.PredefinedColor142);
            this.AddFont(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
            this.AddFont(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
            this.AddFont(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
            this.AddFont(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
            this.AddFont(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
            this.Add(new PaletteObject());
            this.AddFont(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
            this.AddFont(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
            this.AddPlaceholder();
            this.AddPlaceholder();
    }
}

// Part of the small PDF writer of 062 (ContentStreamWriter/PdfDocument2), which nothing constructs: not built (LanvoDex.Front.props).
#if LANVODEX_062_SMALL_WRITER
internal class XmpMetadata2 : PdfObject2
{
    private string creator;

    private string title;

    private byte[] buffer;

    private MemoryStream stream;

    private DateTime modificationDate;

    public XmpMetadata2(FontContext2 context, DateTime modificationDate, string title, string creator)
        : base(context)
    {
        this.modificationDate = modificationDate;
        this.title = title;
        this.creator = creator;
        this.buffer = new byte[1500];
        this.stream = new MemoryStream(this.buffer);
        this.stream.Position = 0L;
        if (modificationDate != DateTime.MinValue)
        {
            string text = LanvoDex.Actions.PdfNamedAction.DecryptString("", 12);
            this.stream.Write(Encoding.ASCII.GetBytes(text), 0, text.Length);
            this.stream.WriteByte(239);
            this.stream.WriteByte(187);
            this.stream.WriteByte(191);
            text = LanvoDex.Actions.PdfNamedAction.DecryptString("", 12);
            text += LanvoDex.Actions.PdfNamedAction.DecryptString("", 12);
            text += LanvoDex.Actions.PdfNamedAction.DecryptString("", 12);
            text += LanvoDex.Actions.PdfNamedAction.DecryptString("", 12);
            text += LanvoDex.Actions.PdfNamedAction.DecryptString("", 12);
            text += LanvoDex.Actions.PdfNamedAction.DecryptString("", 12);
            text += LanvoDex.Actions.PdfNamedAction.DecryptString("", 12);
            text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), PdfStreamWriter.FormatLongDate(this.modificationDate));
            text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), this.title);
            text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), this.creator);
            this.stream.Write(Encoding.ASCII.GetBytes(text), 0, text.Length);
        }
    }

    public DateTime ModificationDate
    {
        get
        {
            return this.modificationDate;
        }
        set
        {
            this.modificationDate = value;
        }
    }

    internal string Title
    {
        get
        {
            return this.title;
        }
        set
        {
            this.title = value;
        }
    }

    internal string Creator
    {
        get
        {
            return this.creator;
        }
        set
        {
            this.creator = value;
        }
    }

    public override void Write(CrossReferenceWriter writer)
    {
        writer.RecordObjectOffset(this);
        writer.WriteDelimiter();
        writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        writer.WriteNumber(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), (float)this.stream.Position);
        writer.WriteSeparator();
        writer.WriteRaw(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        writer.WriteBytes(this.buffer, 0, (int)this.stream.Position);
        writer.WriteRaw(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        writer.WriteXrefHeader();
    }
}
#endif
