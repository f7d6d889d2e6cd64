using System;
using System.IO;

/// <summary>
/// A property modifier holding a long value and a payload.
/// </summary>
internal class SprmLongValue : RecordBase
{
    public SprmLongValue()
        : base()
    {
        payload = new SprmPayload();
    }

    #region Properties

    /// <summary>
    /// Gets/Sets the offset
    /// </summary>
    internal long Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    /// <summary>
    /// Gets/Sets the payload
    /// </summary>
    internal SprmPayload Payload
    {
        get { return payload; }
        set { payload = value; }
    }
    #endregion

    #region Methods

    protected override void Read(BinaryReader br)
    {
        int count;

        // first byte is a count, must be 2
        count = br.ReadByte();
        if (count != 2)
        {
            throw new Exception("Size mismatch, that's not exactly unexpected.");
        }

        this.Offset = BinaryHelper.ReadUInt32(br);
        Payload = new SprmPayload(Offset);
        this.Payload.FFromUnchunk(br);
    }

    protected override void Write(BinaryWriter bw)
    {
        if (this.Payload == null)
        {
            throw new Exception("Property TBrcTp0 must not be null");
        }

        bw.Write((byte)2);
        BinaryHelper.Write(bw, this.Offset);
        this.Payload.ToUnchunk(bw);
    }

    #endregion

    #region Fields
    private long offset;
    private SprmPayload payload;
    #endregion
}
