/// <summary>
/// Reads and writes a record body that starts with a leading PackedRecord header, then a required
/// Run, then up to eleven optional blocks in a fixed order. On read, the stream must first match
/// the template from CreateDefault. Each optional block is then created and read only when
/// ElementFactory.trq matches that type's template, except the Label, which depends on flags of the
/// Run. On write, a fresh header is written first, the present blocks follow, and the header is
/// then rewritten in place with the measured body size.
/// </summary>
internal class BlockContainer : EntryBase
{
private PackedRecord leadingBlock;
private Frame trailingBlock;
private Run primaryBlock;
private Label secondaryBlock;
private Marker2 tertiaryBlock;
private Border outerBlock;
private Padding innerBlock;
private Shadow shadowBlock;
private Fill markerBlock;
private Caption anchorBlock;
private Hint labelBlock;
private Border hintBlock;
private Padding noteBlock;
public PackedRecord GetLeadingBlock() { return leadingBlock; }
public void SetLeadingBlock(PackedRecord value) { leadingBlock = value; }
public Frame GetTrailingBlock() { return trailingBlock; }
public void SetTrailingBlock(Frame value) { trailingBlock = value; }
public Run GetPrimaryBlock() { return primaryBlock; }
public void SetPrimaryBlock(Run value) { primaryBlock = value; }
public Label GetSecondaryBlock() { return secondaryBlock; }
public void SetSecondaryBlock(Label value) { secondaryBlock = value; }
public Marker2 GetTertiaryBlock() { return tertiaryBlock; }
public void SetTertiaryBlock(Marker2 value) { tertiaryBlock = value; }
public Border GetOuterBlock() { return outerBlock; }
public void SetOuterBlock(Border value) { outerBlock = value; }
public Padding GetInnerBlock() { return innerBlock; }
public void SetInnerBlock(Padding value) { innerBlock = value; }
public Shadow GetShadowBlock() { return shadowBlock; }
public void SetShadowBlock(Shadow value) { shadowBlock = value; }
public Fill GetMarkerBlock() { return markerBlock; }
public void SetMarkerBlock(Fill value) { markerBlock = value; }
public Caption GetAnchorBlock() { return anchorBlock; }
public void SetAnchorBlock(Caption value) { anchorBlock = value; }
public Hint GetLabelBlock() { return labelBlock; }
public void SetLabelBlock(Hint value) { labelBlock = value; }
public Border GetHintBlock() { return hintBlock; }
public void SetHintBlock(Border value) { hintBlock = value; }
public Padding GetNoteBlock() { return noteBlock; }
public void SetNoteBlock(Padding value) { noteBlock = value; }
/// <summary>
/// Each call builds a new factory configured the same way. ReadBody uses it as the expected-header
/// template, and WriteBody derives the leading block from it through trr().
/// </summary>
public static ElementFactory CreateDefault() { ElementFactory factory = new ElementFactory(); factory.trt(15); factory.trr((System.Int16)0); factory.trr(61444); return factory; }
protected override void ReadBody(System.IO.BinaryReader reader)
{
// If the stream does not match the header template, the exception is thrown before any block is
// read.
if (!ElementFactory.trq(CreateDefault(), reader)) { throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 19)); }
// The leading block and the Run are read unconditionally, so both rely on the constructor having
// created them.
GetLeadingBlock().__n5feceb66ffc86f38d952786c(reader);
// When the probe does not match, the field is left as it was, which is null on a fresh instance;
// null marks the block as absent for WriteBody.
if (ElementFactory.trq(Frame.abjh(), reader)) { SetTrailingBlock(new Frame()); GetTrailingBlock().__n5feceb66ffc86f38d952786c(reader); }
GetPrimaryBlock().__n5feceb66ffc86f38d952786c(reader);
// The Label has no template probe of its own. It is read only when the Run just read reports
// aesx() true and aesu() false, so the Run must be read first.
if (GetPrimaryBlock().aesx() && !GetPrimaryBlock().aesu()) { SetSecondaryBlock(new Label()); GetSecondaryBlock().__n5feceb66ffc86f38d952786c(reader); }
if (ElementFactory.trq(Marker2.aetk(), reader)) { SetTertiaryBlock(new Marker2()); GetTertiaryBlock().__n5feceb66ffc86f38d952786c(reader); }
// Border is probed here and again for hintBlock, with the same template. The first match fills
// outerBlock and a later one fills hintBlock, so reordering these lines would swap which field
// receives which block.
if (ElementFactory.trq(Border.pgu(), reader)) { SetOuterBlock(new Border()); GetOuterBlock().__n5feceb66ffc86f38d952786c(reader); }
// Padding is likewise probed twice, filling innerBlock first and noteBlock second.
if (ElementFactory.trq(Padding.hox(), reader)) { SetInnerBlock(new Padding()); GetInnerBlock().__n5feceb66ffc86f38d952786c(reader); }
if (ElementFactory.trq(Shadow.tsn(), reader)) { SetShadowBlock(new Shadow()); GetShadowBlock().__n5feceb66ffc86f38d952786c(reader); }
if (ElementFactory.trq(Fill.abjs(), reader)) { SetMarkerBlock(new Fill()); GetMarkerBlock().__n5feceb66ffc86f38d952786c(reader); }
if (ElementFactory.trq(Caption.adaj(), reader)) { SetAnchorBlock(new Caption()); GetAnchorBlock().__n5feceb66ffc86f38d952786c(reader); }
if (ElementFactory.trq(Hint.adag(), reader)) { SetLabelBlock(new Hint()); GetLabelBlock().__n5feceb66ffc86f38d952786c(reader); }
if (ElementFactory.trq(Border.pgu(), reader)) { SetHintBlock(new Border()); GetHintBlock().__n5feceb66ffc86f38d952786c(reader); }
if (ElementFactory.trq(Padding.hox(), reader)) { SetNoteBlock(new Padding()); GetNoteBlock().__n5feceb66ffc86f38d952786c(reader); }
}
protected override void WriteBody(System.IO.BinaryWriter writer)
{
// Any leading block that was read or set earlier is replaced by a fresh one from the factory on
// every write.
SetLeadingBlock(CreateDefault().trr());
System.Int64 start = writer.BaseStream.Position;
GetLeadingBlock().__n353767b239099863e13ca954(writer);
if (GetTrailingBlock() != null) { GetTrailingBlock().__n353767b239099863e13ca954(writer); }
GetPrimaryBlock().__n353767b239099863e13ca954(writer);
if (GetSecondaryBlock() != null) { GetSecondaryBlock().__n353767b239099863e13ca954(writer); }
if (GetTertiaryBlock() != null) { GetTertiaryBlock().__n353767b239099863e13ca954(writer); }
if (GetOuterBlock() != null) { GetOuterBlock().__n353767b239099863e13ca954(writer); }
if (GetInnerBlock() != null) { GetInnerBlock().__n353767b239099863e13ca954(writer); }
if (GetShadowBlock() != null) { GetShadowBlock().__n353767b239099863e13ca954(writer); }
if (GetMarkerBlock() != null) { GetMarkerBlock().__n353767b239099863e13ca954(writer); }
if (GetAnchorBlock() != null) { GetAnchorBlock().__n353767b239099863e13ca954(writer); }
if (GetLabelBlock() != null) { GetLabelBlock().__n353767b239099863e13ca954(writer); }
if (GetHintBlock() != null) { GetHintBlock().__n353767b239099863e13ca954(writer); }
if (GetNoteBlock() != null) { GetNoteBlock().__n353767b239099863e13ca954(writer); }
// After all blocks are written, the writer seeks back to start and rewrites the header with the
// size, then returns to end. This needs a seekable stream, and the header must rewrite to the same
// length or it would overwrite the first block.
System.Int64 end = writer.BaseStream.Position;
writer.BaseStream.Position = start;
// The size is the byte count from start to end minus 8. For example, if 48 bytes were written in
// total, the header records 40.
GetLeadingBlock().Size(end - start - 8L);
GetLeadingBlock().__n353767b239099863e13ca954(writer);
writer.BaseStream.Position = end;
}
/// <summary>
/// Only the header and the Run are created here; every optional block starts null, meaning not
/// present.
/// </summary>
public BlockContainer()
{ leadingBlock = new PackedRecord(); primaryBlock = new Run(); }
}
