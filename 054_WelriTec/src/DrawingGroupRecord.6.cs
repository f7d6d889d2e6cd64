/*
 * Holds the body of a drawing record: two 32-bit integers, read and written in the same order,
 * exposed as NumShapes and LastMsoid. Drawing_Index is kept in the record header's instance field
 * rather than in the body, so Read and Write never touch it. Clone is memberwise and resets Owner.
 */
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal partial class DrawingGroupRecord : EscherRecord
{
    internal DrawingGroupRecord(Document doc)
        : base(WelriTec.Core.Escher.MSOFBT.msofbtDg, 0, doc)
    {
        // A new record reports NumShapes as 1, and LastMsoid keeps the int default of 0.
        firstValue = 1;
    }

    protected override void Read(Stream reader)
    {
        firstValue = RecordIO.ReadInt32(reader);
        secondValue = RecordIO.ReadInt32(reader);
    }

    protected override void Write(Stream writer)
    {
        RecordIO.WriteInt32(writer, firstValue);
        RecordIO.WriteInt32(writer, secondValue);
    }

    internal override EscherRecord Clone()
    {
        DrawingGroupRecord container = (DrawingGroupRecord)this.MemberwiseClone();
        container.Owner = Owner;
        return container;
    }

    #region member properties

    ///<summary>
    /// Gets or sets drawingIndex for word "0xf008"
    ///</summary>
    internal int Drawing_Index
    {
        get
        {
            // This value lives in the record header, not in the two body integers.
            return GetRecordHeader().GetInstance();
        }
        set
        {
            GetRecordHeader().SetInstance(value);
        }
    }

    ///<summary>
    /// Gets or sets numShapes for word "0xf008"
    ///</summary>
    internal int NumShapes
    {
        get
        {
            return firstValue;
        }
        set
        {
            firstValue = value;
        }
    }

    ///<summary>
    /// Gets or sets lastMsoid for word "0xf008"
    ///</summary>
    internal int LastMsoid
    {
        get
        {
            return secondValue;
        }
        set
        {
            secondValue = value;
        }
    }
    #endregion
}
