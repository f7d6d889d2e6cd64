/*
 * Holds one image in several forms and converts between them on demand: a list of row planes, an
 * encoded JPEG memory stream, a cached Bitmap and a stream of decoded samples. JPEG input is kept
 * as its bytes. Any other input is decoded into a Bitmap, read pixel by pixel into planes and then
 * encoded. The encoded stream is the hub: the Bitmap and the raw samples are both built from it,
 * and it is itself built from the planes when first needed. The options of the last encode are
 * stored, so saving again with equal options reuses the existing bytes.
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
    #region Fields
    /// <summary>
    /// Makes Dispose run its cleanup once; any later call does nothing.
    /// </summary>
    private bool disposed = false;
    private int width;
    private int height;
    private byte bitsPerComponent;
    private byte componentCount;
    private Colorspace colorModel;
    /// <summary>
    /// Encoded JPEG bytes, filled either from JPEG input in Load or by Compress; GetBitmap and
    /// DecodeRaw read from it.
    /// </summary>
    private MemoryStream jpegStream;
    /// <summary>
    /// Copy of the options used for the last encode, compared by NeedsEncoding to decide whether
    /// jpegStream can be reused.
    /// </summary>
    private EncoderOptions options;
    /// <summary>
    /// Decoded samples written by DecodeRaw; rebuilt when it is null or empty.
    /// </summary>
    private MemoryStream rawStream;
    private int[] palette;
    private Bitmap bitmap;
    /// <summary>
    /// One ImagePlane per image row, so the row count doubles as the height in the band
    /// constructor.
    /// </summary>
    private List<ImagePlane> planes = new List<ImagePlane>();
    #endregion
    #region Properties
    internal int[] Palette()
    {
        return palette;
    }
    internal void SetPalette(int[] value)
    {
        palette = value;
    }
    #endregion
    #region Constructors
    public JpegImage(Bitmap bmp)
    {
        LoadBitmap(bmp);
    }
    public JpegImage(Stream stream)
    {
        Load(stream);
    }
    public JpegImage(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        else
        {
        	// The file stream is disposed as soon as Load returns, so nothing kept by Load may
        	// depend on it staying open.
        	using (var stream = new FileStream(filename, FileMode.Open))
        	{
                Load(stream);
        	}
        }
    }
    /// <summary>
    /// Each band is taken as one row, so height is the band count, while width, bit depth and
    /// component count come only from the first band.
    /// </summary>
    public JpegImage(ImagePlane[] bands, Colorspace colorspace)
    {
        if (bands == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        if (bands.Length == 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", 18));
        }
        if (colorspace == Colorspace.Other)
        {
            throw new ArgumentException(PdfNamedAction.b("", 18));
        }

        // Copies the array into a new list, so later AddPlane calls do not touch the caller's
        // array.
        planes = new List<ImagePlane>(bands);
        var bnd = bands[0];
        width = bnd.zwt();
        height = planes.Count;
        var info = bnd.zwu(0);
        bitsPerComponent = info.acfd();
        componentCount = info.acfe();
        colorModel = colorspace;
    }
    #endregion
    #region Methods (Static)
    public static JpegImage FromBitmap(Bitmap img)
    {
        return new JpegImage(img);
    }
    #endregion
    #region Methods (Interface)
    /// <summary>
    /// Disposes resources taken by JpegImage.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
    #region Methods (Other Private)
    /// <summary>
    /// With disposing true, the streams and the bitmap are disposed; the fields are cleared either
    /// way, and the flag makes repeat calls harmless.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (jpegStream != null)
                {
                    jpegStream.Dispose();
                }
                if (rawStream != null)
                {
                    rawStream.Dispose();
                }
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }
            options = null;
            jpegStream = null;
            rawStream = null;
            bitmap = null;
            planes = null;
            disposed = true;
        }
    }
    #endregion
    #region Properties
    /// <summary>
    /// Gets the image width.
    /// </summary>
    /// <returns>The image width.</returns>
    public int Width()
    {
        return this.width;
    }
    internal void SetWidth(int value)
    {
        this.width = value;
    }
    /// <summary>
    /// Gets the image height.
    /// </summary>
    /// <returns>The image height.</returns>
    public int Height()
    {
        return this.height;
    }
    internal void SetHeight(int value)
    {
        this.height = value;
    }
    /// <summary>
    /// Gets the number of components.
    /// </summary>
    /// <returns>The number of components.</returns>
    public byte ComponentCount()
    {
        return this.componentCount;
    }
    internal void SetComponentCount(byte value)
    {
        this.componentCount = value;
    }
    /// <summary>
    /// Gets the number of bits per component.
    /// </summary>
    /// <returns>The number of bits per component.</returns>
    public byte BitsPerComponent()
    {
        return this.bitsPerComponent;
    }
    internal void SetBitsPerComponent(byte value)
    {
        this.bitsPerComponent = value;
    }
    /// <summary>
    /// Gets the colorspace.
    /// </summary>
    /// <returns>The colorspace.</returns>
    public Colorspace ColorModel()
    {
        return this.colorModel;
    }
    internal void SetColorModel(Colorspace value)
    {
        this.colorModel = value;
    }
    public ImagePlane GetPlane(int index)
    {
    	return this.planes[index];
    }
    /// <summary>
    /// Saves the current image in JPEG format.
    /// </summary>
    /// <param name="stream">The stream to save the image to.</param>
    public void SaveJpeg(Stream stream)
    {
        // A fresh default options object is used; if the last encode used equal options, no
        // re-encoding happens.
        SaveJpegWithOptions(stream, new EncoderOptions());
    }
    /// <summary>
    /// Saves the current image in JPEG format using the specified options.
    /// </summary>
    /// <param name="stream">The stream to save the image to.</param>
    /// <param name="options">The options used for encoding.</param>
    public void SaveJpegWithOptions(Stream stream, EncoderOptions options)
    {
        // Compress re-encodes only when the options differ from the stored ones;
        // MemoryStream.WriteTo then copies the whole buffer, whatever its current Position.
        Compress(options);
        JpegStream().WriteTo(stream);
    }
    /// <summary>
    /// Saves the decoded image samples.
    /// </summary>
    /// <param name="stream">The stream to save the samples to.</param>
    public void WriteRaw(Stream stream)
    {
        // The samples are decoded on first use and then served from the cached stream.
        RawStream().WriteTo(stream);
    }
    /// <summary>
    /// Gets the image as <see cref="System.Drawing.Bitmap"/> object.
    /// </summary>
    public Bitmap CloneBitmap()
    {
        // Returns a clone the caller owns; the cached bitmap stays with this object and is
        // released by Dispose.
        return (GetBitmap().Clone() as Bitmap);
    }
    #endregion
    #region Methods (Other Private)
    /// <summary>
    /// Lazily encodes the planes with default options when no JPEG bytes exist yet.
    /// </summary>
    private MemoryStream JpegStream()
    {
        if (jpegStream == null)
        {
            Compress(new EncoderOptions());
        }
        return jpegStream;
    }
    private MemoryStream RawStream()
    {
        // An empty stream also triggers decoding, so an earlier decode that wrote nothing is
        // retried.
        if (rawStream == null || rawStream.Length == 0)
        {
            DecodeRaw();
        }
        return rawStream;
    }
    private Bitmap GetBitmap()
    {
        if (bitmap == null)
        {
            // The Bitmap constructor reads from the shared stream; saving and restoring the
            // position leaves it where other readers expect it.
            var p = JpegStream().Position;
            bitmap = new Bitmap(JpegStream());
            JpegStream().Seek(p, SeekOrigin.Begin);
        }
        return bitmap;
    }
    #endregion
    #region Methods (Other Internal)
    /// <summary>
    /// Appends one row; width and height are not updated here.
    /// </summary>
    internal void AddPlane(ImagePlane bnd)
    {
        if (bnd == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        this.planes.Add(bnd);
    }
    #endregion
    #region Private Methods
    /// <summary>
    /// Detects JPEG by its start-of-image marker, the bytes FF D8 at offset 0. The stream must be
    /// seekable and longer than two bytes. It is rewound to 0 and left just after the second byte,
    /// for example FF D8 FF gives true and 89 50 4E gives false.
    /// </summary>
    private bool IsJpeg(Stream stream)
    {
        if (stream != null && stream.Length > 2)
        {
            stream.Seek(0, SeekOrigin.Begin);
            var B1 = stream.ReadByte();
            var B2 = stream.ReadByte();
            if (B1 == 0xFF)
            {
                return B2 == 0xD8;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Loads stuff from the bitmap
    /// </summary>
    /// <param name="bmp">Bitmap Image</param>
    private void LoadBitmap(Bitmap bmp)
    {
        // Encodes right away, so jpegStream already holds data once the constructor returns.
        SetBitmap(bmp);
        Compress(new EncoderOptions());
    }
    /// <summary>
    /// Sets the stream
    /// </summary>
    /// <param name="stream">Source stream</param>
    private void Load(Stream stream)
    {
        // JPEG input is kept without decoding; other formats go through Bitmap, planes and
        // encoding.
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        if (IsJpeg(stream))
        {
            jpegStream = ImageHelpers.ReadToMemory(stream);
        }
        else
        {
            LoadBitmap(new Bitmap(stream));
        }
    }
    /// <summary>
    /// Sets the bitmap
    /// </summary>
    private void SetBitmap(Bitmap bmp)
    {
        if (bmp == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }   
        // The bitmap itself is kept, not a copy, and this object disposes it later.
        bitmap = bmp;
        width = bitmap.Width;
        height = bitmap.Height;
        SetPixelFormat(bmp.PixelFormat);
        // Width, height and the pixel format fields must be set before ReadPixels, because it uses
        // all of them for each plane.
        ReadPixels();
    }
    private void Compress(EncoderOptions options)
    {
        // Wraps the row planes and the color model as the encoder's input.
        var cmp = new ScanDataSource(planes, colorModel);
        Compress(cmp, options);
    }
    private void Compress(ImageSource algo, EncoderOptions options)
    {
        if (NeedsEncoding(options))
        {
            jpegStream = new MemoryStream();
            // Stores a copy, so later changes to the caller's object cannot change the comparison
            // in NeedsEncoding.
            this.options = new EncoderOptions(options);
            var png = new JpegWriter();
            png.SourceInfo(this.options);
            png.WriteImage(algo, jpegStream);
        }
    }
    /// <summary>
    /// True when nothing has been encoded yet, or no options were stored (as after loading JPEG
    /// bytes directly); otherwise true only if the new options differ.
    /// </summary>
    private bool NeedsEncoding(EncoderOptions options)
    {
        if (jpegStream == null || this.options == null)
        {
            return true;
        }
        return !this.options.Equals(options);
    }
    /// <summary>
    /// Decodes the JPEG bytes into a new rawStream through a StreamSink. A set palette is handed to
    /// the compressor first. JpegStream may itself encode the planes before decoding.
    /// </summary>
    private void DecodeRaw()
    {
        rawStream = new MemoryStream();
        var out0 = new StreamSink(rawStream);
        var png = new JpegWriter();
        if (Palette() != null)
        {
            png.Compressor().ieg = Palette();
        }
        png.Encode(JpegStream(), out0);
    }
    /// <summary>
    /// Maps a GDI+ pixel format to bit depth, component count and color space: 16-bit grayscale is
    /// handled by name, and other values are split into low and high bytes of the format value.
    /// </summary>
    private void SetPixelFormat(PixelFormat pixelformat)
    {
        switch (pixelformat)
        {
            case PixelFormat.Format16bppGrayScale:
                {
                    colorModel = Colorspace.Grayscale;
                    bitsPerComponent = 16;
                    componentCount = 1;
                }
                break;
            default:
                {
                    var lo = (byte)((int)pixelformat & 0xFF);
                    var hi = (byte)((int)pixelformat & 0xFF00);
                    if (hi == 32 && lo == 15)
                    {
                        bitsPerComponent = 8;
                        componentCount = 4;
                        colorModel = Colorspace.CMYK;
                        break;
                    }
                    // These defaults are set before the depth switch, so any high-byte value it
                    // does not list keeps 8-bit three-component RGB.
                    bitsPerComponent = 8;
                    componentCount = 3;
                    colorModel = Colorspace.RGB;
                    switch (hi)
                    {
                        case 16:
                            {
                                bitsPerComponent = 6;
                            }
                            break;
                        case 24:
                        case 32:
                            {
                                bitsPerComponent = 8;
                            }
                            break;
                        case 48:
                        case 64:
                            {
                                bitsPerComponent = 16;
                            }
                            break;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Builds one plane per row with interleaved R, G, B values, three shorts per pixel. For width
    /// 2 the row holds R0 G0 B0 R1 G1 B1, length 6. Alpha is not stored, and each plane takes the
    /// bit depth and component count set by SetPixelFormat.
    /// </summary>
    private void ReadPixels()
    {
        int y = 0;
        while (y < Height())
        {
            var x = 0;
            short[] row = new short[Width() * 3];
            while (x < Width())
            {
                var px = bitmap.GetPixel(x, y);
                row[(x * 3) + 0] = px.R;
                row[(x * 3) + 1] = px.G;
                row[(x * 3) + 2] = px.B;
            x = x + 1;}
            planes.Add(new ImagePlane(row, bitsPerComponent, componentCount));
            y = y + 1;
        }
    }
    #endregion
}
