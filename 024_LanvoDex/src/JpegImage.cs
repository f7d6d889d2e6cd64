using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Render.Decode.Jpeg;

/// <summary>
/// This class represents a JPEG file
/// </summary>
internal sealed class JpegImage : IDisposable
{
    private bool disposed;
    private int width;
    private int height;
    private byte bitDepth;
    private byte componentCount;
    private Colorspace colorspace;
    private MemoryStream sourceStream;
    private EncodeOptions encodeOptions;
    private MemoryStream scanStream;
    private int[] buffer;
    private Bitmap bitmap;

    internal int[] Buffer
    {
        get => buffer;
        set => buffer = value;
    }

    private List<JpegComponent> components = new List<JpegComponent>();

    /// <summary>
    /// Initializes a new instance of a JpegImage object.
    /// </summary>
    /// <param name="bitmapSource">Bitmap source.</param>
    public JpegImage(Bitmap bitmapSource)
    {
        LoadFromBitmap(bitmapSource);
    }

    /// <summary>
    /// Initializes a new instance of a JpegImage object.
    /// </summary>
    /// <param name="dataStream">Data stream.</param>
    public JpegImage(Stream dataStream)
    {
        LoadFromStream(dataStream);
    }

    /// <summary>
    /// Initializes a new instance of a JpegImage object.
    /// </summary>
    /// <param name="fileName">File name.</param>
    public JpegImage(string fileName)
    {
        if (fileName != null)
        {
            using (FileStream dataStream = new FileStream(fileName, FileMode.Open))
            {
                LoadFromStream(dataStream);
            }
        }
        else
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ㄱ姬׬爯ݰ愲螴鈶⡸⭺┼瑾㱀□䱆", 7));
        }
    }

    /// <summary>
    /// Initializes a new instance of a JpegImage object.
    /// </summary>
    /// <param name="scans">Scans array.</param>
    /// <param name="colorspace">Colorspace of the jpeg.</param>
    public JpegImage(JpegComponent[] scans, Colorspace colorspace)
    {
        if (scans != null)
        {
            if (scans.Length != 0)
            {
                if (colorspace != Colorspace.Unknown)
                {
                    components = new List<JpegComponent>(scans);
                    JpegComponent firstComponent = components[0];
                    width = firstComponent.GetWidth();
                    height = components.Count;
                    FrameHeader frameHeader = firstComponent.GetFrameHeader(0);
                    bitDepth = frameHeader.GetBitDepth();
                    componentCount = frameHeader.GetComponentCount();
                    this.colorspace = colorspace;
                }
                else
                {
                    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("ㄱ姬׬爯ݰ愲螴鈶⡸⭺┼瑾㱀□䱆", 2));
                }
            }
            else
            {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("ㄱ姬׬爯ݰ愲螴鈶⡸⭺┼瑾㱀□䱆", 2));
            }
        }
        else
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ㄱ姬׬爯ݰ愲螴鈶⡸⭺┼瑾㱀□䱆", 2));
        }
    }

    /// <summary>
    /// Loads a JpegImage from a bitmap.
    /// </summary>
    /// <param name="bitmapSource">Bitmap source.</param>
    /// <returns>A new instance of the JpegImage object.</returns>
    public static JpegImage FromBitmap(Bitmap bitmapSource)
    {
        return new JpegImage(bitmapSource);
    }

    /// <summary>
    /// Frees all resources used by this object.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose native data.
    /// </summary>
    /// <param name="disposing">Disposing flag.</param>
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (sourceStream != null)
                {
                    sourceStream.Dispose();
                }
                if (scanStream != null)
                {
                    scanStream.Dispose();
                }
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }
            encodeOptions = null;
            sourceStream = null;
            scanStream = null;
            bitmap = null;
            components = null;
            disposed = true;
        }
    }

    /// <summary>
    /// Gets image width.
    /// </summary>
    public int Width
    {
        get => width;
        internal set => width = value;
    }

    /// <summary>
    /// Gets image height.
    /// </summary>
    public int Height
    {
        get => height;
        internal set => height = value;
    }

    /// <summary>
    /// Gets color components count.
    /// </summary>
    public byte ComponentCount
    {
        get => componentCount;
        internal set => componentCount = value;
    }

    /// <summary>
    /// Gets image bit depth.
    /// </summary>
    public byte BitDepth
    {
        get => bitDepth;
        internal set => bitDepth = value;
    }

    /// <summary>
    /// Gets image colorspace.
    /// </summary>
    public Colorspace Colorspace
    {
        get => colorspace;
        internal set => colorspace = value;
    }

    /// <summary>
    /// Gets the specified scan.
    /// </summary>
    public JpegComponent GetComponent(int index)
    {
        return components[index];
    }

    /// <summary>
    /// Writes the file to the specified stream, uses default baseline JPG huffman tables.
    /// </summary>
    /// <param name="dataStream">Data stream.</param>
    public void Save(Stream dataStream)
    {
        SaveWithOptions(dataStream, new EncodeOptions());
    }

    /// <summary>
    /// Writes the file to the specified stream, uses the specified JPG huffman tables.
    /// </summary>
    /// <param name="dataStream">Data stream.</param>
    /// <param name="huffmanSpecification">JPG huffman tables specification.</param>
    public void SaveWithOptions(Stream dataStream, EncodeOptions huffmanSpecification)
    {
        Encode(huffmanSpecification);
        SourceStream.WriteTo(dataStream);
    }

    /// <summary>
    /// Writes image file to the specified stream
    /// </summary>
    /// <param name="dataStream">Data stream</param>
    public void SaveRawData(Stream dataStream)
    {
        ScanStream.WriteTo(dataStream);
    }

    /// <summary>
    /// Creates and returns a copy of JpegImage bitmap.
    /// </summary>
    /// <returns>Copy of JpegImage bitmap.</returns>
    public Bitmap GetBitmap()
    {
        return SourceBitmap.Clone() as Bitmap;
    }

    /// <summary>
    /// Gets MemoryStream of source data
    /// </summary>
    private MemoryStream SourceStream
    {
        get
        {
            if (sourceStream == null)
            {
                Encode(new EncodeOptions());
            }
            return sourceStream;
        }
    }

    /// <summary>
    /// Gets MemoryStream with scans data
    /// </summary>
    private MemoryStream ScanStream
    {
        get
        {
            if (scanStream == null || scanStream.Length == 0)
            {
                WriteScanData();
            }
            return scanStream;
        }
    }

    /// <summary>
    /// Gets Bitmap of the JpegImage.
    /// </summary>
    private Bitmap SourceBitmap
    {
        get
        {
            if (bitmap == null)
            {
                long position = SourceStream.Position;
                bitmap = new Bitmap(SourceStream);
                SourceStream.Seek(position, SeekOrigin.Begin);
            }
            return bitmap;
        }
    }

    /// <summary>
    /// Adds scan to JpegImage about which data was loaded from file.
    /// </summary>
    /// <param name="scan">New loaded scan</param>
    internal void AddComponent(JpegComponent scan)
    {
        if (scan == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ㄨ姦׎犰ݮ憲螠钢✤⡦⭨┪瑬㱮▰《䱔", 17));
        }
        components.Add(scan);
    }

    /// <summary>
    /// Checks whether the jpeg data is correct.
    /// </summary>
    /// <param name="dataStream">Data stream</param>
    /// <returns>True if the data is correct</returns>
    private bool IsJpegData(Stream dataStream)
    {
        if (dataStream != null)
        {
            if (dataStream.Length > 2)
            {
                dataStream.Seek(0, SeekOrigin.Begin);
                int num = dataStream.ReadByte();
                int num2 = dataStream.ReadByte();
                if (num == 255)
                {
                    return num2 == 216;
                }
                return false;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Loads the JpegImage from a custom bitmap
    /// </summary>
    /// <param name="bitmap">Bitmap source</param>
    private void LoadFromBitmap(Bitmap bitmap)
    {
        InitFromBitmap(bitmap);
        Encode(new EncodeOptions());
    }

    /// <summary>
    /// Loads the JpegImage from a stream.
    /// </summary>
    /// <param name="dataStream">Data stream</param>
    private void LoadFromStream(Stream dataStream)
    {
        if (dataStream == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ㄨ姦׎犰ݮ憲螠钢✤⡦⭨┪瑬㱮▰《䱔", 9));
        }
        if (IsJpegData(dataStream))
        {
            sourceStream = ImageUtilities.CopyStreamToMemory(dataStream);
        }
        else
        {
            LoadFromBitmap(new Bitmap(dataStream));
        }
    }

    /// <summary>
    /// Load jpeg file from a bitmap
    /// </summary>
    /// <param name="bitmap">Bitmap file</param>
    private void InitFromBitmap(Bitmap bitmap)
    {
        if (bitmap == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ㄨ姦׎犰ݮ憲螠钢✤⡦⭨┪瑬㱮▰《䱔", 13));
        }
        this.bitmap = bitmap;
        width = this.bitmap.Width;
        height = this.bitmap.Height;
        InitFromPixelFormat(bitmap.PixelFormat);
        ExtractScans();
    }

    /// <summary>
    /// Encodes the scans into the source data, uses the specified JPG huffman tables.
    /// </summary>
    /// <param name="huffmanSpecification">JPG huffman tables specification.</param>
    private void Encode(EncodeOptions huffmanSpecification)
    {
        ComponentSource componentSource = new ComponentSource(components, colorspace);
        Encode(componentSource, huffmanSpecification);
    }

    /// <summary>
    /// Encodes the scans into the source data, uses the specified JPG huffman tables.
    /// </summary>
    /// <param name="scans">Scans to be written.</param>
    /// <param name="huffmanSpecification">JPG huffman tables specification.</param>
    private void Encode(IComponentSource scans, EncodeOptions huffmanSpecification)
    {
        if (!NeedsRecalculation(huffmanSpecification))
        {
            return;
        }
        sourceStream = new MemoryStream();
        encodeOptions = new EncodeOptions(huffmanSpecification);
        JpegCodec codec = new JpegCodec();
        codec.SetOptions(encodeOptions);
        codec.Encode(scans, sourceStream);
    }

    /// <summary>
    /// Checks whether we need to recalculate the data
    /// </summary>
    /// <param name="huffmanSpecification">JPG huffman tables specification</param>
    /// <returns>True if we need to recalculate the data</returns>
    private bool NeedsRecalculation(EncodeOptions huffmanSpecification)
    {
        if (sourceStream != null && encodeOptions != null)
        {
            return !encodeOptions.Equals(huffmanSpecification);
        }
        return true;
    }

    /// <summary>
    /// Decodes the source data into this image.
    /// </summary>
    private void DecodeSource()
    {
        JpegCodec codec = new JpegCodec();
        codec.Decode(SourceStream, new SinkAdapter(this));
    }

    /// <summary>
    /// Writes the scans data of the image.
    /// </summary>
    private void WriteScanData()
    {
        MetadataStream metadataStream = new MetadataStream(scanStream = new MemoryStream());
        JpegCodec codec = new JpegCodec();
        if (Buffer != null)
        {
            codec.GetDecodeSettings().OutputBuffer = Buffer;
        }
        codec.Decode(SourceStream, metadataStream);
    }

    /// <summary>
    /// Inits jpeg fields by PixelFormat
    /// </summary>
    /// <param name="pixelFormat">PixelFormat var</param>
    private void InitFromPixelFormat(PixelFormat pixelFormat)
    {
        if (pixelFormat == PixelFormat.Format16bppGrayScale)
        {
            bitDepth = 16;
            componentCount = 1;
            colorspace = Colorspace.Grayscale;
            return;
        }
        byte formatIndex = (byte)((int)pixelFormat & 0xFF);
        byte sizeBits = (byte)((int)pixelFormat & 0xFF00);
        if (sizeBits == 32 && formatIndex == 15)
        {
            bitDepth = 8;
            componentCount = 4;
            colorspace = Colorspace.CMYK;
            return;
        }
        bitDepth = 8;
        componentCount = 3;
        colorspace = Colorspace.RGB;
        if (sizeBits == 16)
        {
            bitDepth = 6;
            return;
        }
        if (sizeBits == 24 || sizeBits == 32)
        {
            bitDepth = 8;
            return;
        }
        if (sizeBits == 48 || sizeBits == 64)
        {
            bitDepth = 16;
        }
    }

    /// <summary>
    /// Extracts raw scans data from the bitmap, one scan per row
    /// </summary>
    private void ExtractScans()
    {
        for (int i = 0; i < Height; i++)
        {
            short[] row = new short[Width * 3];
            for (int j = 0; j < Width; j++)
            {
                System.Drawing.Color pixel = bitmap.GetPixel(j, i);
                row[j * 3] = pixel.R;
                row[j * 3 + 1] = pixel.G;
                row[j * 3 + 2] = pixel.B;
            }
            components.Add(new JpegComponent(row, bitDepth, componentCount));
        }
    }
}
