/*
 * Reads and writes a container made of a checked header, a preamble, an options record and a run
 * of optional records. Each optional record is present only when its signature comes next in the
 * stream or, on writing, when its field is non-null. Read tests the signatures in a fixed order
 * and Write emits present records in that same order. Write then seeks back to rewrite the
 * preamble with the total length, so the target stream must support seeking.
 */
using System.IO;
internal partial class RecordContainer : RecordBase {
[System.Runtime.CompilerServices.SpecialName]
public PreambleRecord Preamble() {
return preamble; }
[System.Runtime.CompilerServices.SpecialName]
public void Preamble(PreambleRecord value) {
preamble = value; }
[System.Runtime.CompilerServices.SpecialName]
public MetadataRecord Metadata() {
return metadata; }
[System.Runtime.CompilerServices.SpecialName]
public void Metadata(MetadataRecord value) {
metadata = value; }
[System.Runtime.CompilerServices.SpecialName]
public OptionsRecord Options() {
return options; }
[System.Runtime.CompilerServices.SpecialName]
public void Options(OptionsRecord value) {
options = value; }
[System.Runtime.CompilerServices.SpecialName]
public TableRecord Table() {
return table; }
[System.Runtime.CompilerServices.SpecialName]
public void Table(TableRecord value) {
table = value; }
[System.Runtime.CompilerServices.SpecialName]
public EntriesRecord Entries() {
return entries; }
[System.Runtime.CompilerServices.SpecialName]
public void Entries(EntriesRecord value) {
entries = value; }
[System.Runtime.CompilerServices.SpecialName]
public PrimaryRecord Primary() {
return primary; }
[System.Runtime.CompilerServices.SpecialName]
public void Primary(PrimaryRecord value) {
primary = value; }
[System.Runtime.CompilerServices.SpecialName]
public SecondaryRecord Secondary() {
return secondary; }
[System.Runtime.CompilerServices.SpecialName]
public void Secondary(SecondaryRecord value) {
secondary = value; }
[System.Runtime.CompilerServices.SpecialName]
public IndexRecord Index() {
return index; }
[System.Runtime.CompilerServices.SpecialName]
public void Index(IndexRecord value) {
index = value; }
[System.Runtime.CompilerServices.SpecialName]
public LookupRecord Lookup() {
return lookup; }
[System.Runtime.CompilerServices.SpecialName]
public void Lookup(LookupRecord value) {
lookup = value; }
[System.Runtime.CompilerServices.SpecialName]
public SegmentRecord Segment() {
return segment; }
[System.Runtime.CompilerServices.SpecialName]
public void Segment(SegmentRecord value) {
segment = value; }
[System.Runtime.CompilerServices.SpecialName]
public FooterRecord Footer() {
return footer; }
[System.Runtime.CompilerServices.SpecialName]
public void Footer(FooterRecord value) {
footer = value; }
[System.Runtime.CompilerServices.SpecialName]
public PrimaryRecord Backup() {
return backup; }
[System.Runtime.CompilerServices.SpecialName]
public void Backup(PrimaryRecord value) {
backup = value; }
[System.Runtime.CompilerServices.SpecialName]
public SecondaryRecord Fallback() {
return fallback; }
[System.Runtime.CompilerServices.SpecialName]
public void Fallback(SecondaryRecord value) {
fallback = value; }
/// <summary>
/// Builds the expected container header from version 15 and the two Header calls. Read checks the
/// stream against it, and Write takes its preamble from it.
/// </summary>
public static BinaryRecord CreateDefault() {
BinaryRecord header = new BinaryRecord();
header.Version(15);
header.Header((short)0);
header.Header(61444);
return header; }
protected override void Read(BinaryReader reader) {
int messageIndex = 14;
if (!BinaryRecord.Matches(CreateDefault(), reader)) {
throw new System.Exception(LanvoDex.Actions.PdfNamedAction.GetString("", messageIndex)); }
Preamble().ReadFrom(reader);
// Optional records are created only when found. A field whose record is absent keeps its current
// value, so a reused container can keep records from an earlier read or setter call.
if (BinaryRecord.Matches(MetadataRecord.CreateDefault(), reader)) {
Metadata(new MetadataRecord());
Metadata().ReadFrom(reader); }
Options().ReadFrom(reader);
// The table record has no signature test. It is read only when the options describe a group that
// is not a patriarch.
if (Options().IsGroup() && !Options().IsPatriarch()) {
Table(new TableRecord());
Table().ReadFrom(reader); }
if (BinaryRecord.Matches(EntriesRecord.CreateDefault(), reader)) {
Entries(new EntriesRecord());
Entries().ReadFrom(reader); }
if (BinaryRecord.Matches(PrimaryRecord.CreateDefault(), reader)) {
Primary(new PrimaryRecord());
Primary().ReadFrom(reader); }
if (BinaryRecord.Matches(SecondaryRecord.CreateDefault(), reader)) {
Secondary(new SecondaryRecord());
Secondary().ReadFrom(reader); }
if (BinaryRecord.Matches(IndexRecord.CreateDefault(), reader)) {
Index(new IndexRecord());
Index().ReadFrom(reader); }
if (BinaryRecord.Matches(LookupRecord.CreateDefault(), reader)) {
Lookup(new LookupRecord());
Lookup().ReadFrom(reader); }
if (BinaryRecord.Matches(SegmentRecord.CreateDefault(), reader)) {
Segment(new SegmentRecord());
Segment().ReadFrom(reader); }
if (BinaryRecord.Matches(FooterRecord.CreateDefault(), reader)) {
Footer(new FooterRecord());
Footer().ReadFrom(reader); }
// The Primary and Secondary signatures are tested a second time here. The first match fills
// Primary or Secondary, and only a repeated one fills Backup or Fallback.
if (BinaryRecord.Matches(PrimaryRecord.CreateDefault(), reader)) {
Backup(new PrimaryRecord());
Backup().ReadFrom(reader); }
if (BinaryRecord.Matches(SecondaryRecord.CreateDefault(), reader)) {
Fallback(new SecondaryRecord());
Fallback().ReadFrom(reader); } }
protected override void Write(BinaryWriter writer) {
// The preamble is replaced with the default header before writing, so any preamble set earlier or
// read in is discarded.
Preamble(CreateDefault().Header());
long start = writer.BaseStream.Position;
Preamble().WriteTo(writer);
long end = 0;
if (Metadata() != null) {
Metadata().WriteTo(writer);
}
Options().WriteTo(writer);
if (Table() != null) {
Table().WriteTo(writer);
}
if (Entries() != null) {
Entries().WriteTo(writer);
}
if (Primary() != null) {
Primary().WriteTo(writer);
}
if (Secondary() != null) {
Secondary().WriteTo(writer);
}
if (Index() != null) {
Index().WriteTo(writer);
}
if (Lookup() != null) {
Lookup().WriteTo(writer);
}
if (Segment() != null) {
Segment().WriteTo(writer);
}
if (Footer() != null) {
Footer().WriteTo(writer);
}
if (Backup() != null) {
Backup().WriteTo(writer);
}
if (Fallback() != null) {
Fallback().WriteTo(writer);
}
end = writer.BaseStream.Position;
writer.BaseStream.Position = start;
// Length counts the bytes after the first 8 written from start. For example, if the writes moved
// the stream from 200 to 320, Length becomes 320 - 200 - 8 = 112. The rewrite overwrites the
// earlier preamble bytes, so it relies on the preamble encoding to the same size both times.
Preamble().Length(end - start - 8);
Preamble().WriteTo(writer);
// Restoring the position to end lets later writes continue after the container instead of over it.
writer.BaseStream.Position = end; }
/// <summary>
/// Only the preamble and options are created by default, since both are read and written
/// unconditionally. Every other record stays null until it is set or found by Read.
/// </summary>
public RecordContainer() {
preamble = new PreambleRecord();
options = new OptionsRecord();
} }
