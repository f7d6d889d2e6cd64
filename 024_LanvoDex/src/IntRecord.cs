internal partial class IntRecord : RecordBase
{
    internal int GetFirstValue()
    {
        return this.FirstValue;
    }

    internal void SetFirstValue(int value)
    {
        this.FirstValue = value;
    }

    internal int GetSecondValue()
    {
        return this.SecondValue;
    }

    internal void SetSecondValue(int value)
    {
        this.SecondValue = value;
    }

    internal int GetThirdValue()
    {
        return this.ThirdValue;
    }

    internal void SetThirdValue(int value)
    {
        this.ThirdValue = value;
    }

    internal int GetFourthValue()
    {
        return this.FourthValue;
    }

    internal void SetFourthValue(int value)
    {
        this.FourthValue = value;
    }

    /// <summary>
    /// Reads four 32-bit integers, 16 bytes, in the order Second, Fourth, Third, First rather than
    /// by name. BinaryReader reads them little-endian.
    /// </summary>
    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        this.SetSecondValue(reader.ReadInt32());
        this.SetFourthValue(reader.ReadInt32());
        this.SetThirdValue(reader.ReadInt32());
        this.SetFirstValue(reader.ReadInt32());
    }

    /// <summary>
    /// Writes in the same Second, Fourth, Third, First order as ReadContent. Changing either method
    /// alone would shuffle the values on a round trip.
    /// </summary>
    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        writer.Write(this.GetSecondValue());
        writer.Write(this.GetFourthValue());
        writer.Write(this.GetThirdValue());
        writer.Write(this.GetFirstValue());
    }
}
