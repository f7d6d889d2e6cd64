/*
 * Holds four 64-bit values and moves them to and from a binary stream through RecordBase2's Read
 * and Write overrides, each value going through BinaryHelper.
 */
using System.IO;

internal class StatsRecord : RecordBase2
{
    #region 

    internal long Value1
    {
        get { return this.abfj; }
        set { this.abfj = value; }
    }

    internal long Value2
    {
        get { return this.abfk; }
        set { this.abfk = value; }
    }

    internal long Value3
    {
        get { return this.abfl; }
        set { this.abfl = value; }
    }

    internal long Value4
    {
        get { return this.abfm; }
        set { this.abfm = value; }
    }

    /// <summary>
    /// Values come off the stream in the order Value4, Value2, Value3, Value1, not by property
    /// number.
    /// </summary>
    protected override void Read(BinaryReader reader) {
        this.Value4 = BinaryHelper.hnd(reader);
        this.Value2 = BinaryHelper.hnd(reader);
        this.Value3 = BinaryHelper.hnd(reader);
        this.Value1 = BinaryHelper.hnd(reader);
    }

    /// <summary>
    /// Writes in the same order Read expects; changing only one of the two orders would swap values
    /// on a round trip.
    /// </summary>
    protected override void Write(BinaryWriter writer) {
        BinaryHelper.hnc(writer, this.Value4);
        BinaryHelper.hnc(writer, this.Value2);
        BinaryHelper.hnc(writer, this.Value3);
        BinaryHelper.hnc(writer, this.Value1);
    }

    #endregion
}
