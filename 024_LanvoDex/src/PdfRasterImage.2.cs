/*
 * Reads the header of an image supplied as a file, a byte array or a stream to get its pixel size
 * and color layout, then writes those details into the PDF stream dictionary on Save. The
 * constructor sets Stream from the input first, because ReadHeader closes the input and sets it to
 * null however it ends. ReadHeader branches on the first big-endian 4-byte value: 12 starts a walk
 * through length-and-type boxes, and any other value must equal one fixed marker, after which the
 * bounds and color type are read at fixed offsets. Save runs only once, then releases the parsed
 * data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

#nullable disable
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class PdfRasterImage : PdfImage
{
  /// <summary>
  /// No System.Drawing image is built, so this property always returns null.
  /// </summary>
  internal override Image Image
  {
    get
    {
      return (Image) null;
    }
  }

  public override int Width
  {
    get
    {
      return this.pixelWidth;
    }
  }

  public override int Height
  {
    get
    {
      return this.pixelHeight;
    }
  }

  public override float HorizontalResolution
  {
    get
    {
      // The resolutions are fixed PdfUnitConvertor values and are never read from the image data.
      return PdfUnitConvertor.dzr;
    }
  }

  public override float VerticalResolution
  {
    get
    {
      return PdfUnitConvertor.ᜁ;
    }
  }

  public PdfRasterImage(string fileName)
    : this(File.ReadAllBytes(fileName))
  {
  }

  public PdfRasterImage(byte[] data)
    : this((Stream) new MemoryStream(data))
  {
  }

  public PdfRasterImage(Stream stream)
  {
    // -1 means that no color type was read; Save writes color entries only when a later parse
    // stores a positive value.
    this.colorType = -1;
    this.bitsPerComponent = 1;
    this.inputStream = stream;
    this.Stream = new spr᭄(StreamHelper.ᜀ(stream));
    this.ReadHeader();
  }

  private int ReadInt(int byteCount)
  {
    int result = 0;
    for (int index = byteCount - 1; index >= 0; --index)
      result += this.inputStream.ReadByte() << (index << 3);
    return result;
  }

  private void ReadBoxHeader()
  {
    // The box length counts the 8 header bytes, which is why callers skip or read chunkLength - 8
    // body bytes.
    this.chunkLength = this.ReadInt(4);
    this.chunkType = this.ReadInt(4);
    // A length of 1 means an 8-byte length follows, whose upper 4 bytes must be zero and whose
    // lower 4 bytes must be nonzero; a plain length of 0 throws.
    if (this.chunkLength == 1)
    {
      if (this.ReadInt(4) != 0)
        throw new IOException("Invalid header length in JBIG2 embedded stream.");
      this.chunkLength = this.ReadInt(4);
      if (this.chunkLength == 0)
        throw new ArgumentException("Invalid migic number in JBIG2 header");
    }
    else if (this.chunkLength == 0)
      throw new IOException("Bad magic format in JBIG2 header");
  }

  private void ReadHeader()
  {
    try
    {
      this.chunkLength = this.ReadInt(4);
      if (this.chunkLength == 12)
      {
        // This flag marks the box-structured branch, and IsPaletteFound reports it.
        this.paletteFound = true;
        this.chunkType = this.ReadInt(4);
        if (this.chunkType != 1783636000)
          throw new IOException("Invalid page information box!");
        if (this.ReadInt(4) != 218793738)
          throw new IOException("Invalid page information box!");
        this.ReadBoxHeader();
        if (this.chunkType != 1718909296)
          throw new IOException("Unknow box!");
        DataCompressor.ᜀ(this.inputStream, this.chunkLength - 8);
        this.ReadBoxHeader();
        // Skips whole boxes until the expected type appears, and one specific other type met first
        // throws.
        while (this.chunkType != 1785737832)
        {
          if (this.chunkType == 1785737827)
            throw new IOException("Invalid JBIG2 File Header Box!");
          DataCompressor.ᜀ(this.inputStream, this.chunkLength - 8);
          this.ReadBoxHeader();
        }
        this.ReadBoxHeader();
        if (this.chunkType != 1768449138)
          throw new IOException("Unknow box!");
        // Height is read before width, then a 2-byte bitDepth, a 1-byte bitsPerComponent and 3
        // skipped bytes.
        this.pixelHeight = this.ReadInt(4);
        this.pixelWidth = this.ReadInt(4);
        this.bitDepth = this.ReadInt(2);
        this.bitsPerComponent = -1;
        this.bitsPerComponent = this.ReadInt(1);
        DataCompressor.ᜀ(this.inputStream, 3);
        this.ReadBoxHeader();
        // The next box is either read whole into imageData, or it begins a run of boxes that
        // ReadChunk collects into rows.
        if (this.chunkType == 1651532643)
        {
          this.imageData = this.ReadBoxData(this.chunkLength - 8);
        }
        else
        {
          while (this.chunkType == 1668246642)
          {
            if (this.rows == null)
              this.rows = new List<PdfRasterImage.ImageChunk>();
            this.rows.Add(this.ReadChunk());
            try
            {
              this.ReadBoxHeader();
            }
            catch (Exception)
            {
            }
          }
        }
      }
      else
      {
        // Here the first 4 bytes must equal a fixed marker. Four 4-byte values follow, and the
        // size is taken as first minus third and second minus fourth, so 640, 480, 0, 0 gives 640
        // by 480.
        if (this.chunkLength != -11534511)
          throw new IOException("Invalid endian independent pattern size box!");
        DataCompressor.ᜀ(this.inputStream, 4);
        int right = this.ReadInt(4);
        int bottom = this.ReadInt(4);
        int left = this.ReadInt(4);
        int top = this.ReadInt(4);
        DataCompressor.ᜀ(this.inputStream, 16);
        this.colorType = this.ReadInt(2);
        // This branch always uses 8 bits per component, and its 2-byte color type is what Save
        // switches on.
        this.bitsPerComponent = 8;
        this.pixelHeight = bottom - top;
        this.pixelWidth = right - left;
      }
    }
    finally
    {
      // Runs on success and on failure alike, and any error from Close is ignored, so
      // ReleaseResources later finds the stream already null.
      if (this.inputStream != null)
      {
        try
        {
          this.inputStream.Close();
        }
        catch
        {
        }
        this.inputStream = (Stream) null;
      }
    }
  }

  private PdfRasterImage.ImageChunk ReadChunk()
  {
    // Starts at 8 to cover the box header read before this call.
    int consumed = 8;
    PdfRasterImage.ImageChunk chunk = new PdfRasterImage.ImageChunk();
    for (int index = 0; index < 3; ++index)
    {
      chunk.Add(new int?(this.ReadInt(1)));
      ++consumed;
    }
    // A fourth entry is always added, either a 4-byte value when the first byte is 1 or a
    // placeholder 0 otherwise. With chunkLength 15 and first byte 2, 11 bytes are consumed and 4
    // data bytes remain; with first byte 1, all 15 are consumed and no data is stored.
    if (chunk.GetFirst() == 1)
    {
      chunk.Add(new int?(this.ReadInt(4)));
      consumed += 4;
    }
    else
      chunk.Add(new int?(0));
    if (this.chunkLength - consumed > 0)
    {
      byte[] buffer = this.ReadBoxData(this.chunkLength - consumed);
      chunk.SetBytes(buffer);
    }
    return chunk;
  }

  private byte[] ReadBoxData(int length)
  {
    // Rejects negative lengths, and on seekable streams it also rejects lengths past the end;
    // non-seekable streams get only the negative check.
    if (length < 0 || (this.inputStream.CanSeek && (long) length > this.inputStream.Length - this.inputStream.Position))
      throw new IOException("Invalid box length!");
    byte[] buffer = new byte[length];
    this.inputStream.Read(buffer, 0, length);
    return buffer;
  }

  private int GetBitDepth()
  {
    return this.bitDepth;
  }

  private byte[] GetImageData()
  {
    return this.imageData;
  }

  private List<PdfRasterImage.ImageChunk> GetRows()
  {
    return this.rows;
  }

  private bool IsPaletteFound()
  {
    return this.paletteFound;
  }

  private void ReleaseResources()
  {
    if (this.inputStream != null)
    {
      this.inputStream.Dispose();
      this.inputStream = (Stream) null;
    }
    if (this.imageData != null)
      this.imageData = (byte[]) null;
    if (this.rows != null)
    {
      this.rows.Clear();
      this.rows = (List<PdfRasterImage.ImageChunk>) null;
    }
  }

  internal override void Save()
  {
    int key = 17;
    // The saved flag turns repeated calls into no-ops, which matters because resources are
    // released after the first write.
    if (this.saved)
      return;
    ContentStreamWriter writer = (ContentStreamWriter) this.Stream;
    writer.ᜀ(PdfNamedAction.b("", key), (IFileSpecificationEntry) new EmbeddedFileSpecificationEntry(PdfNamedAction.b("", key)));
    writer.ᜀ(PdfNamedAction.b("", key), (IFileSpecificationEntry) new EmbeddedFileSpecificationEntry(PdfNamedAction.b("", key)));
    writer.ᜀ(PdfNamedAction.b("", key), (IFileSpecificationEntry) new PdfNumber(this.Width));
    writer.ᜀ(PdfNamedAction.b("", key), (IFileSpecificationEntry) new PdfNumber(this.Height));
    writer.ᜀ(PdfNamedAction.b("", key), (IFileSpecificationEntry) new EmbeddedFileSpecificationEntry(PdfNamedAction.b("", key)));
    // Only the marker branch can make colorType positive, so box-structured images get no color or
    // bitsPerComponent entry.
    if (this.colorType > 0)
    {
      switch (this.colorType)
      {
        case 1:
          writer.ᜀ(PdfNamedAction.b("", key), (IFileSpecificationEntry) new EmbeddedFileSpecificationEntry(PdfNamedAction.b("", key)));
          break;
        case 3:
          writer.ᜀ(PdfNamedAction.b("", key), (IFileSpecificationEntry) new EmbeddedFileSpecificationEntry(PdfNamedAction.b("", key)));
          break;
        // Color type 2 and any other positive value not listed share this entry.
        case 2:
        default:
          writer.ᜀ(PdfNamedAction.b("", key), (IFileSpecificationEntry) new EmbeddedFileSpecificationEntry(PdfNamedAction.b("", key)));
          break;
      }
      writer.ᜀ(PdfNamedAction.b("", key), (IFileSpecificationEntry) new PdfNumber(this.bitsPerComponent));
    }
    this.saved = true;
    // Resources are released only after the stream has been finalized, because the dictionary
    // values come from fields read during parsing.
    this.Stream.ᜀ(false);
    this.ReleaseResources();
  }

  /// <summary>
  /// The index is ignored, and this does the same as Save().
  /// </summary>
  internal override void Save(int index)
  {
    this.Save();
  }

  internal partial class ImageChunk : List<int?>
  {
    /// <summary>
    /// ReadChunk always adds four entries, so in the chunks it builds these getters never reach
    /// their null case.
    /// </summary>
    public int? GetFirst()
    {
      return this.Count > 0 ? this[0] : new int?();
    }

    public int? GetSecond()
    {
      return this.Count > 1 ? this[1] : new int?();
    }

    public int? GetThird()
    {
      return this.Count > 2 ? this[2] : new int?();
    }

    public int? GetFourth()
    {
      return this.Count > 3 ? this[3] : new int?();
    }

    public byte[] GetBytes()
    {
      return this.data;
    }

    internal void SetBytes(byte[] bytes)
    {
      this.data = bytes;
    }
  }
}
