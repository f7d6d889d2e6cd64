/*
 * Plays a GDI+ Metafile through a renderer chosen by metafile type and sends errors to a
 * FontResolver3. Construction normalizes the metafile with PdfMetafile.Normalize. It then picks
 * EmfRecordPlayer2 for WMF or EMF and PdfMetafileRenderer for EMF+ dual or EMF+ only, and hands
 * that renderer the context and the metafile. TryRenderToBitmap enumerates every record through
 * the renderer's callback, and EncodedData and EncodedInfo read the renderer's Tag and State
 * afterwards. Dispose releases the renderer and, when owned, the metafile.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.Graphics;

internal class MetafilePainter : IDisposable
{
    #region Constants

    private const byte ShortLength = 2;

    private const byte IntLength = 4;

    private const int EmfPlusFlag = 1 << 28;

    private const int RecordTypeMask = 0xFF00;

    private const int ObjectTypeMask = 0x6000;

    private const int RecordHeaderLength = 4;

    #endregion

    #region Fields

    private static readonly int intSize;

    /// <summary>
    /// The size of short.
    /// </summary>
    private static readonly int shortSize;

    /// <summary>
    /// The size of float.
    /// In win64, float is 4
    /// </summary>
    private static readonly int floatSize;

    private Metafile playMetafile;

    private MetafileRenderer2 encoder;

    private FontResolver3 reporter;

    private bool disposed;

    /// <summary>
    /// Set only when the incoming metafile is not EMF or EMF+. Dispose then disposes the normalized
    /// metafile; otherwise the metafile is left to the caller.
    /// </summary>
    private bool ownsMetafile;
    #endregion

    #region Properties

    /// <summary>
    /// Gets the recorder.
    /// </summary>
    /// <value>The recorder.</value>
    public FontResolver3 Reporter
    {
        get
        {
            // The renderer's context takes precedence, and the local field is only the fallback.
            if (Encoder.Context == null)
                return reporter;
            else
                return Encoder.Context;
        }
        set
        {
            // When a renderer exists, the value, including null, goes straight to SetContext. The
            // null check and the field apply only when there is no renderer.
            if (this.Encoder != null)
                this.Encoder.SetContext(value);
            else if (value == null)
                throw new ArgumentNullException("value");
            else
                reporter = value;
        }
    }

    /// <summary>
    /// Gets the object of Metafile
    /// </summary>
    /// <value>The metafile.</value>
    /// <returns>Metafile</returns>
    public Metafile MetafileImage
    {
        get
        {
            return playMetafile;
        }
        set
        {
            //check
            InitMetafile(value);
        }
    }
    /// <summary>
    /// Gets the tag of the encoder.
    /// </summary>
    /// <returns></returns>
    public object EncodedData
    {
        get
        {
            return Encoder.Tag;
        }
    }

    /// <summary>
    /// Gets the state of the encoder.
    /// </summary>
    public object EncodedInfo
    {
        get
        {
            return Encoder.State;
        }
    }

    /// <summary>
    /// Gets the recodeManager.
    /// </summary>
    /// <value>The recordManager.</value>
    internal MetafileRenderer2 Encoder
    {
        get
        {
            return encoder;
        }
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes the <see cref="MetafilePainter"/> class.
    /// </summary>
    static MetafilePainter()
    {
        intSize = Marshal.SizeOf(typeof(int));
        shortSize = Marshal.SizeOf(typeof(short));
        floatSize = Marshal.SizeOf(typeof(float));
    }

    private MetafilePainter()
    {
    }

    public MetafilePainter(FontResolver3 recorder, Metafile metafile)
        : this()
    {
        if (metafile == null)
        {
            throw new ArgumentNullException("metafile");
        }

        InitMetafile(metafile);
        // Runs after InitMetafile, so the new renderer already exists and the recorder reaches it
        // through SetContext rather than being stored in the field.
        Reporter = recorder;
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Convert internal metafile record into GDI DC calls
    /// </summary>
    /// <returns></returns>
    public bool TryRenderToBitmap()
    {
        bool succeeded = true;
        RectangleF destRect =
                new RectangleF(0, 0, MetafileImage.Width, MetafileImage.Height);
        Bitmap image = null;
        Graphics graphics = null;
        try
        {
            // The 1x1 bitmap only supplies a Graphics to enumerate with. Each record goes to
            // Encoder.Callback, the bitmap is thrown away, and destRect contributes only its
            // origin (0,0).
            image = new Bitmap(1, 1);
            graphics = Graphics.FromImage(image);
            graphics.EnumerateMetafile(MetafileImage,
                destRect.Location, Encoder.Callback);
        }
        catch (Exception ex)
        {
            // Any exception during enumeration is reported to Reporter and becomes a false result
            // instead of propagating.
            succeeded = false;
            Reporter.HandleException(ex);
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

        return succeeded;
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    public void Dispose()
    {
        // Repeated calls return here, so Release and the metafile's Dispose run at most once.
        if (disposed)
        {
            return;
        }

        if (encoder != null)
        {
            encoder.Release();
            encoder = null;
        }

        if (ownsMetafile && playMetafile != null)
        {
            playMetafile.Dispose();
        }
        // The reference is dropped even when the caller owns the metafile.
        playMetafile = null;
        disposed = true;
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Checks the metafile object and sets the sizeF if needed
    /// </summary>
    /// <param name="metafile"></param>
    private void InitMetafile(Metafile metafile)
    {
        if (metafile == null)
        {
            throw new System.ArgumentNullException("metafile");
        }
        // Passing the metafile already held keeps the current renderer. The comparison is against
        // the normalized instance stored in playMetafile.
        if (object.ReferenceEquals(playMetafile, metafile))
        {
            return;
        }
        if (!metafile.GetMetafileHeader().IsEmfOrEmfPlus())
        {
            ownsMetafile = true;
        }


        playMetafile = PdfMetafile.Normalize(metafile);
        // The horizontal and vertical resolutions are carried as the width and height of a SizeF.
        SizeF sizeF = new SizeF(playMetafile.HorizontalResolution, playMetafile.VerticalResolution);
        MetafileHeader header = playMetafile.GetMetafileHeader();
        InitMetafile(header, sizeF);
    }
    private void InitMetafile(MetafileHeader metafileHeader, SizeF sizeF)
    {
        if (metafileHeader == null)
        {
            throw new ArgumentNullException("metafileHeader");
        }

        // Any type not listed here leaves the previous renderer in place.
        switch (metafileHeader.Type)
        {
            case MetafileType.Wmf:
                encoder = new EmfRecordPlayer2(MetafileType.Wmf, sizeF);
                break;
            case MetafileType.EmfPlusDual:
                encoder = new PdfMetafileRenderer(MetafileType.EmfPlusDual, sizeF);
                break;
            case MetafileType.Emf:
                encoder = new EmfRecordPlayer2(MetafileType.Emf, sizeF);
                break;
            case MetafileType.EmfPlusOnly:
                encoder = new PdfMetafileRenderer(MetafileType.EmfPlusOnly, sizeF);
                break;
        }

        // Inside the constructor this runs before the recorder is assigned. The context passed
        // here therefore comes from the new renderer or from an earlier field value, and the
        // metafile is attached only after it.
        if (Reporter != null)
        {
            Encoder.SetContext(Reporter);
        }
        Encoder.SetMetafileImage(MetafileImage);
    }
    #endregion
}
