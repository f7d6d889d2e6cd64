/*
 * Pairs a RecordEntry header with a 32-bit offset; reading and writing both handle the header
 * first and the offset second, so the two orders must stay in step.
 */
using System.IO;

internal class SizedRecord : SerializableBase
{
    #region Variables

    #region private
    private long offset;
    private RecordEntry header;
    #endregion
    #endregion

    #region Properties
    public long Offset
    {
        get
        {
            return this.offset;
        }
        set
        {
            this.offset = value;
        }
    }

    public RecordEntry Header
    {
        get
        {
            return header;
        }
        set
        {
            header = value;
        }
    }
    #endregion

    #region Constructor
    public SizedRecord()
    {
        header = new RecordEntry();
    }

    /// <summary>
    /// Fills the header from the arguments: mode becomes Attributes, isLeft becomes Parent and
    /// isTop becomes IsTop.
    /// </summary>
    public SizedRecord(long offset, int mode, bool isLeft, bool isTop)
    {
        header = new RecordEntry();
        this.offset = offset;
        this.header.Attributes = mode;
        this.header.Parent = isLeft;
        this.header.IsTop = isTop;
    }
    #endregion

    #region protected override
    protected override void ReadFields(BinaryReader reader)
    {
        Header.Read(reader);
        // Read through BinaryHelper as a 32-bit value widened to long, and written back the same
        // way in WriteFields.
        Offset = BinaryHelper.ReadUInt32AsLong(reader);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        Header.Write(writer);
        BinaryHelper.WriteInt32FromLong(writer, Offset);
    }
    #endregion
}
