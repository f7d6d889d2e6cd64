/*
 * Replays a metafile's records into a recorder that targets a PDF graphics adapter. The
 * constructor first sets the metafile, which for EMF or EMF+ input converts it and builds a
 * recorder matched to its type, then attaches the canvas. TryRender enumerates the stored metafile
 * and feeds each record to the recorder's callback. The canvas lives in the recorder's context
 * once a recorder exists, and in a local field otherwise.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class MetafilePainter : IDisposable
{
    private Metafile metafile;
    private MetafileRecorder drawer;
    private PdfGraphicsAdapter canvas;
    private bool disposed;
    /// <summary>
    /// Set when the supplied metafile's header is not EMF or EMF+; in that case no recorder is
    /// built.
    /// </summary>
    private bool notEmf;

    private MetafilePainter()
    {
    }

    public MetafilePainter(PdfGraphicsAdapter canvas, Metafile metafile) : this()
    {
        if (metafile == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
        }
        // The metafile is set before the canvas, so SetCanvas can hand the canvas to the freshly
        // created recorder.
        this.SetMetafile(metafile);
        this.SetCanvas(canvas);
    }

    public void Dispose()
    {
        if (!this.disposed)
        {
            if (this.drawer != null)
            {
                this.drawer.Reset();
                this.drawer = null;
            }
            // The metafile is disposed here only when the notEmf flag is set.
            if (this.notEmf && (this.metafile != null))
            {
                this.metafile.Dispose();
            }
            this.metafile = null;
            this.disposed = true;
        }
    }

    public bool TryRender()
    {
        bool flag = true;
        // Enumeration starts at the origin of a rectangle sized from the metafile's own width and
        // height.
        RectangleF bounds = new RectangleF(0f, 0f, (float) this.GetMetafile().Width, (float) this.GetMetafile().Height);
        Bitmap image = null;
        Graphics graphics = null;
        try
        {
            // The 1x1 bitmap exists only to provide a Graphics for EnumerateMetafile; records go
            // to the recorder's callback, not to the bitmap.
            image = new Bitmap(1, 1);
            graphics = Graphics.FromImage(image);
            graphics.EnumerateMetafile(this.GetMetafile(), bounds.Location, this.GetDrawer().Callback);
        }
        catch (Exception exception)
        {
            // Any failure is passed to the current canvas's handler and turned into a false return
            // instead of propagating.
            flag = false;
            this.Canvas.HandleException(exception);
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
                graphics = null;
            }
            if (image != null)
            {
                image.Dispose();
                image = null;
            }
        }
        return flag;
    }

    private void SetMetafile(Metafile metafile)
    {
        if (metafile == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 14));
        }
        // Passing the instance already held does nothing.
        if (this.metafile != metafile)
        {
            MetafileHeader header = metafile.GetMetafileHeader();
            if (header.IsEmfOrEmfPlus())
            {
                // The converted metafile replaces the input, so its resolution and header must be
                // read again from the new object.
                this.metafile = PdfMetafile.ToEmf(metafile);
                SizeF a = new SizeF(this.metafile.HorizontalResolution, this.metafile.VerticalResolution);
                header = this.metafile.GetMetafileHeader();
                this.CreateDrawer(header, a);
            }
            else
            {
                this.notEmf = true;
            }
        }
    }

    private void CreateDrawer(MetafileHeader header, SizeF resolution)
    {
        if (header == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 7));
        }
        // Both GDI types use GdiMetafileCanvas and both EMF+ types use MetafileCanvas; any other
        // type leaves the recorder unchanged.
        switch (header.Type)
        {
            case MetafileType.Wmf:
                this.drawer = new GdiMetafileCanvas(MetafileType.Wmf, resolution);
                break;

            case MetafileType.Emf:
                this.drawer = new GdiMetafileCanvas(MetafileType.Emf, resolution);
                break;

            case MetafileType.EmfPlusOnly:
                this.drawer = new MetafileCanvas(MetafileType.EmfPlusOnly, resolution);
                break;

            case MetafileType.EmfPlusDual:
                this.drawer = new MetafileCanvas(MetafileType.EmfPlusDual, resolution);
                break;
        }
        // During construction the canvas field is still unset, so unless the recorder already has
        // a context, it receives the metafile image instead.
        if (this.Canvas != null)
        {
            this.GetDrawer().Context = this.Canvas;
        }
        else
        {
            this.GetDrawer().MetafileImage = this.GetMetafile();
        }
    }

    public Metafile GetMetafile()
    {
        return this.metafile;
    }

    public void AssignMetafile(Metafile metafile)
    {
        this.SetMetafile(metafile);
    }

    internal MetafileRecorder GetDrawer()
    {
        return this.drawer;
    }

    public PdfGraphicsAdapter Canvas
    {
        get
        {
            // The recorder's context takes precedence, with the field as the fallback.
            if (this.GetDrawer().Context != null)
            {
                return this.GetDrawer().Context;
            }
            return this.canvas;
        }
    }

    public void SetCanvas(PdfGraphicsAdapter canvas)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
        }
        // Without a recorder the canvas is kept in the field until Canvas reads it.
        if (this.GetDrawer() != null)
        {
            this.GetDrawer().Context = canvas;
        }
        else
        {
            this.canvas = canvas;
        }
    }

    public object GetDrawerInfo()
    {
        return this.GetDrawer().Payload;
    }

    public object GetDrawerTag()
    {
        return this.GetDrawer().Tag;
    }
}
