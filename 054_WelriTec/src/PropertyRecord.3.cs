/*
 * Reads and writes one property entry: a 16-bit word holding a 14-bit property id plus a blip flag
 * and a complex flag, followed by a 32-bit value. For a complex property the value is the byte
 * length of extra data. ReadRecord sizes a buffer for that data and counts it in the length it
 * returns.
 */
using System.IO;

internal class PropertyRecord : BinaryHelper
{
  private ushort propertyId;
  private ushort blipIdFlag;
  private ushort complexFlag;
  private uint value;
  private byte[] complexData;

  public PropertyRecord()
  {
  }

  public ushort PropertyId
  {
    get { return this.propertyId; }
    set { this.propertyId = value; }
  }

  public bool IsBlipId
  {
    get { return this.blipIdFlag == (ushort) 1; }
    set { this.blipIdFlag = value ? (ushort) 1 : (ushort) 0; }
  }

  public bool IsComplex
  {
    get { return this.complexFlag == (ushort) 1; }
    set
    {
      if (value)
        this.complexFlag = (ushort) 1;
      else
        this.complexFlag = (ushort) 0;
    }
  }

  public uint Value
  {
    get { return this.value; }
    set { this.value = value; }
  }

  public byte[] ComplexData
  {
    get { return this.complexData; }
    set { this.complexData = value; }
  }

  public int ReadRecord(Stream stream)
  {
    int num = 0;
    ushort num1 = BinaryHelper.dvy(stream);
    // Bits 0 to 13 are the id, bit 14 is the blip flag and bit 15 is the complex flag. For
    // example, 0xC105 gives id 0x0105 with both flags set.
    this.propertyId = (ushort) ((uint) num1 & 16383U);
    this.blipIdFlag = (ushort) (((int) num1 & 16384) >> 14);
    this.complexFlag = (ushort) (((int) num1 & 32768) >> 15);
    this.value = BinaryHelper.dvz(stream);
    int num2 = num + 6;
    if (this.IsComplex)
    {
      // Rejects a length too large for an array. On a seekable stream it also rejects a length
      // longer than the bytes left in the stream.
      if (this.value > (uint) int.MaxValue || stream.CanSeek && (long) this.value > stream.Length - stream.Position)
        throw new InvalidDataException();
      // The result is 6 for the fixed part plus the complex length, so a complex value of 20
      // returns 26. The buffer is only allocated here, not filled.
      num2 += (int) this.value;
      this.complexData = new byte[(int) this.value];
    }
    return num2;
  }

  public void WriteRecord(Stream stream)
  {
    short idPart = (short) this.propertyId;
    short num = (short) ((int) idPart + ((int) this.blipIdFlag << 14));
    short flags = (short) ((int) num + ((int) this.complexFlag << 15));
    // Only the six-byte fixed part is written; ComplexData is not written by this method.
    BinaryHelper.dvw(stream, (ushort) flags);
    BinaryHelper.dvw(stream, this.value);
  }
}
