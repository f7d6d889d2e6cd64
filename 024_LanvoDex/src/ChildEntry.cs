/*
 * Holds one sprm entry: a descriptor whose code and type decide how the operand is encoded, the
 * operand bytes, and an opcode value that counts how many length-prefix bytes the operand itself
 * contains. ReadFrom lets the descriptor read its code and then works out the operand length from
 * the descriptor's type. For variable-length kinds it re-reads the length prefix into the operand.
 * WriteTo writes the code back and adds a separate length prefix only when the operand carries
 * none. Equals compares only the descriptor code and the operand bytes.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.IO;
using System.Runtime.CompilerServices;

internal class ChildEntry : EntryBase
{
  [SpecialName]
  public short GetOpcode()
  {
    return this.ajrx;
  }

  [SpecialName]
  public void SetOpcode(short value)
  {
    this.ajrx = value;
  }

  [SpecialName]
  public byte[] GetOperand()
  {
    return this.ajry;
  }

  [SpecialName]
  public void SetOperand(byte[] value)
  {
    this.ajry = value;
  }

  [SpecialName]
  public SprmInfo GetDescriptor()
  {
    return this.ajsa;
  }

  [SpecialName]
  public void SetDescriptor(SprmInfo value)
  {
    this.ajsa = value;
    // Opcode becomes the number of prefix bytes the operand includes: 0 for non-variable types, 1
    // for most variable types, and 2 for sprmTDefTable.
    this.SetOpcode((short) 0);
    if (this.ajsa.xft() != SprmInfo.SpraType.Variable)
      return;
    this.SetOpcode((short) 1);
    SprmEnum sprmEnum = (SprmEnum) this.ajsa.xfq();
    if (sprmEnum == SprmEnum.sprmPChgTabs)
    {
      this.SetOpcode((short) 1);
      return;
    }
    if (sprmEnum == SprmEnum.sprmTDefTable)
      this.SetOpcode((short) 2);
  }

  internal ChildEntry()
  {
    this.ajsa = new SprmInfo();
    this.SetDescriptor(new SprmInfo());
    this.ajry = (byte[]) null;
    // This runs after SetDescriptor, so a new entry starts with opcode 0 and a null operand,
    // whatever SetDescriptor chose.
    this.ajrx = (short) 0;
  }

  [SpecialName]
  internal byte[] GetOperandCopy()
  {
    // Returns the stored array itself, not a new one, so a caller's changes alter this entry.
    return this.GetOperand();
  }

  [SpecialName]
  internal void AssignOperand(byte[] value)
  {
    this.SetOperand(value);
  }

  [SpecialName]
  internal short GetOperandSize()
  {
    // Operand length plus 2, so a 5-byte operand gives 7; WriteTo subtracts the 2 again to get the
    // prefix value.
    return (short) (this.GetOperand().Length + 2);
  }

  protected override void ReadFrom(BinaryReader reader)
  {
    this.GetDescriptor().__n5feceb66ffc86f38d952786c(reader);
    SprmInfo.SpraType spraType = this.GetDescriptor().xft();
    // ajrz ends up as the operand length without any prefix; fixed types map directly to 1 to 4
    // bytes.
    switch (spraType)
    {
      case SprmInfo.SpraType.ToggleOperand:
      case SprmInfo.SpraType.Byte1:
        this.ajrz = (short) 1;
        break;
      case SprmInfo.SpraType.Byte2:
      case SprmInfo.SpraType.Byte24:
      case SprmInfo.SpraType.Byte25:
        this.ajrz = (short) 2;
        break;
      case SprmInfo.SpraType.Byte3:
        this.ajrz = (short) 3;
        break;
      case SprmInfo.SpraType.Byte4:
        this.ajrz = (short) 4;
        break;
      case SprmInfo.SpraType.Variable:
        SprmEnum sprmEnum = (SprmEnum) this.GetDescriptor().xfq();
        switch (sprmEnum)
        {
          case SprmEnum.sprmPChgTabs:
          case SprmEnum.sprmPTIstdInfo:
          case SprmEnum.sprmTTableBorders80:
          case SprmEnum.sprmTTableBorders:
          case SprmEnum.sprmTBrcTopCv:
          case SprmEnum.sprmTBrcLeftCv:
          case SprmEnum.sprmTBrcBottomCv:
          case SprmEnum.sprmTBrcRightCv:
          case SprmEnum.sprmTCellPaddingDefault:
          case SprmEnum.sprmTDefTableShdRaw:
            this.ajrz = (short) BinaryFieldIO.hqa(reader);
            // The stream steps back one byte so the ReadBytes call below takes the prefix as well:
            // a prefix of 5 gives a 6-byte operand.
            reader.BaseStream.Position -= 1L;
            this.SetOpcode((short) 1);
            break;
          case SprmEnum.sprmTDefTable:
            // A two-byte length of 10 gives ajrz 9; after stepping back 2, ReadBytes takes 9 + 2 =
            // 11 bytes, prefix included.
            this.ajrz = (short) (BinaryFieldIO.hqc(reader) - 1);
            reader.BaseStream.Position -= 2L;
            this.SetOpcode((short) 2);
            break;
          default:
            this.ajrz = (short) reader.ReadByte();
            reader.BaseStream.Position -= 1L;
            this.SetOpcode((short) 1);
            break;
        }
        break;
    }
    this.SetOperand(reader.ReadBytes((int) this.ajrz + (int) this.GetOpcode()));
  }

  protected override void WriteTo(BinaryWriter writer)
  {
    SprmEnum sprmEnum = (SprmEnum) this.GetDescriptor().xfq();
    BinaryFieldIO.hqa(writer, (int) sprmEnum);
    SprmInfo.SpraType spraType = this.GetDescriptor().xft();
    if (spraType == SprmInfo.SpraType.Variable)
    {
      // ReadFrom left the listed kinds' prefix inside the operand, so nothing extra is written
      // here.
      switch (sprmEnum)
      {
        case SprmEnum.sprmTDefTable:
        case SprmEnum.sprmPChgTabs:
        case SprmEnum.sprmTTableBorders80:
        case SprmEnum.sprmTTableBorders:
        case SprmEnum.sprmTBrcLeftCv:
        case SprmEnum.sprmTBrcTopCv:
        case SprmEnum.sprmTBrcRightCv:
        case SprmEnum.sprmTBrcBottomCv:
        case SprmEnum.sprmTCellPaddingDefault:
        case SprmEnum.sprmTDefTableShdRaw:
        case SprmEnum.sprmPTIstdInfo:
          break;
        default:
          // The prefix value equals the operand length and is written only when opcode 0 says the
          // operand has no prefix of its own.
          if (this.GetOpcode() == 0)
            BinaryFieldIO.hqa(writer, this.GetOperandSize() - 2);
          break;
      }
    }
    // With a null operand, only the code is written.
    if (this.GetOperand() == null)
      return;
    writer.Write(this.GetOperand());
  }

  public override bool Equals(object obj)
  {
    ChildEntry other = obj as ChildEntry;
    if (other == null)
      return false;
    // Opcode and the read length play no part, and two entries with null operands and the same
    // code are equal.
    if (this.GetDescriptor().xfq() != other.GetDescriptor().xfq())
      return false;
    if (this.GetOperand() == null)
      return other.GetOperand() == null;
    if (other.GetOperand() == null)
      return false;
    if (this.GetOperand().Length != other.GetOperand().Length)
      return false;
    for (int index = 0; index < this.GetOperand().Length; ++index)
    {
      if ((int) this.GetOperand()[index] != (int) other.GetOperand()[index])
        return false;
    }
    return true;
  }
}
