/*
 * Holds one image as a list of row components, plus lazily built JPEG bytes, a raw decoded stream
 * and a Bitmap, each cached in a field. Bitmap input is read pixel by pixel into components and
 * then encoded, while JPEG input is copied as it is once its signature checks out. EncodedStream,
 * RawStream and CachedBitmap fill their caches on first use, and the raw stream and bitmap are
 * both built from the encoded bytes. Encoding is skipped while the stored settings equal the
 * requested ones, and Dispose releases every cached stream and the bitmap.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Render.Decode.Jpeg;

internal sealed class JpegImage : IDisposable
{
  /// <summary>
  /// Set by IsJpeg from the byte at offset 23 and handed to the raw stream writer in DecodeRaw.
  /// </summary>
  internal bool hasAdobeMarker;
  private int width;
  private int height;
  private byte bitsPerComponent;
  private byte componentCount;
  private Colorspace colorSpace;
  /// <summary>
  /// Each entry holds one row of pixels: ReadPixels adds one per row, and the tileset constructor
  /// uses the count as the height.
  /// </summary>
  private List<ColorComponent> components = new List<ColorComponent>();
  private MemoryStream encodedStream;
  private MemoryStream rawStream;
  private bool disposed;
  /// <summary>
  /// Settings behind the current encodedStream, which NeedsEncoding compares against requested
  /// options.
  /// </summary>
  private EncoderSettings settings;
  /// <summary>
  /// Either the Bitmap passed in, which this object then owns and disposes, or one decoded from
  /// encodedStream.
  /// </summary>
  private Bitmap bitmap;

  public JpegImage(Bitmap image)
  {
    this.InitFromBitmap(image);
  }

  public JpegImage(Stream stream)
  {
    this.Load(stream);
  }

  public JpegImage(string fileName)
  {
    if (fileName == null)
      throw new ArgumentNullException("filename");
    using (FileStream fileStream = new FileStream(fileName, FileMode.Open))
      this.Load((Stream) fileStream);
  }

  public JpegImage(ColorComponent[] tileset, Colorspace colorspace)
  {
    if (tileset == null)
      throw new ArgumentNullException("tileset");
    if (tileset.Length == 0)
      throw new ArgumentException("The tileset cannot be empty.");
    if (colorspace == Colorspace.Unknown)
      throw new ArgumentException("The colorspace cannot be unknown.");
    this.components = new List<ColorComponent>((IEnumerable<ColorComponent>) tileset);
    // Width comes from the first row and the sample format from its first block, and the other
    // rows are not checked; 480 components of width 640 give a 640 by 480 image.
    ColorComponent component = this.components[0];
    this.width = component.Width;
    this.height = this.components.Count;
    ByteBlock block = component.GetBlock(0);
    this.bitsPerComponent = block.BitsPerComponent;
    this.componentCount = block.ComponentCount;
    this.colorSpace = colorspace;
  }

  public static JpegImage FromBitmap(Bitmap image)
  {
    return new JpegImage(image);
  }

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize((object) this);
  }

  /// <summary>
  /// Caches are disposed only on the explicit path, but fields are cleared and the flag set either
  /// way, so a second call returns at once.
  /// </summary>
  private void Dispose(bool disposing)
  {
    if (this.disposed)
      return;
    if (disposing)
    {
      if (this.encodedStream != null)
        this.encodedStream.Dispose();
      if (this.rawStream != null)
        this.rawStream.Dispose();
      if (this.bitmap != null)
        this.bitmap.Dispose();
    }
    this.settings = (EncoderSettings) null;
    this.encodedStream = (MemoryStream) null;
    this.rawStream = (MemoryStream) null;
    this.bitmap = (Bitmap) null;
    this.components = (List<ColorComponent>) null;
    this.disposed = true;
  }

  public int Width
  {
    get
    {
      return this.width;
    }
    internal set
    {
      this.width = value;
    }
  }

  public int Height
  {
    get
    {
      return this.height;
    }
    internal set
    {
      this.height = value;
    }
  }

  public byte ComponentCount
  {
    get
    {
      return this.componentCount;
    }
    internal set
    {
      this.componentCount = value;
    }
  }

  public byte BitsPerComponent
  {
    get
    {
      return this.bitsPerComponent;
    }
    internal set
    {
      this.bitsPerComponent = value;
    }
  }

  public Colorspace ColorSpace
  {
    get
    {
      return this.colorSpace;
    }
    internal set
    {
      this.colorSpace = value;
    }
  }

  public ColorComponent GetComponent(int index)
  {
    return this.components[index];
  }

  public void Save(Stream stream)
  {
    this.SaveWithOptions(stream, new EncoderSettings());
  }

  public void SaveWithOptions(Stream stream, EncoderSettings options)
  {
    // Encode returns early when options equal the stored settings, so repeated saves with the same
    // options reuse the bytes.
    this.Encode(options);
    this.EncodedStream.WriteTo(stream);
  }

  public void SaveRaw(Stream stream)
  {
    this.RawStream.WriteTo(stream);
  }

  public Bitmap ToBitmap()
  {
    // The clone belongs to the caller, so disposing it leaves the cached bitmap intact for later
    // calls.
    return this.CachedBitmap.Clone() as Bitmap;
  }

  private MemoryStream EncodedStream
  {
    get
    {
      if (this.encodedStream == null)
      {
        // Encodes from the components with default settings on first access.
        this.Encode(new EncoderSettings());
      }
      return this.encodedStream;
    }
  }

  private MemoryStream RawStream
  {
    get
    {
      // An empty raw stream counts as missing and is decoded again.
      if (this.rawStream == null || this.rawStream.Length == 0L)
      {
        this.DecodeRaw();
      }
      return this.rawStream;
    }
  }

  private Bitmap CachedBitmap
  {
    get
    {
      if (this.bitmap == null)
      {
        // The Bitmap constructor reads from the stream, so its position is saved and restored
        // around it.
        long position = this.EncodedStream.Position;
        this.bitmap = new Bitmap((Stream) this.EncodedStream);
        this.EncodedStream.Seek(position, SeekOrigin.Begin);
      }
      return this.bitmap;
    }
  }

  internal void AddComponent(ColorComponent tile)
  {
    if (tile == null)
      throw new ArgumentNullException("tile");
    this.components.Add(tile);
  }

  private bool IsJpeg(Stream stream)
  {
    if (stream == null)
      return false;
    // The stream must support Length and Seek, and one of two bytes or fewer is rejected.
    if (stream.Length > 2L)
    {
      stream.Seek(0L, SeekOrigin.Begin);
      int first = stream.ReadByte();
      int second = stream.ReadByte();
      // The flag is set before the signature check, so it is updated even for input that turns out
      // not to be JPEG.
      stream.Position = 23L;
      int marker = stream.ReadByte();
      if (marker == 12)
        this.hasAdobeMarker = true;
      else
        this.hasAdobeMarker = false;
      // A JPEG file starts with the start-of-image marker 0xFF 0xD8.
      if (first != (int) byte.MaxValue)
        return false;
      return second == 216;
    }
    return false;
  }

  private void InitFromBitmap(Bitmap image)
  {
    // LoadBitmap must fill the components first because encoding reads them.
    this.LoadBitmap(image);
    this.Encode(new EncoderSettings());
  }

  private void Load(Stream stream)
  {
    if (stream == null)
      throw new ArgumentNullException("stream");
    if (this.IsJpeg(stream))
    {
      // JPEG bytes are kept without decoding, so the components list stays empty and no settings
      // are stored.
      this.encodedStream = ImageHelper.CopyToMemory(stream);
      return;
    }
    // Any other format that Bitmap can read is converted and re-encoded as JPEG.
    this.InitFromBitmap(new Bitmap(stream));
  }

  private void LoadBitmap(Bitmap image)
  {
    if (image == null)
      throw new ArgumentNullException("image");
    this.bitmap = image;
    this.width = this.bitmap.Width;
    this.height = this.bitmap.Height;
    this.SetFormat(image.PixelFormat);
    this.ReadPixels();
  }

  private void Encode(EncoderSettings options)
  {
    IJpegSource source = (IJpegSource) new ComponentImageSource(this.components, this.colorSpace);
    this.Encode(source, options);
  }

  private void Encode(IJpegSource source, EncoderSettings options)
  {
    if (!this.NeedsEncoding(options))
      return;
    // A fresh stream replaces any earlier encoding before the codec writes to it.
    this.encodedStream = new MemoryStream();
    this.settings = new EncoderSettings(options);
    JpegCodec codec = new JpegCodec();
    codec.SetSettings(this.settings);
    codec.Encode(source, (Stream) this.encodedStream);
  }

  private bool NeedsEncoding(EncoderSettings options)
  {
    // Unless both a stream and stored settings exist, encoding always runs.
    if (this.encodedStream != null && this.settings != null)
      return !this.settings.Equals((object) options);
    return true;
  }

  private void DecodeRaw()
  {
    this.rawStream = new MemoryStream();
    JpegStreamWriter2 writer = new JpegStreamWriter2(this.rawStream);
    writer.HasAdobeMarker = this.hasAdobeMarker;
    new JpegCodec().Decode((Stream) this.EncodedStream, (IJpegOutput) writer);
  }

  private void SetFormat(PixelFormat format)
  {
    // 16-bit grayscale is the only format given a single component.
    if (format == PixelFormat.Format16bppGrayScale)
    {
      this.bitsPerComponent = (byte) 16;
      this.componentCount = (byte) 1;
      this.colorSpace = Colorspace.Grayscale;
    }
    else
    {
      // Splits the format value into a low byte and a masked upper part, which the checks below
      // compare.
      byte low = (byte) ((uint) format & (uint) byte.MaxValue);
      byte high = (byte) ((uint) format & 65280U);
      if ((int) high == 32 && (int) low == 15)
      {
        this.bitsPerComponent = (byte) 8;
        this.componentCount = (byte) 4;
        this.colorSpace = Colorspace.CMYK;
        return;
      }
      // Any format not matched above falls back to three 8-bit RGB components, and only the upper
      // part can change the bit depth.
      this.bitsPerComponent = (byte) 8;
      this.componentCount = (byte) 3;
      this.colorSpace = Colorspace.RGB;
      if ((int) high == 16)
        this.bitsPerComponent = (byte) 6;
      else if ((int) high == 48 || (int) high == 64)
        this.bitsPerComponent = (byte) 16;
    }
  }

  private void ReadPixels()
  {
    for (int y = 0; y < this.Height; ++y)
    {
      // Channels are interleaved, so a row two pixels wide holds R0, G0, B0, R1, G1, B1.
      short[] values = new short[this.Width * 3];
      for (int x = 0; x < this.Width; ++x)
      {
        Color pixel = this.bitmap.GetPixel(x, y);
        values[x * 3] = (short) pixel.R;
        values[x * 3 + 1] = (short) pixel.G;
        values[x * 3 + 2] = (short) pixel.B;
      }
      // Every row becomes its own component, which matches how the tileset constructor reads
      // height.
      this.components.Add(new ColorComponent(values, this.bitsPerComponent, this.componentCount));
    }
  }
}
