/// <summary>
/// Holds a font's glyph-location offsets, which take glyph count plus one entries. It reads them in
/// a short or long layout chosen by the head table's format and writes them back in the same
/// layout. Offsets are read on demand through EnsureLoaded. A generated table serializes its list,
/// while a read table re-emits its raw bytes.
/// </summary>
class LocaTable :
TableBase
{
public const string TableTag = "loca";
public const string TagName = "loca";
LocaTable.OffsetList offsetList;
public LocaTable(FontFile3 fontFile) : base (fontFile)
{
}
public LocaTable(FontFile source, uint checksum, uint offset,
uint length) : base (source, checksum, offset, length)
{
}
internal virtual LocaTable.OffsetList GetOffsets()
{
// EnsureLoaded makes sure the table data has been read before the offset list is returned.
EnsureLoaded();

return offsetList;
}
internal override void WriteTo(BinaryStream stream)
{
base.Load(stream);
}
protected override void WriteLocaData(BinaryStream stream)
{
int glyphCount;
int format;
int shortIndex;
int longIndex;

base.WriteLocaData(stream);

// A generated table has no source bytes to read, so it starts with an empty list.
if (IsGenerated())
{
offsetList = new LocaTable.OffsetList(1);

return;
}

stream.Seek((long)GetOffset());

// The glyph count comes from the maxp table and the format from the head table, so both must be
// loadable first.
glyphCount = GetFontFile().GetMaxpTable().NumGlyphs();
format = GetFontFile().GetHeadTable().IndexToLocFormat();
offsetList = new LocaTable.OffsetList(glyphCount + 1);

if (format != 0)
{
for (longIndex = 0; longIndex < glyphCount + 1; longIndex++)
offsetList.Add(stream.ReadUInt32());
}
else
{
// Format 0 stores each offset halved as a uint16, so it is doubled on reading: a stored 16 becomes
// offset 32.
for (shortIndex = 0; shortIndex < glyphCount + 1; shortIndex++)
offsetList.Add(stream.ReadUInt16() * 2u);
}
}
internal override void Serialize(out byte[] data, out uint checksum,
out uint length)
{
System.IO.MemoryStream buffer;
BigEndianWriter writer;
int index;
int format;

if (!IsGenerated())
{
base.SerializeRaw(out data, out checksum, out length);

return;
}

buffer = new System.IO.MemoryStream();
writer = new BigEndianWriter(buffer, true);

try
{
// Format 0 writes each offset halved as an Int16 (offset 32 writes 16), and format 1 writes it as
// an Int32. Any other format value writes nothing for that entry.
for (index = 0; index < GetOffsets().GetCount(); index++)
{
format = GetFontFile().GetHeadTable().IndexToLocFormat();

switch (format)
{
case 0:
writer.WriteInt16((short)(GetOffsets().GetOffset(index) / 2u));

break;
case 1:
writer.WriteInt32((int)GetOffsets().GetOffset(index));

break;
}
}

FinishSerialize(writer, buffer, out data, out checksum, out length);
}
finally
{
// The writer is disposed even if FinishSerialize throws.
if (writer != null)
((System.IDisposable)writer).Dispose();
}
}
internal class OffsetList
{
System.Collections.Generic.List<uint> offsets;
public OffsetList(int capacity)
{
offsets = new System.Collections.Generic.List<uint>(capacity);
}
public int GetCount()
{
return offsets.Count;
}
public uint GetOffset(int index)
{
return offsets[index];
}
public void SetOffset(int index, uint value)
{
offsets[index] = value;
}
public void Add(uint value)
{
offsets.Add(value);
}
public void AddOffset(int value)
{
offsets.Add((uint)value);
}
}
}
