// Aliases joining names the callers use to the classes that hold them.
global using CompressionLevel = Spire.Compression.CompressionLevel;
// The simple (non-complex) shape property entry, MS-ODRAW FOPTE with an op value: (id, blip-id flag, value).
global using EscherSimpleProperty = FlaggedRecord;
// The shape flip (attribute 4096): FlipKind.cs was a copy with placeholder member names (Kind0..Kind3 = 0..3) that no caller uses.
global using FlipKind = WelriTec.Core.DataStreamParser.Escher.FlipOrientation;
// The story a text reader reads (ContentList keeps levels 0..6, the seven stories of the FIB).
global using ContentLevel = WelriTec.Core.WordSubdocument;
// The text reader's character sets (SpecialChars, BreakChars) stand in DocumentChars.
global using CharSets = DocumentChars;
// The footnote/endnote separator story kind ((FootnoteId)(-1) = none, as FootnoteSeparatorType.Normal).
global using FootnoteId = WelriTec.FootnoteSeparatorType;
// The layout code's affine matrix; files in the global namespace without 'using WelriTec' name it bare.
global using TransformMatrix = WelriTec.TransformMatrix;
// The .doc binary record base (ctor from bytes/stream, GetSize, WriteRange parse, WriteTo) the FIB-table records derive from.
global using RecordBase3 = WelriTec.BinaryRecord3;
// The .3 renderings of the package writer (and PartReference, WelriTec.2.5) name a kept package part ContentItem (as DocumentPart).
global using ContentItem = StreamHolder;
// PartReference (WelriTec.2.5, under #if) is the package link LabeledStream member for member.
global using PartReference = LabeledStream;
