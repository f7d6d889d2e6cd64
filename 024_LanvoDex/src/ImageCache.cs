/*
 * Parses the header of an image given as a file, a byte array or a stream, and turns it into a PDF
 * image object. The constructor copies all the bytes into the PdfStream. processImage then uses
 * big-endian readInt calls to walk either a boxed layout or a bare codestream header, filling the
 * width, height and component fields. The source stream is closed when parsing ends. Save later
 * writes dictionary entries from those fields, marks the image as saved and drops the parsed data.
 */
using System.Drawing;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Collections.Generic;
using LanvoDex.Graphics;

/// <summary>
/// Loads a JPEG 2000 image and reads its size and colour data from the header boxes.
/// </summary>
internal class ImageCache : PdfImage
{
    /// <summary>
    /// All three constructors funnel into the Stream overload; the file and byte-array forms wrap
    /// their bytes in a MemoryStream.
    /// </summary>
    public ImageCache(string fileName)
        : this(File.ReadAllBytes(fileName))
    {
    }

    public ImageCache(byte[] data)
        : this(new MemoryStream(data))
    {
    }

    public ImageCache(Stream stream)
    {
        // componentCount stays -1 unless the codestream branch reads it, and Save writes its
        // component entries only when the value is positive.
        componentCount = -1;
        bitsPerComponent = 1;
        this.stream = stream;
        this.Stream = new PdfStream(ByteStreamWrapper.ToBytes(stream));
        processImage();
    }

    /// <summary>
    /// Reads len bytes big-endian, so for bytes 00 00 01 02, readInt(4) gives 258. A first byte of
    /// 0x80 or more sets the sign bit, which lets negative constants such as codestreamStart still
    /// match.
    /// </summary>
    private int readInt(int len)
    {
        int n = 0;
        for (int j = len - 1; j >= 0; j--)
        {
            n += stream.ReadByte() << (j << 3);
        }
        return n;
    }

    /// <summary>
    /// A stored length of 1 means an extended length follows in 8 bytes: the upper 4 must be zero
    /// and the lower 4 become boxLength. A stored length of 0 is rejected.
    /// </summary>
    private void readBoxHeader()
    {
        boxLength = readInt(4);
        boxType = readInt(4);
        if (boxLength == 1)
        {
            if (readInt(4) != 0)
            {
                throw new IOException("Invalid image data.");
            }
            boxLength = readInt(4);
            // This check throws ArgumentException rather than IOException, so callers that catch
            // only IOException will not handle it.
            if (boxLength == 0)
            {
                throw new ArgumentException("Invalid image data.");
            }
        }
        else if (boxLength == 0)
        {
            throw new IOException("Invalid image data.");
        }
    }

    private void processImage()
    {
        try
        {
            boxLength = readInt(4);
            // A first length of 12 selects the boxed layout. Any other value must equal
            // codestreamStart, or parsing stops with an exception.
            if (boxLength == 12)
            {
                internalBoolValue = true;
                boxType = readInt(4);
                if (boxType != signatureBox)
                {
                    throw new IOException("Invalid image data.");
                }
                if (readInt(4) != signatureContent)
                {
                    throw new IOException("Invalid image data.");
                }
                readBoxHeader();
                if (boxType != fileTypeBox)
                {
                    throw new IOException("Invalid image data.");
                }
                // Each skip subtracts 8 because boxLength includes the length and type bytes
                // already consumed.
                ByteArrayWrapper.Skip(stream, boxLength - 8);
                readBoxHeader();
                // Boxes before the header box are skipped; reaching the codestream box first is an
                // error.
                while (boxType != headerBox)
                {
                    if (boxType == codestreamBox)
                    {
                        throw new IOException("Invalid image data.");
                    }
                    ByteArrayWrapper.Skip(stream, boxLength - 8);
                    readBoxHeader();
                }
                readBoxHeader();
                if (boxType != imageHeaderBox)
                {
                    throw new IOException("Invalid image data.");
                }
                // Height is read before width, followed by a 2-byte component count, a 1-byte bits
                // value and 3 skipped bytes.
                height = readInt(4);
                width = readInt(4);
                headerComponents = readInt(2);
                bitsPerComponent = -1;
                bitsPerComponent = readInt(1);
                ByteArrayWrapper.Skip(stream, 3);
                readBoxHeader();
                if (boxType == bitsPerComponentBox)
                {
                    int dataLength = boxLength - 8;
                    checkPayloadLength(dataLength);
                    data = new byte[dataLength];
                    stream.Read(data, 0, dataLength);
                }
                else if (boxType == colourSpecificationBox)
                {
                    if (header_2 == null)
                    {
                        header_2 = new List<ImageRow>();
                    }
                    // Each consecutive colour box is read into its own row. A failing header read
                    // is swallowed, and the loop ends once boxType no longer equals the colour box
                    // value.
                    do
                    {
                        header_2.Add(readColourBox());
                        try
                        {
                            readBoxHeader();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    while (boxType == colourSpecificationBox);
                }
            }
            else
            {
                if (boxLength != codestreamStart)
                {
                    throw new IOException("Invalid image data.");
                }
                ByteArrayWrapper.Skip(stream, 4);
                int right = readInt(4);
                int bottom = readInt(4);
                int left = readInt(4);
                int top = readInt(4);
                ByteArrayWrapper.Skip(stream, 16);
                componentCount = readInt(2);
                bitsPerComponent = 8;
                // Size comes from the corner values: right 640, left 0, bottom 480 and top 0 give
                // width 640 and height 480.
                height = bottom - top;
                width = right - left;
            }
        }
        finally
        {
            // The stream is closed and nulled on every exit, so a later dispose finds no stream to
            // release.
            if (stream != null)
            {
                try
                {
                    stream.Close();
                }
                catch
                {
                }
                stream = null;
            }
        }
    }

    private ImageRow readColourBox()
    {
        // pos starts at 8 to count the header bytes already read, then tracks the bytes this box
        // has consumed.
        int pos = 8;
        ImageRow list = new ImageRow();
        for (int cnt = 0; cnt < 3; cnt++)
        {
            list.Add(readInt(1));
            pos++;
        }
        int? method = list.FirstValue();
        // Only method 1 carries a 4-byte value; other methods append 0, so each row holds four
        // values. With boxLength 20 and method 2, pos reaches 11 and 9 payload bytes follow.
        if (method == 1)
        {
            list.Add(readInt(4));
            pos += 4;
        }
        else
        {
            list.Add(0);
        }
        if (boxLength - pos > 0)
        {
            int payloadLength = boxLength - pos;
            checkPayloadLength(payloadLength);
            byte[] payload = new byte[payloadLength];
            stream.Read(payload, 0, payloadLength);
            list.SetPayload(payload);
        }
        return list;
    }

    private void checkPayloadLength(int length)
    {
        // Rejects negative lengths and, on seekable streams, lengths beyond the bytes remaining;
        // non-seekable streams get only the sign check.
        if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
        {
            throw new IOException("Invalid image data.");
        }
    }

    private int getComponentCount()
    {
        return headerComponents;
    }

    private byte[] getData()
    {
        return data;
    }

    private List<ImageRow> getHeader()
    {
        return header_2;
    }

    private bool internalBoolean()
    {
        return internalBoolValue;
    }

    /// <summary>
    /// Releases the stream, the bits-per-component bytes and the colour rows. Save calls this last,
    /// so those values are gone after saving.
    /// </summary>
    private void dispose()
    {
        if (stream != null)
        {
            stream.Dispose();
            stream = null;
        }
        if (data != null)
        {
            data = null;
        }
        if (header_2 != null)
        {
            header_2.Clear();
            header_2 = null;
        }
    }

    internal override void Save()
    {
        // A second Save returns here, so the dictionary entries are written only once.
        if (mHasBeenSaved)
        {
            return;
        }
        IImageObject dictionary = Stream;
        dictionary.Write("/Filter", new NameObject("/CCITTFaxDecode"));
        dictionary.Write("/Subtype", new NameObject("/Image"));
        dictionary.Write("/Width", new IntegerObject(Width));
        dictionary.Write("/Height", new IntegerObject(Height));
        dictionary.Write("/BlackIs1", new NameObject("/BlackIs1"));
        // This is positive only after the codestream branch, so images parsed through the boxed
        // layout skip these entries and /K.
        if (componentCount > 0)
        {
            switch (componentCount)
            {
                case 1:
                    dictionary.Write("/DecodeParms", new NameObject("/DecodeParms"));
                    break;
                case 3:
                    dictionary.Write(">>", new NameObject(">>"));
                    break;
                default:
                    dictionary.Write("<<", new NameObject("<<"));
                    break;
            }
            dictionary.Write("/K", new IntegerObject(bitsPerComponent));
        }
        mHasBeenSaved = true;
        Stream.Compress = false;
        dispose();
    }

    internal override void Save(int i)
    {
        Save();
    }

    internal override System.Drawing.Image GetThumbnail
    {
        get
        {
            return null;
        }
    }

    /**
     *Get the image height in pixels
     */
    public override int Height
    {
        get
        {
            return height;
        }
    }

    /**
     *Get the image width in pixels
     */
    public override int Width
    {
        get
        {
            return width;
        }
    }

    /// <summary>
    /// Both resolutions come from PdfUnitConvertor values, not from the image data.
    /// </summary>
    public override float HorizontalResolution
    {
        get
        {
            return PdfUnitConvertor.DotsPerInch;
        }
    }

    public override float VerticalResolution
    {
        get
        {
            return PdfUnitConvertor.VerticalDotsPerInch;
        }
    }

    /// <summary>
    /// Values compared against big-endian readInt(4) results for the first length, the box types
    /// and the signature content.
    /// </summary>
    private const int codestreamStart = -11534511;
    private const int signatureBox = 1783636000;
    private const int signatureContent = 218793738;
    private const int fileTypeBox = 1718909296;
    private const int headerBox = 1785737832;
    private const int codestreamBox = 1785737827;
    private const int imageHeaderBox = 1768449138;
    private const int bitsPerComponentBox = 1651532643;
    private const int colourSpecificationBox = 1668246642;

    private bool internalBoolValue;
    private Stream stream;
    private int boxLength;
    private int boxType;
    private int componentCount = -1;
    private int headerComponents;
    private int bitsPerComponent;
    private int width;
    private int height;
    private bool mHasBeenSaved;
    private byte[] data;
    private List<ImageRow> header_2;

    /// <summary>
    /// Holds one colour box's fields; each accessor returns null when the row is shorter than the
    /// position asked for.
    /// </summary>
    internal class ImageRow : List<int?>
    {
        public int? FirstValue()
        {
            if (Count > 0)
                return this[0];

            return null;
        }
        public int? SecondValue()
        {
            if (Count > 1)
                return this[1];

            return null;

        }
        public int? ThirdValue()
        {
            if (Count > 2)
                return this[2];

            return null;

        }
        public int? FourthValue()
        {
            if (Count > 3)
                return this[3];

            return null;
        }
        public byte[] GetPayload()
        {
            return this.payload;
        }
        internal void SetPayload(byte[] any)
        {
            this.payload = any;
        }

        private byte[] payload;
    }
}
