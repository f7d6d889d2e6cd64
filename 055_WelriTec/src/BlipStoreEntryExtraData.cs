using System.IO;
using WelriTec.Core.Escher;

/// <summary>
/// Blip extra data used to describe a blip for when the pictures stream is not present.
/// </summary>
internal class BlipStoreEntryExtraData : EscherRecordBase
{
    #region fields
    private MSOBlipType _primaryBlipType;
    private MSOBlipType _secondaryBlipType;
    private byte[] _uid;
    private ushort _tag;
    private uint _size;
    private uint _referenceCount;
    private uint _offset;
    private MSOBlipUsage _usage;
    private byte _reserved1;
    private byte _reserved2;
    private byte _reserved3;
    #endregion

    #region ctor
    /// <summary>
    /// Initializes a new instance of the <see cref="BlipStoreEntryExtraData"/> class.
    /// </summary>
    public BlipStoreEntryExtraData()
    {
        _uid = new byte[16];
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the primary type of the blip.
    /// </summary>
    /// <value>The primary type of the blip.</value>
    public MSOBlipType PrimaryBlipType
    {
        get { return _primaryBlipType; }
        set { _primaryBlipType = value; }
    }

    /// <summary>
    /// Gets or sets the secondary type of the blip.
    /// </summary>
    /// <value>The secondary type of the blip.</value>
    public MSOBlipType SecondaryBlipType
    {
        get { return _secondaryBlipType; }
        set { _secondaryBlipType = value; }
    }

    /// <summary>
    /// Gets or sets the uid.
    /// </summary>
    /// <value>The uid.</value>
    public byte[] Uid
    {
        get { return _uid; }
        set { _uid = value; }
    }

    /// <summary>
    /// Gets or sets the tag.
    /// </summary>
    /// <value>The tag.</value>
    public ushort Tag
    {
        get { return _tag; }
        set { _tag = value; }
    }

    /// <summary>
    /// Gets or sets the size.
    /// </summary>
    /// <value>The size.</value>
    public uint Size
    {
        get { return _size; }
        set { _size = value; }
    }

    /// <summary>
    /// Gets or sets the reference count.
    /// </summary>
    /// <value>The reference count.</value>
    public uint ReferenceCount
    {
        get { return _referenceCount; }
        set { _referenceCount = value; }
    }

    /// <summary>
    /// Gets or sets the offset.
    /// </summary>
    /// <value>The offset.</value>
    public uint Offset
    {
        get { return _offset; }
        set { _offset = value; }
    }

    /// <summary>
    /// Gets or sets the usage.
    /// </summary>
    /// <value>The usage.</value>
    public MSOBlipUsage Usage
    {
        get { return _usage; }
        set { _usage = value; }
    }

    /// <summary>
    /// Gets or sets the first reserved byte.
    /// </summary>
    /// <value>The first reserved byte.</value>
    public byte Reserved1
    {
        get { return _reserved1; }
        set { _reserved1 = value; }
    }

    /// <summary>
    /// Sets the second reserved byte.
    /// </summary>
    /// <value>The second reserved byte.</value>
    public byte Reserved2
    {
        set { _reserved2 = value; }
    }

    /// <summary>
    /// Sets the third reserved byte.
    /// </summary>
    /// <value>The third reserved byte.</value>
    public byte Reserved3
    {
        set { _reserved3 = value; }
    }
    #endregion

    #region methods
    /// <summary>
    /// Reads the record from a stream.
    /// </summary>
    /// <param name="stream">The stream to read from.</param>
    public void ReadFields(Stream stream)
    {
        _primaryBlipType = (MSOBlipType)stream.ReadByte();
        _secondaryBlipType = (MSOBlipType)stream.ReadByte();
        //read the 16 bytes of uid
        _uid = ReadBytes(stream, 16);
        _tag = EscherRecordBase.ReadUInt16(stream);
        _size = EscherRecordBase.ReadUInt32(stream);
        _referenceCount = EscherRecordBase.ReadUInt32(stream);
        _offset = EscherRecordBase.ReadUInt32(stream);
        _usage = (MSOBlipUsage)stream.ReadByte();
        _reserved1 = (byte)stream.ReadByte();
        _reserved2 = (byte)stream.ReadByte();
        _reserved3 = (byte)stream.ReadByte();
    }

    /// <summary>
    /// Writes the record to a stream
    /// </summary>
    /// <param name="stream">A stream to write to.</param>
    public void WriteFields(Stream stream)
    {
        stream.WriteByte((byte)_primaryBlipType);
        stream.WriteByte((byte)_secondaryBlipType);
        for (int i = 0; i < 16; i++)
        {
            stream.WriteByte(_uid[i]);
        }
        EscherRecordBase.WriteUInt16(stream, _tag);
        EscherRecordBase.WriteUInt32(stream, _size);
        EscherRecordBase.WriteUInt32(stream, _referenceCount);
        EscherRecordBase.WriteUInt32(stream, _offset);
        stream.WriteByte((byte)_usage);
        stream.WriteByte(_reserved1);
        stream.WriteByte(_reserved2);
        stream.WriteByte(_reserved3);
    }
    #endregion
}
