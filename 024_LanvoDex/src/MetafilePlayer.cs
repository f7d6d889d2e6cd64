/*
 * Replays a GDI+ Metafile through a recorder chosen by the metafile's type and sends output and
 * errors to a RenderSink. Loading normalizes the metafile and flags input that is not EMF or EMF+
 * as converted. It then builds the recorder and passes on any sink it already holds. SetSink keeps
 * the sink in a field until a recorder exists and hands it to the recorder after that. TryPlay
 * enumerates the records on a throwaway Graphics and feeds them to the recorder's callback.
 * Dispose releases the recorder and disposes the held metafile only when the input was converted.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class MetafilePlayer : IDisposable
{
    #region 字段
    private const byte ShortAlignment = 2;
    private const byte IntAlignment = 4;
    private const int EmfPlusFlag = 268435456;
    private const int HighByteMask = 65280;
    private const int TypeBitsMask = 24576;
    private const int RecordHeaderSize = 4;
    private static readonly int IntSize;
    private static readonly int ShortSize;
    private static readonly int FloatSize;
    private Metafile metafile;
    private RenderBase recorder;
    private RenderSink sink;
    private bool disposed;
    private bool isConverted;

    #endregion


    #region 属性
    public RenderSink Sink
    {
        get
        {
            // Once the recorder has a sink, that sink wins; the field only covers a sink assigned
            // before any recorder existed.
            return this.GetRecorder().GetSink() != null ? this.GetRecorder().GetSink() : this.sink;
        }
    }
    #endregion


    #region 构造函数
    static MetafilePlayer()
    {
        IntSize = Marshal.SizeOf(typeof(int));
        ShortSize = Marshal.SizeOf(typeof(short));
        FloatSize = Marshal.SizeOf(typeof(float));
    }
    private MetafilePlayer() { }
    public MetafilePlayer(RenderSink sink, Metafile metafile) : this()
    {
        if (metafile == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        LoadMetafile(metafile);
        SetSink(sink);
    }
    #endregion


    #region 销毁
    public void Dispose()
    {
        if (disposed)
        {
            return;
        }
        if (recorder != null)
        {
            recorder.Release();
            recorder = null;
        }
        // Only a metafile produced from non-EMF input is disposed here; otherwise the reference is
        // simply dropped.
        if (isConverted && metafile != null)
        {
            metafile.Dispose();
        }
        metafile = null;
        disposed = true;
    }
    #endregion


    #region 方法
    public void SetSink(RenderSink value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        // Without a recorder the sink is held in the field, and CreateRecorder later pushes it to
        // the new recorder.
        if (this.GetRecorder() == null)
        {
            this.sink = value;
            return;
        }
        this.GetRecorder().SetSink(value);
    }
    public Metafile GetMetafile()
    {
        return this.metafile;
    }
    public void SetMetafile(Metafile value)
    {
        LoadMetafile(value);
    }
    public object GetRecorderData()
    {
        return this.GetRecorder().GetData();
    }
    public object GetRecorderState()
    {
        return this.GetRecorder().GetState();
    }
    internal RenderBase GetRecorder()
    {
        return this.recorder;
    }
    public bool TryPlay()
    {
        bool result = true;
        // Width and Height are the metafile's pixel size, but only the top-left origin of these
        // bounds goes to EnumerateMetafile.
        RectangleF bounds = new RectangleF(0f, 0f, GetMetafile().Width, GetMetafile().Height);
        Bitmap bitmap = null;
        Graphics graphics = null;
        try
        {
            try
            {
                // The 1x1 bitmap only supplies a Graphics to enumerate on; each record is handed
                // to the recorder's play callback.
                bitmap = new Bitmap(1, 1);
                graphics = Graphics.FromImage(bitmap);
                graphics.EnumerateMetafile(GetMetafile(), bounds.Location, this.GetRecorder().GetPlayCallback());
            }
            catch (Exception ex)
            {
                // Any failure during enumeration is reported to the sink and becomes a false
                // result instead of propagating.
                result = false;
                this.Sink.OnError(ex);
            }
        }
        finally
        {
            // The finally block runs on success and failure alike, disposing the Graphics before
            // the bitmap it was created from.
            if (graphics != null)
            {
                graphics.Dispose();
                graphics = null;
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }
        }
        return result;
    }
    private void LoadMetafile(Metafile value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        // Passing the instance already loaded returns early, so the recorder is not rebuilt.
        if (this.metafile == value)
        {
            return;
        }
        MetafileHeader header = value.GetMetafileHeader();
        // Input that is neither EMF nor EMF+ is flagged so that Dispose disposes the normalized
        // metafile kept in its place.
        if (!header.IsEmfOrEmfPlus())
        {
            this.isConverted = true;
        }
        this.metafile = LanvoDex.Graphics.PdfMetafile.Normalize(value);
        // Resolution and header come from the normalized metafile, not the input, so the recorder
        // matches what TryPlay will enumerate.
        SizeF resolution = new SizeF(this.metafile.HorizontalResolution, this.metafile.VerticalResolution);
        header = this.metafile.GetMetafileHeader();
        this.CreateRecorder(header, resolution);
    }
    private void CreateRecorder(MetafileHeader header, SizeF resolution)
    {
        if (header == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        // WMF and EMF map to the EMF writer and both EMF+ kinds to the EMF+ writer; any other type
        // leaves recorder as it was.
        switch (header.Type)
        {
            case MetafileType.Wmf:
                recorder = new EmfMetafileWriter(MetafileType.Wmf, resolution);
                break;
            case MetafileType.Emf:
                recorder = new EmfMetafileWriter(MetafileType.Emf, resolution);
                break;
            case MetafileType.EmfPlusOnly:
                recorder = new EmfPlusMetafileWriter(MetafileType.EmfPlusOnly, resolution);
                break;
            case MetafileType.EmfPlusDual:
                recorder = new EmfPlusMetafileWriter(MetafileType.EmfPlusDual, resolution);
                break;
        }
        // Sink is read after the switch, so it asks the new recorder first and falls back to the
        // field set before construction finished.
        if (this.Sink != null)
        {
            this.GetRecorder().SetSink(this.Sink);
        }
        this.GetRecorder().SetMetafile(this.GetMetafile());
    }
    #endregion
}
