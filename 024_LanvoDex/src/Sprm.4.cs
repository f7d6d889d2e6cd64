/*
 * Reads and writes one property modifier: an opcode handled by Sprm2, followed by an operand whose
 * length comes from the opcode's operand type. Fixed types give 1 to 4 bytes. Variable operands
 * start with a length prefix, which Read peeks and then keeps inside the operand bytes, storing
 * the prefix width in paramSize. Write emits the opcode and then the stored operand bytes
 * unchanged.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;


internal class Sprm : RecordBase2
  {
  /// <summary>
  /// Width in bytes of the length prefix held at the start of operand: 0 for fixed types, 1 or 2
  /// for variable ones.
  /// </summary>
  private short paramSize;
  private byte[] operand;
  private int operandLength;
  private Sprm2 sprm;

  [System.Runtime.CompilerServices.SpecialName]
  public short GetParamSize() {return this.paramSize;}
  [System.Runtime.CompilerServices.SpecialName]
  public void SetParamSize(short value) {this.paramSize = value;}
  [System.Runtime.CompilerServices.SpecialName]
  public byte[] GetOperand() {return this.operand;}
  [System.Runtime.CompilerServices.SpecialName]
  public void SetOperand(byte[] value) {this.operand = value;}
  [System.Runtime.CompilerServices.SpecialName]
  public Sprm2 GetSprm() {return this.sprm;}
  [System.Runtime.CompilerServices.SpecialName]
  public void SetSprm(Sprm2 value)
  {
    this.sprm = value;
    this.SetParamSize((short)0);
    // Only the Variable type gets a nonzero prefix width: 2 for sprmTDefTable and 1 for every
    // other variable opcode.
    switch (value.OperandType())
      {
      case Sprm2.SpraType.Variable:
        this.SetParamSize((short)1);
        SprmEnum opcode = (SprmEnum) value.EncodeOpcode();
        if (opcode == SprmEnum.sprmPChgTabs)
          {
          this.SetParamSize((short)1);
          break;
          }
        if (opcode == SprmEnum.sprmTDefTable)
          {
          this.SetParamSize((short)2);
          break;
          }
        break;
      }
  }

  internal Sprm() {
    sprm = new Sprm2();
    SetSprm(new Sprm2());
    operand = null;
    paramSize = (short) 0;
    }

  [System.Runtime.CompilerServices.SpecialName]
  internal byte[] GetRawData()
  {
    return this.GetOperand();
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetRawData(byte[] value)
  {
    this.SetOperand(value);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal short ComputeSize()
  {
    // Operand length plus 2, so a 3-byte operand gives 5; the operand must be set before this is
    // called.
    return (short) (this.GetOperand().Length + 2);
  }

  protected override void Read(BinaryReader reader)
  {
    this.GetSprm().ReadFrom(reader);
    Sprm2.SpraType operandType = this.GetSprm().OperandType();
    switch (operandType)
    {
    case Sprm2.SpraType.ToggleOperand:
      this.operandLength = 1;
      break;
    case Sprm2.SpraType.Byte1:
      this.operandLength = 1;
      break;
    case Sprm2.SpraType.Byte2:
      this.operandLength = 2;
      break;
    case Sprm2.SpraType.Byte3:
      this.operandLength = 3;
      break;
    case Sprm2.SpraType.Byte4:
      this.operandLength = 4;
      break;
    case Sprm2.SpraType.Byte24:
      this.operandLength = 2;
      break;
    case Sprm2.SpraType.Byte25:
      this.operandLength = 2;
      break;
    case Sprm2.SpraType.Variable:
      SprmEnum opcode = (SprmEnum) this.GetSprm().EncodeOpcode();
      switch (opcode)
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
          // The length byte is peeked and the position rewound, so it is read again as the first
          // operand byte. A prefix of 4 gives operandLength 4 and paramSize 1, so 5 bytes are
          // read.
          this.operandLength = BinaryHelper.ReadUInt8(reader);
          reader.BaseStream.Position -= 1;
          this.SetParamSize((short) 1);
          break;
        case SprmEnum.sprmTDefTable:
          // This 16-bit prefix counts one more than the data after it. A prefix of 10 gives
          // operandLength 9, and with the rewound 2-byte prefix, 11 bytes are read.
          this.operandLength = BinaryHelper.ReadUInt16(reader) - 1;
          reader.BaseStream.Position -= 2;
          this.SetParamSize((short) 2);
          break;
        default:
          this.operandLength = reader.ReadByte();
          reader.BaseStream.Position -= 1;
          this.SetParamSize((short) 1);
          break;
        }
      break;
    }
    // For fixed types paramSize is normally 0 from the constructor, so exactly operandLength bytes
    // are taken.
    this.SetOperand(reader.ReadBytes(this.operandLength + this.GetParamSize()));
  }

  protected override void Write(BinaryWriter writer)
  {
    SprmEnum opcode = (SprmEnum) this.GetSprm().EncodeOpcode();
    // The opcode goes first, matching Read, where Sprm2 consumes it before the operand.
    BinaryHelper.Write(writer, (int) opcode);
    Sprm2.SpraType operandType = this.GetSprm().OperandType();
    if (operandType == Sprm2.SpraType.Variable)
    {
      // The listed opcodes already carry their prefix inside operand. Other variable opcodes get a
      // length written only when paramSize is 0, and a 3-byte operand writes 3.
      switch (opcode)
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
          if (this.GetParamSize() == 0)
          {
            BinaryHelper.Write(writer, this.ComputeSize() - 2);
          }
          break;
      }
    }
    // A null operand leaves only the opcode written.
    if (this.GetOperand() != null)
      {
      writer.Write(this.GetOperand());
      }
  }

  /// <summary>
  /// Two records are equal when their opcodes match and their operands match byte for byte. Two
  /// null operands count as equal, and paramSize is not compared.
  /// </summary>
  public override bool Equals(Object obj)
  {
    Sprm other = obj as Sprm;
    if (other == null)
      {
      return false;
      }
    if (this.GetSprm().EncodeOpcode() != other.GetSprm().EncodeOpcode())
      {
      return false;
      }
    if (this.GetOperand() == null || other.GetOperand() == null)
      {
      return this.GetOperand() == null && other.GetOperand() == null;
      }
    if (this.GetOperand().Length != other.GetOperand().Length)
      {
      return false;
      }
    for (int index = 0; index < this.GetOperand().Length; index++)
      {
      if (this.GetOperand()[index] != other.GetOperand()[index])
        {
        return false;
        }
      }
    return true;
  }
  }
