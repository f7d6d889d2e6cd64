/// <summary>
/// Holds four 32-bit integers stored as a 16-byte record in the order B, D, C, A. ReadFields and
/// WriteFields use that same order, so each value read goes back to the same position when written.
/// </summary>
internal class Int32Record : OperationBase
{
  private int valueA;
  private int valueB;
  private int valueC;
  private int valueD;

  internal int GetValueA()
  {
    return this.valueA;
  }

  internal void SetValueA(int value)
  {
    this.valueA = value;
  }

  internal int GetValueB()
  {
    return this.valueB;
  }

  internal void SetValueB(int value)
  {
    this.valueB = value;
  }

  internal int GetValueC()
  {
    return this.valueC;
  }

  internal void SetValueC(int value)
  {
    this.valueC = value;
  }

  internal int GetValueD()
  {
    return this.valueD;
  }

  internal void SetValueD(int value)
  {
    this.valueD = value;
  }

  protected override void ReadFields(System.IO.BinaryReader reader)
  {
    // A change to this order must be matched in WriteFields, or values swap slots on a round trip.
    this.SetValueB(reader.ReadInt32());
    this.SetValueD(reader.ReadInt32());
    this.SetValueC(reader.ReadInt32());
    this.SetValueA(reader.ReadInt32());
  }

  protected override void WriteFields(System.IO.BinaryWriter writer)
  {
    writer.Write(this.GetValueB());
    writer.Write(this.GetValueD());
    writer.Write(this.GetValueC());
    writer.Write(this.GetValueA());
  }
}
