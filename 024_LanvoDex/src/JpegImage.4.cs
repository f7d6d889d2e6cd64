/*
 * Reads the header of a JPEG byte stream to get its pixel size, component count and resolution,
 * then writes the image as a PDF image stream. Every constructor leads to the stream constructor,
 * which copies all the bytes into the PdfStream and then runs ReadHeader once. ReadHeader walks
 * the marker segments up to the frame header. Along the way it takes resolution values from two
 * segment kinds, sets a flag from a third, and joins the chunks of a fourth into a buffer that
 * ImageDecoder3 turns into pixelData. Save later writes dictionary entries from these fields and
 * compresses the data when that makes it smaller. It then releases the source, and the saved flag
 * turns any later call into a no-op.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class JpegImage : PdfImage
{
    // The underlying stream
    System.IO.Stream source;
    /// <summary>
    /// Set when a marker-238 payload starts with the expected text; Save reads it only when
    /// colorType is 4.
    /// </summary>
    bool hasFooter;
    float physicalWidth = Single.NaN;
    float physicalHeight = Single.NaN;
    float cachedWidth;
    float cachedHeight;
    int pixelWidth;
    int pixelHeight;
    // Image metadata
    int transparentIndex = -1;
    int colorType = -1;
    int bitsPerComponent = 1;
    static object zeroValue;
    string imageName = PdfNamedAction.b("", 8);
    Guid imageId = Guid.Empty;
    /// <summary>
    /// Resolution values from the header segments, or 0 when none was found. They are stored as
    /// whole numbers and, for unit 2, scaled by 2.54 first.
    /// </summary>
    int widthPoints;
    int heightPoints;
    /// <summary>
    /// Built from the joined marker-226 chunks. It stays null when there are no chunks, some are
    /// missing or decoding throws.
    /// </summary>
    ImageDecoder3 pixelData;
    float zoomPercent = 100f;
    static int[] startOfFrameMarkers;
    static int[] unsupportedFrameMarkers;
    static int[] restartMarkers;
    static byte[] appMarkerSignature;
    static byte[] photoshopMarkerSignature;
    /// <summary>
    /// Marker-226 payloads indexed by sequence number minus one. The field exists only while
    /// ReadHeader runs and is cleared on every path that reaches the join step.
    /// </summary>
    byte[][] segments;
    /// <summary>
    /// Guards Save so the dictionary entries are written and the source released only once.
    /// </summary>
    bool saved;

    public JpegImage(string A_0) : this(File.ReadAllBytes(A_0)) 
    { 
    }
    
    public JpegImage(byte[] A_0)
        : this(new MemoryStream(A_0))
  {
  }

    public JpegImage(System.IO.Stream A_0)
    {
      // The source must be seekable, because ReadHeader resets Position to 0 after the copy has
      // read the stream through.
      this.source = A_0;
      this.Stream = new PdfStream(ContentTextUtil.CopyToMemoryStream(A_0));
      this.ReadHeader();
    }

    public override float Width
    {
      get
      {
        // Returns the header resolution when one was stored; units 0 or a missing segment leave it
        // at 0, so the PdfUnitConvertor fallback is used.
        if (this.widthPoints > 0)
          return this.widthPoints;
        return PdfUnitConvertor.cng;
      }
    }

    public override float Height
    {
      get
      {
        if (this.heightPoints > 0)
          return this.heightPoints;
        return PdfUnitConvertor.cni;
      }
    }

    public override int PixelWidth
    {
      get
      {
        // Taken from the frame header. It stays 0 if the scan ends before a frame marker is read.
        return this.pixelWidth;
      }
    }

    public override int PixelHeight
    {
      get
      {
        return this.pixelHeight;
      }
    }

    internal override System.Drawing.Image Thumbnail
    {
      get
      {
        return null;
      }
    }

    private static int GetMarkerType(int A_0)
    {
      // The lists are checked in order, so a value in more than one list gets the first match. The
      // result is 0 for frame markers, 1 for rejected ones, 2 for markers that carry no length,
      // and -1 for any other marker.
      for (int index1 = 0; index1 < JpegImage.startOfFrameMarkers.Length; ++index1)
      {
        if (A_0 == JpegImage.startOfFrameMarkers[index1])
          return 0;
      }
      for (int index1 = 0; index1 < JpegImage.unsupportedFrameMarkers.Length; ++index1)
      {
        if (A_0 == JpegImage.unsupportedFrameMarkers[index1])
          return 1;
      }
      for (int index1 = 0; index1 < JpegImage.restartMarkers.Length; ++index1)
      {
        if (A_0 == JpegImage.restartMarkers[index1])
          return 2;
      }
      return -1;
    }

    private void ReadHeader()
    {
      // Every read failure, end of stream or rejected marker throws inside the try block. The
      // empty catch then ends the scan, keeping whatever fields were set so far.
      this.source.Position = (long) 0;
      try
      {
        if (this.source.ReadByte() != 255)
          throw new IOException(PdfNamedAction.b("", 4));
        if (this.source.ReadByte() != 216)
          throw new IOException(PdfNamedAction.b("", 4));
        bool firstMarker = true;
        while (true)
        {
          // Bytes other than 255 are skipped one at a time until a marker prefix turns up.
          int value = this.source.ReadByte();
          if (value < 0)
            throw new IOException(PdfNamedAction.b("", 4));
          if (value != 255)
            continue;
          int marker = this.source.ReadByte();
          // A 224 segment is parsed only while firstMarker is still set. That flag is cleared by
          // this branch or by the generic path below; the 238, 226 and 237 branches leave it set.
          if (firstMarker && marker == 224)
          {
            firstMarker = false;
            int length = BitHelper.ReadUInt16BigEndian(this.source);
            if (length < 16)
            {
              BitHelper.SkipBytes(this.source, length - 2);
              continue;
            }
            byte[] signature = new byte[JpegImage.appMarkerSignature.Length];
            if (this.source.Read(signature, 0, signature.Length) != signature.Length)
              throw new IOException(PdfNamedAction.b("", 4));
            bool isSignature = true;
            for (int index = 0; index < signature.Length; ++index)
            {
              if (signature[index] != JpegImage.appMarkerSignature[index])
              {
                isSignature = false;
                break;
              }
            }
            if (!isSignature)
            {
              BitHelper.SkipBytes(this.source, length - 2 - signature.Length);
              continue;
            }
            // Past the signature, two bytes are skipped, then a units byte and two 16-bit values
            // are read, 7 bytes in all. This is why the final skip subtracts 7.
            BitHelper.SkipBytes(this.source, 2);
            int units = this.source.ReadByte();
            int horizontal = BitHelper.ReadUInt16BigEndian(this.source);
            int vertical = BitHelper.ReadUInt16BigEndian(this.source);
            if (units == 1)
            {
              this.widthPoints = horizontal;
              this.heightPoints = vertical;
            }
            else if (units == 2)
            {
              // Unit 2 values are scaled by 2.54 and rounded. For example, 118 becomes 118 * 2.54
              // + 0.5 = 300.22, which truncates to 300.
              this.widthPoints = (int) (horizontal * 2.54f + 0.5f);
              this.heightPoints = (int) (vertical * 2.54f + 0.5f);
            }
            BitHelper.SkipBytes(this.source, length - 2 - signature.Length - 7);
            continue;
          }
          if (marker == 238)
          {
            int length = BitHelper.ReadUInt16BigEndian(this.source) - 2;
            if (length < 0)
              throw new IOException(PdfNamedAction.b("", 4));
            byte[] data = new byte[length];
            for (int index = 0; index < length; ++index)
              data[index] = (byte) this.source.ReadByte();
            if (data.Length >= 12 && Encoding.ASCII.GetString(data, 0, 5).Equals(PdfNamedAction.b("", 4), StringComparison.CurrentCultureIgnoreCase))
              this.hasFooter = true;
            continue;
          }
          if (marker == 226)
          {
            int length = BitHelper.ReadUInt16BigEndian(this.source) - 2;
            if (length < 0)
              throw new IOException(PdfNamedAction.b("", 4));
            byte[] data = new byte[length];
            for (int index = 0; index < length; ++index)
              data[index] = (byte) this.source.ReadByte();
            if (data.Length >= 14 && Encoding.ASCII.GetString(data, 0, 11).Equals(PdfNamedAction.b("", 4)))
            {
              // Bytes 12 and 13 hold the sequence number and the chunk count, each raised to at
              // least 1. The array is sized by the first accepted chunk's count, and chunks
              // numbered beyond that size are dropped.
              int sequence = data[12] & 255;
              int count = data[13] & 255;
              if (sequence < 1)
                sequence = 1;
              if (count < 1)
                count = 1;
              if (this.segments == null)
                this.segments = new byte[count][];
              if (sequence > this.segments.Length)
                continue;
              this.segments[sequence - 1] = data;
            }
            continue;
          }
          if (marker == 237)
          {
            int length = BitHelper.ReadUInt16BigEndian(this.source) - 2;
            if (length < 0)
              throw new IOException(PdfNamedAction.b("", 4));
            byte[] data = new byte[length];
            for (int index = 0; index < length; ++index)
              data[index] = (byte) this.source.ReadByte();
            int offset = 0;
            // Searches the payload byte by byte for the signature. If it is not found, offset
            // stops at length minus the signature length, and the check after the loop then fails.
            while (offset < length - JpegImage.photoshopMarkerSignature.Length)
            {
              bool found = true;
              for (int index = 0; index < JpegImage.photoshopMarkerSignature.Length; ++index)
              {
                if (data[offset + index] != JpegImage.photoshopMarkerSignature[index])
                {
                  found = false;
                  break;
                }
              }
              if (found)
                break;
              ++offset;
            }
            offset += JpegImage.photoshopMarkerSignature.Length;
            if (offset < length - JpegImage.photoshopMarkerSignature.Length)
            {
              byte nameLength = data[offset];
              // The name field is a length byte plus its text, padded to an even size. For
              // example, length 0 gives 2 bytes and length 4 gives 6.
              ++nameLength;
              if (nameLength % 2 == 1)
                ++nameLength;
              offset += nameLength;
              // Eighteen bytes are needed from offset: the 4-byte size field plus the last value
              // read, which sits at offset 16 and 17.
              if (offset + 18 > length)
                continue;
              // A big-endian 32-bit size. Values are parsed only when it equals 16, and they are
              // read at 4-byte steps past the size field.
              int size = (data[offset] << 24) + (data[offset + 1] << 16) + (data[offset + 2] << 8) + data[offset + 3];
              if (size == 16)
              {
                offset += 4;
                int horizontal = (data[offset] << 8) + (data[offset + 1] & 255);
                offset += 4;
                int horizontalUnit = (data[offset] << 8) + (data[offset + 1] & 255);
                offset += 4;
                int vertical = (data[offset] << 8) + (data[offset + 1] & 255);
                offset += 4;
                int verticalUnit = (data[offset] << 8) + (data[offset + 1] & 255);
                if (horizontalUnit == 1 || horizontalUnit == 2)
                {
                  if (horizontalUnit == 2)
                    horizontal = (int) (horizontal * 2.54f + 0.5f);
                  // A value here is kept only if no resolution is stored yet or it matches the
                  // stored one, so an earlier 224 value wins when they differ.
                  if (this.widthPoints == 0 || this.widthPoints == horizontal)
                    this.widthPoints = horizontal;
                }
                if (verticalUnit == 1 || verticalUnit == 2)
                {
                  if (verticalUnit == 2)
                    vertical = (int) (vertical * 2.54f + 0.5f);
                  if (this.heightPoints == 0 || this.heightPoints == vertical)
                    this.heightPoints = vertical;
                }
              }
            }
            continue;
          }
          firstMarker = false;
          int markerType = JpegImage.GetMarkerType(marker);
          if (markerType == 0)
          {
            BitHelper.SkipBytes(this.source, 2);
            // Anything other than 8 at this position throws and so ends the scan before the pixel
            // size is read.
            if (this.source.ReadByte() != 8)
              throw new IOException(PdfNamedAction.b("", 4));
            this.pixelHeight = BitHelper.ReadUInt16BigEndian(this.source);
            this.pixelWidth = BitHelper.ReadUInt16BigEndian(this.source);
            // The byte after the width is kept as colorType. Save picks its color entries by
            // whether it is 1, 3 or something else, and checks for 4 when hasFooter is set.
            this.colorType = this.source.ReadByte();
            this.bitsPerComponent = 8;
            break;
          }
          if (markerType == 1)
            throw new IOException(PdfNamedAction.b("", 4));
          // Markers of type 2 carry no length, so nothing is skipped. Unknown markers skip their
          // length minus the two length bytes.
          if (markerType != 2)
            BitHelper.SkipBytes(this.source, BitHelper.ReadUInt16BigEndian(this.source) - 2);
        }
      }
      catch (Exception)
      {
      }
      // Captures Width and Height after the scan, so fallback values are cached when no resolution
      // was found.
      this.cachedWidth = this.Width;
      this.cachedHeight = this.Height;
      if (this.segments == null)
        return;
      int total = 0;
      for (int index = 0; index < this.segments.Length; ++index)
      {
        // If any sequence slot never arrived, the whole set is dropped and pixelData stays null.
        if (this.segments[index] == null)
        {
          this.segments = (byte[][]) null;
          return;
        }
        // Each chunk loses its 14-byte header. For example, payloads of 1000 and 500 bytes give a
        // 986 + 486 = 1472 byte buffer.
        total += this.segments[index].Length - 14;
      }
      byte[] profile = new byte[total];
      total = 0;
      for (int index = 0; index < this.segments.Length; ++index)
      {
        Array.Copy((Array) this.segments[index], 14, (Array) profile, total, this.segments[index].Length - 14);
        total += this.segments[index].Length - 14;
      }
      try
      {
        this.pixelData = ImageDecoder3.andf(profile, this.colorType);
      }
      catch
      {
      }
      this.segments = (byte[][]) null;
    }

    internal override void Save()
    {
      if (this.saved)
        return;
      this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfName(PdfNamedAction.b("", 6)));
      this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfName(PdfNamedAction.b("", 6)));
      this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfNumber(this.Width));
      this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfNumber(this.Height));
      this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfNumber(this.bitsPerComponent));
      // Without pixelData, one name entry is chosen by colorType. With it, an array is written
      // instead that holds a name and a reference to a separate stream.
      if (this.pixelData == null)
      {
        switch (this.colorType)
        {
          case 1:
            this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfName(PdfNamedAction.b("", 6)));
            break;
          case 3:
            this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfName(PdfNamedAction.b("", 6)));
            break;
          default:
            this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfName(PdfNamedAction.b("", 6)));
            break;
        }
      }
      else
      {
        PdfArray pdfArray = new PdfArray();
        pdfArray.Add((IVisibility) new PdfName(PdfNamedAction.b("", 6)));
        // The decoder's bytes are compressed into their own stream. That stream records the
        // compressed length and the value from andg().
        byte[] buffer = BitHelper.Compress(this.pixelData.andf());
        PdfStream pdfStream = new PdfStream();
        pdfStream.soj(buffer);
        switch (this.colorType)
        {
          case 1:
            pdfStream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfName(PdfNamedAction.b("", 6)));
            break;
          case 3:
            pdfStream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfName(PdfNamedAction.b("", 6)));
            break;
          default:
            pdfStream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfName(PdfNamedAction.b("", 6)));
            break;
        }
        pdfStream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfNumber(buffer.Length));
        pdfStream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfNumber(this.pixelData.andg()));
        pdfStream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfName(PdfNamedAction.b("", 6)));
        pdfStream.soh(false);
        pdfArray.Add((IVisibility) new PdfReference((IVisibility) pdfStream));
        this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfReference((IVisibility) pdfArray));
      }
      if (this.hasFooter && this.colorType == 4)
        this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
      byte[] data = BitHelper.Compress(this.Stream.soi());
      // The whole data is compressed, and the result is kept only if it is strictly smaller.
      // Otherwise the original bytes stay and a single name entry is written in place of the
      // two-name filter array.
      if (data.Length >= this.Stream.soi().Length)
      {
        this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) new PdfName(PdfNamedAction.b("", 6)));
      }
      else
      {
        this.Stream.soj(data);
        PdfArray filters = new PdfArray();
        filters.Add(new IVisibility[] { new PdfName(PdfNamedAction.b("", 6)), new PdfName(PdfNamedAction.b("", 6)) });
        this.Stream.jrl(PdfNamedAction.b("", 6), (IVisibility) filters);
      }
      this.Stream.soh(false);
      this.saved = true;
      // Runs after saved is set, so the source is disposed only once even if Save is called again.
      this.ReleaseResources();
    }

    internal override void Save(int A_0)
    {
      // The argument is ignored; this overload does the same work as Save().
      this.Save();
    }

    private void ReleaseResources()
    {
      // Disposes the source given to the constructor, so the caller's stream is closed once Save
      // finishes.
      if (this.source != null)
      {
        this.source.Dispose();
        this.source = (System.IO.Stream) null;
      }
      if (this.pixelData != null)
        this.pixelData = (ImageDecoder3) null;
    }

    /// <summary>
    /// Fills the marker lists that GetMarkerType checks, plus the two signatures that ReadHeader
    /// compares byte by byte against segment payloads.
    /// </summary>
    static JpegImage()
    {
      JpegImage.zeroValue = (object) 0L;
      JpegImage.startOfFrameMarkers = new int[3] { 192, 193, 194 };
      JpegImage.unsupportedFrameMarkers = new int[11] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };
      JpegImage.restartMarkers = new int[10] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
      JpegImage.appMarkerSignature = new byte[5] { (byte) 74, (byte) 70, (byte) 73, (byte) 70, (byte) 0 };
      JpegImage.photoshopMarkerSignature = new byte[6] { (byte) 56, (byte) 66, (byte) 73, (byte) 77, (byte) 3, (byte) 237 };
    }
}
