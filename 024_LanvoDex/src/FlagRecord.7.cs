/// <summary>
/// Serializes four fields as eight bytes. The first 16-bit word packs Code into its low 12 bits and
/// IsEnabled into bit 12, so Code 5 enabled writes 4101. Then comes the 32-bit Position. Then a
/// 16-bit word holding Rank shifted left by 4. Reading masks Code back to 12 bits and drops the low
/// four bits of the last word.
/// </summary>
internal class FlagRecord:FlagRecordBase
{
  public short Code
  {
    get
    {
      return mzn;
    }
    set
    {
      mzn = value;
    }
  }

  public bool IsEnabled
  {
    get
    {
      return mzo;
    }
    set
    {
      mzo = value;
    }
  }

  public uint Position
  {
    get
    {
      return mzp;
    }
    set
    {
      mzp = value;
    }
  }

  public short Rank
  {
    get
    {
      return mzq;
    }
    set
    {
      mzq = value;
    }
  }

  protected override void ReadFields(System.IO.BinaryReader reader)
  {
    ushort num = reader.ReadUInt16();
    mzn = (short) ((int) num & 4095);
    mzo = ((int) num >> 12 & 1) == 1;
    mzp = reader.ReadUInt32();
    num = reader.ReadUInt16();
    mzq = (short) ((int) num >> 4);
  }

  protected override void WriteFields(System.IO.BinaryWriter writer)
  {
    short num1 = mzn;
    int num2;
    if (!mzo)
    {
      num2 = 0;
    }
    else
    {
      num2 = 4096;
    }
    ushort num3 = (ushort) ((int) num1 | num2);
    writer.Write(num3);
    writer.Write(mzp);
    writer.Write((ushort) ((int) mzq << 4));
  }
}
