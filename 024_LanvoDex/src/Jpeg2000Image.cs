/*
 * Reads the size and layout of a JPEG 2000 image from the start of either a JP2 box file or a bare
 * codestream, then writes that data into the PDF image stream on save. The constructors chain down
 * to the stream overload, which wraps the stream into Stream and then calls ReadHeader, which
 * parses and closes the input. ReadHeader uses ReadBoxHeader, ReadColourSpecification and
 * ReadBoxData, all of which share the stream position and the boxLength and boxType fields. Save
 * may run once, and then drops the parsed data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class Jpeg2000Image : PdfImage
{
  private const int SignatureBoxLength = 12;
  private const int SignatureBoxType = 1783636000;
  private const int SignatureData = 218793738;
  private const int FileTypeBox = 1718909296;
  private const int HeaderBox = 1785737832;
  private const int CodestreamBox = 1785737827;
  private const int ImageHeaderBox = 1768449138;
  private const int BitsPerComponentBox = 1651532643;
  private const int ColourSpecificationBox = 1668246642;
  /// <summary>
  /// Compared with the first four bytes read as a signed big-endian int, which is why it is
  /// negative.
  /// </summary>
  private const int CodestreamStart = -11534511;

  private System.IO.Stream inputStream;
  /// <summary>
  /// Length of the current box including its 8-byte header, as set by ReadBoxHeader.
  /// ReadColourSpecification and the skips rely on this.
  /// </summary>
  private int boxLength;
  private int boxType;
  /// <summary>
  /// Stays -1 on the JP2 path, which sets only headerComponentCount, so Save writes the component
  /// and bit entries only for a bare codestream.
  /// </summary>
  private int componentCount;
  private int headerComponentCount;
  private int bitsPerComponent;
  private int width;
  private int height;
  private byte[] bitsPerComponentData;
  private List<ColourSpecification> colourSpecifications;
  private bool isJp2;
  private bool isSaved;

  internal override Image ᜉ() => null;

  public override int ᜈ() => this.width;

  public override int ᜌ() => this.height;

  public override float ᜊ() => PdfUnitConvertor.dcr;

  public override float ᜋ() => PdfUnitConvertor.ᜁ;

  public Jpeg2000Image(string fileName)
    : this(System.IO.File.ReadAllBytes(fileName))
  {
  }

  public Jpeg2000Image(byte[] data)
    : this((System.IO.Stream) new MemoryStream(data))
  {
  }

  public Jpeg2000Image(System.IO.Stream stream)
  {
    this.componentCount = -1;
    this.bitsPerComponent = 1;
    this.inputStream = stream;
    // The stream is passed to pb.ᜀ before ReadHeader runs, because ReadHeader closes it when it
    // finishes.
    this.Stream = new sprᠸ(pb.ᜀ(stream));
    this.ReadHeader();
  }

  /// <summary>
  /// Builds a big-endian value, shifting the byte at position i by i*8 bits. For example, bytes 00
  /// 00 01 02 with byteCount 4 give 1*256 + 2 = 258.
  /// </summary>
  private int ReadInt(int byteCount)
  {
    int result = 0;
    for (int i = byteCount - 1; i >= 0; --i)
      result += this.inputStream.ReadByte() << (i << 3);
    return result;
  }

  /// <summary>
  /// Reads a length and a type. A length of 1 means the real length follows in 8 bytes, and only
  /// lengths whose upper 4 bytes are zero are accepted. A length of 0 is rejected.
  /// </summary>
  private void ReadBoxHeader()
  {
    this.boxLength = this.ReadInt(4);
    this.boxType = this.ReadInt(4);
    if (this.boxLength == 1)
    {
      if (this.ReadInt(4) != 0)
        throw new IOException(PdfNamedAction.b("", 1));
      this.boxLength = this.ReadInt(4);
      if (this.boxLength == 0)
        throw new ArgumentException(PdfNamedAction.b("", 1));
    }
    else if (this.boxLength == 0)
    {
      throw new IOException(PdfNamedAction.b("", 1));
    }
  }

  private void ReadHeader()
  {
    try
    {
      this.boxLength = this.ReadInt(4);
      // The first int decides the format: a signature box length selects JP2, the codestream start
      // value selects a bare codestream, and anything else throws.
      if (this.boxLength == SignatureBoxLength)
      {
        this.isJp2 = true;
        this.boxType = this.ReadInt(4);
        if (this.boxType != SignatureBoxType)
          throw new IOException(PdfNamedAction.b("", 0));
        if (this.ReadInt(4) != SignatureData)
          throw new IOException(PdfNamedAction.b("", 0));
        this.ReadBoxHeader();
        if (this.boxType != FileTypeBox)
          throw new IOException(PdfNamedAction.b("", 0));
        // boxLength - 8 is the box length less the 8 header bytes already read.
        sprᩕ.ᜀ(this.inputStream, this.boxLength - 8);
        this.ReadBoxHeader();
        // Passes over boxes until the header box. Reaching the codestream box first means no
        // header exists, so it throws.
        while (this.boxType != HeaderBox)
        {
          if (this.boxType == CodestreamBox)
            throw new IOException(PdfNamedAction.b("", 0));
          sprᩕ.ᜀ(this.inputStream, this.boxLength - 8);
          this.ReadBoxHeader();
        }
        this.ReadBoxHeader();
        if (this.boxType != ImageHeaderBox)
          throw new IOException(PdfNamedAction.b("", 0));
        // The image header stores height before width, then a 2-byte component count and a 1-byte
        // bits value. The 3 bytes after them are passed over.
        this.height = this.ReadInt(4);
        this.width = this.ReadInt(4);
        this.headerComponentCount = this.ReadInt(2);
        this.bitsPerComponent = this.ReadInt(1);
        sprᩕ.ᜀ(this.inputStream, 3);
        this.ReadBoxHeader();
        if (this.boxType == BitsPerComponentBox)
        {
          this.bitsPerComponentData = this.ReadBoxData(this.boxLength - 8);
        }
        else if (this.boxType == ColourSpecificationBox)
        {
          do
          {
            if (this.colourSpecifications == null)
              this.colourSpecifications = new List<ColourSpecification>();
            this.colourSpecifications.Add(this.ReadColourSpecification());
            try
            {
              // Any exception from reading the next header is swallowed. The loop repeats only
              // while the last type read is still the colour specification type.
              this.ReadBoxHeader();
            }
            catch (Exception)
            {
            }
          }
          while (this.boxType == ColourSpecificationBox);
        }
      }
      else if (this.boxLength == CodestreamStart)
      {
        sprᩕ.ᜀ(this.inputStream, 4);
        int xSize = this.ReadInt(4);
        int ySize = this.ReadInt(4);
        int xOffset = this.ReadInt(4);
        int yOffset = this.ReadInt(4);
        sprᩕ.ᜀ(this.inputStream, 16);
        this.componentCount = this.ReadInt(2);
        this.bitsPerComponent = 8;
        // The size is the extent minus the offset, so an xSize of 1024 with an xOffset of 0 gives
        // a width of 1024.
        this.height = ySize - yOffset;
        this.width = xSize - xOffset;
      }
      else
      {
        throw new IOException(PdfNamedAction.b("", 0));
      }
    }
    finally
    {
      // Runs on success or failure, so inputStream is always null once construction completes.
      if (this.inputStream != null)
      {
        try
        {
          this.inputStream.Close();
        }
        catch
        {
        }
        this.inputStream = null;
      }
    }
  }

  private ColourSpecification ReadColourSpecification()
  {
    // Starts at 8 to count the box header already read, so that boxLength - bytesRead is what is
    // left of this box.
    int bytesRead = 8;
    ColourSpecification specification = new ColourSpecification();
    for (int i = 0; i < 3; ++i)
    {
      specification.Add(this.ReadInt(1));
      ++bytesRead;
    }
    // Only method 1 carries a 4-byte value at index 3. Other methods store 0 there, and all their
    // remaining bytes become the profile. For a 15-byte box with method 1, 8 + 3 + 4 = 15, which
    // leaves no profile.
    if (specification.GetMethod() == 1)
    {
      specification.Add(this.ReadInt(4));
      bytesRead += 4;
    }
    else
    {
      specification.Add(0);
    }
    if (this.boxLength - bytesRead > 0)
    {
      byte[] buffer = this.ReadBoxData(this.boxLength - bytesRead);
      specification.SetProfile(buffer);
    }
    return specification;
  }

  private byte[] ReadBoxData(int count)
  {
    if (count < 0)
      throw new IOException(PdfNamedAction.b("", 0));
    // A seekable stream is checked against its remaining length up front. Otherwise data is read
    // in chunks of up to 4096 bytes, and the result may be shorter than count if the stream ends.
    if (this.inputStream.CanSeek)
    {
      if (count > this.inputStream.Length - this.inputStream.Position)
        throw new IOException(PdfNamedAction.b("", 0));
      byte[] buffer = new byte[count];
      this.inputStream.Read(buffer, 0, count);
      return buffer;
    }
    using (MemoryStream data = new MemoryStream())
    {
      byte[] chunk = new byte[4096];
      int remaining = count;
      while (remaining > 0)
      {
        int read = this.inputStream.Read(chunk, 0, Math.Min(chunk.Length, remaining));
        if (read <= 0)
          break;
        data.Write(chunk, 0, read);
        remaining -= read;
      }
      return data.ToArray();
    }
  }

  /// <summary>
  /// Returns the count from the JP2 image header, not componentCount.
  /// </summary>
  private int GetComponentCount() => this.headerComponentCount;

  private byte[] GetBitsPerComponentData() => this.bitsPerComponentData;

  private List<ColourSpecification> GetColourSpecifications() => this.colourSpecifications;

  private bool IsJp2() => this.isJp2;

  /// <summary>
  /// Drops the stream, the bits data and the colour list so they can be collected after Save.
  /// </summary>
  private void ReleaseResources()
  {
    if (this.inputStream != null)
    {
      this.inputStream.Dispose();
      this.inputStream = null;
    }
    if (this.bitsPerComponentData != null)
      this.bitsPerComponentData = null;
    if (this.colourSpecifications != null)
    {
      this.colourSpecifications.Clear();
      this.colourSpecifications = null;
    }
  }

  internal override void Save()
  {
    // isSaved makes repeated calls return at once, because ReleaseResources has already cleared
    // the parsed data.
    if (this.isSaved)
      return;
    ((sprᦄ) this.Stream).ᜀ(PdfNamedAction.b("", 6), (sprᦼ) new sprῈ(PdfNamedAction.b("", 6)));
    ((sprᦄ) this.Stream).ᜀ(PdfNamedAction.b("", 6), (sprᦼ) new sprῈ(PdfNamedAction.b("", 6)));
    ((sprᦄ) this.Stream).ᜀ(PdfNamedAction.b("", 6), (sprᦼ) new aml(this.Width));
    ((sprᦄ) this.Stream).ᜀ(PdfNamedAction.b("", 6), (sprᦼ) new aml(this.Height));
    ((sprᦄ) this.Stream).ᜀ(PdfNamedAction.b("", 6), (sprᦼ) new sprῈ(PdfNamedAction.b("", 6)));
    if (this.componentCount > 0)
    {
      // Picks a different name entry for one, three or any other number of components.
      switch (this.componentCount)
      {
        case 1:
          ((sprᦄ) this.Stream).ᜀ(PdfNamedAction.b("", 6), (sprᦼ) new sprῈ(PdfNamedAction.b("", 6)));
          break;
        case 3:
          ((sprᦄ) this.Stream).ᜀ(PdfNamedAction.b("", 6), (sprᦼ) new sprῈ(PdfNamedAction.b("", 6)));
          break;
        default:
          ((sprᦄ) this.Stream).ᜀ(PdfNamedAction.b("", 6), (sprᦼ) new sprῈ(PdfNamedAction.b("", 6)));
          break;
      }
      ((sprᦄ) this.Stream).ᜀ(PdfNamedAction.b("", 6), (sprᦼ) new aml(this.bitsPerComponent));
    }
    this.isSaved = true;
    // Marked saved before the stream call and the release, so a re-entrant call does nothing.
    this.Stream.ᜀ(false);
    this.ReleaseResources();
  }

  /// <summary>
  /// Ignores scaleFactor and writes the same entries as Save.
  /// </summary>
  internal override void Save(int scaleFactor)
  {
    this.Save();
  }

  /// <summary>
  /// Holds the colour box fields in read order: method, precedence, approximation, then the
  /// enumerated value. Each getter returns null when the list is too short to hold its index.
  /// </summary>
  internal class ColourSpecification : List<int?>
  {
    private byte[] profile;

    public int? GetMethod()
    {
      if (this.Count <= 0)
        return null;
      return this[0];
    }

    public int? GetPrecedence()
    {
      if (this.Count <= 1)
        return null;
      return this[1];
    }

    public int? GetApproximation()
    {
      if (this.Count <= 2)
        return null;
      return this[2];
    }

    public int? GetEnumeratedColourSpace()
    {
      if (this.Count <= 3)
        return null;
      return this[3];
    }

    public byte[] GetProfile() => this.profile;

    internal void SetProfile(byte[] data) => this.profile = data;
  }
}
