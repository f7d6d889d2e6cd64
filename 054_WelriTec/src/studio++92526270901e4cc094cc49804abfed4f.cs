/*
 * Wraps Word document parts: a character style, a picture blip that is stored in or loaded from a
 * binary record, a client anchor record and the properties of a picture content control. A
 * PictureBlip is built either from raw image bytes or by ParseData. ParseData only remembers where
 * the image data starts in the stream. GetBlip reads and, when needed, decompresses that data on
 * first access. WriteData serialises the bytes in the same field order that BlipDataReader reads.
 */
using System;
using System.IO;

using WelriTec.Core.Escher;
using WelriTec.Documents;
using WelriTec.Interface;
using LanvoDex.General.Paper.Drawing.Ps;

/// <summary>
/// Represents a character <see cref="IStyle"/> in Microsoft Word document.
/// </summary>
internal class DocCharacterStyle : Style, IStyle
{
    /// <summary>
    /// Gets the instance of the base style.
    /// </summary>
    public DocCharacterStyle ParentStyle
    {
        get
        {
            // The as cast yields null when there is no base style or when the base style is not a
            // character style.
            return BaseStyle as DocCharacterStyle;
        }
    }
    /// <summary>
    /// Gets the type of the style.
    /// </summary>
    public override WelriTec.Documents.StyleType Type
    {
        get 
        { 
            return WelriTec.Documents.StyleType.CharacterStyle;
        }
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="DocCharacterStyle"/> class.
    /// </summary>
    /// <param name="doc">The doc.</param>
    internal DocCharacterStyle(WelriTec.Document doc)
        : base(doc)
    {
    }

    public override IStyle Copy()
    {
        return (IStyle)CloneImpl();
    }
}

internal class PictureBlip : BlipPayload
{
    private const PsZipMethod ZipMethod = (PsZipMethod)1;

    private BlipDataReader m_byteRecord;
    private byte[] m_bytes;

    internal PictureBlip()
    {
    }
    /// <summary>
    /// The image type is taken from the byte signature of blip. Only Emf, Pict and Metafile bytes
    /// are kept, and every other type, Png and Jpeg included, reaches the throw.
    /// </summary>
    internal PictureBlip( System.Guid compLvl, byte[] blip ) 
        : base(compLvl)
    {
        SetImageType(ImageHelper.GetImageType(ByteArrayCheck.GetSignature(blip)));
        ImageType imageType = GetImageType();
        switch (imageType)
        {
            case ImageType.Emf:
            case ImageType.Pict:
            case ImageType.Metafile:
                m_bytes = blip;
                return;
            case ImageType.Png:
            case ImageType.Jpeg:
                break;
        }
        throw new InvalidOperationException("Unsupported image type");
    }

    /// <summary>
    /// Parse may stop anywhere inside the record. Resetting the position to the record start plus
    /// the header length leaves the stream just past this record, ready for the next one.
    /// </summary>
    protected override void ParseData(System.IO.BinaryReader reader)
    {
        int pos = (int)reader.BaseStream.Position;
        Parse( reader );
        // Nothing is read here. The offset is stored so that GetBlip can load the picture later
        // from the same reader.
        m_byteRecord = new BlipDataReader(reader, (int)reader.BaseStream.Position);
        reader.BaseStream.Position = pos + GetRecordHeader().GetLength();
    }

    protected override void WriteData(System.IO.BinaryWriter writer)
    {
        // The fields follow the order ReadPicture reads: length of the image data, six header
        // values, payload size, two marker bytes, then the payload.
        byte[] data = ByteArrayCheck.GetImageData(m_bytes);
        base.Write(writer);
        writer.Write(data.Length);
        BlipHeader header = ByteArrayCheck.GetBlipHeader(m_bytes);
        writer.Write(header.GetLeft());
        writer.Write(header.GetTop());
        writer.Write(header.GetRight());
        writer.Write(header.GetBottom());
        writer.Write(header.GetWidth());
        writer.Write(header.GetHeight());
        // Data larger than 16384 bytes is compressed. Smaller data is written as is, with
        // different marker bytes.
        if (data.Length > 16384)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(data);
            System.IO.MemoryStream msOut = new System.IO.MemoryStream();
            ZipCodec.Compress( ms, msOut, ZipMethod );
            writer.Write((int)msOut.Length);
            writer.Write((byte)0x00);
            writer.Write((byte)0xfe);
            // GetBuffer can return more bytes than were written, so only the first Length bytes
            // are copied.
            writer.Write(msOut.GetBuffer(), 0, (int)msOut.Length);
            msOut.Close();
            ms.Close();
            return;
        }
        writer.Write(data.Length);
        writer.Write((byte)0xfe);
        writer.Write((byte)0xfe);
        writer.Write(data);
    }

    internal override byte[] GetBlip
    {
        get
        {
            // The picture is read once and cached, so later calls cost nothing more and no longer
            // move the shared stream.
            if (m_bytes == null && m_byteRecord != null)
                m_bytes = m_byteRecord.ReadPicture();

            return m_bytes;
        }
    }

    internal override WelriTec.Fields.Shape.PresetTexture FillTexture
    {
        get
        {
            return WelriTec.Fields.Shape.PresetTexture.Custom;
        }
    }

    private class BlipDataReader
    {
        internal BlipDataReader(System.IO.BinaryReader reader, int offset)
        {
            m_reader = reader;
            m_pos = offset;
        }

        internal byte[] ReadPicture()
        {
            // Seeking moves the reader shared with the parser, so a call between other reads
            // changes their position.
            m_reader.BaseStream.Position = m_pos;
            // This first value is passed to Decompress together with the compressed bytes.
            int uid_count = m_reader.ReadInt32();
            int extra1 = m_reader.ReadInt32();
            int extra2 = m_reader.ReadInt32();
            int extra3 = m_reader.ReadInt32();
            int extra4 = m_reader.ReadInt32();
            int extra5 = m_reader.ReadInt32();
            int extra6 = m_reader.ReadInt32();
            BlipHeader copyHeader = BlipHeader.Create(extra1, extra2, extra3, extra4, extra5, extra6);
            int sz = m_reader.ReadInt32();
            // A size of zero or less means there is no picture, and the caller gets null.
            if (sz <= 0)
                return null;

            WelriTec.Fields.Shape.EsBlipCompression blipComp = (WelriTec.Fields.Shape.EsBlipCompression)m_reader.ReadByte();
            // The second marker byte is read only to advance past it.
            m_reader.ReadByte();
            byte[] bytes = m_reader.ReadBytes(sz);
            if (blipComp == WelriTec.Fields.Shape.EsBlipCompression.Deflate)
            {
                try
                {
                    bytes = ZipCodec.Decompress(bytes, uid_count, ZipMethod);
                }
                catch (System.Exception)
                {
                    // A failed decompression gives empty bytes instead of an exception, so a
                    // damaged picture does not stop the load.
                    bytes = StringUtil.GetEmptyBytes();
                }
            }
            else if (blipComp != WelriTec.Fields.Shape.EsBlipCompression.None)
            {
                throw new InvalidOperationException("Unknown blip type");
            }

            // The six values read above are applied to the bytes only when ByteArrayCheck says a
            // header is needed.
            if (ByteArrayCheck.RequiresHeader(bytes))
                bytes = ByteArrayCheck.ApplyHeader(bytes, copyHeader);

            return bytes;
        }

        System.IO.BinaryReader m_reader;
        int m_pos;
    }
}

internal class ClientAnchorRecord : BinaryPayload
{
    internal ClientAnchorRecord(WelriTec.Document doc)
        : base(doc)
    {
        // The type is set at construction so the header names this record as a client anchor.
        GetHeader().SetType(MSOFBT.msofbtClientAnchor);
    }

    protected override void ReadBody(Stream stream)
    {
        base.ReadBody(stream);
    }

    protected override void WriteContent(Stream stream)
    {
        base.WriteBody(stream);
    }
}

internal class PictureSdtProperties : SdtControlProperties
{
    internal override SdtType ControlType
    {
        get
        {
            return SdtType.Picture;
        }
    }

    public PictureSdtProperties()
    {
    }
}
