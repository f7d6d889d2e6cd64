/*
 * Reads and writes a record body of three ints and a long, of which only the second int is exposed
 * as MainValue. The other fields are kept so they round-trip unchanged.
 */
using System.IO;

internal class IntegerRecord : RecordBase2
{

    int mainValue;
    int firstNumber;
    int secondNumber;
    long longNumber;

    internal int MainValue
    {
        get
        {
            return this.mainValue;
        }
        set
        {
            this.mainValue = value;
        }
    }

    protected override void ReadBody(BinaryReader reader)
    {
        this.firstNumber = BinaryHelper.ReadInt(reader);
        this.MainValue = reader.ReadInt32();
        this.secondNumber = BinaryHelper.ReadInt(reader);
        this.longNumber = BinaryHelper.ReadLong(reader);
    }
    /// <summary>
    /// Fields are written in the same order they are read, so a saved body loads back into the same
    /// fields.
    /// </summary>
    protected override void WriteBody(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, this.firstNumber);
        writer.Write(this.MainValue);
        BinaryHelper.Write(writer, this.secondNumber);
        BinaryHelper.Write(writer, this.longNumber);
    }
}
