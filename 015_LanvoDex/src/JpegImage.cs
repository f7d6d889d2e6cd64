/*
 * Holds a JPEG as an in-memory encoded stream, built either by copying input that starts with the
 * JPEG start-of-image bytes or by turning a GDI+ bitmap into per-row sample sets and encoding
 * them. Dimensions, sample format and the row list live in fields shared by the constructors and
 * the lazy properties. EncodedStream, ProgressiveStream and DecodedBitmap each build a cached
 * result on first use. Encoding fills m_stream, a pass through the encoder's Decode into an
 * OutputFilter fills m_newStream, and GDI+ decodes m_stream into m_drawingBitmap. Dispose releases
 * these caches and drops the row list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Jpeg;

internal sealed class JpegImage : IDisposable
{
    private bool m_disposed;

    private int m_width;

    private int m_height;

    private byte m_pixelStride;

    private byte m_componentStride;

    private Colorspace m_colorspace;

    /// <summary>
    /// Row list: in the bitmap path each BlockSet is one image row of interleaved samples, and the
    /// BlockSet[] constructor takes Height from its length.
    /// </summary>
    private List<BlockSet> m_components = new List<BlockSet>();

    /// <summary>
    /// Set by IsJpeg from the byte at offset 23, then copied onto the OutputFilter in
    /// EncodeOriginal.
    /// </summary>
    internal bool Progressive;

    /// <summary>
    /// Cached encoded output, compared together with m_encoderOptions in NeedsEncoding to decide
    /// whether to encode again.
    /// </summary>
    private MemoryStream m_stream;

    private EncoderOptions m_encoderOptions;

    private MemoryStream m_newStream;

    private Bitmap m_drawingBitmap;

    #region ctors

    public JpegImage(Bitmap drawingBitmap)
    {
        InitializeFromBitmap(drawingBitmap);
    }

    public JpegImage(Stream s)
    {
        LoadStream(s);
    }

    /// <summary>
    /// The file is closed when the using block ends, once LoadStream returns.
    /// </summary>
    public JpegImage(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\\Y", 0));
        }
        using (FileStream fileStream = new FileStream(path, FileMode.Open))
        {
            LoadStream(fileStream);
        }
    }

    /// <summary>
    /// Each table is one row. Width comes from the first row's count, Height from the number of
    /// rows, and the sample format from the first block of the first row, so later rows are not
    /// checked against it.
    /// </summary>
    public JpegImage(BlockSet[] tables, Colorspace colorspace)
    {
        if (tables == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("YQSN", 19));
        }
        if (tables.Length == 0)
        {
            throw new ArgumentException(PdfNamedAction.b("[VSY", 19));
        }
        if (colorspace == Colorspace.Unknown)
        {
            throw new ArgumentException(PdfNamedAction.b("XZOQNO", 19));
        }
        m_components = new List<BlockSet>(tables);
        BlockSet item = m_components[0];
        m_width = item.GetCount();
        m_height = m_components.Count;
        Block2 item2 = item.GetData(0);
        m_pixelStride = item2.BitsPerComponent;
        m_componentStride = item2.ComponentCount;
        m_colorspace = colorspace;
    }

    public static JpegImage Create(Bitmap drawingBitmap)
    {
        return new JpegImage(drawingBitmap);
    }

    #endregion

    #region methods

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Managed objects are disposed only when disposing is true, but the fields are nulled either
    /// way, and m_disposed makes a second call do nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!m_disposed)
        {
            if (disposing)
            {
                if (m_stream != null)
                {
                    m_stream.Dispose();
                }
                if (m_newStream != null)
                {
                    m_newStream.Dispose();
                }
                if (m_drawingBitmap != null)
                {
                    m_drawingBitmap.Dispose();
                }
            }
            m_encoderOptions = null;
            m_stream = null;
            m_newStream = null;
            m_drawingBitmap = null;
            m_components = null;
            m_disposed = true;
        }
    }

    #endregion

    #region properties

    public int Width
    {
        get
        {
            return m_width;
        }
        internal set
        {
            m_width = value;
        }
    }

    public int Height
    {
        get
        {
            return m_height;
        }
        internal set
        {
            m_height = value;
        }
    }

    public byte ComponentCount
    {
        get
        {
            return m_componentStride;
        }
        internal set
        {
            m_componentStride = value;
        }
    }

    public byte BitsPerComponent
    {
        get
        {
            return m_pixelStride;
        }
        internal set
        {
            m_pixelStride = value;
        }
    }

    public Colorspace ColorSpace
    {
        get
        {
            return m_colorspace;
        }
        internal set
        {
            m_colorspace = value;
        }
    }

    /// <summary>
    /// The index is a row index into the component list, and an out-of-range value throws from the
    /// List indexer.
    /// </summary>
    public BlockSet GetComponent(int index)
    {
        return m_components[index];
    }

    #endregion

    #region public class

    public void Save(Stream s)
    {
        Save(s, new EncoderOptions());
    }

    /// <summary>
    /// Encode returns early when these options match the cached ones. MemoryStream.WriteTo writes
    /// the whole buffer whatever the current Position is.
    /// </summary>
    public void Save(Stream s, EncoderOptions options)
    {
        Encode(options);
        EncodedStream.WriteTo(s);
    }

    /// <summary>
    /// Writes the secondary stream, building it from the encoded stream first if it is missing or
    /// empty.
    /// </summary>
    public void SaveProgressive(Stream docStream)
    {
        ProgressiveStream.WriteTo(docStream);
    }

    /// <summary>
    /// Returns a clone, so a caller disposing its bitmap leaves the cached one intact.
    /// </summary>
    public Bitmap ToBitmap()
    {
        return DecodedBitmap.Clone() as Bitmap;
    }

    private MemoryStream EncodedStream
    {
        get
        {
            // Default options are used only when nothing has been encoded yet. Otherwise the
            // stream from the last options is returned.
            if (m_stream == null)
            {
                Encode(new EncoderOptions());
            }
            return m_stream;
        }
    }

    private MemoryStream ProgressiveStream
    {
        get
        {
            // An empty stream also triggers a rebuild, not only a missing one.
            if (m_newStream == null || m_newStream.Length == 0)
            {
                EncodeOriginal();
            }
            return m_newStream;
        }
    }

    private Bitmap DecodedBitmap
    {
        get
        {
            if (m_drawingBitmap == null)
            {
                // Constructing the Bitmap reads the stream, so its position is saved and restored
                // for later readers. GDI+ needs this stream to stay open for the bitmap's
                // lifetime, and m_stream is kept until Dispose.
                long position = EncodedStream.Position;
                m_drawingBitmap = new Bitmap(EncodedStream);
                EncodedStream.Seek(position, SeekOrigin.Begin);
            }
            return m_drawingBitmap;
        }
    }

    /// <summary>
    /// Appends one row. Height and the cached streams are not changed here.
    /// </summary>
    internal void AddComponent(BlockSet component)
    {
        if (component == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("YQSN", 16));
        }
        m_components.Add(component);
    }

    /// <summary>
    /// Needs a seekable stream because it uses Length and Seek. The first two bytes 0xFF 0xD8 form
    /// the JPEG start-of-image marker. Progressive is set before the signature check, so it changes
    /// even for non-JPEG input. On a stream shorter than 24 bytes ReadByte returns -1, which leaves
    /// Progressive false.
    /// </summary>
    private bool IsJpeg(Stream stream)
    {
        if (stream == null)
        {
            return false;
        }
        if (stream.Length <= 2L)
        {
            return false;
        }
        stream.Seek(0L, SeekOrigin.Begin);
        int first = stream.ReadByte();
        int second = stream.ReadByte();
        stream.Position = 23L;
        int marker = stream.ReadByte();
        Progressive = marker == 12;
        if (first != 255)
        {
            return false;
        }
        return second == 216;
    }

    private void InitializeFromBitmap(Bitmap drawingBitmap)
    {
        SetDrawingBitmap(drawingBitmap);
        Encode(new EncoderOptions());
    }

    private void LoadStream(Stream s)
    {
        if (s == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\\Y", 7));
        }
        // JPEG input is kept as raw bytes without decoding, so Width, Height and the sample fields
        // stay at their defaults on this path.
        if (IsJpeg(s))
        {
            m_stream = ImageUtilities.CopyToMemoryStream(s);
            return;
        }
        // Any other input goes through GDI+ and is encoded again. The new Bitmap becomes owned by
        // this object and is disposed with it.
        InitializeFromBitmap(new Bitmap(s));
    }

    /// <summary>
    /// The order matters. Width and Height are set before SetComponents loops over them, and the
    /// strides are set before they are passed to each BlockSet.
    /// </summary>
    private void SetDrawingBitmap(Bitmap drawingBitmap)
    {
        if (drawingBitmap == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("YQSN", 4));
        }
        m_drawingBitmap = drawingBitmap;
        m_width = m_drawingBitmap.Width;
        m_height = m_drawingBitmap.Height;
        SetPixelFormat(drawingBitmap.PixelFormat);
        SetComponents();
    }

    /// <summary>
    /// A scan is built from the current rows on every call, but EncodeScan may still skip the
    /// encode.
    /// </summary>
    private void Encode(EncoderOptions options)
    {
        JpegScan scan = new JpegScan(m_components, m_colorspace);
        EncodeScan(scan, options);
    }

    /// <summary>
    /// The options are copied, so a later change to the caller's object does not alter the
    /// comparison in NeedsEncoding.
    /// </summary>
    private void EncodeScan(IScanWriter scan, EncoderOptions options)
    {
        if (!NeedsEncoding(options))
        {
            return;
        }

        m_stream = new MemoryStream();
        m_encoderOptions = new EncoderOptions(options);

        JpegEncoder jpegEncoder = new JpegEncoder();
        jpegEncoder.SetOptions(m_encoderOptions);
        jpegEncoder.Encode(scan, m_stream);
    }

    private bool NeedsEncoding(EncoderOptions options)
    {
        if (m_stream == null)
        {
            return true;
        }
        if (m_encoderOptions == null)
        {
            return true;
        }
        return !m_encoderOptions.Equals(options);
    }

    /// <summary>
    /// Each call replaces m_newStream with a fresh stream that the filter writes into while the
    /// encoded stream is decoded.
    /// </summary>
    private void EncodeOriginal()
    {
        m_newStream = new MemoryStream();
        OutputFilter filter = new OutputFilter(m_newStream);
        filter.Progressive = Progressive;
        JpegEncoder jpegEncoder = new JpegEncoder();
        jpegEncoder.Decode(EncodedStream, filter);
    }

    /// <summary>
    /// 16-bit grayscale becomes one 16-bit component. The matched CMYK case becomes four 8-bit
    /// components, and everything else falls through to three-component RGB with 8 bits unless a
    /// branch below changes it.
    /// </summary>
    private void SetPixelFormat(PixelFormat format)
    {
        if (format == PixelFormat.Format16bppGrayScale)
        {
            m_pixelStride = 16;
            m_componentStride = 1;
            m_colorspace = Colorspace.Grayscale;
            return;
        }
        byte flags = (byte)((int)format & 0xFF);
        byte bitsPerPixel = (byte)((int)format & 0xFF00);
        if (bitsPerPixel == 32 && flags == 15)
        {
            m_pixelStride = 8;
            m_componentStride = 4;
            m_colorspace = Colorspace.CMYK;
            return;
        }
        m_pixelStride = 8;
        m_componentStride = 3;
        m_colorspace = Colorspace.RGB;
        if (bitsPerPixel == 16)
        {
            m_pixelStride = 6;
            return;
        }
        if (bitsPerPixel == 24 || bitsPerPixel == 32)
        {
            m_pixelStride = 8;
            return;
        }
        if (bitsPerPixel == 48 || bitsPerPixel == 64)
        {
            m_pixelStride = 16;
        }
    }

    /// <summary>
    /// Builds one BlockSet per row, holding Width * 3 shorts of interleaved R, G and B. For
    /// example, a row two pixels wide gives [R0, G0, B0, R1, G1, B1]. Rows are appended to whatever
    /// is already in the list.
    /// </summary>
    private void SetComponents()
    {
        for (int row = 0; row < Height; row++)
        {
            short[] data = new short[Width * 3];
            for (int column = 0; column < Width; column++)
            {
                Color pixel = m_drawingBitmap.GetPixel(column, row);
                data[column * 3] = pixel.R;
                data[column * 3 + 1] = pixel.G;
                data[column * 3 + 2] = pixel.B;
            }
            m_components.Add(new BlockSet(data, m_pixelStride, m_componentStride));
        }
    }

    #endregion
}
