using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using WelriTec;
using WelriTec.Fields;

internal class SummaryInformation
{
    private ushort signature = 65535;
    private ushort version = 18;
    private ushort reserved;
    private string title;
    private string author;
    private string subject;
    private string keywords;
    private string comments;
    private string company;
    private string manager;
    private string category;
    private string body;

    internal SummaryInformation()
    {
    }

    internal string Title
    {
        get { return title; }
        set { title = value; }
    }

    internal string Author
    {
        get { return author; }
        set { author = value; }
    }

    internal string Subject
    {
        get { return subject; }
        set { subject = value; }
    }

    internal string Keywords
    {
        get { return keywords; }
        set { keywords = value; }
    }

    internal string Comments
    {
        get { return comments; }
        set { comments = value; }
    }

    internal string Company
    {
        get { return company; }
        set { company = value; }
    }

    internal string Manager
    {
        get { return manager; }
        set { manager = value; }
    }

    internal string Category
    {
        get { return category; }
        set { category = value; }
    }

    internal string Body
    {
        get { return body; }
        set { body = value; }
    }

    internal void Parse(byte[] data)
    {
        // Input shorter than 42 bytes is ignored, leaving every field at its previous value; 42 is
        // the three 2-byte header words plus eighteen 2-byte length prefixes, all zero.
        if (data.Length < 42)
        {
            return;
        }
        int offset = 0;
        signature = BinaryCodec.ReadUInt16At(data, offset);
        offset += 2;
        version = BinaryCodec.ReadUInt16At(data, offset);
        offset += 2;
        reserved = BinaryCodec.ReadUInt16At(data, offset);
        offset += 2;
        // Entry order must mirror ToBytes: one skipped slot, four read, one skipped, four read,
        // seven skipped, then the body.
        SkipEntry(data, ref offset);
        title = ReadEntry(data, ref offset);
        author = ReadEntry(data, ref offset);
        subject = ReadEntry(data, ref offset);
        keywords = ReadEntry(data, ref offset);
        SkipEntry(data, ref offset);
        comments = ReadEntry(data, ref offset);
        company = ReadEntry(data, ref offset);
        manager = ReadEntry(data, ref offset);
        category = ReadEntry(data, ref offset);
        // These seven slots are always written empty by ToBytes, so their contents are dropped on
        // a round trip.
        for (int i = 0; i < 7; i++)
        {
            SkipEntry(data, ref offset);
        }
        ushort length = BinaryCodec.ReadUInt16At(data, offset);
        offset += 2;
        if (length > 0)
        {
            // A zero length leaves body at its previous value rather than clearing it.
            body = BinaryCodec.ReadStringOfLength(data, offset, (ushort)(length * 2));
        }
        offset += length * 2;
    }

    internal byte[] ToBytes()
    {
        MemoryStream stream = new MemoryStream();
        BinaryCodec.WriteUInt16(stream, signature);
        BinaryCodec.WriteUInt16(stream, version);
        BinaryCodec.WriteUInt16(stream, reserved);
        // Placeholder for the slot Parse skips before the title; writing it keeps the two layouts
        // aligned.
        BinaryCodec.WriteUInt16(stream, 0);
        WriteEntry(stream, title);
        WriteEntry(stream, author);
        WriteEntry(stream, subject);
        WriteEntry(stream, keywords);
        BinaryCodec.WriteUInt16(stream, 0);
        WriteEntry(stream, comments);
        WriteEntry(stream, company);
        WriteEntry(stream, manager);
        WriteEntry(stream, category);
        for (int i = 0; i < 7; i++)
        {
            BinaryCodec.WriteUInt16(stream, 0);
        }
        // The body is cut to its first 15 characters before writing, and the field itself is
        // changed, so Body returns the truncated text afterwards.
        if (!string.IsNullOrEmpty(body) && body.Length > 15)
        {
            body = body.Substring(0, 15);
        }
        WriteEntry(stream, body);
        // GetBuffer returns the whole internal buffer, which can be longer than the data, so only
        // stream.Length bytes are copied.
        byte[] result = new byte[stream.Length];
        Buffer.BlockCopy(stream.GetBuffer(), 0, result, 0, (int)stream.Length);
        return result;
    }

    private static string ReadEntry(byte[] data, ref int offset)
    {
        ushort length = BinaryCodec.ReadUInt16At(data, offset);
        offset += 2;
        // Each entry is a 2-byte character count followed by count * 2 bytes, so a count of 5
        // advances the offset by 12.
        string value = BinaryCodec.ReadStringOfLength(data, offset, (ushort)(length * 2));
        offset += length * 2;
        return value;
    }

    private static void SkipEntry(byte[] data, ref int offset)
    {
        ushort length = BinaryCodec.ReadUInt16At(data, offset);
        offset += 2;
        offset += length * 2;
    }

    private static void WriteEntry(Stream stream, string value)
    {
        // Null and empty both become a zero count, so an empty string reads back as an empty
        // string and never as null.
        if (!string.IsNullOrEmpty(value))
        {
            BinaryCodec.WritePrefixedString(stream, value);
        }
        else
        {
            BinaryCodec.WriteUInt16(stream, 0);
        }
    }
}

internal class StyleCode
{
    private short firstCode = 1025;
    private short secondCode = 2052;
    private short thirdCode = 1033;

    public StyleCode()
    {
    }

    public short FirstCode2
    {
        get { return firstCode; }
        set { firstCode = value; }
    }

    public short SecondCode2
    {
        get { return secondCode; }
        set { secondCode = value; }
    }

    public short ThirdCode2
    {
        get { return thirdCode; }
        set { thirdCode = value; }
    }

    /// <summary>
    /// A shallow copy is enough because every field is a value type.
    /// </summary>
    public StyleCode Duplicate()
    {
        return (StyleCode)MemberwiseClone();
    }
}

internal class DocumentRegistry
{
    private Dictionary<string, Dictionary<DocumentObject, int>> groups;
    private List<DocumentObject> objects;
    private List<DocumentObject> markers;
    private List<Field> fields;
    private Document document;

    public DocumentRegistry(Document document)
    {
        this.document = document;
    }

    internal List<DocumentObject> Objects
    {
        get
        {
            if (objects == null)
            {
                objects = new List<DocumentObject>();
            }
            return objects;
        }
    }

    internal List<DocumentObject> Markers
    {
        get
        {
            if (markers == null)
            {
                markers = new List<DocumentObject>();
            }
            return markers;
        }
    }

    internal Dictionary<string, Dictionary<DocumentObject, int>> Groups
    {
        get
        {
            if (groups == null)
            {
                groups = new Dictionary<string, Dictionary<DocumentObject, int>>();
            }
            return groups;
        }
    }

    internal List<Field> Fields
    {
        get
        {
            if (fields == null)
            {
                fields = new List<Field>();
            }
            return fields;
        }
    }
}

// Another rendering of the image entry ImageData (ImageData.cs, the one built: its callers and the image store ImageCollection take that class); members map one to one (Identifier=image index, GetData=LoadBytes, Offset=revision, IsMetafile=stored).
#if WELRITEC_EMBEDDEDIMAGE_COPY
internal class EmbeddedImage
{
    internal static readonly byte[] HmacKey;
    private int identifier;
    internal byte[] imageBytes;
    private int offset;
    private bool isMetafile;
    private Document document;
    private ImageFormat format;
    /// <summary>
    /// int.MinValue marks a size or length not yet read; the getters replace it lazily from the
    /// image data.
    /// </summary>
    private Size size = new Size(int.MinValue, int.MinValue);
    private int byteLength = int.MinValue;

    static EmbeddedImage()
    {
        HmacKey = Encoding.Unicode.GetBytes("IMAGE_HMAC_KEY_PLACEHOLDER");
    }

    /// <summary>
    /// The data is decoded once only to learn whether it is a metafile; the decoded image is
    /// disposed straight away.
    /// </summary>
    internal EmbeddedImage(byte[] data)
    {
        imageBytes = data;
        Image image = LoadImage(imageBytes);
        if (image != null)
        {
            if (image is Metafile)
            {
                isMetafile = true;
            }
            image.Dispose();
        }
    }

    internal EmbeddedImage(Document document, byte[] data)
    {
        this.document = document;
        imageBytes = data;
        Image image = LoadImage(imageBytes);
        if (image != null)
        {
            if (image is Metafile)
            {
                isMetafile = true;
            }
            image.Dispose();
        }
    }

    internal int Identifier
    {
        get { return identifier; }
        set { identifier = value; }
    }

    internal bool IsValid
    {
        get { return ByteArrayUtil.IsValid(GetData()); }
    }

    internal byte[] GetData()
    {
        // Metafile bytes are resolved through the owning document's image collection; other
        // images, or images with no document, return their stored bytes.
        if (isMetafile && document != null)
        {
            return document.Images.Resolve(imageBytes);
        }
        return imageBytes;
    }

    /// <summary>
    /// Returns null when there are no bytes; otherwise the 20-byte HMAC-SHA1 of the raw stored
    /// bytes, not of the resolved data.
    /// </summary>
    internal byte[] ComputeSignature()
    {
        if (imageBytes != null)
        {
            using (HMACSHA1 hmac = new HMACSHA1())
            {
                hmac.Key = HmacKey;
                return hmac.ComputeHash(imageBytes);
            }
        }
        return null;
    }

    internal int Offset
    {
        get { return offset; }
        // Setting zero releases this identifier from the document's images and then clears the
        // bytes, identifier and offset; any other value is only stored.
        set
        {
            offset = value;
            if (offset != 0)
            {
                return;
            }
            if (document != null)
            {
                document.Images.Release(identifier);
            }
            Clear();
        }
    }

    internal bool IsMetafile
    {
        get { return isMetafile; }
        set { isMetafile = value; }
    }

    internal Size Dimensions
    {
        get
        {
            // If the data cannot be decoded, ReadImageInfo leaves the size unchanged, so each
            // later call tries decoding again.
            if (size.Width == int.MinValue || size.Height == int.MinValue)
            {
                ReadImageInfo(LoadImage(GetData()));
            }
            return size;
        }
        set { size = value; }
    }

    internal ImageFormat Format
    {
        get
        {
            // When decoding fails the format stays null.
            if (format == null)
            {
                ReadImageInfo(LoadImage(GetData()));
            }
            return format;
        }
        set { format = value; }
    }

    internal int ByteLength
    {
        get
        {
            if (byteLength == int.MinValue)
            {
                // LoadImage also sets byteLength, so Dimensions or Format may fill this in before
                // it is first read here.
                byteLength = GetData().Length;
            }
            return byteLength;
        }
        set { byteLength = value; }
    }

    internal bool IsSupportedFormat()
    {
        if (Format == null)
        {
            return false;
        }
        if (Format.Equals(ImageFormat.Png) || Format.Equals(ImageFormat.Bmp) || Format.Equals(ImageFormat.MemoryBmp))
        {
            return true;
        }
        return Format.Equals(ImageFormat.Jpeg);
    }

    internal EmbeddedImage Copy()
    {
        // The byte array is cloned so the copy's Clear or changes do not touch the original;
        // document and format stay shared.
        EmbeddedImage copy = (EmbeddedImage)MemberwiseClone();
        copy.imageBytes = imageBytes == null ? null : (byte[])imageBytes.Clone();
        return copy;
    }

    internal void Clear()
    {
        imageBytes = null;
        identifier = 0;
        offset = 0;
    }

    internal void ReadImageInfo(Image image)
    {
        if (image != null)
        {
            size = image.Size;
            format = image.RawFormat;
            image.Dispose();
        }
    }

    /// <summary>
    /// Records the length of the data being decoded, overwriting any value set through ByteLength.
    /// </summary>
    private Image LoadImage(byte[] data)
    {
        if (data != null)
        {
            byteLength = data.Length;
            return CreateImage(data);
        }
        return null;
    }

    internal static Image CreateImage(byte[] data)
    {
        Image image = null;
        if (data != null)
        {
            try
            {
                // Stream validation is on and embedded color management is off; any decoding
                // exception gives null, and the stream is left open because the Image needs it.
                image = Image.FromStream(new MemoryStream(data), true, false);
            }
            catch
            {
            }
        }
        return image;
    }
}
#endif
