/*
 * Parses a record made of 6-byte pairs: a 16-bit property id followed by a 32-bit value. Seven
 * known ids are kept in fields, and 0xffffffff in a field means unset. The whole record body is
 * also kept as raw bytes. On write, if the raw bytes exist, the known pairs are patched in place
 * with any set field values and the same bytes are written out, which keeps unknown ids and their
 * order. Without raw bytes, only the set fields are written, and Header.Instance counts them.
 */
using System;
using System.IO;

using WelriTec.Core.Escher;

internal class PictureProperties : EscherRecord
{
    public UInt32 PictureIndex
    {
        get
        {
            return m_pictureIndex;
        }
        set
        {
            m_pictureIndex = value;
        }
    }
    public UInt32 PictureNameIndex
    {
        get
        {
            return m_pictureNameIndex;
        }
        set
        {
            m_pictureNameIndex = value;
        }
    }
    public UInt32 PictureFlags
    {
        get
        {
            return m_pictureFlags;
        }
        set
        {
            m_pictureFlags = value;
        }
    }
    public UInt32 PictureDataId
    {
        get
        {
            return m_pictureDataId;
        }
        set
        {
            m_pictureDataId = value;
        }
    }
    public UInt32 ShapeFlags
    {
        get
        {
            return m_shapeFlags;
        }
        set
        {
            m_shapeFlags = value;
        }
    }
    public Byte[] BlipData
    {
        get
        {
            return m_bytes;
        }
        set
        {
            m_bytes = value;
        }
    }
    public UInt32 LockFlags
    {
        get
        {
            return m_lockFlags;
        }
        set
        {
            m_lockFlags = value;
        }
    }
    public UInt32 GroupFlags
    {
        get
        {
            return m_groupFlags;
        }
        set
        {
            m_groupFlags = value;
        }
    }

    /// <summary>
    /// Reads false only when the flags equal exactly 0x80000000. Any other value, including the
    /// unset 0xffffffff, reads true.
    /// </summary>
    internal bool ShapeFlagSet
    {
        get
        {
            if (m_shapeFlags == 0x80000000) // Default to true.
                return false;
            else
                return true;
        }
        set
        {
            if (value == false)
                m_shapeFlags = 0x80000000;
            else
                m_shapeFlags = 0xffffffff;
        }
    }

    internal PictureProperties()
        : base(MSOFBT.msofbtShapePosition, 3)
    {
        // Every field starts unset, so a new record written without raw bytes contains no pairs.
        m_pictureIndex = 0xffffffff;
        m_pictureNameIndex = 0xffffffff;
        m_pictureFlags = 0xffffffff;
        m_pictureDataId = 0xffffffff;
        m_lockFlags = 0xffffffff;
        m_groupFlags = 0xffffffff;
        m_shapeFlags = 0xffffffff;
    }
    protected override void ReadContent(Stream stream)
    {
        UInt16 propId;
        UInt32 propValue;
        Int32 bytesRemaining = Header.Length;
        // The raw body is captured first, then the stream is rewound so the same bytes can be
        // parsed into fields.
        m_bytes = new Byte[bytesRemaining];
        Int32 streamPos = (Int32)stream.Position;

        stream.Read(m_bytes, 0, m_bytes.Length);
        stream.Position = streamPos;

        bytesRemaining = Header.Length;
        // Only whole pairs are parsed. For example, a length of 20 gives three pairs (18 bytes),
        // and the 2 leftover bytes are skipped below.
        while (bytesRemaining >= 6) // Escher property short id + escher property value
        {
            propId = RecordIo.ReadUInt16(stream);
            propValue = RecordIo.ReadUInt32(stream);
            bytesRemaining -= 6;

            // Ids not listed here are still read and counted, but they survive only in m_bytes.
            switch (propId)
            {
                case 447:
                    m_lockFlags = propValue;
                    break;
                case 911:
                    m_pictureIndex = propValue;
                    break;
                case 912:
                    m_pictureNameIndex = propValue;
                    break;
                case 913:
                    m_pictureFlags = propValue;
                    break;
                case 914:
                    m_pictureDataId = propValue;
                    break;
                case 959:
                    m_shapeFlags = propValue;
                    break;
                case 1343:
                    m_groupFlags = propValue;
                    break;
            }
        }

        // Moves the stream past the leftover bytes so it ends at the end of the record.
        if (bytesRemaining > 0)
            stream.Position += bytesRemaining;
    }


    protected override void WriteContent(Stream stream)
    {
        if (m_bytes != null)
        {
            // Patches the raw bytes in place before writing, so the output has the same length as
            // what was read. Header.Instance is not changed on this path.
            UpdateBytes();
            stream.Write(m_bytes, 0, m_bytes.Length);
            Header.Version = 3;
            return;
        }

        Header.Instance = 0;
        WriteProperty(stream, 447, m_lockFlags);
        WriteProperty(stream, 911, m_pictureIndex);
        WriteProperty(stream, 912, m_pictureNameIndex);
        WriteProperty(stream, 913, m_pictureFlags);
        WriteProperty(stream, 914, m_pictureDataId);
        WriteProperty(stream, 959, m_shapeFlags);
        WriteProperty(stream, 1343, m_groupFlags);
    }

    private void UpdateBytes()
    {
        Int32 readPos = 0;
        Int32 writePos = 0;
        Int32 bytesRemaining = m_bytes.Length;
        // readPos and writePos move forward together, so each pair is overwritten where it was
        // read. Leftover bytes shorter than a pair are not touched.
        while (bytesRemaining >= 6)
        {
            UInt16 propId = BitConverter.ToUInt16(m_bytes, readPos);
            readPos += 2;
            UInt32 propValue = BitConverter.ToUInt32(m_bytes, readPos);
            readPos += 4;
            bytesRemaining -= 6;

            switch (propId)
            {
                case 447:
                    // An unset field keeps the value already in the bytes. For example, a read
                    // value of 5 stays 5 unless m_lockFlags was changed to something other than
                    // 0xffffffff.
                    if (m_lockFlags != 0xffffffff)
                        propValue = m_lockFlags;
                    break;
                case 911:
                    if (m_pictureIndex != 0xffffffff)
                        propValue = m_pictureIndex;
                    break;
                case 912:
                    if (m_pictureNameIndex != 0xffffffff)
                        propValue = m_pictureNameIndex;
                    break;
                case 913:
                    if (m_pictureFlags != 0xffffffff)
                        propValue = m_pictureFlags;
                    break;
                case 914:
                    if (m_pictureDataId != 0xffffffff)
                        propValue = m_pictureDataId;
                    break;
                case 959:
                    if (m_shapeFlags != 0xffffffff)
                        propValue = m_shapeFlags;
                    break;
                case 1343:
                    if (m_groupFlags != 0xffffffff)
                        propValue = m_groupFlags;
                    break;
            }

            RecordIo.WriteUInt16(m_bytes, propId, ref writePos);
            RecordIo.WriteUInt32(m_bytes, propValue, ref writePos);
        }
    }

    internal override EscherRecord Clone()
    {
        // MemberwiseClone would share the byte array, so it is copied to keep UpdateBytes on the
        // clone from changing this record's bytes.
        PictureProperties copyRec = (PictureProperties)MemberwiseClone();
        if (m_bytes != null)
        {
            copyRec.m_bytes = new Byte[m_bytes.Length];
            m_bytes.CopyTo(copyRec.m_bytes, 0);
        }
        return copyRec;
    }

    internal override void Release()
    {
        base.Release();
        // With the raw bytes gone, a later WriteContent falls back to writing only the set fields.
        m_bytes = null;
    }

    private void WriteProperty(Stream stream, UInt16 propertyID, UInt32 value)
    {
        // Unset values are left out. For example, if only the lock flags and shape flags are set,
        // two pairs (12 bytes) are written and Instance ends at 2.
        if (value == 0xffffffff)
            return;
        RecordIo.WriteUInt16(stream, propertyID);
        RecordIo.WriteUInt32(stream, value);
        RecordHeader header = Header;
        header.Instance = header.Instance + 1;
    }
    private UInt32 m_pictureIndex;
    private UInt32 m_pictureNameIndex;
    private UInt32 m_pictureFlags;
    private UInt32 m_pictureDataId;
    private UInt32 m_shapeFlags;
    /// <summary>
    /// Raw record body as read; null for a new record or after Release, which selects the
    /// field-by-field write path.
    /// </summary>
    private Byte[] m_bytes;
    private UInt32 m_lockFlags;
    private UInt32 m_groupFlags;
}
