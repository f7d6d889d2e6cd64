/*
 * Wraps a Metafile and replays its records through a GraphicsRendererBase picked from the metafile
 * type. LoadMetafile passes the input through PdfMetafile.ajia and reads the result's header and
 * resolution. CreateEncoder then builds an EmfRecordPlayer for WMF or EMF, or a MetafilePlayer for
 * the two EMF+ kinds, and hands it the logger and image. TryRender feeds the records to the
 * encoder's EnumerateProc.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class MetafileRenderer : IDisposable
{
    private Metafile image;
    private GraphicsRendererBase encoder;
    private ErrorLogger logger = null;
    private bool disposed;
    /// <summary>
    /// Set only when the input is not EMF or EMF+; Dispose disposes the held image only when this
    /// is true.
    /// </summary>
    private bool ownsImage;

    public ErrorLogger Logger
    {
        get
        {
            return Encoder.Context ?? logger;
        }
    }

    public void SetLogger(ErrorLogger value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("");
        }

        // Once an encoder exists, the logger is stored only in its Context, so the local field
        // keeps its earlier value.
        if (Encoder != null)
        {
            Encoder.Context = value;
            return;
        }

        logger = value;
    }

    public Metafile Image
    {
        get
        {
            return image;
        }
    }

    public void SetImage(Metafile value)
    {
        LoadMetafile(value);
    }

    public object EncoderData
    {
        get
        {
            return Encoder.UserData;
        }
    }

    public object EncoderInfo
    {
        get
        {
            return Encoder.SecondaryData;
        }
    }

    internal GraphicsRendererBase Encoder => encoder;

    private MetafileRenderer()
    {
    }

    public MetafileRenderer(ErrorLogger canvas, Metafile metafile)
        : this()
    {
        if (metafile == null)
        {
            throw new ArgumentNullException("");
        }

        // Loading first creates the encoder, so the SetLogger call after it stores the logger in
        // the encoder's Context.
        LoadMetafile(metafile);
        SetLogger(canvas);
    }

    public void Dispose()
    {
        if (!disposed)
        {
            if (encoder != null)
            {
                encoder.Reset();
                encoder = null;
            }

            if (ownsImage && image != null)
            {
                image.Dispose();
            }

            image = null;
            disposed = true;
        }
    }

    public bool TryRender()
    {
        bool result = true;
        RectangleF bounds = new RectangleF(0f, 0f, Image.Width, Image.Height);
        try
        {
            // The 1×1 bitmap only supplies a Graphics for EnumerateMetafile and is disposed
            // afterwards, so nothing drawn on it is kept.
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // bounds.Location is always (0,0), so the records are enumerated at the origin
                    // and the width and height are not used.
                    graphics.EnumerateMetafile(Image, bounds.Location, Encoder.EnumerateProc);
                }
            }
        }
        catch (Exception ex)
        {
            result = false;
            Logger.nsw(ex);
        }

        return result;
    }

    private void LoadMetafile(Metafile metafile)
    {
        if (metafile == null)
        {
            throw new ArgumentNullException("");
        }

        // Passing the instance already held skips the reload and keeps the current encoder.
        if (!object.ReferenceEquals(image, metafile))
        {
            MetafileHeader header = metafile.GetMetafileHeader();
            if (!header.IsEmfOrEmfPlus())
            {
                ownsImage = true;
            }

            image = LanvoDex.Graphics.PdfMetafile.ajia(metafile);
            SizeF resolution = new SizeF(image.HorizontalResolution, image.VerticalResolution);
            // The header is read again from the converted image, so the encoder type and
            // resolution follow what ajia returned, not the input.
            header = image.GetMetafileHeader();
            CreateEncoder(header, resolution);
        }
    }

    private void CreateEncoder(MetafileHeader header, SizeF resolution)
    {
        if (header == null)
        {
            throw new ArgumentNullException("");
        }

        switch (header.Type)
        {
            case MetafileType.Wmf:
                encoder = new EmfRecordPlayer(MetafileType.Wmf, resolution);
                break;
            case MetafileType.Emf:
                encoder = new EmfRecordPlayer(MetafileType.Emf, resolution);
                break;
            case MetafileType.EmfPlusOnly:
                encoder = new MetafilePlayer(MetafileType.EmfPlusOnly, resolution);
                break;
            case MetafileType.EmfPlusDual:
                encoder = new MetafilePlayer(MetafileType.EmfPlusDual, resolution);
                break;
        }

        // Logger reads Encoder.Context first, then the local field, and copies whichever it finds
        // into the new encoder.
        if (Logger != null)
        {
            Encoder.Context = Logger;
        }

        Encoder.MetafileImage = Image;
    }
}
