/*
 * Holds one Sprm with its raw operand bytes and moves them to and from a binary stream. Read loads
 * the Sprm and sizes the operand from its SpraType. For variable types it reads a length prefix
 * and then rewinds, so the prefix stays at the start of Operand. Opcode counts those prefix bytes.
 * Write emits the id, then Operand, adding a length only for unlisted variable ids whose Opcode is
 * 0.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmRecord : PropertyBase {
 private short opcode;
 private byte[] operand;
 private int operandLength;
 private Sprm sprm;

 public short Opcode {
  get { return opcode; }
  set { opcode = value; }
 }

 public byte[] Operand {
  get { return operand; }
  set { operand = value; }
 }

 public Sprm Sprm {
  get { return sprm; }
  set {
   sprm = value;
   // Assigning Sprm recomputes Opcode from its type: it is 0 unless the type is Variable, where it
   // becomes 2 for sprmTDefTable and 1 otherwise.
   Opcode = 0;
   if (sprm.GetSpraType() == Sprm.SpraType.Variable) {
    Opcode = 1;
    SprmEnum id = (SprmEnum)sprm.PackFlags();
    if (id == SprmEnum.sprmPChgTabs)
     Opcode = 1;
    else if (id == SprmEnum.sprmTDefTable)
     Opcode = 2;
   }
  }
 }

 internal SprmRecord() {
  sprm = new Sprm();
  Sprm = new Sprm();
  operand = null;
  opcode = 0;
 }

 internal byte[] GetOperand() {
  return Operand;
 }

 internal void SetOperand(byte[] value) {
  Operand = value;
 }

 internal short Size {
  // Size is the operand length plus two, and it throws a NullReferenceException while Operand is
  // null.
  get { return (short)(Operand.Length + 2); }
 }

 protected override void Read(BinaryReader b) {
  Sprm.ReadFrom(b);
  Sprm.SpraType spra = Sprm.GetSpraType();
  switch (spra) {
   case Sprm.SpraType.ToggleOperand:
   case Sprm.SpraType.Byte1:
    operandLength = 1;
    break;

   case Sprm.SpraType.Byte2:
   case Sprm.SpraType.Byte24:
   case Sprm.SpraType.Byte25:
    operandLength = 2;
    break;

   case Sprm.SpraType.Byte4:
    operandLength = 4;
    break;

   case Sprm.SpraType.Byte3:
    operandLength = 3;
    break;

   case Sprm.SpraType.Variable:
    SprmEnum id = (SprmEnum)Sprm.PackFlags();
    switch (id) {
     case SprmEnum.sprmTCellPaddingDefault:
     case SprmEnum.sprmTDefTableShdRaw:
     case SprmEnum.sprmTTableBorders:
     case SprmEnum.sprmTBrcTopCv:
     case SprmEnum.sprmTBrcLeftCv:
     case SprmEnum.sprmTBrcBottomCv:
     case SprmEnum.sprmTBrcRightCv:
     case SprmEnum.sprmTTableBorders80:
     case SprmEnum.sprmPChgTabs:
     case SprmEnum.sprmPTIstdInfo:
      operandLength = BinaryFieldIO.fcc(b);
      // Stepping back one byte keeps the prefix just read as the first byte of Operand.
      b.BaseStream.Position -= 1;
      Opcode = 1;
      break;

     case SprmEnum.sprmTDefTable:
      // The prefix counts one more than the data that follows, and rewinding two bytes keeps it in
      // Operand. For example, a value of 10 gives operandLength 9 and ReadBytes(11).
      operandLength = BinaryFieldIO.fce(b) - 1;
      b.BaseStream.Position -= 2;
      Opcode = 2;
      break;

     default:
      operandLength = b.ReadByte();
      b.BaseStream.Position -= 1;
      Opcode = 1;
      break;
    }
    break;
  }

  // For variable types the count adds the Opcode prefix bytes to operandLength.
  Operand = b.ReadBytes(operandLength + Opcode);
 }

 protected override void Write(BinaryWriter b) {
  SprmEnum id = (SprmEnum)Sprm.PackFlags();
  BinaryFieldIO.fcc(b, (int)id);
  Sprm.SpraType spra = Sprm.GetSpraType();
  if (spra == Sprm.SpraType.Variable) {
   switch (id) {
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
     // Size - 2 equals Operand.Length, and it is written as a length ahead of the bytes only when
     // Operand holds no prefix.
     if (Opcode == 0)
      BinaryFieldIO.fcc(b, Size - 2);
     break;
   }
  }

  if (Operand != null)
   b.Write(Operand);
 }

 public override bool Equals(object o) {
  SprmRecord other = o as SprmRecord;
  if (other == null)
   return false;

  // Equality compares the packed Sprm id and then the operand bytes one by one. Opcode is not
  // compared, and two null operands count as equal.
  if (Sprm.PackFlags() != other.Sprm.PackFlags())
   return false;

  if (Operand == null || other.Operand == null)
   return Operand == null && other.Operand == null;

  if (Operand.Length != other.Operand.Length)
   return false;

  for (int i = 0; i < Operand.Length; i++) {
   if (Operand[i] != other.Operand[i])
    return false;
  }

  return true;
 }
}
