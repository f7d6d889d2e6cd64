/*
 * Reads and writes five 32-bit integers in which only the second, the sequence number, varies. The
 * others must be 0, 64, 0 and 10 in that order, and Read throws at the first one that differs,
 * with a message looked up by index.
 */
using System.IO;
internal partial class SequenceRecord : RecordBase {
[System.Runtime.CompilerServices.SpecialName]
internal int Sequence() {
return sequence; }
[System.Runtime.CompilerServices.SpecialName]
internal void Sequence(int value) {
sequence = value; }
protected override void Read(BinaryReader reader) {
int messageIndex = 0;
if (BinaryHelper.ReadInt32(reader) != 0) {
throw new System.Exception(LanvoDex.Actions.PdfNamedAction.GetString("", messageIndex)); }
sequence = BinaryHelper.ReadInt32(reader);
if (BinaryHelper.ReadInt32(reader) != 64) {
throw new System.Exception(LanvoDex.Actions.PdfNamedAction.GetString("", messageIndex)); }
if (BinaryHelper.ReadInt32(reader) != 0) {
throw new System.Exception(LanvoDex.Actions.PdfNamedAction.GetString("", messageIndex)); }
if (BinaryHelper.ReadInt32(reader) != 10) {
throw new System.Exception(LanvoDex.Actions.PdfNamedAction.GetString("", messageIndex)); } }
protected override void Write(BinaryWriter writer) {
// Write emits the same constants around the sequence, so its output passes the checks in Read.
BinaryHelper.Write(writer, 0);
BinaryHelper.Write(writer, sequence);
BinaryHelper.Write(writer, 64);
BinaryHelper.Write(writer, 0);
BinaryHelper.Write(writer, 10); }
public SequenceRecord() {
} }
