/// <summary>
/// Int record that keeps only the low 22 bits of the four bytes it reads, and writes its current
/// value back as four bytes.
/// </summary>
internal class MaskedIntRecord : BinaryRecord
{
    int value;
    internal int Value() { return value; }
    internal void SetValue(int newValue) { value = newValue; }

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        SetValue(reader.ReadInt32() & 0x3fffff);
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        writer.Write(Value());
    }
}
