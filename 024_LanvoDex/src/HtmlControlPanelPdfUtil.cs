/*
 * Reads the header of a JPEG 2000 image, either a JP2 file made of boxes or a bare codestream, to
 * learn its size, bit depth and colour data, then writes those values into the image's Stream on
 * save; a small colour effect and a space layout span follow. The three constructors funnel a
 * file, a byte array or a stream into one that stores the stream, builds Stream from it and parses
 * the header at once through ReadImage. ReadImage walks boxes with ReadBoxHeader and ReadInt,
 * keeping boxLength and boxType as shared cursor state, and closes the input when it ends. Save
 * then runs once, writes the dictionary entries, marks the image saved and drops the parsed data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal sealed class PdfJpeg2000Image : PdfImage
{
    private const int Jp2SignatureBox = 1783636000;

    private const int Jp2Signature = 218793738;

    private const int FileTypeBox = 1718909296;

    private const int HeaderBox = 1785737832;

    private const int CodestreamBox = 1785737827;

    private const int ImageHeaderBox = 1768449138;

    private const int BitsPerComponentBox = 1651532643;

    private const int ColorSpecificationBox = 1668246642;

    /// <summary>
    /// Compared with the first four bytes read as a big-endian int; a first byte of 0x80 or more
    /// makes ReadInt return a negative value, so this constant can be negative.
    /// </summary>
    private const int CodestreamStart = -11534511;

    internal override System.Drawing.Image InternalImage
    {
        get { return null; }
    }

    public override int Width
    {
        get { return width; }
    }

    public override int Height
    {
        get { return height; }
    }

    public override float HorizontalResolution
    {
        get { return PdfUnitConvertor.dcr; }
    }

    public override float VerticalResolution
    {
        get { return PdfUnitConvertor.ᜁ; }
    }

    public PdfJpeg2000Image(string fileName)
        : this(File.ReadAllBytes(fileName))
    {
    }

    public PdfJpeg2000Image(byte[] bytes)
        : this(new MemoryStream(bytes))
    {
    }

    public PdfJpeg2000Image(System.IO.Stream stream)
    {
        // colorComponents stays -1 unless the bare-codestream path sets it, which keeps Save from
        // writing any colour entries for JP2 input.
        colorComponents = -1;
        bitsPerComponent = 1;
        inputStream = stream;
        // Order matters: Stream is built before ReadImage runs, because ReadImage closes and
        // clears inputStream in its finally block.
        Stream = new sprᠸ(pa.ᜀ(stream));
        ReadImage();
    }

    /// <summary>
    /// Reads count bytes big-endian, shifting each by power * 8; bytes 00 00 01 2C with count 4
    /// give 256 + 44 = 300.
    /// </summary>
    private int ReadInt(int count)
    {
        int result = 0;
        int power = count - 1;
        while (power >= 0)
        {
            result += inputStream.ReadByte() << (power << 3);
            power--;
        }
        return result;
    }

    /// <summary>
    /// Sets boxLength and boxType for the next box. A length of 1 means an 8-byte length follows,
    /// whose upper four bytes must be zero; a length of 0 is rejected.
    /// </summary>
    private void ReadBoxHeader()
    {
        int num = 10;
        boxLength = ReadInt(4);
        boxType = ReadInt(4);
        if (boxLength == 1)
        {
            if (ReadInt(4) != 0)
            {
                throw new IOException(PdfNamedAction.b("", num));
            }
            boxLength = ReadInt(4);
            if (boxLength == 0)
            {
                throw new ArgumentException(PdfNamedAction.b("", num));
            }
        }
        else if (boxLength == 0)
        {
            throw new IOException(PdfNamedAction.b("", num));
        }
    }

    private void ReadImage()
    {
        int num = 11;
        try
        {
            // The first four bytes choose the format: 12 is the length of a JP2 signature box,
            // otherwise they must match the codestream start marker.
            boxLength = ReadInt(4);
            if (boxLength == 12)
            {
                isJp2 = true;
                boxType = ReadInt(4);
                if (boxType != Jp2SignatureBox)
                {
                    throw new IOException(PdfNamedAction.b("", num));
                }
                if (ReadInt(4) != Jp2Signature)
                {
                    throw new IOException(PdfNamedAction.b("", num));
                }
                ReadBoxHeader();
                if (boxType != FileTypeBox)
                {
                    throw new IOException(PdfNamedAction.b("", num));
                }
                // boxLength - 8 is the payload left after the 8 header bytes ReadBoxHeader
                // consumed.
                sprᩕ.ᜀ(inputStream, boxLength - 8);
                ReadBoxHeader();
                // Boxes before the header box are passed over; reaching the codestream first means
                // there is no header, so parsing fails.
                while (boxType != HeaderBox)
                {
                    if (boxType == CodestreamBox)
                    {
                        throw new IOException(PdfNamedAction.b("", num));
                    }
                    sprᩕ.ᜀ(inputStream, boxLength - 8);
                    ReadBoxHeader();
                }
                ReadBoxHeader();
                if (boxType != ImageHeaderBox)
                {
                    throw new IOException(PdfNamedAction.b("", num));
                }
                height = ReadInt(4);
                width = ReadInt(4);
                // The JP2 path keeps its component count in headerComponents, not colorComponents.
                headerComponents = ReadInt(2);
                bitsPerComponent = ReadInt(1);
                // Three more bytes of the image header box are not kept before the next box header
                // is read.
                sprᩕ.ᜀ(inputStream, 3);
                ReadBoxHeader();
                if (boxType == BitsPerComponentBox)
                {
                    if (boxLength < 8)
                    {
                        throw new IOException(PdfNamedAction.b("", num));
                    }
                    bitsPerComponentData = ReadBoxData(boxLength - 8);
                }
                else if (boxType == ColorSpecificationBox)
                {
                    // Consecutive colour specification boxes are each collected; a header read
                    // that throws is swallowed so the boxes gathered so far are kept.
                    do
                    {
                        if (colorSpecifications == null)
                        {
                            colorSpecifications = new List<PdfJpeg2000Image.ColorSpecification>();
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
                    while (boxType == ColorSpecificationBox);
                }
            }
            else if (boxLength == CodestreamStart)
            {
                sprᩕ.ᜀ(inputStream, 4);
                int imageWidth = ReadInt(4);
                int imageHeight = ReadInt(4);
                int offsetX = ReadInt(4);
                int offsetY = ReadInt(4);
                sprᩕ.ᜀ(inputStream, 16);
                colorComponents = ReadInt(2);
                // A bare codestream is always recorded as 8 bits per component here.
                bitsPerComponent = 8;
                // Size is the reference grid extent minus the image offset; a width of 1000 with
                // offset 200 gives 800 columns.
                height = imageHeight - offsetY;
                width = imageWidth - offsetX;
            }
            else
            {
                throw new IOException(PdfNamedAction.b("", num));
            }
        }
        finally
        {
            // Runs on success and on failure, so the input is read only once and never left open
            // by parsing.
            if (inputStream != null)
            {
                try
                {
                    inputStream.Close();
                }
                catch
                {
                }
                inputStream = null;
            }
        }
    }

    private PdfJpeg2000Image.ColorSpecification ReadColorSpecification()
    {
        // Starts at 8 to count the box header already read, so boxLength - read is the bytes still
        // unread in this box.
        int read = 8;
        PdfJpeg2000Image.ColorSpecification specification = new PdfJpeg2000Image.ColorSpecification();
        for (int i = 0; i < 3; i++)
        {
            specification.Add(ReadInt(1));
            read++;
        }
        int? method = specification.GetMethod();
        // Only method 1 carries a four-byte enumerated colour space; other methods store 0 in that
        // slot so the list always has four entries.
        if (method == 1)
        {
            specification.Add(ReadInt(4));
            read += 4;
        }
        else
        {
            specification.Add(0);
        }
        // Anything left is taken as profile data; with method 2 and boxLength 500, read is 11 and
        // 489 bytes are kept.
        if (boxLength - read > 0)
        {
            byte[] data = ReadBoxData(boxLength - read);
            specification.SetProfileData(data);
        }
        return specification;
    }

    /// <summary>
    /// Copies up to length bytes in chunks of at most 4096; for 10000 that is 4096, 4096 and 1808.
    /// It stops early at end of stream, so the result may be shorter than asked.
    /// </summary>
    private byte[] ReadBoxData(int length)
    {
        byte[] buffer = new byte[Math.Min(length, 4096)];
        using (MemoryStream data = new MemoryStream(buffer.Length))
        {
            int remaining = length;
            while (remaining > 0)
            {
                int read = inputStream.Read(buffer, 0, Math.Min(remaining, buffer.Length));
                if (read <= 0)
                {
                    break;
                }
                data.Write(buffer, 0, read);
                remaining -= read;
            }
            return data.ToArray();
        }
    }

    private int HeaderComponents
    {
        get { return headerComponents; }
    }

    private byte[] BitsPerComponentData
    {
        get { return bitsPerComponentData; }
    }

    private List<PdfJpeg2000Image.ColorSpecification> ColorSpecifications
    {
        get { return colorSpecifications; }
    }

    private bool IsJp2
    {
        get { return isJp2; }
    }

    /// <summary>
    /// After ReadImage, inputStream is already null, so this mainly drops the parsed colour and
    /// bit-depth data once Save has used it.
    /// </summary>
    private void ReleaseResources()
    {
        if (inputStream != null)
        {
            inputStream.Dispose();
            inputStream = null;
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
        int num = 9;
        // Save is one-shot: a second call returns at once, since the parsed data has been
        // released.
        if (isSaved)
        {
            return;
        }
        ((sprᦅ)Stream).ᜀ(PdfNamedAction.b("", num), new sprῈ(PdfNamedAction.b("", num)));
        ((sprᦅ)Stream).ᜀ(PdfNamedAction.b("", num), new sprῈ(PdfNamedAction.b("", num)));
        ((sprᦅ)Stream).ᜀ(PdfNamedAction.b("", num), new amk(Width));
        ((sprᦅ)Stream).ᜀ(PdfNamedAction.b("", num), new amk(Height));
        ((sprᦅ)Stream).ᜀ(PdfNamedAction.b("", num), new sprῈ(PdfNamedAction.b("", num)));
        // Only the bare-codestream path sets a positive count; 1 and 3 components get their own
        // entry, any other count the default one.
        if (colorComponents > 0)
        {
            switch (colorComponents)
            {
                case 1:
                    ((sprᦅ)Stream).ᜀ(PdfNamedAction.b("", num), new sprῈ(PdfNamedAction.b("", num)));
                    break;
                case 3:
                    ((sprᦅ)Stream).ᜀ(PdfNamedAction.b("", num), new sprῈ(PdfNamedAction.b("", num)));
                    break;
                default:
                    ((sprᦅ)Stream).ᜀ(PdfNamedAction.b("", num), new sprῈ(PdfNamedAction.b("", num)));
                    break;
            }
            ((sprᦅ)Stream).ᜀ(PdfNamedAction.b("", num), new amk(bitsPerComponent));
        }
        isSaved = true;
        Stream.ᜀ(false);
        ReleaseResources();
    }

    /// <summary>
    /// The count argument is ignored; saving is the same as the parameterless Save.
    /// </summary>
    internal override void Save(int count)
    {
        Save();
    }

    /// <summary>
    /// Holds the colour specification fields by position: 0 method, 1 precedence, 2 approximation,
    /// 3 enumerated colour space; each getter returns null when the list is too short for its
    /// position.
    /// </summary>
    internal class ColorSpecification : List<int?>
    {
        private byte[] profileData;

        public int? GetMethod()
        {
            if (Count <= 0)
            {
                return null;
            }
            return base[0];
        }

        public int? GetPrecedence()
        {
            return (Count <= 1) ? null : base[1];
        }

        public int? GetApproximation()
        {
            if (Count <= 2)
            {
                return null;
            }
            return base[2];
        }

        public int? GetEnumeratedColorSpace()
        {
            if (Count <= 3)
            {
                return null;
            }
            return base[3];
        }

        public byte[] GetProfileData()
        {
            return profileData;
        }

        internal void SetProfileData(byte[] data)
        {
            profileData = data;
        }
    }

    private System.IO.Stream inputStream;

    private int boxLength;

    private byte[] bitsPerComponentData;

    private int colorComponents;

    private int width;

    private int height;

    private int bitsPerComponent;

    private bool isSaved;

    private List<PdfJpeg2000Image.ColorSpecification> colorSpecifications;

    private int headerComponents;

    private bool isJp2;

    private int boxType;
}

internal class OffsetTransform : ColorEffect
{
    public override Color Apply(Color color)
    {
        Cursor cursor = new Cursor(color);
        cursor.ᜀ(cursor.ᜃ() + ᜂ().ᜀ());
        return new Color(color.ᜁ(), cursor.ᜁ());
    }

    /// <summary>
    /// Returns a fresh instance, as the class has no fields of its own to copy.
    /// </summary>
    protected override ColorEffect Clone()
    {
        return new OffsetTransform();
    }
}

/// <summary>
/// A layout span that only reports its type as Space and adds no other behaviour.
/// </summary>
internal class SpaceLayoutSpan : BasicLayoutSpan
{
    public override BasicLayoutSpanType SpanType
    {
        get { return BasicLayoutSpanType.Space; }
    }
}
