/*
 * Serializes a table header as nine 16-bit values, 18 bytes in all. Three of them are skipped on
 * Read and replaced by the constants 1, 15 and 0 on Write, so a read-then-write round trip does
 * not keep whatever those slots held.
 */
using System.IO;
internal partial class TableHeader : RecordBase {
[System.Runtime.CompilerServices.SpecialName]
internal ushort Flags() {
return flags; }
[System.Runtime.CompilerServices.SpecialName]
internal void Flags(ushort value) {
flags = value; }
[System.Runtime.CompilerServices.SpecialName]
internal ushort Count() {
return count; }
[System.Runtime.CompilerServices.SpecialName]
internal ushort Capacity() {
return capacity; }
[System.Runtime.CompilerServices.SpecialName]
internal void Capacity(ushort value) {
capacity = value; }
[System.Runtime.CompilerServices.SpecialName]
internal short Bias() {
return bias; }
[System.Runtime.CompilerServices.SpecialName]
internal void Bias(short value) {
bias = value; }
[System.Runtime.CompilerServices.SpecialName]
internal short Scale() {
return scale; }
[System.Runtime.CompilerServices.SpecialName]
internal void Scale(short value) {
scale = value; }
[System.Runtime.CompilerServices.SpecialName]
internal short Offset() {
return offset; }
[System.Runtime.CompilerServices.SpecialName]
internal void Offset(short value) {
offset = value; }
protected override void Read(BinaryReader reader) {
Flags(reader.ReadUInt16());
// Count exposes only a getter, so Read assigns the field directly.
count = reader.ReadUInt16();
reader.ReadUInt16();
Capacity(reader.ReadUInt16());
reader.ReadUInt16();
reader.ReadUInt16();
Bias(reader.ReadInt16());
Scale(reader.ReadInt16());
Offset(reader.ReadInt16()); }
protected override void Write(BinaryWriter writer) {
writer.Write(Flags());
writer.Write(Count());
// Fixed values go in the slots that Read skips: 1 in the third, 15 in the fifth and 0 in the
// sixth.
writer.Write((short)1);
writer.Write(Capacity());
writer.Write((ushort)15);
writer.Write((ushort)0);
writer.Write(Bias());
writer.Write(Scale());
writer.Write(Offset()); }
public TableHeader() {
} }
