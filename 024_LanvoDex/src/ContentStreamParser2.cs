/// <summary>
/// Builds an in-memory font from one element of a field descriptor by reading the element's table
/// directory and then the tables it lists. Each Parse call stores the descriptor, picks the
/// element, and reads either from a stream over that element's own data or from a stream the caller
/// passes in. ReadFont reads the directory header and its records and creates a table object for
/// each tag found in the lookup. It then loads the tables in a fixed order, wraps the result in an
/// EmbeddedFont and copies name strings into it. The descriptor, chosen element and resulting font
/// are kept in fields that these steps share, so selection always runs before reading. Truncated
/// data is tolerated only when the registry's strictness is Tolerant.
/// </summary>
class ContentStreamParser2 :
IComparer2
{
ChildElement2 cmapElement;
FieldDescriptor descriptor;
EmbeddedFont font;
public ContentStreamParser2()
{
}
/// <summary>
/// Reads from a stream built over the chosen element's own data. In Tolerant mode an end-of-stream
/// error is swallowed, and the font field is returned as it stands at that point.
/// </summary>
public FontProgram3 Parse(FieldDescriptor fieldDescriptor)
{
try
{
descriptor = fieldDescriptor;
SelectCMapElement();
ReadFromElement();
}
catch (System.IO.EndOfStreamException endOfStream)
{
// With any strictness other than Tolerant, running out of data becomes a ParseException3. In
// Tolerant mode it falls through to the return.
if (FontEncodingRegistry.GetInstance().GetStrictness() != FontEncodingRegistry.ParsingStrictness.Tolerant)
throw new ParseException3
(@"The font's header table is malformed.", endOfStream);
}
catch (PassThroughException)
{
// PassThroughException is rethrown unchanged; this catch must stay ahead of the general catch,
// which would otherwise wrap it.
throw;
}
catch (System.Exception exception)
{
throw new ParseException3
(@"The font's header table is malformed.", exception);
}

return font;
}
/// <summary>
/// Same flow as the other overload, but it reads from the caller's stream, and this method does not
/// dispose that stream.
/// </summary>
public FontProgram3 Parse(FieldDescriptor fieldDescriptor,
BinaryStream stream)
{
try
{
descriptor = fieldDescriptor;
SelectCMapElement();
ReadFrom(stream);
}
catch (System.IO.EndOfStreamException endOfStream)
{
if (FontEncodingRegistry.GetInstance().GetStrictness() != FontEncodingRegistry.ParsingStrictness.Tolerant)
throw new ParseException3
(@"The font's header table is malformed.", endOfStream);
}
catch (PassThroughException)
{
throw;
}
catch (System.Exception exception)
{
throw new ParseException3
(@"The font's header table is malformed.", exception);
}

return font;
}
/// <summary>
/// When there is exactly one element and its platform is null, that element is used. Otherwise the
/// loop runs from last to first and overwrites on each match, so the lowest-index element on any of
/// the three platforms wins. For example, with elements [first, other, second], index 2 is picked
/// first and then replaced by index 0.
/// </summary>
void SelectCMapElement()
{
int index;

if (descriptor == null)
throw new FontFormatException(@"pParent");

if (descriptor.Elements().Length == 1 && descriptor.Elements()[0].GetPlatform() == null)
{
cmapElement = descriptor.Elements()[0];
}
else
{
for (index = descriptor.Elements().Length - 1; index >= 0; index--)
{
if (descriptor.Elements()[index].GetPlatform() == FontFactory4.GetInstance().GetFirstPlatform()
|| descriptor.Elements()[index].GetPlatform() == FontFactory4.GetInstance().GetSecondPlatform()
|| descriptor.Elements()[index].GetPlatform() == FontFactory4.GetInstance().GetThirdPlatform())
cmapElement = descriptor.Elements()[index];
}
}

if (cmapElement == null)
throw new MissingTableException(@"CMap table is missing Both Unicode platform and Windows platform and Both table is missing.");
}
void ReadFromElement()
{
// The using block disposes the stream it created once reading ends, even if reading throws.
using (BinaryStream stream = new BinaryStream(cmapElement.GetStream()))
{
ReadFont(stream);
}
}
void ReadFrom(BinaryStream stream)
{
ReadFont(stream);
}
void ReadFont(BinaryStream stream)
{
string tag;
uint checksum;
uint offset;
uint length;
string key;
int tableIndex;
FontFile3 fontFile;
FontFile source;
int index;
System.Collections.Generic.Dictionary<string, int> tables;

fontFile = FontFile3.Create();
// Every table gets this shared source, which links the chosen element to the font file being
// built.
source = new FontFile(cmapElement, fontFile);

// The directory header starts at the element's offset: one uint32 followed by four uint16 values,
// read in that order. The table count that drives the loop below comes from this header.
stream.Seek(cmapElement.GetOffset());

fontFile.Add(new TableRecord2(stream.ReadUInt32(), stream.ReadUInt16(), stream.ReadUInt16(), stream.ReadUInt16(), stream.ReadUInt16()));

for (index = 0; index < fontFile.GetDirectory().GetTableCount(); index++)
{
// Each directory record is 16 bytes: a 4-character tag, then checksum, offset and length as uint32
// values.
tag = stream.ReadString(4);
checksum = stream.ReadUInt32();
offset = stream.ReadUInt32();
length = stream.ReadUInt32();

if ((key = tag.ToLower().Trim()) == null)
continue;

// The tag-to-index lookup is built on first use and reused by every later parse. Tags not in it
// are skipped.
if (KeywordTables.LookupTable094 == null)
{
tables = new System.Collections.Generic.Dictionary<string, int>(15);
tables.Add(@"table0", 0);
tables.Add(@"table1", 1);
tables.Add(@"table2", 2);
tables.Add(@"table3", 3);
tables.Add(@"table4", 4);
tables.Add(@"table5", 5);
tables.Add(@"table6", 6);
tables.Add(@"table7", 7);
tables.Add(@"table8", 8);
tables.Add(@"table9", 9);
tables.Add(@"table10", 10);
tables.Add(@"table11", 11);
tables.Add(@"table12", 12);
tables.Add(@"table13", 13);
tables.Add(@"table14", 14);
KeywordTables.LookupTable094 = tables;
}

if (!KeywordTables.LookupTable094.TryGetValue(key, out tableIndex))
continue;

// Only a table object with its position and length is created here; its data is read later by
// LoadTable.
switch (tableIndex)
{
case 0:
fontFile.Add(new FontNameTable(source, checksum, offset, length));
break;
case 1:
fontFile.Add(new MaximumProfileTable(source, checksum, offset, length));
break;
case 2:
fontFile.Add(new HeadTable(source, checksum, offset, length));
break;
case 3:
fontFile.Add(new GlyfTable(source, checksum, offset, length));
break;
case 4:
fontFile.Add(new LocaTable(source, checksum, offset, length));
break;
case 5:
fontFile.Add(new CMapTable(source, checksum, offset, length));
break;
case 6:
fontFile.Add(new HheaTable(source, checksum, offset, length));
break;
case 7:
fontFile.Add(new HMetricsTable(source, checksum, offset, length));
break;
case 8:
fontFile.Add(new CmapTable(source, checksum, offset, length));
break;
case 9:
fontFile.Add(new AuxiliaryTable(source, checksum, offset, length));
break;
case 10:
fontFile.Add(new SupplementaryTable(source, checksum, offset, length));
break;
case 11:
fontFile.Add(new FontRenderInfo(source, checksum, offset, length));
break;
case 12:
fontFile.Add(new FontMetricsInfo(source, checksum, offset, length));
break;
case 13:
fontFile.Add(new FontNameInfo(source, checksum, offset, length));
break;
case 14:
fontFile.Add(new Os2Table3(source, checksum, offset, length));
break;
}
}

// Loading starts only after the whole directory has been read. The three-argument calls make a
// table required, and the calls that pass false let it be absent.
LoadTable(@"cmap", fontFile.GetHeadTable(), stream);
LoadTable(@"head", fontFile.GetNameTable(), stream, false);
LoadTable(@"hhea", fontFile.GetMaxpTable(), stream);
LoadTable(@"hmtx", fontFile.GetHheaTable(), stream, false);
LoadTable(@"maxp", fontFile.GetHmtxTable(), stream, false);
LoadTable(@"name", fontFile.GetCmapTable(), stream);
LoadTable(@"post", fontFile.GetPostTable(), stream);
LoadTable(@"OS/2", fontFile.GetOs2Table(), stream, false);
LoadTable(@"loca", fontFile.GetLocaTable(), stream, false);
LoadTable(@"glyf", fontFile.GetGlyfTable(), stream, false);
LoadTable(@"CFF ", fontFile.GetCffTable(), stream, false);
LoadTable(@"vhea", fontFile.GetVheaTable(), stream, false);
LoadTable(@"vmtx", fontFile.GetVmtxTable(), stream, false);
LoadTable(@"prep", fontFile.GetPrepTable(), stream, false);
LoadTable(@"fpgm", fontFile.GetFpgmTable(), stream, false);
font = new EmbeddedFont(descriptor, fontFile);

// When there is no name table, the font's name fields are left unset.
if (font.GetFontFile().GetNameTable() != null)
{
font.SetFullName(font.GetFontFile().GetNameTable().GetName
(FontNameTable.NameID.FullName));
font.SetNameRecords(font.GetFontFile().
GetNameTable().GetLocalizedNames(FontNameTable.NameID.FullName));
font.SetSecondaryNameRecords(font.GetFontFile().
GetNameTable().GetLocalizedNames(FontNameTable.NameID.PostScriptName));
font.SetFamily(font.GetFontFile().
GetNameTable().GetName(FontNameTable.NameID.FamilyName));
font.SetSubfamily(font.GetFontFile().
GetNameTable().GetName(FontNameTable.NameID.SubfamilyName));
}
}
/// <summary>
/// Shorthand for loading a table that must be present.
/// </summary>
void LoadTable
(string tag,
TableBase table,
BinaryStream stream)
{
LoadTable(tag, table, stream,
true);
}
void LoadTable
(string tag,
TableBase table,
BinaryStream stream,
bool required)
{
long position;

// A table is read only if it exists and its offset lies inside the stream. For example, a table at
// offset 1200 in a 1000-byte stream is skipped.
if (table != null && table.GetOffset() < stream.GetLength())
{
try
{
// The stream position is saved and restored so that one table's load does not move the position
// for the caller or later loads.
position = stream.GetPosition();

table.Load(stream);

stream.Seek(position);
}
catch (System.IO.EndOfStreamException endOfStream)
{
// Truncation is tolerated in Tolerant mode. Any other failure is wrapped with the table's tag.
if (FontEncodingRegistry.GetInstance().GetStrictness() != FontEncodingRegistry.ParsingStrictness.Tolerant)
throw new ParseException3
(@"One, or more, of the font's checksums is invalid.", endOfStream);
}
catch (System.Exception exception)
{
throw new InvalidTableException
(string.Format
(@"The font's '{0}' table is invalid.", tag), exception);
}

return;
}

// A required table reports "invalid" when it exists but lies outside the stream, and "missing"
// when it is null. An optional table is skipped silently.
if (required)
{
if (table != null)
throw new InvalidTableException
(string.Format
(@"The font's '{0}' table is invalid.", tag));

throw new InvalidTableException
(string.Format
(@"The font's '{0}' table is missing.", tag));
}
}
}
