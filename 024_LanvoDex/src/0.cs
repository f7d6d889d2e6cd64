/*
 * Parses a JPEG 2000 file header, either a JP2 box container or a bare codestream, to get its
 * size, component details and colour boxes, and then writes those values into a PDF image object.
 * BitmapImage wraps a decoded bitmap, re-encoded as BMP, PNG or JPEG bytes, as ImageData.
 * PostScriptCalculator rotates the top items of an operand stack. In Jpeg2000Image the constructor
 * builds Stream, then ReadHeader reads from imageStream and closes it; Save later adds entries to
 * Stream once and releases the parsed box data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.Graphics;

/// <summary>
/// Reads only header fields from the JPEG 2000 data; the image data itself is never decoded here.
/// </summary>
internal sealed class Jpeg2000Image : PdfImage
{
    /// <summary>
    /// A JP2 file starts with a signature box whose length field is exactly this value; ReadHeader
    /// uses it to choose between the box path and the raw codestream path.
    /// </summary>
    private const int SignatureBoxLength = 12;
    private const int SignatureBoxType = 0x6A502020;
    private const int SignatureBoxContent = 0x0D0A870A;
    private const int FileTypeBoxType = 0x66747970;
    private const int HeaderBoxType = 0x6A703268;
    private const int CodestreamBoxType = 0x6A703263;
    private const int ImageHeaderBoxType = 0x69686472;
    private const int BitsPerComponentBoxType = 0x62706363;
    private const int ColorSpecificationBoxType = 0x636F6C72;
    /// <summary>
    /// Compared with the first four bytes when they are not a 12-byte signature length, so a bare
    /// codestream must start with these exact bytes.
    /// </summary>
    private const int CodestreamStartMarker = unchecked((int)0xFF4FFF51);

    /// <summary>
    /// Set only during construction: ReadHeader closes it and sets it to null in its finally block,
    /// so later reads are impossible.
    /// </summary>
    private System.IO.Stream imageStream;
    /// <summary>
    /// boxLength and boxType hold the most recent box header read by ReadBoxHeader and are shared
    /// with ReadHeader and ReadColorSpecification.
    /// </summary>
    private int boxLength;
    private int boxType;
    /// <summary>
    /// Filled only on the JP2 path; componentCount is filled only on the codestream path.
    /// </summary>
    private int headerComponentCount;
    private List<Jp2Box> colorSpecifications;
    private bool isJp2File;
    private byte[] bitsPerComponentData;
    /// <summary>
    /// Starts at -1 meaning unknown; for JP2 files it stays -1, so Save skips the
    /// component-dependent entries.
    /// </summary>
    private int componentCount;
    private int imageWidth;
    private int imageHeight;
    private int bitsPerComponent;
    /// <summary>
    /// Makes Save run once; a second call returns at once because ReleaseResources has already
    /// dropped the parsed data.
    /// </summary>
    private bool isSaved;

    internal override Image NativeImage
    {
        // This class never builds a System.Drawing image, so callers get null.
        get { return null; }
    }

    public override int Height
    {
        get { return imageHeight; }
    }

    public override int Width
    {
        get { return imageWidth; }
    }

    public override float HorizontalResolution
    {
        get { return PdfUnitConvertor.cnw; }
    }

    public override float VerticalResolution
    {
        get { return PdfUnitConvertor.cny; }
    }

    public Jpeg2000Image(string fileName) : this(File.ReadAllBytes(fileName))
    {
    }

    public Jpeg2000Image(byte[] data) : this(new MemoryStream(data))
    {
    }

    public Jpeg2000Image(System.IO.Stream stream)
    {
        // Defaults used when the header does not supply the values.
        componentCount = -1;
        bitsPerComponent = 1;
        imageStream = stream;
        // Stream is created before ReadHeader, because ReadHeader closes the stream it reads.
        Stream = new ImageObject(MemoryStreamHelper.pkm(stream));
        ReadHeader();
    }

    /// <summary>
    /// Combines byteCount bytes, most significant first. For bytes 0x01, 0x02 with byteCount 2 the
    /// loop adds 1 &lt;&lt; 8 and then 2, giving 258. A -1 from ReadByte at end of stream is added
    /// as is; nothing here throws.
    /// </summary>
    private int ReadBigEndian(int byteCount)
    {
        int value = 0;
        for (int shift = byteCount - 1; shift >= 0; shift--)
        {
            value += imageStream.ReadByte() << (shift << 3);
        }
        return value;
    }

    /// <summary>
    /// Reads an 8-byte box header. A length of 1 means a 64-bit length follows; only lengths whose
    /// upper 32 bits are zero are accepted, and the lower 32 bits become boxLength. A length of 0
    /// is rejected on both paths.
    /// </summary>
    private void ReadBoxHeader()
    {
        boxLength = ReadBigEndian(4);
        boxType = ReadBigEndian(4);
        if (boxLength == 1)
        {
            if (ReadBigEndian(4) != 0)
            {
                throw new IOException(PdfNamedAction.b("", 17));
            }
            boxLength = ReadBigEndian(4);
            if (boxLength == 0)
            {
                throw new ArgumentException(PdfNamedAction.b("", 17));
            }
        }
        else if (boxLength == 0)
        {
            throw new IOException(PdfNamedAction.b("", 17));
        }
    }

    /// <summary>
    /// Reads fields in file order, so each call depends on the stream position left by the one
    /// before it.
    /// </summary>
    private void ReadHeader()
    {
        try
        {
            boxLength = ReadBigEndian(4);
            if (boxLength == SignatureBoxLength)
            {
                isJp2File = true;
                boxType = ReadBigEndian(4);
                if (boxType != SignatureBoxType)
                {
                    throw new IOException(PdfNamedAction.b("", 18));
                }
                if (ReadBigEndian(4) != SignatureBoxContent)
                {
                    throw new IOException(PdfNamedAction.b("", 18));
                }
                ReadBoxHeader();
                if (boxType != FileTypeBoxType)
                {
                    throw new IOException(PdfNamedAction.b("", 18));
                }
                // boxLength includes the 8 header bytes already read, so boxLength - 8 is the rest
                // of the box.
                BitUtil.allp(imageStream, boxLength - 8);
                ReadBoxHeader();
                // Passes over boxes until the header box; a codestream box met first is an error,
                // since the header box must come before it.
                while (boxType != HeaderBoxType)
                {
                    if (boxType == CodestreamBoxType)
                    {
                        throw new IOException(PdfNamedAction.b("", 18));
                    }
                    BitUtil.allp(imageStream, boxLength - 8);
                    ReadBoxHeader();
                }
                ReadBoxHeader();
                if (boxType != ImageHeaderBoxType)
                {
                    throw new IOException(PdfNamedAction.b("", 18));
                }
                // The image header stores height before width.
                imageHeight = ReadBigEndian(4);
                imageWidth = ReadBigEndian(4);
                headerComponentCount = ReadBigEndian(2);
                bitsPerComponent = ReadBigEndian(1);
                // The three bytes after the bits-per-component byte are passed to allp without
                // being stored.
                BitUtil.allp(imageStream, 3);
                ReadBoxHeader();
                if (boxType == BitsPerComponentBoxType)
                {
                    int dataLength = CheckContentLength(boxLength - 8);
                    bitsPerComponentData = new byte[dataLength];
                    imageStream.Read(bitsPerComponentData, 0, dataLength);
                }
                else if (boxType == ColorSpecificationBoxType)
                {
                    // Collects every consecutive colour box. An exception from reading the next
                    // header is swallowed, and the loop then tests whatever boxType holds.
                    do
                    {
                        if (colorSpecifications == null)
                        {
                            colorSpecifications = new List<Jp2Box>();
                        }
                        colorSpecifications.Add(ReadColorSpecification());
                        try
                        {
                            ReadBoxHeader();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    while (boxType == ColorSpecificationBoxType);
                }
            }
            else
            {
                // The bare codestream path: the first four bytes must equal the start marker.
                if (boxLength != CodestreamStartMarker)
                {
                    throw new IOException(PdfNamedAction.b("", 18));
                }
                BitUtil.allp(imageStream, 4);
                int xSize = ReadBigEndian(4);
                int ySize = ReadBigEndian(4);
                int xOffset = ReadBigEndian(4);
                int yOffset = ReadBigEndian(4);
                BitUtil.allp(imageStream, 16);
                componentCount = ReadBigEndian(2);
                bitsPerComponent = 8;
                // Size is the extent minus the offset; for example xSize 1024 and xOffset 24 give
                // a width of 1000.
                imageHeight = ySize - yOffset;
                imageWidth = xSize - xOffset;
            }
        }
        finally
        {
            // Runs on success and on failure, so the caller's stream is always closed once the
            // constructor finishes; close errors are ignored.
            if (imageStream != null)
            {
                try
                {
                    imageStream.Close();
                }
                catch
                {
                }
                imageStream = null;
            }
        }
    }

    /// <summary>
    /// bytesRead starts at 8 to count the box header already read. Each returned box holds exactly
    /// four values: three single bytes, then a 4-byte value when the first is 1, or 0 otherwise.
    /// Anything left over becomes Data; for example boxLength 30 with a first value of 2 leaves 30
    /// - 11 = 19 bytes.
    /// </summary>
    private Jp2Box ReadColorSpecification()
    {
        int bytesRead = 8;
        Jp2Box box = new Jp2Box();
        for (int index = 0; index < 3; index++)
        {
            box.Add(ReadBigEndian(1));
            bytesRead++;
        }
        if (box.FirstValue() == 1)
        {
            box.Add(ReadBigEndian(4));
            bytesRead += 4;
        }
        else
        {
            box.Add(0);
        }
        if (boxLength - bytesRead > 0)
        {
            int dataLength = CheckContentLength(boxLength - bytesRead);
            byte[] data = new byte[dataLength];
            imageStream.Read(data, 0, dataLength);
            box.SetData(data);
        }
        return box;
    }

    private int CheckContentLength(int length)
    {
        // Rejects negative lengths always, and lengths beyond the remaining bytes only when the
        // stream can seek; for example Length 100, Position 90 and a request of 20 throws.
        if (length < 0 || (imageStream.CanSeek && length > imageStream.Length - imageStream.Position))
        {
            throw new IOException(PdfNamedAction.b("", 18));
        }
        return length;
    }

    private int GetHeaderComponentCount()
    {
        return headerComponentCount;
    }

    private byte[] GetBitsPerComponentData()
    {
        return bitsPerComponentData;
    }

    private List<Jp2Box> GetColorSpecifications()
    {
        return colorSpecifications;
    }

    private bool GetIsJp2File()
    {
        return isJp2File;
    }

    /// <summary>
    /// Called at the end of Save, so the header lists are gone once the image has been written.
    /// </summary>
    private void ReleaseResources()
    {
        if (imageStream != null)
        {
            imageStream.Dispose();
            imageStream = null;
        }
        if (bitsPerComponentData != null)
        {
            bitsPerComponentData = null;
        }
        if (colorSpecifications != null)
        {
            colorSpecifications.Clear();
            colorSpecifications = null;
        }
    }

    internal override void Save()
    {
        if (isSaved)
        {
            return;
        }
        Stream.jqk(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
        Stream.jqk(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
        Stream.jqk(PdfNamedAction.b("", 3), new PdfNumber(Width));
        Stream.jqk(PdfNamedAction.b("", 3), new PdfNumber(Height));
        Stream.jqk(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
        // Writes these entries only when a codestream header gave a positive component count;
        // counts of 1 and 3 have their own branches, and 2 or anything else takes the shared
        // default.
        if (componentCount > 0)
        {
            switch (componentCount)
            {
                case 1:
                    Stream.jqk(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
                    break;
                case 3:
                    Stream.jqk(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
                    break;
                case 2:
                default:
                    Stream.jqk(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
                    break;
            }
            Stream.jqk(PdfNamedAction.b("", 3), new PdfNumber(bitsPerComponent));
        }
        // Set before snc and ReleaseResources run, so a failure in those calls still blocks a
        // retry.
        isSaved = true;
        Stream.snc(false);
        ReleaseResources();
    }

    /// <summary>
    /// The object number is ignored; this does the same work as Save().
    /// </summary>
    internal override void Save(int objectNumber)
    {
        Save();
    }

    /// <summary>
    /// A list of nullable values plus an optional byte payload; the accessors return null instead
    /// of throwing when an index is missing.
    /// </summary>
    internal class Jp2Box : List<int?>
    {
        private byte[] data;

        public int? FirstValue()
        {
            if (Count <= 0)
            {
                return null;
            }
            return this[0];
        }

        public int? SecondValue()
        {
            if (Count <= 1)
            {
                return null;
            }
            return this[1];
        }

        public int? ThirdValue()
        {
            if (Count <= 2)
            {
                return null;
            }
            return this[2];
        }

        public int? FourthValue()
        {
            if (Count <= 3)
            {
                return null;
            }
            return this[3];
        }

        public byte[] Data()
        {
            return data;
        }

        internal void SetData(byte[] value)
        {
            data = value;
        }
    }
}

/// <summary>
/// Holds the image as ImageData whose origin is always (0, 0).
/// </summary>
internal class BitmapImage : ImageBase, IImageSource
{
    private ImageData imageData;

    public BitmapImage(ImageData data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        imageData = data;
    }

    public BitmapImage(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        // The stream is decoded and then re-encoded as BMP, and the bitmap's pixel dimensions give
        // the size.
        Bitmap bitmap = LoadBitmap(stream);
        byte[] bytes;
        using (MemoryStream buffer = new MemoryStream())
        {
            bitmap.Save(buffer, ImageFormat.Bmp);
            bytes = buffer.ToArray();
        }
        ImageData data = new ImageData(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), bytes);
        imageData = data;
    }

    public BitmapImage(Bitmap bitmap) : this(bitmap, null, false)
    {
    }

    public BitmapImage(Bitmap bitmap, IColorSpace colorSpace, bool lossless) : base(bitmap, colorSpace, lossless)
    {
        byte[] bytes;
        // Uses PNG when lossless output is asked for or the bitmap has an alpha channel, since
        // JPEG would drop transparency; otherwise it uses JPEG.
        if (lossless || (bitmap.Flags & (int)ImageFlags.HasAlpha) > 0)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                bitmap.Save(buffer, ImageFormat.Png);
                bytes = buffer.ToArray();
            }
        }
        else
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                bitmap.Save(buffer, ImageFormat.Jpeg);
                bytes = buffer.ToArray();
            }
        }
        ImageData data = new ImageData(new PointF(0f, 0f), new SizeF(__nb7a56873cd771f2c446d369b(), __nc2356069e9d1e79ca9243781()), bytes);
        imageData = data;
    }

    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    public override object GetSource
    {
        get { return imageData; }
    }
}

internal class PostScriptCalculator : StackOperation, IStackOperation
{
    /// <summary>
    /// Pops the shift first and then the count, so the count sits below the shift on the stack.
    /// Either may be an int or a double, and doubles are truncated; any other type makes the cast
    /// throw.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();
        int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        int count = countValue is int ? (int)countValue : (int)(double)countValue;
        // A count of 0 is allowed and leaves the stack unchanged after the two values are popped.
        if (count < 0 || stack.Count < count)
        {
            throw new ArgumentException(PdfNamedAction.b("", 3));
        }
        // C# remainder keeps the sign, so a shift of -5 with count 3 becomes -2, two steps in the
        // negative direction.
        shift = count > 0 ? shift % count : 0;
        object[] items = new object[count];
        // Fills items from the end, so items[0] is the deepest of the popped values and the top of
        // the stack goes last.
        for (int index = count - 1; index >= 0; index--)
        {
            items[index] = stack.Pop();
        }
        // Each negative step moves the deepest item to the top.
        if (shift < 0)
        {
            for (int steps = Math.Abs(shift); steps > 0; steps--)
            {
                object first = items[0];
                for (int index = 0; index < count - 1; index++)
                {
                    items[index] = items[index + 1];
                }
                items[count - 1] = first;
            }
        }
        else
        {
            // Each positive step moves the top item to the bottom. With a, b, c (c on top), count
            // 3 and shift 1, items becomes c, a, b and b ends on top.
            for (; shift > 0; shift--)
            {
                object last = items[count - 1];
                for (int index = count - 1; index >= 1; index--)
                {
                    items[index] = items[index - 1];
                }
                items[0] = last;
            }
        }
        foreach (object item in items)
        {
            stack.Push(item);
        }
    }
}
