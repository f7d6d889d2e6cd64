/*
 * Saves a record holding an integer and three other fields to a binary stream and loads it back,
 * with the reader and the writer using the same field order.
 */
using System.IO;
using System.Xml;

internal class NamedValueRecord : RecordBase
{
    // Properties
    internal int Value
    {
        get
        {
            return this.wcz;
        }
        set
        {
            this.wcz = value;
        }
    }

    // Methods
    protected override void ReadState(BinaryReader A_0)
    {
        // The read order here must match the write order in WriteState, or each later field is
        // read from the wrong position in the stream.
        this.wda = BinaryHelper.htq(A_0);
        this.Value = A_0.ReadInt32();
        this.wdb = BinaryHelper.htq(A_0);
        this.wdc = BinaryHelper.htp(A_0);
    }

    protected override void WriteState(BinaryWriter A_0)
    {
        BinaryHelper.hto(A_0, this.wda);
        // Written as four raw bytes through the Value property.
        A_0.Write(this.Value);
        BinaryHelper.hto(A_0, this.wdb);
        BinaryHelper.hto(A_0, this.wdc);
    }

}
