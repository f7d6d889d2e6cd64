/// <summary>
/// Reads a 16-bit code and passes it to the PayloadNode held in asue, then lets that node read its
/// own data from the same stream; writing emits the code and then the node in the same order, and
/// the constructor creates the node that both paths use.
/// </summary>
internal class CodedRecord : RecordBase
{
    private ushort code;

    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        code = reader.ReadUInt16();
        asue.aikj(code);
        asue.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        writer.Write(code);
        asue.__n06de973bb45531d52cdbd483(writer);
    }

    public CodedRecord()
    {
        asue = new PayloadNode();
    }
}
