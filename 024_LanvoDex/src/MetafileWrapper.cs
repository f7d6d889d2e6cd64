/*
 * Wraps a GDI+ metafile and a record handler so the metafile's records can be enumerated and
 * passed to that handler. Loading a metafile stores the result of PdfMetafile.awrs and builds a
 * handler chosen by the header's metafile type and the stored metafile's resolution. The
 * constructor must load the metafile before setting the fallback target, because the target is
 * then written into the handler's context rather than the private field. TryEnumerateMetafile
 * drives enumeration through the handler's callback and reports failures to that target. Dispose
 * releases the handler, and releases the metafile only when the wrapper owns it.
 */
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class MetafileWrapper : IDisposable
{
    private const byte WordSize = 2;
    private const byte DWordSize = 4;
    private const int RecordFlag = 268435456;
    private const int HighByteMask = 65280;
    private const int TypeMask = 24576;
    private const int HeaderSize = 4;
    private static readonly int IntSize;
    private static readonly int ShortSize;
    private static readonly int FloatSize;
    private Metafile metafile;
    private MetafileRenderer2 handler;
    private CanvasOptions fallbackTarget;
    private bool disposed;
    private bool ownsMetafile;

    /// <summary>
    /// The handler's context takes priority; the field is only read when the handler has no
    /// context.
    /// </summary>
    public CanvasOptions GetFallbackTarget()
    {
        if (this.GetHandler().Context() == null)
        {
            return this.fallbackTarget;
        }
        return this.GetHandler().Context();
    }

    public void SetFallbackTarget(CanvasOptions value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("PdfAppearance_ArgumentNull_PdfTemplate");
        }
        // Once a handler exists, the value goes only to the handler's context, so the field keeps
        // its old value.
        if (this.GetHandler() == null)
        {
            this.fallbackTarget = value;
        }
        else
        {
            this.GetHandler().Context(value);
        }
    }

    public Metafile GetMetafile()
    {
        return this.metafile;
    }

    public void SetMetafile(Metafile value)
    {
        this.LoadMetafile(value);
    }

    public object GetHandlerState()
    {
        return this.GetHandler().Tag();
    }

    public object GetHandlerData()
    {
        return this.GetHandler().UserData();
    }

    internal MetafileRenderer2 GetHandler()
    {
        return this.handler;
    }

    static MetafileWrapper()
    {
        // On standard platforms these are 4, 2 and 4 bytes.
        MetafileWrapper.IntSize = Marshal.SizeOf(typeof(int));
        MetafileWrapper.ShortSize = Marshal.SizeOf(typeof(short));
        MetafileWrapper.FloatSize = Marshal.SizeOf(typeof(float));
    }

    private MetafileWrapper()
    {
    }

    public MetafileWrapper(CanvasOptions target, Metafile metafile) : this()
    {
        if (metafile == null)
        {
            throw new ArgumentNullException("PdfMetafile_MetaNull");
        }
        this.LoadMetafile(metafile);
        this.SetFallbackTarget(target);
    }

    public void Dispose()
    {
        // The flag makes repeated calls return without effect.
        if (this.disposed)
        {
            return;
        }
        if (this.handler != null)
        {
            this.handler.__n6b51d431df5d7f141cbececc();
            this.handler = null;
        }
        // Only metafiles flagged as owned in LoadMetafile are disposed here, so caller-supplied
        // EMF objects stay usable.
        if (this.ownsMetafile && this.metafile != null)
        {
            this.metafile.Dispose();
        }
        this.metafile = null;
        this.disposed = true;
    }

    public bool TryEnumerateMetafile()
    {
        bool result = true;
        // Only Location, which is the origin (0,0), is passed on; the width and height are not
        // used further.
        RectangleF rectangle_ = new RectangleF(0f, 0f, this.GetMetafile().Width, this.GetMetafile().Height);
        Bitmap bitmap = null;
        Graphics graphics = null;
        try
        {
            // A 1x1 bitmap is enough because the Graphics only drives enumeration through the
            // handler's callback.
            bitmap = new Bitmap(1, 1);
            graphics = Graphics.FromImage(bitmap);
            graphics.EnumerateMetafile(this.GetMetafile(), rectangle_.Location, this.GetHandler().EnumerateProc());
        }
        catch (Exception exception)
        {
            result = false;
            // Any exception from enumeration or the callback is passed to the current target, and
            // the method returns false instead of throwing.
            this.GetFallbackTarget().xol(exception);
        }
        finally
        {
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
            throw new ArgumentNullException("PdfMetafile_MetaNull");
        }
        // Reassigning the same instance returns early, so the handler is not rebuilt.
        if (this.metafile == value)
        {
            return;
        }
        MetafileHeader metafileHeader_ = value.GetMetafileHeader();
        // A source that is not EMF or EMF+ marks the wrapper as owner; the flag is never cleared
        // here.
        if (!metafileHeader_.IsEmfOrEmfPlus())
        {
            this.ownsMetafile = true;
        }
        this.metafile = PdfMetafile.awrs(value);
        SizeF sizeF_ = new SizeF(this.metafile.HorizontalResolution, this.metafile.VerticalResolution);
        // The header is read again from the stored metafile, so the handler's type comes from the
        // converted object, not from the input.
        metafileHeader_ = this.metafile.GetMetafileHeader();
        this.CreateHandler(metafileHeader_, sizeF_);
    }

    private void CreateHandler(MetafileHeader header, SizeF dpi)
    {
        if (header == null)
        {
            throw new ArgumentNullException("header");
        }
        // WMF and EMF get a DeviceCoordinateMapper, and both EMF+ kinds get a MetafileRenderer,
        // each given its metafile type and the resolution.
        switch (header.Type)
        {
            case MetafileType.Wmf:
                this.handler = new DeviceCoordinateMapper(MetafileType.Wmf, dpi);
                break;
            case MetafileType.Emf:
                this.handler = new DeviceCoordinateMapper(MetafileType.Emf, dpi);
                break;
            case MetafileType.EmfPlusOnly:
                this.handler = new MetafileRenderer(MetafileType.EmfPlusOnly, dpi);
                break;
            case MetafileType.EmfPlusDual:
                this.handler = new MetafileRenderer(MetafileType.EmfPlusDual, dpi);
                break;
        }
        // An existing target is copied into the new handler so that reloading a metafile keeps the
        // same context.
        if (this.GetFallbackTarget() != null)
        {
            this.GetHandler().Context(this.GetFallbackTarget());
        }
        this.GetHandler().Output(this.GetMetafile());
    }
}
