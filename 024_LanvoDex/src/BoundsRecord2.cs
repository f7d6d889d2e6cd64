/*
 * Stores the four edges of a rectangle as integers and serializes them as four 32-bit values. Read
 * and Write use the same stream order (top, bottom, right, left), which differs from the
 * declaration order, so a block written by Write reads back into the same fields.
 */
using System.IO;
internal partial class BoundsRecord2 : RecordBase {
[System.Runtime.CompilerServices.SpecialName]
internal int Left() {
return left; }
[System.Runtime.CompilerServices.SpecialName]
internal void Left(int value) {
left = value; }
[System.Runtime.CompilerServices.SpecialName]
internal int Top() {
return top; }
[System.Runtime.CompilerServices.SpecialName]
internal void Top(int value) {
top = value; }
[System.Runtime.CompilerServices.SpecialName]
internal int Right() {
return right; }
[System.Runtime.CompilerServices.SpecialName]
internal void Right(int value) {
right = value; }
[System.Runtime.CompilerServices.SpecialName]
internal int Bottom() {
return bottom; }
[System.Runtime.CompilerServices.SpecialName]
internal void Bottom(int value) {
bottom = value; }
protected override void Read(BinaryReader reader) {
Top(reader.ReadInt32());
Bottom(reader.ReadInt32());
Right(reader.ReadInt32());
Left(reader.ReadInt32()); }
protected override void Write(BinaryWriter writer) {
writer.Write(Top());
writer.Write(Bottom());
writer.Write(Right());
writer.Write(Left()); }
public BoundsRecord2() {
} }
