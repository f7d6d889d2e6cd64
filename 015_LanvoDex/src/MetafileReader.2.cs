/*
 * Wraps a GDI+ Metafile for record-by-record playback. Setting a metafile converts it through
 * PdfMetafile.ToEmf, reads the converted header, creates a player suited to its type and loads
 * that player with the converted metafile. Play enumerates the records onto a throwaway 1x1 bitmap
 * so that each one reaches the player's enumerate callback, and it reports exceptions to the
 * handler. The handler is kept in a field until a player exists and is handed to the player
 * afterwards, which is why the constructor sets the metafile first and the handler second. Dispose
 * closes the player and releases the metafile only when this reader owns it.
 */
using System;
using System.Runtime.InteropServices;

internal class MetafileReader : IDisposable
{
    private const Byte FlagTwo = 2;
    private const Byte FlagFour = 4;
    private const Int32 HighBitMarker = 0x10000000;
    private const Int32 HighByteMask = 0xff00;
    private const Int32 ReservedMask = 0x6000;
    private const Int32 WordSize = 4;

    /// <summary>
    /// Byte sizes of Int32, Int16 and Single as reported by Marshal.SizeOf, filled once by the
    /// static constructor.
    /// </summary>
    private static readonly Int32 IntSize;
    private static readonly Int32 ShortSize;
    private static readonly Int32 FloatSize;

    private System.Drawing.Imaging.Metafile metafile;
    private MetafilePlayer player;
    private MetafileHandler handler;
    private Boolean disposed;
    /// <summary>
    /// Set to true when the metafile came from a source that is not EMF or EMF+, which tells
    /// Dispose to dispose the stored metafile.
    /// </summary>
    private Boolean ownsMetafile;

    public MetafileHandler Handler
    {
        get
        {
            // The player's handler wins when it has one; the field serves only as a fallback.
            if (Player.GetHandler() == null)
            {
                return handler;
            }

            return Player.GetHandler();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(
                    LanvoDex.Actions.PdfNamedAction.DecodeString(", ", 12));
            }

            // Before a player exists the handler is held in the field, and CreatePlayer passes it
            // on once the player is built.
            if (Player == null)
            {
                handler = value;
                return;
            }

            Player.SetHandler(value);
        }
    }

    public System.Drawing.Imaging.Metafile Metafile
    {
        get
        {
            return metafile;
        }
        set
        {
            SetMetafile(value);
        }
    }

    public Object PlaybackState
    {
        get
        {
            return Player.GetState();
        }
    }

    public Object PlaybackResult
    {
        get
        {
            return Player.GetResult();
        }
    }

    internal MetafilePlayer Player
    {
        get
        {
            return player;
        }
    }

    static MetafileReader()
    {
        IntSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Int32));
        ShortSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Int16));
        FloatSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Single));
    }

    private MetafileReader()
    {
    }

    public MetafileReader(MetafileHandler handler, System.Drawing.Imaging.Metafile metafile)
        : this()
    {
        if (metafile == null)
        {
            throw new ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.DecodeString(", ", 11));
        }

        // SetMetafile runs before the handler is assigned, so the player already exists and
        // receives the handler directly through the setter.
        SetMetafile(metafile);
        Handler = handler;
    }

    public void Dispose()
    {
        // The disposed flag makes repeated calls do nothing.
        if (!disposed)
        {
            if (player != null)
            {
                player.Close();
                player = null;
            }

            // A metafile this reader does not own is left for the caller to dispose; only the
            // reference is dropped.
            if (ownsMetafile && metafile != null)
            {
                metafile.Dispose();
            }

            metafile = null;
            disposed = true;
        }
    }

    public Boolean Play()
    {
        Boolean succeeded = true;

        var area = new System.Drawing.RectangleF(0F, 0F, Metafile.Width, Metafile.Height);
        System.Drawing.Bitmap bitmap = null;
        System.Drawing.Graphics graphics = null;

        try
        {
            // The 1x1 bitmap only provides a Graphics for EnumerateMetafile, and nothing drawn on
            // it is kept. Records are delivered to the player's callback starting at (0,0).
            bitmap = new System.Drawing.Bitmap(1, 1);
            graphics = System.Drawing.Graphics.FromImage(bitmap);

            graphics.EnumerateMetafile(Metafile, area.Location, Player.GetEnumerateProc());
        }
        catch (System.Exception exception)
        {
            // Any exception during enumeration is passed to the handler's OnError and turned into
            // a false result instead of propagating.
            succeeded = false;
            Handler.OnError(exception);
        }
        finally
        {
            // The Graphics is released before the bitmap it draws on.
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

        return succeeded;
    }

    private void SetMetafile(System.Drawing.Imaging.Metafile value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.DecodeString(", ", 15));
        }

        // Assigning the current instance again does nothing, so the player is not rebuilt.
        if (metafile == value)
        {
            return;
        }

        System.Drawing.Imaging.MetafileHeader header = value.GetMetafileHeader();
        if (!header.IsEmfOrEmfPlus())
        {
            ownsMetafile = true;
        }

        // From here on the stored metafile is the ToEmf result, and its resolution and header, not
        // the source's, decide which player is built.
        metafile = LanvoDex.Graphics.PdfMetafile.ToEmf(value);
        var resolution = new System.Drawing.SizeF(
            metafile.HorizontalResolution, // HorizontalResolution
            metafile.VerticalResolution /* VerticalResolution */);
        header = metafile.GetMetafileHeader();

        CreatePlayer(header, resolution);
    }

    private void CreatePlayer(System.Drawing.Imaging.MetafileHeader header, System.Drawing.SizeF resolution)
    {
        if (header == null)
        {
            throw new ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.DecodeString(", ", 8));
        }

        // WMF and EMF get a GdiMetafilePlayer and both EMF+ kinds get a GdiPlusMetafilePlayer,
        // each created with the header type and the resolution; WmfPlaceable creates no new
        // player.
        switch (header.Type)
        {
            case System.Drawing.Imaging.MetafileType.Wmf:
                player = new GdiMetafilePlayer(
                    System.Drawing.Imaging.MetafileType.Wmf, resolution);
                break;
            case System.Drawing.Imaging.MetafileType.WmfPlaceable:
                break;
            case System.Drawing.Imaging.MetafileType.Emf:
                player = new GdiMetafilePlayer(
                    System.Drawing.Imaging.MetafileType.Emf, resolution);
                break;
            case System.Drawing.Imaging.MetafileType.EmfPlusOnly:
                player = new GdiPlusMetafilePlayer(
                    System.Drawing.Imaging.MetafileType.EmfPlusOnly, resolution);
                break;
            case System.Drawing.Imaging.MetafileType.EmfPlusDual:
                player = new GdiPlusMetafilePlayer(
                    System.Drawing.Imaging.MetafileType.EmfPlusDual, resolution);
                break;
        }

        // A handler set before the player existed is forwarded to the new player, and only then is
        // the stored metafile loaded.
        if (Handler != null)
        {
            Player.SetHandler(Handler);
        }

        Player.Load(Metafile);
    }
}
