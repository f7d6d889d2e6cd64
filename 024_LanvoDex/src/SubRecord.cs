internal partial class SubRecord : RecordBase
{
    internal SubRecord()
    {
    }

    internal SubRecord(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    internal int GetX()
    {
        return x;
    }

    internal void SetX(int value)
    {
        x = value;
    }

    internal int GetY()
    {
        return y;
    }

    internal void SetY(int value)
    {
        y = value;
    }

    /// <summary>
    /// Reads X, then Y, as two 32-bit integers; the order must match Serialize, or the two values
    /// come back swapped.
    /// </summary>
    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        SetX(reader.ReadInt32());
        SetY(reader.ReadInt32());
    }

    /// <summary>
    /// Writes X, then Y, as two little-endian Int32 values, eight bytes in all.
    /// </summary>
    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        writer.Write(GetX());
        writer.Write(GetY());
    }
}
