/*
 * Holds text constants for writing an XML data packet, a plain holder for a field's length,
 * decimals and cell format, and two RecordBase packets that serialize binary records through
 * CellBinaryUtils.WriteCellRecord. Each packet offers the same three overrides named
 * __n5feceb66ffc86f38d952786c: one writes to a TransferStream, one writes into a byte array at an
 * offset, and one returns the total byte size. ProtectedPacket follows its record header with four
 * fixed Header values, while PlainPacket writes only the record header.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Abstract with a protected constructor, so it serves only as a container of constants; Equals is
/// declared new because it hides object.Equals.
/// </summary>
internal abstract class XmlTags
{
    public const string YesText = "yes";
    public const string NoText = "no";
    /// <summary>
    /// EncodingFormat keeps a trailing space so it can fill slot {1} of XmlDeclarationFormat, or
    /// slot {1} can be given an empty string to omit the attribute.
    /// </summary>
    public const string EncodingFormat = "encoding=\"{0}\" ";
    public const string XmlDeclarationFormat = "<?xml version=\"{0}\" {1}standalone=\"{2}\"?>";
    public const string DataPacketStartTag = "<DATAPACKET Version=\"2.0\">";
    public const string DataPacketEndTag = "</DATAPACKET>";
    public const string MetadataTag = "METADATA";
    public const string FieldsTag = "FIELDS";
    public const string RowDataTag = "ROWDATA";
    public const string RowTag = "ROW";
    public const string AttributeFormat = "{0}=\"{1}\"";
    public const string FieldTag = "FIELD";
    public const string FieldNameFormat = "FieldName=\"{0}\"";
    public const string DisplayLabelFormat = "DisplayLabel=\"{0}\"";
    public const string FieldTypeFormat = "FieldType=\"{0}\"";
    public const string FieldClassFormat = "FieldClass=\"{0}\"";
    public const char OpenAngle = '<';
    public const char CloseAngle = '>';
    public const char Slash = '/';
    public new const char Equals = '=';
    public const char Space = ' ';

    protected XmlTags()
    {
    }
}

/// <summary>
/// Plain settable holder; none of the values are validated.
/// </summary>
internal class FieldDescriptor
{
    private int length;

    private int decimals;

    private CellFormat format;
    public FieldDescriptor()
    {
    }

    public int Length
    {
        get
        {
            return length;
        }
        set
        {
            length = value;
        }
    }

    public int Decimals
    {
        get
        {
            return decimals;
        }
        set
        {
            decimals = value;
        }
    }

    public CellFormat Format
    {
        get
        {
            return format;
        }
        set
        {
            format = value;
        }
    }
}

internal partial class ProtectedPacket : RecordBase
{
    public ProtectedPacket(ushort code, ushort options)
        : base(code, options)
    {
    }

    /// <summary>
    /// Writes the record header with a size that excludes the BiffHeader itself, then the four
    /// fixed Header values.
    /// </summary>
    public override unsafe void __n5feceb66ffc86f38d952786c(TransferStream stream)
    {
        Header header;
        header.Part1 = 134217741u;
        header.Part2 = 134217740u;
        header.Part3 = 134217751u;
        header.Part4 = 268435703u;
        CellBinaryUtils.WriteCellRecord(61726, GetCode(), GetOptions(), __n5feceb66ffc86f38d952786c() - sizeof(BiffHeader), stream);
        byte[] data = Header.ToBytes(header);
        stream.__n5feceb66ffc86f38d952786c(data, data.Length);
    }

    /// <summary>
    /// Same output as the stream overload; after the record header, the Header bytes are copied at
    /// the current offset, which then advances by their length.
    /// </summary>
    public override unsafe void __n5feceb66ffc86f38d952786c(byte[] buffer, ref int offset)
    {
        Header header;
        header.Part1 = 134217741u;
        header.Part2 = 134217740u;
        header.Part3 = 134217751u;
        header.Part4 = 268435703u;
        CellBinaryUtils.WriteCellRecord(61726, GetCode(), GetOptions(), __n5feceb66ffc86f38d952786c() - sizeof(BiffHeader), buffer, ref offset);
        byte[] data = Header.ToBytes(header);
        System.Array.Copy(data, 0, buffer, offset, data.Length);
        offset += data.Length;
    }

    /// <summary>
    /// Total record size is the BiffHeader plus the Header struct; both writers subtract
    /// sizeof(BiffHeader) from it for the size field.
    /// </summary>
    public override unsafe int __n5feceb66ffc86f38d952786c()
    {
        return sizeof(Header) + sizeof(BiffHeader);
    }

    private partial struct Header
    {
        public uint Part1;

        public uint Part2;

        public uint Part3;

        public uint Part4;

        [DllImport("kernel32", EntryPoint = "CopyMemory")]
        private static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

        /// <summary>
        /// Returns the struct's in-memory size as laid out by the runtime.
        /// </summary>
        public static unsafe int GetSize()
        {
            return sizeof(Header);
        }
    }
}

internal class PlainPacket : RecordBase
{
    public PlainPacket(ushort code, ushort options)
        : base(code, options)
    {
    }

    /// <summary>
    /// Writes only the record header, with the payload size taken from GetPayloadSize.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(TransferStream stream)
    {
        CellBinaryUtils.WriteCellRecord(61453, GetCode(), GetOptions(), GetPayloadSize(), stream);
    }

    public override void __n5feceb66ffc86f38d952786c(byte[] buffer, ref int offset)
    {
        CellBinaryUtils.WriteCellRecord(61453, GetCode(), GetOptions(), GetPayloadSize(), buffer, ref offset);
    }

    /// <summary>
    /// Only the header is counted, since these writers emit nothing after it.
    /// </summary>
    public override unsafe int __n5feceb66ffc86f38d952786c()
    {
        return sizeof(BiffHeader);
    }
}
