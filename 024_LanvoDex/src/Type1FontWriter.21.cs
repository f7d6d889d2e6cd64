/*
 * Copies an embedded font's file to the output, replacing its encrypted section with a subset
 * built from the font program data. Write first copies the original file bytes up to the
 * encrypted-section marker. It then filters the program data so that, inside the section, only
 * entries whose name text contains a used glyph name are kept. The subset is stored back as
 * program data, encrypted byte by byte, and written as a length-prefixed binary segment. Finally,
 * the original file is copied again from its trailer marker to the end.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex.Actions;
internal class Type1FontWriter : FontWriterBase
{ public override void Write()
{ EmbeddedFont embeddedFont;
Stream fontStream;
byte[] fontData;
BinaryReader br;
MemoryStream decodedData;
BinaryWriter bw;
if (!(font is EmbeddedFont))
return;
embeddedFont = (EmbeddedFont)font;
// Records that the embedded key has been written, adding it once so repeated writes create no
// duplicate.
if (!embeddedFont.GetWrittenKeys().Contains(FontKeywords.Embedded))
embeddedFont.GetWrittenKeys().Add(FontKeywords.Embedded);
fontStream = font.GetDescriptor().GetFontFiles()[0].GetFile().GetStream();
br = new BinaryReader(fontStream);
try
{ fontData = br.ReadBytes((int)fontStream.Length);
}
finally { if (br != null) ((IDisposable)br).Dispose(); }
decodedData = new MemoryStream();
bw = new BinaryWriter(output);
try
{ var key = 9;
var encryptedStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var sectionStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var breakA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var breakB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var sectionEndA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var sectionEndB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var entryStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var nameEndA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var nameEndB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var entryEndA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var entryEndB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var entryEndC = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var entryEndD = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
var trailerStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
// The first two bytes of an ASCII segment header (marker 128, type 1), used below to find a header
// just before the trailer.
var binaryToken = new byte[] { 128, 1 };
// Holds one entry's bytes until it is known whether that entry is kept.
var decryptedBuffer = new byte[65535];
var index = 0;
var fontType1 = ((FontResource)embeddedFont.GetResource()).GetProgram().GetData();
for (index = 0; index < fontData.Length; index++)
{ bw.Write(fontData[index]);
// Only the first marker match reaches the code below, because that code ends with a return; a
// marker at the last byte is ignored.
if (index == fontData.Length - 1 || !ByteSequence.Matches(fontData, index, encryptedStart))
continue;
bw.Write(fontData, index + 1, encryptedStart.Length - 1);
index += encryptedStart.Length;
// Copies up to two line-break bytes after the marker, so a CR LF pair is kept.
for (var items = 0; items < 2; items++)
{ if (ByteSequence.Matches(fontData, index, breakA) || ByteSequence.Matches(fontData, index, breakB))
{ bw.Write(fontData[index]);
index++;
}
}
BinaryWriter subsetWriter = new BinaryWriter(decodedData);
try
{ var endIndex = 0;
// Bytes before the section start are copied unchanged; inside the section, bytes between entries
// are dropped.
while (endIndex < fontType1.Length)
{ if (ByteSequence.Matches(fontType1, endIndex, sectionStart))
{ while (!ByteSequence.Matches(fontType1, endIndex, breakA) && !ByteSequence.Matches(fontType1, endIndex, breakB))
{ subsetWriter.Write(fontType1[endIndex]);
endIndex++;
}
for (var lines = 0; lines < 2; lines++)
{ if (ByteSequence.Matches(fontType1, endIndex, breakA) || ByteSequence.Matches(fontType1, endIndex, breakB))
{ subsetWriter.Write(fontType1[endIndex]);
endIndex++;
}
}
while (endIndex < fontType1.Length)
{ StringBuilder stringEncode = new StringBuilder();
if (ByteSequence.Matches(fontType1, endIndex, sectionEndA) || ByteSequence.Matches(fontType1, endIndex, sectionEndB))
{ subsetWriter.Write(fontType1, endIndex, fontType1.Length - endIndex);
endIndex += fontType1.Length - endIndex;
break;
}
if (!ByteSequence.Matches(fontType1, endIndex, entryStart))
{ endIndex++;
continue;
}
var end = 0;
while (!ByteSequence.Matches(fontType1, endIndex, nameEndA) && !ByteSequence.Matches(fontType1, endIndex, nameEndB))
{ decryptedBuffer[end++] = fontType1[endIndex];
stringEncode.Append((char)fontType1[endIndex]);
endIndex++;
}
// The test is a substring match, so a used name "A" also keeps any entry whose name text contains
// "A".
var used = ContainsAny(stringEncode.ToString(), embeddedFont.GetUsedGlyphNames());
while (!ByteSequence.Matches(fontType1, endIndex, entryEndA) && !ByteSequence.Matches(fontType1, endIndex, entryEndB)
&& !ByteSequence.Matches(fontType1, endIndex, entryEndC) && !ByteSequence.Matches(fontType1, endIndex, entryEndD))
{ if (used)
decryptedBuffer[end++] = fontType1[endIndex];
endIndex++;
}
if (used)
{ decryptedBuffer[end++] = fontType1[endIndex];
decryptedBuffer[end++] = fontType1[endIndex + 1];
decryptedBuffer[end++] = fontType1[endIndex + 2];
}
// Assumes each entry-end marker is three bytes long; those three bytes are kept with the entry.
endIndex += 3;
for (var lines = 0; lines < 2; lines++)
{ if (ByteSequence.Matches(fontType1, endIndex, breakA) || ByteSequence.Matches(fontType1, endIndex, breakB))
{ if (used)
decryptedBuffer[end++] = fontType1[endIndex];
endIndex++;
}
}
if (used)
subsetWriter.Write(decryptedBuffer, 0, end);
}
}
else subsetWriter.Write(fontType1[endIndex]);
endIndex++;
}
}
finally
{ if (subsetWriter != null) ((IDisposable)subsetWriter).Dispose(); }
embeddedFont.GetProgram().SetData(decodedData.ToArray());
Type1Encryptor fontProgram = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
var decryptedFontData = new byte[embeddedFont.GetProgram().GetData().Length];
// One encryptor instance processes the bytes in order, because each output byte depends on the
// state left by the bytes before it.
for (int position = 0; position < embeddedFont.GetProgram().GetData().Length; position++)
{ decryptedFontData[position] = fontProgram.Encrypt(embeddedFont.GetProgram().GetData()[position]);
}
// Segment header: marker 128, type 2 (binary), then the length little-endian; for example, 70000
// (0x11170) is written as 0x70, 0x11, 0x01, 0x00.
bw.Write((byte)128);
bw.Write((byte)2);
bw.Write((byte)(decryptedFontData.Length));
bw.Write((byte)(decryptedFontData.Length >> 8));
bw.Write((byte)(decryptedFontData.Length >> 16));
bw.Write((byte)(decryptedFontData.Length >> 24));
bw.Write(decryptedFontData);
while (index != fontData.Length - 1 && !ByteSequence.Matches(fontData, index, trailerStart))
index++;
// If an ASCII segment header starts six bytes before the trailer, the copy begins there so the
// header is kept.
if (ByteSequence.Matches(fontData, index - 6, binaryToken))
index -= 6;
bw.Write(fontData, index, fontData.Length - index);
return;
}
}
finally
{ if (bw != null) ((IDisposable)bw).Dispose(); }
}
/// <summary>
/// Returns true as soon as any name in strList occurs in src, and false for an empty list.
/// </summary>
private bool ContainsAny(String src, NameList strList)
{ String str;
bool ret = false;
foreach (string str_loopVariable in strList)
{ str = str_loopVariable;
if (src.IndexOf(str) == -1)
continue;
ret = true;
break;
}
return ret;
}
}
