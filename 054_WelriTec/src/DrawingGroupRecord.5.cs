/*
 * Models an Escher record of type Dg that carries two 32-bit integers, the first and second
 * values. ReadFields and WriteFields handle them in the same order, so a record read and rewritten
 * keeps its field layout. Describe reports them as "first-second" after the base description.
 */
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using System.IO;

internal partial class DrawingGroupRecord : EscherRecordBase
{

    internal DrawingGroupRecord() : base(EscherRecordType.Dg, 0)
    {

    }
    public override string Describe()
    {
        System.Text.StringBuilder objecTraceSB = new System.Text.StringBuilder();
        objecTraceSB.AppendFormat("{0}:", base.Describe());
        objecTraceSB.AppendFormat("{0}-{1}", yre, yrf);
        return objecTraceSB.ToString();
    }

    internal int RecordInstance()
    {
        return eou().kud();
    }
    internal void SetRecordInstance(int value)
    {
        eou().kuc(value);
    }

    internal int FirstValue()
    {
        return yre;
    }
    internal void SetFirstValue(int value)
    {
        yre = value;
    }

    internal int SecondValue()
    {
        return this.yrf;
    }
    internal void SetSecondValue(int value)
    {
        this.yrf = value;
    }

    /// <summary>
    /// Reads eight bytes, the first value then the second, matching the order WriteFields emits
    /// them.
    /// </summary>
    protected override void ReadFields(BinaryReader reader)
    {
        this.yre = reader.ReadInt32();
        this.yrf = reader.ReadInt32();
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        writer.Write(this.yre);
        writer.Write(this.yrf);
    }

}
