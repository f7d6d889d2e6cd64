/*
 * Reads a workbook package archive part by part and feeds each part to a dedicated reader that
 * fills the shared Workbook3 and SheetRegistry. WriteWorkbook drives the fixed order: it checks
 * that the workbook part exists, loads the top-level relationship table into State, then reads
 * metadata, sheet map, linked document, theme, optional parts, styles, binary records and content
 * groups. After that it reads each registered sheet entry and sheet. Later steps look names up in
 * State's mappings and in each ReaderContext's gju relation table, so those tables must be filled
 * before the steps that read them.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PackageWriter3
{
 /// <summary>
 /// Workbook being filled; its ActiveSheet receives most results.
 /// </summary>
 internal Workbook3 Context;
 /// <summary>
 /// Shared registry built from Context; holds the relationship mappings, aliases and sheet entries
 /// that the readers consult.
 /// </summary>
 internal SheetRegistry State;
 /// <summary>
 /// Archive taken from the workbook's ActiveSheet in the constructor; every part read in this class
 /// comes from it.
 /// </summary>
 internal PackageArchive Source;

 internal static XmlTextReader OpenXmlReader(PackageArchive archive,string partName)
 {
  return XmlHelper.OpenXmlReader(archive,partName);
 }

 /// <summary>
 /// Returns null when the archive has no entry for the name, so callers that can meet a missing
 /// part test the result. Otherwise the whole entry is read into one buffer sized by entry.fgn().
 /// </summary>
 internal static RecordStream ReadPartBytes(PackageArchive archive,string partName)
 {
  Stream stream = null;
  byte[] data = null;
  ZipEntry entry = archive.fcw(partName);
  if(entry == null)
  {
   return null;
  }
  stream = archive.fcd(entry);
  data = new byte[(int)entry.fgn()];
  stream.Read(data,0,data.Length);
  // Errors from closing the entry stream are swallowed so that the data already read is still
  // returned.
  try
  {
   stream.Close();
  }
  catch
  {
  }
  return new RecordStream(data);
 }

 internal PackageWriter3(Workbook3 workbook)
 {
  Context = workbook;
  State = new SheetRegistry(workbook);
  // Source is taken from gix.lee here, and WriteWorkbook's finally block calls lef on the same gix
  // object.
  Source = workbook.ActiveSheet.gix.lee;
 }

 /// <summary>
 /// Reads an int length with sqt, then that many bytes with sqs(length).
 /// </summary>
 internal byte[] ReadPrefixedBytes(RecordStream stream)
 {
  int length = stream.sqt();
  return stream.sqs(length);
 }

 internal void LoadFile(string path)
 {
  FileStream stream = File.OpenRead(path);
  // WriteWorkbook reads from Source, not from the stream opened above; any exception it throws
  // propagates before the stream is closed.
  WriteWorkbook();
  try
  {
   if(stream != null)
   {
    stream.Close();
   }
  }
  catch
  {
  }
 }

 internal void WriteWorkbook()
 {
  int key = 12;
  XmlTextReader reader = null;
  try
  {
   // Inner try turns any failure of the existence check, including the exception thrown just
   // below, into a RecordException with ErrorCode.InvalidFormat.
   string workbookPart = RecordTableEnumerator.b("",key);
   try
   {
    if(Source.fbb(workbookPart,true) == -1)
    {
     throw new RecordException(ErrorCode.InvalidFormat,RecordTableEnumerator.b("",key));
    }
   }
   catch
   {
    throw new RecordException(ErrorCode.InvalidFormat,RecordTableEnumerator.b("",key));
   }
   string relationsPart = RecordTableEnumerator.b("",key);
   reader = OpenXmlReader(Source,relationsPart);
   // These mappings must be in State before ReadLinkedDocument, WriteEmbeddings and ReadSheets
   // run, because each of them looks part locations up in State.ReadMappings().
   State.SetMappings(RecordXmlReader.ReadRecordTable(reader));
   reader.Close();
   // Workbook-level aliases are installed first; ReadSheetAliases may later replace them per
   // sheet.
   State.SetAliases(Context.ActiveSheet.gjg.njk);
   MetadataWriter metadataWriter = new MetadataWriter(this);
   metadataWriter.ngv(ReadPartBytes(Source,workbookPart),Source);
   ReadSheetMap(Source);
   ReadLinkedDocument(Source);
   string themePart = RecordTableEnumerator.b("",key);
   ThemeWriter themeWriter = new ThemeWriter(State);
   reader = OpenXmlReader(Source,themePart);
   themeWriter.lgd(reader);
   reader.Close();
   string sheetPart = RecordTableEnumerator.b("",key);
   // A result of -1 from fbb means the part is absent; the sheet and properties parts are optional
   // and are read only when present.
   if(Source.fbb(sheetPart,false) != -1)
   {
    SheetXmlReader sheetReader = new SheetXmlReader(State);
    reader = OpenXmlReader(Source,sheetPart);
    sheetReader.ReadSheetElement(reader);
    reader.Close();
   }
   string propertiesPart = RecordTableEnumerator.b("",key);
   if(Source.fbb(propertiesPart,false) != -1)
   {
    PropertyListReader propertyReader = new PropertyListReader(State);
    reader = OpenXmlReader(Source,propertiesPart);
    propertyReader.ReadProperties(reader);
    reader.Close();
   }
   string stylesPart = RecordTableEnumerator.b("",key);
   FloatReader floatReader = new FloatReader(this);
   // The styles part is read without an existence check, so FloatReader receives null if it is
   // absent.
   floatReader.zgl(ReadPartBytes(Source,stylesPart));
   string recordsPart = RecordTableEnumerator.b("",key);
   if(Source.fbb(recordsPart,false) != -1)
   {
    ReadBinaryRecords(ReadPartBytes(Source,recordsPart));
   }
   // Content groups and sheet entries are read after all workbook-level parts, then gjl runs
   // before ReadSheets and gev, keeping that order.
   ReadContentGroups(Source);
   WriteEmbeddings(Source);
   Context.ActiveSheet.gjl();
   ReadSheets();
   gev();
  }
  finally
  {
   if(reader != null)
   {
    reader.Close();
   }
   // Runs whether loading succeeded or threw, so gix.lef is reached on every path out of
   // WriteWorkbook.
   Context.ActiveSheet.gix.lef();
  }
 }

 /// <summary>
 /// Each SheetProperties in State.avrd is resolved through its Author value as a key into the
 /// relationship mappings. A key with no mapping aborts the load with MissingRelation, and the
 /// message includes the key.
 /// </summary>
 private void ReadSheets()
 {
  int key = 5;
  Hashtable mappings = State.ReadMappings();
  ArrayList sheets = State.avrd;
  int index = 0;
  while(index < sheets.Count)
  {
   SheetProperties properties = (SheetProperties)sheets[index];
   if(!mappings.ContainsKey(properties.Author))
   {
    throw new RecordException(ErrorCode.MissingRelation,RecordTableEnumerator.b("",key) + properties.Author + RecordTableEnumerator.b("",key));
   }
   FileLocation location = (FileLocation)mappings[properties.Author];
   string fileName = Path.GetFileName(location.path);
   ItemWriter writer = new ItemWriter(this,State,location.path,properties.Title,Source,fileName);
   // Aliases are fetched before the part is parsed, and assigned only after acja has consumed the
   // bytes and before acji runs.
   Hashtable aliases = ReadSheetAliases(fileName);
   string partName = RecordTableEnumerator.b("",key) + fileName;
   writer.acja(ReadPartBytes(Source,partName));
   writer.aciz().ajli = aliases;
   writer.acji();
   index++;
  }
 }

 private Hashtable ReadSheetAliases(string fileName)
 {
  int key = 13;
  string partName = RecordTableEnumerator.b("",key) + fileName + RecordTableEnumerator.b("",key);
  if(Source.fbb(partName,true) != -1)
  {
   XmlTextReader reader = WorkbookLoader.OpenXmlReader(Source,partName);
   Hashtable table = RecordXmlReader.ReadRecordTable(reader);
   State.SetAliases(table);
   reader.Close();
  }
  return State.GetAliases();
 }

 /// <summary>
 /// With no mapping for the linked document, gjb is cleared and nothing else happens. With a
 /// mapping, gjd receives the part name even if the part is then found to be missing; in that case
 /// gjb keeps its previous value.
 /// </summary>
 private void ReadLinkedDocument(PackageArchive archive)
 {
  int key = 12;
  FileLocation location = RecordXmlReader.FindRecordByName(State.ReadMappings(),RecordTableEnumerator.b("",key));
  if(location == null)
  {
   Context.ActiveSheet.gjb = false;
   return;
  }
  string partName = RecordTableEnumerator.b("",key) + Path.GetFileName(location.path);
  Context.ActiveSheet.gjd = partName;
  if(archive.fbb(partName,true) == -1)
  {
   return;
  }
  Context.ActiveSheet.gjb = true;
  ZipEntry entry = archive.fcw(partName);
  Stream stream = archive.fcd(entry);
  XmlDocument document = XmlHelper2.LoadDocumentFromStream(stream);
  stream.Close();
  SheetXmlLoader loader = new SheetXmlLoader(State,partName);
  loader.Load(document);
 }

 /// <summary>
 /// Walks every archive entry and keeps those whose content type from CellTokenMapper.akql matches
 /// one of four values. It skips entries where fhp() is true and names ending in either of two
 /// suffixes. Each kept entry becomes a ValueGroup2 with its name and type, plus the item list from
 /// its relations part when that part exists.
 /// </summary>
 private void ReadContentGroups(PackageArchive archive)
 {
  int key = 17;
  IEnumerator entries = archive.GetEnumerator();
  while(entries.MoveNext())
  {
   ZipEntry entry = (ZipEntry)entries.Current;
   if(entry.fhp())
   {
    continue;
   }
   string name = entry.fgz();
   string contentType = CellTokenMapper.akql(name);
   if(name.EndsWith(RecordTableEnumerator.b("",key)) || name.EndsWith(RecordTableEnumerator.b("",key)))
   {
    continue;
   }
   if(!contentType.Equals(RecordTableEnumerator.b("",key)) && !contentType.Equals(RecordTableEnumerator.b("",key)) && !contentType.Equals(RecordTableEnumerator.b("",key)) && !contentType.Equals(RecordTableEnumerator.b("",key)))
   {
    continue;
   }
   ValueGroup2 group = new ValueGroup2();
   group.amuz = name;
   group.amuy = contentType;
   string relationsPart = CellTokenMapper.akqm(name);
   if(archive.fbb(relationsPart,true) != -1)
   {
    XmlTextReader reader = OpenXmlReader(archive,relationsPart);
    group.Items = RecordXmlReader.ReadRecordList(reader);
    reader.Close();
   }
   Context.ActiveSheet.gji.Add(group);
  }
 }

 /// <summary>
 /// Reads its part without an existence check; OpenXmlReader decides what happens if the part is
 /// missing.
 /// </summary>
 private void ReadSheetMap(PackageArchive archive)
 {
  int key = 2;
  string partName = RecordTableEnumerator.b("",key);
  SheetMapWriter writer = new SheetMapWriter(State);
  XmlTextReader reader = OpenXmlReader(archive,partName);
  writer.nmo(reader);
  reader.Close();
 }

 /// <summary>
 /// Handles every ReaderContext registered in State. Each one first gets the registry in gkd, then
 /// has its gjs value looked up in the mappings to find its path. The path prefix picks the branch:
 /// worksheet parsing, chart-sheet parsing (only while CellTokenMapper.IsActive), or passing
 /// gjt.jsx() to rcu.
 /// </summary>
 internal void WriteEmbeddings(PackageArchive archive)
 {
  int key = 9;
  IEnumerator entries = State.GetEntries().Values.GetEnumerator();
  while(entries.MoveNext())
  {
   ReaderContext sheet = (ReaderContext)entries.Current;
   sheet.gkd = State;
   FileLocation location = (FileLocation)State.ReadMappings()[sheet.gjs];
   string fileName = Path.GetFileName(location.path);
   if(location.path.StartsWith(RecordTableEnumerator.b("",key)))
   {
    ReadWorksheet(sheet,fileName,archive);
    // After ReadWorksheet has run, gju is replaced again with the table read from this relations
    // part whenever that part exists.
    string relationsPart = RecordTableEnumerator.b("",key) + fileName + RecordTableEnumerator.b("",key);
    if(archive.fbb(relationsPart,false) != -1)
    {
     XmlTextReader reader = OpenXmlReader(archive,relationsPart);
     sheet.gju = RecordXmlReader.ReadRecordTable(reader);
     reader.Close();
    }
   }
   else if(location.path.StartsWith(RecordTableEnumerator.b("",key)) && CellTokenMapper.IsActive)
   {
    ReadChartSheet(sheet,fileName,archive);
   }
   else
   {
    State.Host.acym().rcu(sheet.gjt.jsx());
   }
  }
 }

 /// <summary>
 /// ReadRelations must run first because ReadDrawings, ReadPivotParts and ReadDrawingData resolve
 /// their part names through the relation table it fills.
 /// </summary>
 private void ReadChartSheet(ReaderContext sheet,string fileName,PackageArchive archive)
 {
  int key = 5;
  ReadRelations(sheet,ChartFlag.Chartsheet,fileName,archive);
  string partName = RecordTableEnumerator.b("",key) + fileName;
  ExtensionWriter2 writer = new ExtensionWriter2(this);
  writer.apfg(sheet,ReadPartBytes(archive,partName));
  ReadDrawings(sheet,archive);
  ReadPivotParts(sheet,archive);
  if(sheet.gjy != null)
  {
   ReadDrawingData(sheet,archive);
  }
 }

 /// <summary>
 /// Relations are read first so that the result, chart and record-part loops, which all search
 /// sheet.gju, see this sheet's table. The style part from gke() is optional, and the main sheet
 /// part is parsed only after those dependent parts.
 /// </summary>
 private void ReadWorksheet(ReaderContext sheet,string fileName,PackageArchive archive)
 {
  int key = 2;
  ReadRelations(sheet,ChartFlag.Worksheet,fileName,archive);
  ExecuteResultParts(sheet,archive);
  ReadCharts(sheet,archive);
  DecodeRecordParts(sheet,archive);
  string stylePart = sheet.gke();
  if(stylePart != null)
  {
   StyleWriter2 styleWriter = new StyleWriter2(this);
   styleWriter.apem(sheet,ReadPartBytes(archive,stylePart));
  }
  string partName = RecordTableEnumerator.b("",key) + fileName;
  SheetRecordReader recordReader = new SheetRecordReader(this);
  recordReader.ParseRecords(sheet,ReadPartBytes(archive,partName));
  ReadDrawings(sheet,archive);
  ReadPivotParts(sheet,archive);
  ReadHeaderPictures(sheet,archive);
  if(sheet.gjy != null)
  {
   ReadDrawingData(sheet,archive);
  }
 }

 /// <summary>
 /// Called only when gjy is non-null; gkf maps that id to a name and akrf turns the name into an
 /// archive part name. The whole entry is handed to gjt.jsk, and the file name is recorded in
 /// ActiveSheet.gjf.
 /// </summary>
 private void ReadDrawingData(ReaderContext sheet,PackageArchive archive)
 {
  string partName = CellTokenMapper.akrf(sheet.gkf(sheet.gjy));
  ZipEntry entry = archive.fcw(partName);
  Stream stream = archive.fcd(entry);
  byte[] data = new byte[(int)entry.fgn()];
  stream.Read(data,0,(int)entry.fgn());
  sheet.gjt.jsk(data);
  Context.ActiveSheet.gjf.Add(Path.GetFileName(partName));
 }

 /// <summary>
 /// Each matching relation yields a part name built from the target's file name alone, so any
 /// folder in location.path is dropped. Parts missing from the archive give a null stream and are
 /// skipped without error.
 /// </summary>
 private void DecodeRecordParts(ReaderContext sheet,PackageArchive archive)
 {
  int key = 7;
  ArrayList parts = RecordXmlReader.CollectRecordsByName(sheet.gju,RecordTableEnumerator.b("",key));
  for(int index = 0;index < parts.Count;index++)
  {
   FileLocation location = (FileLocation)parts[index];
   string partName = RecordTableEnumerator.b("",key) + Path.GetFileName(location.path);
   RecordDecoder decoder = new RecordDecoder(this);
   RecordStream stream = ReadPartBytes(archive,partName);
   if(stream != null)
   {
    decoder.Decode(sheet,stream);
   }
  }
 }

 /// <summary>
 /// Same lookup pattern as DecodeRecordParts, but each present part is passed to a new
 /// ResultReader; absent parts are skipped.
 /// </summary>
 private void ExecuteResultParts(ReaderContext sheet,PackageArchive archive)
 {
  int key = 12;
  ArrayList parts = RecordXmlReader.CollectRecordsByName(sheet.gju,RecordTableEnumerator.b("",key));
  for(int index = 0;index < parts.Count;index++)
  {
   FileLocation location = (FileLocation)parts[index];
   string partName = RecordTableEnumerator.b("",key) + Path.GetFileName(location.path);
   ResultReader resultReader = new ResultReader(this);
   RecordStream stream = ReadPartBytes(archive,partName);
   if(stream != null)
   {
    resultReader.Execute(sheet,stream);
   }
  }
 }

 /// <summary>
 /// Each chart part is read unconditionally. Its optional relations part is parsed, but the
 /// returned table is not stored.
 /// </summary>
 private void ReadCharts(ReaderContext sheet,PackageArchive archive)
 {
  int key = 11;
  ArrayList parts = RecordXmlReader.CollectRecordsByName(sheet.gju,RecordTableEnumerator.b("",key));
  for(int index = 0;index < parts.Count;index++)
  {
   FileLocation location = (FileLocation)parts[index];
   string partName = RecordTableEnumerator.b("",key) + Path.GetFileName(location.path);
   ChartWriter chartWriter = new ChartWriter(this);
   chartWriter.nhw(sheet,ReadPartBytes(archive,partName));
   string relationsPart = RecordTableEnumerator.b("",key) + Path.GetFileName(location.path) + RecordTableEnumerator.b("",key);
   if(archive.fbb(relationsPart,false) != -1)
   {
    XmlTextReader reader = OpenXmlReader(archive,relationsPart);
    RecordXmlReader.ReadRecordTable(reader);
    reader.Close();
   }
  }
 }

 /// <summary>
 /// The relations part name is built from the unresolved drawing name before akrf replaces
 /// partName. When the relations part is absent, WorksheetXmlReader2 receives null relations; the
 /// keys it reports are stored on gjt.jrn.avqh.
 /// </summary>
 private void ReadDrawings(ReaderContext sheet,PackageArchive archive)
 {
  int key = 0;
  string relationsPart = null;
  Hashtable relations = null;
  string partName = sheet.gkf(sheet.gjv);
  if(partName == null)
  {
   return;
  }
  relationsPart = RecordTableEnumerator.b("",key) + Path.GetFileName(partName) + RecordTableEnumerator.b("",key);
  partName = CellTokenMapper.akrf(partName);
  if(archive.fbb(relationsPart,true) != -1)
  {
   XmlTextReader reader = OpenXmlReader(archive,relationsPart);
   relations = RecordXmlReader.ReadRecordTable(reader);
   reader.Close();
  }
  WorksheetXmlReader2 drawingReader = new WorksheetXmlReader2(sheet,relations,archive,partName);
  drawingReader.ProcessDocumentElements();
  sheet.gjt.jrn.avqh = drawingReader.GetSeenKeys();
  Context.ActiveSheet.gjn(partName);
 }

 /// <summary>
 /// Returns quietly when the sheet has no such part, the reader yields null, or the relations part
 /// is missing. Once relations are needed, an empty table, or a header id with no relation, aborts
 /// with MissingRelation. Setups whose header is null are skipped.
 /// </summary>
 private void ReadHeaderPictures(ReaderContext sheet,PackageArchive archive)
 {
  int key = 5;
  string partName = sheet.gkf(sheet.gjw);
  if(partName == null)
  {
   return;
  }
  partName = CellTokenMapper.akrf(partName);
  XmlTextReader reader = OpenXmlReader(archive,partName);
  RecordListReader listReader = new RecordListReader();
  ArrayList setups = listReader.ReadRecords(reader);
  reader.Close();
  string relationsPart = RecordTableEnumerator.b("",key) + Path.GetFileName(partName) + RecordTableEnumerator.b("",key);
  if(setups == null)
  {
   return;
  }
  if(archive.fbb(relationsPart,true) == -1)
  {
   return;
  }
  reader = OpenXmlReader(archive,relationsPart);
  Hashtable relations = RecordXmlReader.ReadRecordTable(reader);
  reader.Close();
  if(relations == null || relations.Count == 0)
  {
   throw new RecordException(ErrorCode.MissingRelation,relationsPart + RecordTableEnumerator.b("",key));
  }
  for(int index = 0;index < setups.Count;index++)
  {
   PageSetup6 setup = (PageSetup6)setups[index];
   if(setup.header == null)
   {
    continue;
   }
   if(!relations.ContainsKey(setup.header))
   {
    throw new RecordException(ErrorCode.MissingRelation,relationsPart + RecordTableEnumerator.b("",key) + setup.header);
   }
   FileLocation location = (FileLocation)relations[setup.header];
   // The relation target is resolved through akrf; the image bytes are turned into a picture by
   // tww with setup.srw(), and ApplyTo then configures that picture.
   string imagePart = CellTokenMapper.akrf(location.path);
   ZipEntry entry = archive.fcw(imagePart);
   Stream stream = archive.fcd(entry);
   byte[] data = new byte[(int)entry.fgn()];
   stream.Read(data,0,(int)entry.fgn());
   Picture2 picture = sheet.gjt.juh().tww(setup.srw(),data);
   setup.ApplyTo(picture,Context.acym().rfs());
  }
 }

 /// <summary>
 /// Relations are optional here, and PivotWriter may receive null. The list from askl() is
 /// forwarded to gjt.juw().tow only when it is non-empty, and the resolved part name is always
 /// passed to gjn.
 /// </summary>
 private void ReadPivotParts(ReaderContext sheet,PackageArchive archive)
 {
  int key = 1;
  string partName = sheet.gkf(sheet.gjx);
  if(partName == null)
  {
   return;
  }
  Hashtable relations = null;
  string relationsPart = RecordTableEnumerator.b("",key) + Path.GetFileName(partName) + RecordTableEnumerator.b("",key);
  partName = CellTokenMapper.akrf(partName);
  if(archive.fbb(relationsPart,false) != -1)
  {
   XmlTextReader reader = OpenXmlReader(archive,relationsPart);
   relations = RecordXmlReader.ReadRecordTable(reader);
   reader.Close();
  }
  ZipEntry entry = archive.fcw(partName);
  Stream stream = archive.fcd(entry);
  XmlDocument document = XmlHelper2.LoadDocumentFromStream(stream);
  stream.Close();
  PivotWriter pivotWriter = new PivotWriter(sheet,document,relations,archive);
  pivotWriter.askk();
  if(pivotWriter.askl().Count > 0)
  {
   sheet.gjt.juw().tow(pivotWriter.askl());
  }
  Context.ActiveSheet.gjn(partName);
 }

 private void ReadAnchoredPicture(ReaderContext sheet,ShapeAnchor anchor,FileLocation location,PackageArchive archive)
 {
  int key = 4;
  // Substring(3) drops the first three characters of the relation path, so "abcimg.png" becomes
  // "img.png"; a path shorter than three characters throws.
  string partName = RecordTableEnumerator.b("",key) + location.path.Substring(3);
  ZipEntry entry = archive.fcw(partName);
  Stream stream = archive.fcd(entry);
  // Png is the default format and is replaced only when the anchor carries a Label.
  Alignment5 format = Alignment5.Png;
  if(anchor.Label != null)
  {
   format = CellTokenMapper.akod(anchor.Label);
  }
  byte[] data = new byte[(int)entry.fgn()];
  stream.Read(data,0,(int)entry.fgn());
  // tow takes the end column and row before the start column and row, then the right, bottom, left
  // and top offsets. ApplyBounds runs only after the picture is added.
  sheet.gjt.juv().tow(RecordKind.Picture,format,anchor.EndColumn,anchor.EndRow,anchor.StartColumn,anchor.StartRow,anchor.RightOffset,anchor.BottomOffset,anchor.LeftOffset,anchor.TopOffset,data);
  anchor.ApplyBounds();
 }

 /// <summary>
 /// Any kind other than Worksheet or Chartsheet throws InvalidArgument. When the relations part is
 /// absent, gju is left as it was and gke is not called.
 /// </summary>
 private void ReadRelations(ReaderContext sheet,ChartFlag kind,string fileName,PackageArchive archive)
 {
  int key = 13;
  string relationsPart = null;
  if(kind == ChartFlag.Worksheet)
  {
   relationsPart = RecordTableEnumerator.b("",key) + fileName + RecordTableEnumerator.b("",key);
  }
  else if(kind == ChartFlag.Chartsheet)
  {
   relationsPart = RecordTableEnumerator.b("",key) + fileName + RecordTableEnumerator.b("",key);
  }
  else
  {
   throw new RecordException(ErrorCode.InvalidArgument,RecordTableEnumerator.b("",key));
  }
  if(archive.fbb(relationsPart,false) == -1)
  {
   return;
  }
  XmlTextReader reader = OpenXmlReader(archive,relationsPart);
  sheet.gju = RecordXmlReader.ReadRecordTable(reader);
  reader.Close();
  sheet.gke(sheet.gjt.jrn.avqb);
 }

 /// <summary>
 /// Expects record type 159 whose payload starts with an int count, then that many type-19 records.
 /// An unexpected type or a failed bounds check ends parsing at once, and records already passed to
 /// target stay registered.
 /// </summary>
 internal void ReadBinaryRecords(RecordStream stream)
 {
  int recordType = stream.sqs();
  if(recordType != 159)
  {
   return;
  }
  ChunkSource target = Context.acym().rbd;
  byte[] data = ReadPrefixedBytes(stream);
  int count = BitConverter.ToInt32(data,0);
  bool hasValues = false;
  string name = null;
  int valueCount = 0;
  for(int index = 0;index < count;index++)
  {
   recordType = stream.sqs();
   if(recordType != 19)
   {
    return;
   }
   data = ReadPrefixedBytes(stream);
   // Bit 0 of the first byte says whether values follow; the name is read starting at offset 1.
   hasValues = (data[0] & 1) != 0;
   int offset = 1;
   name = BinarySerializer.ReadString(data,ref offset);
   if(!hasValues)
   {
    // A name with no values is registered as an AnchorTag with 0 at its position.
    AnchorTag tag = new AnchorTag(name,0);
    target.aqbb(tag,index);
    continue;
   }
   // The offset must leave room for the 4-byte count, and the count must fit in the remaining
   // bytes at 4 each. For example, with 17 bytes and the count at offset 5, values start at offset
   // 9 and at most (17 - 9) / 4 = 2 are accepted.
   if(offset < 0 || offset > data.Length - 4)
   {
    return;
   }
   valueCount = BitConverter.ToInt32(data,offset);
   offset += 4;
   if(valueCount < 0 || valueCount > (data.Length - offset) / 4)
   {
    return;
   }
   byte[] values = new byte[valueCount * 4];
   for(int valueIndex = 0;valueIndex < valueCount;valueIndex++)
   {
    Array.Copy(data,offset,values,valueIndex * 4,4);
    // Bytes 2 and 3 of each 4-byte entry hold a sheet index. When the index is inside
    // State.GetBuffer(), they are overwritten with the mapped value: index 3 with buffer[3] = 1
    // becomes 1. Out-of-range indexes are copied unchanged.
    int sheetIndex = BitConverter.ToUInt16(data,offset + 2);
    if(sheetIndex < State.GetBuffer().Count)
    {
     int mapped = (int)State.GetBuffer()[sheetIndex];
     Array.Copy(BitConverter.GetBytes((ushort)mapped),0,values,valueIndex * 4 + 2,2);
    }
    offset += 4;
   }
   target.aqbb(name,index,values);
  }
 }
}
