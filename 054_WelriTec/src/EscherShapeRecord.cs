/*
 * Models the shape record of the Escher drawing format, whose body is two little-endian 32-bit
 * integers: a shape id and a word of flag bits. LoadFromBytes and ToByteArray read and write those
 * eight bytes in the same order. Each boolean property reads or sets one bit of the flags word
 * through BitHelper.SetOption. The shape type is kept in the record header's instance value rather
 * than in the body, and FlipOrientation combines the two flip bits into one enum value.
 */
using System;
using System.Text;
using System.IO;
using WelriTec.Documents;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Fields.Shape;

internal class EscherShapeRecord : EscherRecord
{
    #region Fields
    private int spid;			//Offset 8, Size 4, Shape Identifier (MSOSPID)
    private int flags;			//Offset 12, Size 4, This field contains logical shape flags.
    #endregion

    #region Constructor
    /// <summary>
    /// Construct a new Sp instance.
    /// </summary>
    internal EscherShapeRecord()
        : base( EscherRecordType.Shape, 2 )
    {
    }
    #endregion

    /// <summary>
    /// Appends the id, the raw flags and the flags cast to their enum after the base record text.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("{0}", base.ToString());
        sb.AppendFormat("{0:R (0x12)}{1:R (0x12)}{2}", this.spid, this.flags, ( EscherShapeRecordFlags ) flags );
        
        return sb.ToString();
    }

    #region Methods
    /// <summary>
    /// Fill the fields from the reader.
    /// </summary>
    /// <param name="reader">
    /// Reader positioned on the raw record data.
    /// </param>
    protected override void LoadFromBytes(BinaryReader reader)
    {
        // The shape id comes first and the flags second, the same order ToByteArray writes, so a
        // record that is read and written back keeps its eight bytes.
        spid = reader.ReadInt32();
        flags = reader.ReadInt32();
    }

    protected override void ToByteArray(BinaryWriter dataStream)
    {
        dataStream.Write( spid );
        dataStream.Write( flags );
    }
    #endregion

    #region Properties
    /// <summary>
    /// Shape Identifier (MSOSPID)
    /// </summary>
    internal int ShapeId
    {
        get { return spid; }
        set { spid = value; }
    }

    /// <summary>
    /// This field contains logical shape flags.
    /// </summary>
    internal bool IsGroup
    {
        // Each bit is tested on its own, so a flags value of 0x0005 reads as both a group and a
        // patriarch.
        get { return (flags & 0x0001) != 0; }
        set { flags = BitHelper.SetOption(flags, 0x0001, value); }
    }

    internal bool IsChild
    {
        get { return (flags & 0x0002) != 0; }
        set
        {
            flags = BitHelper.SetOption(flags, 0x0002, value);
        }
    }

    internal bool IsPatriarch
    {
        get { return (flags & 0x0004) != 0;
        }
        set { flags = BitHelper.SetOption(flags, 0x0004, value);
        }
    }

    internal bool IsDeleted
    {
        get { return (flags & 0x0008) != 0;
        }
        set { flags = BitHelper.SetOption(flags, 0x0008, value);
        }
    }

    internal bool HasOleObject
    {
        get
        {
            return (flags & 0x0010) != 0;
        }
        set
        {
            flags = BitHelper.SetOption(flags, 0x0010, value);
        }
    }

    internal bool HasMaster
    {
        get
        {
            return (flags & 0x0020) != 0;
        }
        set
        {
            flags = BitHelper.SetOption(flags, 0x0020, value);
        }
    }

    internal bool HasFlippedHorizontal
    {
        get
        {
            return (flags & 0x0040) != 0;
        }
        set
        {
            flags = BitHelper.SetOption(flags, 0x0040, value);
        }
    }

    internal bool HasFlippedVertical
    {
        get
        {
            return (flags & 0x0080) != 0;
        }
        set
        {
            flags = BitHelper.SetOption(flags, 0x0080, value);
        }
    }

    internal bool IsConnector
    {
        get
        {
            return (flags & 0x0100) != 0;
        }
        set
        {
            flags = BitHelper.SetOption(flags, 0x0100, value);
        }
    }

    internal bool IsBgShape
    {
        get
        {
            // Bit 0x0400 belongs to IsBgShape and 0x0200 to HasAnchor below, so the properties are
            // not listed in bit order.
            return (flags & 0x0400) != 0;
        }
        set
        {
            flags = BitHelper.SetOption(flags, 0x0400, value);
        }
    }

    internal bool HasAnchor
    {
        get
        {
            return (flags & 0x0200 ) != 0;
        }
        set
        {
            flags = BitHelper.SetOption(flags, 0x0200, value);
        }
    }

    internal bool HaveSpt
    {
        get
        {
            return (flags & 0x0800) != 0;
        }
        set
        {
            flags = BitHelper.SetOption(flags, 0x0800, value);
        }
    }

    internal ShapeType ShapeType
    {
        // The type is not part of the eight-byte body: it lives in the header's instance value, so
        // setting it changes the header that is written, not spid or flags.
        get { return (ShapeType)this.Header.Instance; }
        set { this.Header.Instance = (int)value; }
    }

    /// <summary>
    /// Determines how the shape is flipped while rendering.
    /// </summary>
    internal FlipOrientation FlipOrientation
    {
        get
        {
            // The case with both bits set is checked first. Flags 0x00C0 give Both, 0x0080 alone
            // gives Vertical, and 0x0040 alone gives Horizontal.
            if (HasFlippedVertical && HasFlippedHorizontal)
                return FlipOrientation.Both;
            if (HasFlippedVertical)
                return FlipOrientation.Vertical;
            if (HasFlippedHorizontal)
                return FlipOrientation.Horizontal;
            // 0x0000                            No Orientation - normal
            return FlipOrientation.None;
        }
        set
        {
            // Every case writes both flip bits, so a previous flip never survives: setting
            // Horizontal after Vertical leaves only 0x0040 set. Other flag bits are untouched.
            switch (value)
            {
                case FlipOrientation.None:
                    HasFlippedVertical = false;
                    HasFlippedHorizontal = false;
                    break;
                case FlipOrientation.Horizontal:
                    HasFlippedVertical = false;
                    HasFlippedHorizontal = true;
                    break;
                case FlipOrientation.Vertical:
                    HasFlippedVertical = true;
                    HasFlippedHorizontal = false;
                    break;
                case FlipOrientation.Both:
                    HasFlippedVertical = true;
                    HasFlippedHorizontal = true;
                    break;

                // Reached only for numeric values outside the four named orientations, and the
                // flags stay unchanged.
                default:
                    throw new InvalidOperationException("Shouldnt reach here");
            }
        }
    }

    #endregion

}
