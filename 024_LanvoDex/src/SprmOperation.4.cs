/*
 * Models one operation as an opcode plus its operand bytes, read from and written to a binary
 * stream. Read lets the opcode read itself, then takes the operand length from the opcode's type,
 * or, for variable-length operations, from a prefix in the stream that is kept inside
 * OperandBytes. OperandOffset records how many leading prefix bytes there are. Write emits the
 * opcode value and then the bytes.
 */
using System.IO;

using LanvoDex.General.Paper.Word.Doc;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmOperation : RecordBase {
private short operandOffset;
private byte[] operandBytes;
private int operandLength;
private SprmOpcode opcode;

public short OperandOffset() {
return operandOffset;
}
public void SetOperandOffset(short A_0) {
operandOffset = A_0;
}
public byte[] OperandBytes() {
return operandBytes;
}
public void SetOperandBytes(byte[] A_0) {
operandBytes = A_0;
}
public SprmOpcode Opcode() {
return opcode;
}
public void SetOpcode(SprmOpcode A_0) {
opcode = A_0;
// Fixed-size types get offset 0 and Variable gets 1, while sprmTDefTable, whose prefix Read treats
// as two bytes, gets 2.
SetOperandOffset((short) 0);
if (opcode.xpd() == SprmOpcode.SpraType.Variable)
{
SetOperandOffset((short) 1);
SprmEnum sprmId = (SprmEnum) opcode.xpa();
if (sprmId == SprmEnum.sprmPChgTabs)
{
SetOperandOffset((short) 1);
}
else if (sprmId == SprmEnum.sprmTDefTable)
{
SetOperandOffset((short) 2);
}
}
}
internal SprmOperation () : base () {
opcode = new SprmOpcode();
SetOpcode(new SprmOpcode());
operandBytes = null;
operandOffset = 0;
}
internal byte[] Payload() {
return this.OperandBytes();
}
internal void SetPayload(byte[] A_0) {
this.SetOperandBytes(A_0);
}
internal short Size() {
// Adds 2 to the count of operand bytes, prefix included, so a 3-byte array gives 5.
return (short) (this.OperandBytes().Length + 2);
}
protected override void Read(System.IO.BinaryReader A_0) {
SprmEnum sprmId = 0;
Opcode().__n5feceb66ffc86f38d952786c(A_0);
switch(Opcode().xpd()) {
case SprmOpcode.SpraType.ToggleOperand:
case SprmOpcode.SpraType.Byte1:
operandLength = 1;
break;
case SprmOpcode.SpraType.Byte2:
operandLength = 2;
break;
case SprmOpcode.SpraType.Byte4:
operandLength = 4;
break;
case SprmOpcode.SpraType.Byte24:
case SprmOpcode.SpraType.Byte25:
operandLength = 2;
break;
case SprmOpcode.SpraType.Byte3:
operandLength = 3;
break;
case SprmOpcode.SpraType.Variable:
sprmId = (SprmEnum) Opcode().xpa();
switch(sprmId)
{
case SprmEnum.sprmTBrcTopCv:
case SprmEnum.sprmTBrcLeftCv:
case SprmEnum.sprmTBrcBottomCv:
case SprmEnum.sprmTBrcRightCv:
case SprmEnum.sprmTDefTableShdRaw:
case SprmEnum.sprmPChgTabs:
case SprmEnum.sprmPTIstdInfo:
case SprmEnum.sprmTTableBorders:
case SprmEnum.sprmTTableBorders80:
case SprmEnum.sprmTCellPaddingDefault:
operandLength = BinaryHelper.hto(A_0);
// Stepping back one byte makes the final read copy the prefix into OperandBytes again.
A_0.BaseStream.Position -= 1;
SetOperandOffset ((short) 1);
break;
case SprmEnum.sprmTDefTable:
// The two-byte prefix value minus one is the operand length, and after stepping back two bytes the
// final read takes that length plus 2, so a prefix of 10 reads 11 bytes.
operandLength = BinaryHelper.htq(A_0) - 1;
A_0.BaseStream.Position -= 2;
SetOperandOffset ((short) 2);
break;
default:
// The length byte is read and the stream then steps back, so the final read keeps it; a length of
// 5 reads 6 bytes, the first of which is 5.
operandLength = A_0.ReadByte();
A_0.BaseStream.Position -= 1;
SetOperandOffset ((short) 1);
break;
}
break;
}
this.SetOperandBytes(A_0.ReadBytes(this.operandLength + this.OperandOffset()));
}
protected override void Write(System.IO.BinaryWriter A_0) {
SprmEnum sprmId = (SprmEnum) Opcode().xpa();
BinaryHelper.hto(A_0, (int) sprmId);
SprmOpcode.SpraType opType = Opcode().xpd();
switch(opType) {
case SprmOpcode.SpraType.Variable:
switch(sprmId)
{
case SprmEnum.sprmTTableBorders80:
case SprmEnum.sprmTDefTableShdRaw:
case SprmEnum.sprmTBrcBottomCv:
case SprmEnum.sprmTTableBorders:
case SprmEnum.sprmPChgTabs:
case SprmEnum.sprmPTIstdInfo:
case SprmEnum.sprmTBrcRightCv:
case SprmEnum.sprmTCellPaddingDefault:
case SprmEnum.sprmTBrcLeftCv:
case SprmEnum.sprmTDefTable:
case SprmEnum.sprmTBrcTopCv:
break;
default:
// For other variable opcodes with offset 0 the bytes carry no prefix, so their length is written
// first; with offset 1 or 2, Read already kept the prefix in OperandBytes.
if (this.OperandOffset() == 0)
{
BinaryHelper.hto(A_0, this.Size() - 2);
}
break;
}
break;
}
if (this.OperandBytes() != null) {
A_0.Write(this.OperandBytes());
}
}
public override bool Equals(
object A_0)
{
SprmOperation oSprm = A_0 as SprmOperation;
if (oSprm != null)
{
// Two operations are equal when their opcode values match and their operand bytes are equal
// element by element or both null.
if (this.Opcode().xpa() != oSprm.Opcode().xpa())
return false;
else
{
if (this.OperandBytes() != null)
{
if (oSprm.OperandBytes() == null)
{
return false;
}
if (this.OperandBytes().Length != oSprm.OperandBytes().Length)
{
return false;
}
for (int i = 0; i < this.OperandBytes().Length; i++)
{
if (this.OperandBytes()[i] != oSprm.OperandBytes()[i])
{
return false;
}
}
}
else
{
if (oSprm.OperandBytes() != null)
{
return false;
}
}
}
return true;
}
return false;
}
}
