/*
 * Parses records from a binary spreadsheet stream read through BinaryStreamReader, working on the
 * payload buffer filled by ReadPayload together with the recordLength, recordId and headerBuffer
 * fields. ReadCellRecord builds an ExternalReference2 from one record, adds each following id 35
 * record to it as a CellRecord3 part and registers it with aeny.rds(). It then hands each
 * following id 89 record to ReadRecordBlock for row values. A record with id 60 carries on the
 * current payload, and after reading an id it does not want, the reader steps back two bytes so
 * the next reader sees that id again.
 */
using System;

internal partial class SheetRecordParser
{
private void ReadCellRecord(BinaryStreamReader A_0) {
ExternalReference2 reference;
int sheetCount, offset, length;
string[] sheetNames;
byte[] chars;
CellRecord3 name;
int position, nameLength;
byte[] data;
int nameKey = 17;
ReadPayload(A_0);
// The list must exist before rds().Count and ahgc below use it.
if(aeny.rds() == null)aeny.rcx(new RangeList());
reference = new ExternalReference2();
// Four-byte payloads carry no strings. Bytes 2 and 3 equal to 1 and 4 mark an internal reference,
// and the list count before ahgc adds it goes to aeny.rec. Bytes 0, 2 and 3 equal to 1, 1 and 58
// mark an add-in. Any other four-byte payload keeps the default kind.
if(payload.Length == 4) {
if(payload[2] == 1 && payload[3] == 4) {
reference.Kind(CellValueKind3.Internal);
aeny.rec(aeny.rds().Count);
}
else if(payload[0] == 1 && payload[2] == 1 && payload[3] == 58) {
reference.Kind(CellValueKind3.AddIn);
}
}
else {
// The first ushort is a sheet count: zero gives Dde, anything else gives External.
sheetCount = System.BitConverter.ToUInt16(payload, 0);
reference.Kind(sheetCount == 0 ? CellValueKind3.Dde : CellValueKind3.External);
offset = 2;
length = System.BitConverter.ToUInt16(payload, offset);
// A string is a ushort character count followed by a flag byte. Flag 1 means two bytes per
// character; otherwise each byte is placed in the low byte of a UTF-16 pair. For a count of 3 the
// offset advances 9 bytes when the flag is 1 and 6 bytes when it is not.
if(payload[offset + 2] == 1) {
reference.Address(System.Text.Encoding.Unicode.GetString(payload, offset + 3, length * 2));
offset += 3 + length * 2;
}
else {
chars = new byte[2 * length];
for(int i = 0; i < length; i++) chars[2 * i] = payload[offset + 3 + i];
reference.Address(System.Text.Encoding.Unicode.GetString(chars, 0, chars.Length));
offset += 3 + length;
}
if(sheetCount != 0) {
sheetNames = new string[sheetCount];
for(int index = 0; index < sheetCount; index++) {
length = System.BitConverter.ToUInt16(payload, offset);
if(payload[offset + 2] == 1) {
sheetNames[index] = System.Text.Encoding.Unicode.GetString(payload, offset + 3, length * 2);
offset += 3 + length * 2;
}
else {
chars = new byte[2 * length];
for(int i = 0; i < length; i++) chars[2 * i] = payload[offset + 3 + i];
sheetNames[index] = System.Text.Encoding.Unicode.GetString(chars, 0, chars.Length);
offset += 3 + length;
}
// When the names run past this record and more remain, reading resumes at offset 0 of an id 60
// record. Any other id is pushed back, and the names not yet read stay null.
if(offset >= recordLength && index != sheetCount - 1) {
recordId = A_0.ReadUInt16(headerBuffer);
if(recordId != 60) {
A_0.SeekRelative(-2);
break;
}
ReadPayload(A_0);
offset = 0;
}
}
reference.SheetNames(sheetNames);
}
}
recordId = A_0.ReadUInt16(headerBuffer);
while(recordId == 35) {
ReadPayload(A_0);
name = new CellRecord3(reference);
name.SetFlags(System.BitConverter.ToUInt16(payload, 0));
name.SetIndex(System.BitConverter.ToInt32(payload, 2));
position = 8;
// A flagged part takes text chosen by the byte at position 8, keeps that byte as sortOrder and
// uses up one byte. Values above 13 set no text.
if(name.IsFlagOne()) {
name.sortOrder = payload[position];
switch(payload[position]) {
case 0:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 1:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 2:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 3:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 4:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 5:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 6:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 7:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 8:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 9:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 10:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 11:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 12:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
case 13:
    name.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey));
    break;
}
position++;
}
else if(payload[7] == 0) {
nameLength = payload[6];
chars = new byte[2 * nameLength];
for(int i = 0; i < nameLength; i++) chars[2 * i] = payload[8 + i];
name.SetText(System.Text.Encoding.Unicode.GetString(chars, 0, chars.Length));
position += payload[6];
}
else {
name.SetText(System.Text.Encoding.Unicode.GetString(payload, 8, payload[6] * 2));
position += payload[6] * 2;
}
// Any bytes after the name are kept as the part's data.
if(payload.Length - position > 0) {
data = new byte[payload.Length - position];
System.Array.Copy(payload, position, data, 0, data.Length);
name.SetData(data);
}
// A Dde reference whose first part payload is exactly 9 bytes becomes Ole.
if(reference.Kind() == CellValueKind3.Dde && reference.Parts().Count == 0 && payload.Length == 9) {
reference.Kind(CellValueKind3.Ole);
}
reference.Parts().Add(name);
recordId = A_0.ReadUInt16(headerBuffer);
}
// Unreads the id that ended the loop.
A_0.SeekRelative(-2);
aeny.rds().ahgc(reference);
recordId = A_0.ReadUInt16(headerBuffer);
while(recordId == 89) {
this.ReadRecordBlock(A_0, reference);
recordId = A_0.ReadUInt16(headerBuffer);
}
A_0.SeekRelative(-2);
}
/// <summary>
/// Reads a row count and block index, then up to that many id 90 or 60 value records into the block
/// for that index. A row count of zero reads nothing more.
/// </summary>
private void ReadRecordBlock(BinaryStreamReader A_0, ExternalReference2 A_1) {
int rowCount, blockIndex;
SortedEntryList block;
int firstColumn, lastColumn, row;
Packet entry;
int offset, previousColumn, length;
byte[] previous, next;
ReadPayload(A_0);
rowCount = System.BitConverter.ToUInt16(payload, 0);
blockIndex = System.BitConverter.ToUInt16(payload, 2);
if(rowCount == 0) return;
block = A_1.GetOrCreateBlock(blockIndex);
for(int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
recordId = A_0.ReadUInt16(headerBuffer);
// Any other id is pushed back and the remaining rows are skipped.
if(recordId != 90 && recordId != 60) {
A_0.SeekRelative(-2);
return;
}
ReadPayload(A_0);
// Byte 1 is the first column and byte 0 the last; if the first is greater than the last, no values
// are read.
firstColumn = payload[1];
lastColumn = payload[0];
row = System.BitConverter.ToUInt16(payload, 2);
entry = block.GetOrAddEntry(row);
offset = 4;
// rtj gets -1 for the first value and after that the column stored just before.
previousColumn = -1;
for(int column = firstColumn; column <= lastColumn; column++) {
if(offset >= payload.Length) {
recordId = A_0.ReadUInt16(headerBuffer);
if(recordId != 60) {
A_0.SeekRelative(-2);
break;
}
ReadPayload(A_0);
offset = 0;
}
// A non-string value needs its type byte plus 8 bytes. If fewer remain, the unread tail is joined
// to the next id 60 payload: a 20-byte payload at offset 15 contributes 5 bytes at the front.
if(payload[offset] != 2 && offset + 9 > payload.Length) {
previous = payload;
recordId = A_0.ReadUInt16(headerBuffer);
if(recordId != 60) {
A_0.SeekRelative(-2);
break;
}
ReadPayload(A_0);
next = payload;
payload = new byte[payload.Length + previous.Length - offset];
System.Array.Copy(previous, offset, payload, 0, previous.Length - offset);
System.Array.Copy(next, 0, payload, previous.Length - offset, next.Length);
offset = 0;
}
switch(payload[offset]) {
case 0:
offset += 9;
break;
case 1:
entry.rtj(previousColumn, column, FieldKind.Number, payload, offset + 1);
offset += 9;
break;
case 2:
entry.rtj(previousColumn, column, FieldKind.String, payload, offset + 1);
// The string header is 4 bytes (type, ushort length, flag). A length of 5 advances 14 bytes when
// the flag is nonzero and 9 when it is zero.
length = System.BitConverter.ToUInt16(payload, offset + 1);
if(payload[offset + 3] != 0) offset += 4 + length * 2;
else offset += 4 + length;
break;
case 4:
entry.rtj(previousColumn, column, FieldKind.Boolean, payload, offset + 1);
offset += 9;
break;
case 16:
entry.rtj(previousColumn, column, FieldKind.Error, payload, offset + 1);
offset += 9;
break;
// An unknown type byte ends the whole block at once.
default:
return;
}
previousColumn = column;
}
}
}
private void ReadStringTable(BinaryStreamReader A_0) {
ReadPayload(A_0);
// The int at offset 16 reaches Target.jsy only when it is 65 or less.
int count = System.BitConverter.ToInt32(payload, 16);
if(count <= 65) {
Target.jsy(System.BitConverter.ToInt32(payload, 16));
}
if(recordLength == 40) {
Target.jrz = ReadCellValue(payload, 24);
}
}
private void ReadIndexEntries(BinaryStreamReader A_0) {
ReadPayload(A_0);
ushort count = System.BitConverter.ToUInt16(payload, 0);
for(int i = 0; i < count; i++) {
// Entry i is an int at offset 2 + 4i and is paired with i + 8; entry 0 reads bytes 2 to 5.
int index = System.BitConverter.ToInt32(payload, 4 * i + 2);
aeny.rdp().pel(index, i + 8);
}
}
private void FlushBlocks(BinaryStreamReader A_0) {
SheetShape shape;
// Runs only while table payloads or shape blocks are pending.
if(auxPayloads != null || blockList != null) {
if(auxPayloads == null) {
aeny.rff().yop();
}
else {
for(int i = 0; i < auxPayloads.Count; i++) {
byte[] tableData = (byte[])auxPayloads[i];
this.ReadTableRecord(tableData);
}
}
auxPayloads = null;
for(int h = 0; h < blockList.Count; h++) {
byte[] shapeData = (byte[])blockList[h];
shape = new SheetShape(aeny);
shape.ReadFromBytes(shapeData);
aeny.rff().yol(shape);
// An object table entry at the same index is applied to the shape. At index 15, when that
// succeeds, the shape's children go to aeny.rfc()[0].
if(objectTable != null && objectTable[h] != null && ((RecordCollection3)objectTable[h]).ApplyTo(shape) && h == 15) {
aeny.rfc()[0] = shape.ChildShapes;
}
}
if(chunkList != null) {
for(int i = 0; i < chunkList.Count; i++) {
byte[] chunk = (byte[])chunkList[i];
ReadStringRecord(chunk);
}
}
aeny.rfr();
// Clearing blockList and auxPayloads keeps a later call from replaying these shapes and tables.
blockList = null;
}
ReadPayload(A_0);
aeox(A_0);
}
}
