/*
 * Writes a PDF document to a PdfWriter as a header, its objects, cross-reference data and a
 * startxref line, and resolves objects of a loaded source file through a PdfCrossRefReader. Object
 * numbers come from one counter held in startXref, which IncrementStartXref hands out and
 * advances; when rebuildXref is set, references are renumbered through referenceMap. Each object
 * written records its offset, or its slot in an object stream, in xrefEntries keyed by object
 * number. Save later reads those entries to emit either a classic table with trailer or a
 * cross-reference stream. SetDocument must be called before Save or ResolveObject, since both read
 * the document and its object collection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.IO;
using LanvoDex.Security;

internal class PdfDocumentWriter2
    : IDisposable
{
    /// <summary>
    /// One entry per object number; a later Add call for the same number replaces the earlier
    /// entry.
    /// </summary>
    private Dictionary<long, XrefEntry> xrefEntries = new Dictionary<long, XrefEntry>();

    private PdfCrossRefReader reader;
    private PdfDictionary trailer;
    private Stream stream;
    /// <summary>
    /// Despite its name this holds the next object number to hand out; zero means not yet loaded,
    /// and ReadStartXref then derives it from the source trailer.
    /// </summary>
    private int startXref;
    private bool disposed;
    private PdfObject newTrailer;

    private PdfDocumentBase document;
    /// <summary>
    /// When set, every object is written and numbers are reassigned from 1 through MapReference,
    /// instead of only flagged objects keeping their numbers.
    /// </summary>
    private bool rebuildXref;
    /// <summary>
    /// Largest generation or object-stream index seen, used to size the third field of
    /// cross-reference stream rows.
    /// </summary>
    private long maxGeneration;

    /// <summary>
    /// Object stream currently being filled; cleared once it holds 100 objects so the next packed
    /// object opens a new one.
    /// </summary>
    private PdfFileWriter currentObjectStream;

    private Dictionary<IndirectReference, IndirectReference> referenceMap;
    /// <summary>
    /// References being resolved, innermost on top; EncryptObject reads the top to learn which
    /// object number applies.
    /// </summary>
    private Stack<IndirectReference> referenceStack = new Stack<IndirectReference>();

    private int objectCounter;
    /// <summary>
    /// Object streams created during this save, written after all other objects by
    /// WritePendingObjectStreams.
    /// </summary>
    private List<PendingStreamEntry> pendingStreams;
    private PdfDictionary root;

    private PdfObjectCollection pdfObjects;
    private bool isSaving;

    private Dictionary<PdfObject, object> visitedObjects;

 internal bool IsSaving()
 {
  return isSaving;
 }

 internal void SetSaving(bool value)
 {
  isSaving = value;
 }

 public PdfDictionary Trailer()
 {
  // Resolved lazily from the reader's catalog and cached; stays null for a writer built without an
  // input stream.
  if (trailer == null && reader != null)
   trailer = Dereference(reader.Catalog()) as PdfDictionary;
  return trailer;
 }

 internal Stream BaseStream()
 {
  return reader.BaseStream();
 }

 internal int IncrementStartXref()
 {
  // A zero counter is first raised to 1, so numbering starts at 1: from 0 this returns 1 and
  // leaves 2, and from 5 it returns 5 and leaves 6.
  if (ReadStartXref() == 0)
   SetStartXref(ReadStartXref() + 1);

  int number = ReadStartXref();
  SetStartXref(number + 1);
  return number;
 }

 internal PdfCrossRefReader Reader()
 {
  return reader;
 }

 internal int ReadStartXref()
 {
  // The value is computed only when the counter is zero; a missing "/Prev" item or a missing
  // reader falls back to a PdfNumber of 0.
  if (startXref == 0)
  {
   PdfObject value = null;
   if (reader != null)
    value = reader.Trailer().GetItem("/Prev");
   PdfNumber number = value == null ? new PdfNumber(0) : Dereference(value) as PdfNumber;
   startXref = number.GetStatus();
  }
  return startXref;
 }

 internal void SetStartXref(int value)
 {
  // Zero is refused because it is the "not yet loaded" marker that ReadStartXref would replace on
  // the next read.
  if (value == 0)
  throw new ArgumentException("PDF parsing error: Illegal recursion detected", "PDF parsing error: Illegal recursion detected");
  startXref = value;
 }

 internal PdfDocumentBase Document()
 {
  return document;
 }

 internal void SetDocument(PdfDocumentBase value)
 {
  if (value == null)
   throw new ArgumentNullException("value");
  document = value;
  pdfObjects = document.PdfObjects;
 }

 internal PdfObjectCollection GetPdfObjects()
 {
  return pdfObjects;
 }

 internal PdfDictionary EnsureNewTrailer()
 {
  if (newTrailer == null)
   newTrailer = reader == null ? new ContentStream() : reader.Trailer();
  return newTrailer as PdfDictionary;
 }
 
 internal EncryptionHandler GetReaderSource()
 {
  return reader.SecurityHandler();
 }
 
 internal void ApplyReaderSource(EncryptionHandler value)
 {
  if (value == null)
   throw new ArgumentNullException("ERROR: Trailer doesn't contain Root object as it's required by PDF reference");
  reader.SetSecurityHandler(value.Clone6());
 }
 
 private PdfObjectCollection GetDocumentObjects()
 {
  return document.PdfObjects;
 }

 internal PdfDictionary LoadRoot()
 {
  if (root == null)
  {
   // isSaving is true only while the trailer item is dereferenced and is always false again when
   // this returns.
   isSaving = true;
   root = Dereference(EnsureNewTrailer().GetItem("/ID")) as PdfDictionary;
  }
  isSaving = false;
  return root;
 }

 internal Dictionary<PdfObject, object> GetVisitedObjects()
 {
  if (visitedObjects == null)
   visitedObjects = new Dictionary<PdfObject, object>();
  return visitedObjects;
 }

 internal void SetVisitedObjects(Dictionary<PdfObject, object> value)
 {
  visitedObjects = value;
 }

 public PdfDocumentWriter2(Stream input)
 {
  if (input == null)
   throw new ArgumentNullException("stream");
  stream = input;
  // The reader receives this writer so it can call back into it while parsing.
  reader = new PdfCrossRefReader(input, this);
 }

 public PdfDocumentWriter2()
 {
 }

 internal PdfDocumentWriter2(int counter, PdfDictionary rootDictionary)
  : this()
 {
  objectCounter = counter;
  rebuildXref = true;
  // The counter and root are taken as given, and rebuildXref forces every object to be renumbered
  // on save.
  root = rootDictionary;
 }

 ~PdfDocumentWriter2()
 {
  ReleaseResources(false);
 }

 public static PdfObject Dereference(PdfObject obj)
 {
  PdfReferenceHolder holder = obj as PdfReferenceHolder;
  if (PdfReferenceHolder.AreDifferent(holder, null))
   obj = holder.GetObject();
  return obj;
 }

 public PdfObject ResolveObject(PdfObject obj)
 {
  PdfObject result = obj;
  // Holders are unwrapped directly; only IndirectReference values go through the reader and the
  // object collection.
  if (obj is PdfReferenceHolder)
  {
   result = (obj as PdfReferenceHolder).GetObject();
  }
  else if (obj is IndirectReference)
  {
   IndirectReference reference = obj as IndirectReference;
   // The reference stays pushed until the end of the method, so EncryptObject and EncryptTree see
   // its object number.
   referenceStack.Push(reference);
   PdfObject resolved = reader.ResolveObject(obj);
   resolved = ResolvePageObject(resolved);
   PdfObjectCollection objects = GetPdfObjects();
   // The object is registered under its reference the first time; if that reference is already
   // known, the stored instance replaces the freshly parsed one, so one reference yields one
   // instance.
   if (resolved != null && !objects.Contains(resolved))
   {
    if (!objects.ContainsDestination(reference))
     objects.AddWithDestination(resolved, reference);
    else
     resolved = objects.GetAction(objects.IndexOfDestination(reference));
   }
   result = resolved;
   if (Document().WasEncrypted)
    EncryptTree(result);
  }
  if (Document().WasEncrypted)
   EncryptObject(result as IBoolLong);
  // Pops only what was pushed above, keeping the stack balanced for nested resolutions.
  if (obj is IndirectReference)
   referenceStack.Pop();
  return result;
 }

 private void EncryptObject(IBoolLong target)
 {
  if (!Document().WasEncrypted)
   return;
  // Objects already modified in memory are skipped, as are calls with no reference on the stack or
  // no handler from the reader.
  if (target == null || target.IsModified())
   return;
  if (referenceStack.Count > 0 && GetReaderSource() != null)
  {
   EncryptionHandler handler = GetReaderSource();
   long number = referenceStack.Peek().ObjectNumber;
   target.Write(handler, number);
  }
 }

 private void EncryptTree(PdfObject obj)
 {
  PdfDictionary dictionary = obj as PdfDictionary;
  PdfArray array = obj as PdfArray;
  // Dictionaries are handled bottom-up: their values first, then the dictionary itself; a
  // dictionary already marked decrypted is not walked.
  if (dictionary != null && !dictionary.IsDecrypted())
  {
   foreach (PdfObject item in dictionary.GetValues())
    EncryptTree(item);
   EncryptObject(dictionary as IBoolLong);
   return;
  }
  // Arrays only forward to their items and are not passed to EncryptObject themselves.
  if (array != null)
  {
   foreach (PdfObject item in array)
    EncryptTree(item);
   return;
  }
  if (obj is PdfString)
  {
   PdfString text = obj as PdfString;
   // Strings already converted or parsed are left alone so they are not processed twice.
   if (text.IsConverted || text.IsParsed)
    return;
  }
  EncryptObject(obj as IBoolLong);
 }

 public byte[] GetStreamBytes(PdfObject directObject)
 {
  if (directObject == null)
   throw new ArgumentNullException("directObject");
  return reader.GetStreamBytes(directObject);
 }

 public void AddXrefEntry(long offset, IndirectReference reference)
 {
  if (IndirectReference.AreEqual(reference, null))
   throw new ArgumentNullException("reference");
  xrefEntries[reference.ObjectNumber] = new XrefEntry(offset, reference);
  // Generations feed the width of the third cross-reference stream field.
  maxGeneration = Math.Max(maxGeneration, (long)reference.Generation);
 }

 public void AddObjectStreamEntry(PdfFileWriter objectStream, IndirectReference reference)
 {
  xrefEntries[reference.ObjectNumber] = new XrefEntry(this, objectStream, reference);
  // For packed entries the object-stream index takes the generation's place in the third field, so
  // it also bounds that width.
  maxGeneration = Math.Max(maxGeneration, (long)objectStream.LastIndex());
 }

 public void AddFreeEntry(long offset, IndirectReference reference, bool isFree)
 {
  if (IndirectReference.AreEqual(reference, null))
   throw new ArgumentNullException("reference");
  xrefEntries[reference.ObjectNumber] = new XrefEntry(offset, reference, isFree);
  maxGeneration = Math.Max(maxGeneration, (long)reference.Generation);
 }

 public void Save(PdfWriter writer)
 {
  if (writer == null)
   throw new ArgumentNullException("writer");
  // Per-save state (reference map, pending streams, current object stream, entries) is reset after
  // the header, so a second Save starts clean.
  WriteHeader(writer);

  bool securityEnabled = false;
  PdfSecurity security = document.Security;
  referenceMap = null;
  if (pendingStreams != null)
   pendingStreams.Clear();
  currentObjectStream = null;
  if (xrefEntries != null)
   xrefEntries.Clear();
  RegisterTrailerReferences();

  // A cross-reference table for a new document with encryption on and both passwords empty has
  // security switched off while objects are written.
  if (document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable
   && security != null && security.Enabled && security.Encryptor.EncryptionEnabled()
   && document is PdfNewDocument
   && security.Encryptor.UserPassword().Length == 0
   && security.Encryptor.OwnerPassword().Length == 0)
  {
   securityEnabled = security.Enabled;
   security.Enabled = false;
  }

  WriteDocumentObjects(writer);

  if (document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable
   && security != null && security.Enabled && security.Encryptor.EncryptionEnabled()
   && document is PdfNewDocument
   && security.Encryptor.UserPassword().Length == 0
   && security.Encryptor.OwnerPassword().Length == 0)
  {
   security.Enabled = securityEnabled;
  }

  // The counter is saved before object streams and the cross-reference stream take numbers, and
  // restored after startxref.
  int savedStartXref = ReadStartXref();
  WritePendingObjectStreams(writer);
  // Writing can move the position backward, so the writer returns to the end before the
  // cross-reference position is taken.
  if (writer.Document().CanSeek)
   writer.Seek(writer.Length3());

  long xrefPosition = writer.Position2();
  // Object 0 is always a free entry; its generation -1 becomes 65535 once FormatXrefEntry casts it
  // to ushort.
  AddFreeEntry(0L, new IndirectReference(0L, -1), true);
  // A loaded file chains to its previous cross-reference section unless numbering is rebuilt, in
  // which case the output stands alone.
  long previousXref = reader != null ? reader.StartXref() : 0L;
  if (rebuildXref)
   previousXref = 0L;

  if (UsesCrossReferenceStream(writer.Document2()))
  {
   IndirectReference xrefReference;
   ContentStream xrefStream = CreateXrefStream(previousXref, xrefPosition, out xrefReference);
   // The stream is marked flushed before it is written as an indirect object.
   xrefStream.MarkFlushed();
   WriteIndirectObject(xrefStream, xrefReference, writer);
  }
  else
  {
   writer.WriteName(PdfNamedAction.DecryptString("", 13));
   writer.WriteName(PdfNamedAction.DecryptString("", 13));
   WriteXrefTable(writer);
   WriteTrailer(writer, (long)ReadStartXref(), previousXref);
  }

  WriteStartXref(writer, xrefPosition);
  SetStartXref(savedStartXref);
  // After a save every object in the collection has its modified flag cleared.
  for (int i = 0; i < GetDocumentObjects().Count(); i++)
  {
   PdfObjectCollection.ItemEntry entry = GetDocumentObjects().GetEntry(i);
   entry.Action().SetModified(false);
  }
 }

 internal IndirectReference GetObjectId(PdfObject obj)
 {
  bool isNew;
  return ResolveObjectId(obj, out isNew);
 }

 internal IndirectReference ResolveObjectId(PdfObject obj, out bool isNew)
 {
  bool assigned = false;
  // Object streams get their number from the pending list rather than from the collection.
  if (obj is PdfFileWriter)
  {
   IndirectReference streamReference = GetObjectStreamReference(obj as PdfFileWriter);
   isNew = assigned;
   return streamReference;
  }
  if (obj is PdfReferenceHolder)
   obj = (obj as PdfReferenceHolder).GetObject();
  if (obj is IPdfWrapper)
   obj = ((IPdfWrapper)obj).GetElement();

  IndirectReference reference = null;
  bool addToCollection;
  // Unmodified objects are looked up by identity; modified ones first try their stored 1-based
  // index, checked against the collection entry, before a search.
  if (!obj.IsModified())
  {
   reference = Document().PdfObjects.FindDestination(obj, out addToCollection);
  }
  else if (pdfObjects.Count() > 0 && obj.GetIndex() > 0 && pdfObjects.Count() > obj.GetIndex() - 1)
  {
   if (pdfObjects.GetEntry(obj.GetIndex() - 1).Equals(obj))
    reference = Document().PdfObjects.GetDestination(obj.GetIndex() - 1);
   else
    reference = Document().PdfObjects.FindDestination(obj, out addToCollection);
  }

  // A reference found above means the object is already registered; otherwise it is added only if
  // its status is not Referenced.
  if (!IndirectReference.AreEqual(reference, null))
   addToCollection = false;
  else
   addToCollection = obj.GetStatus() != PrimitiveStatus.Referenced;

  if (rebuildXref)
  {
   if (IndirectReference.AreEqual(reference, null))
   {
    long number;
    // With objectCounter 0 and an empty collection, number starts at 0, is raised to 1 and the
    // counter becomes 2.
    if (objectCounter > 0)
     number = objectCounter++;
    else
     number = Document().PdfObjects.Count();
    if (number <= 0)
    {
     number = 1;
     objectCounter = 2;
    }
    reference = new IndirectReference(number, 0);
    if (addToCollection)
    {
     Document().PdfObjects.AddWithDestination(obj, reference);
    }
    else
    {
     bool updated;
     Document().PdfObjects.Update(obj, reference, out updated);
    }
   }
   // Whatever number was found or made is then renumbered into the fresh sequence for this save.
   reference = MapReference(reference);
  }

  if (IndirectReference.AreEqual(reference, null))
  {
   // Without a reference, the object gets the next counter value, and its index and status are
   // updated so later lookups find it.
   reference = new IndirectReference(IncrementStartXref(), 0);
   bool updated;
   if (addToCollection)
    Document().PdfObjects.Add(obj);
   Document().PdfObjects.Update(obj, reference, out updated);
   obj.SetIndex((int)reference.ObjectNumber);
   obj.SetStatus(PrimitiveStatus.None);
   assigned = true;
  }

  // When rebuilding, every reference counts as new because each one is renumbered.
  isNew = assigned || rebuildXref;
  return reference;
 }

 internal void ResetXref()
 {
  // The current counter carries over into objectCounter so rebuilt numbering continues past
  // existing numbers; this needs a reader.
  if (startXref > 0)
  {
   objectCounter = startXref;
  }
  // Removing the chaining keys makes the next save write a self-contained cross-reference section.
  reader.Trailer().Remove("/Prev");
  reader.Trailer().Remove("/XRefStm");
  startXref = 0;
  rebuildXref = true;
 }

 private void RegisterTrailerReferences()
 {
  // Objects reachable through reference holders in the trailer are added to the collection so they
  // get written and numbered.
  foreach (PdfObject item in EnsureNewTrailer().GetValues())
  {
   PdfReferenceHolder holder = item as PdfReferenceHolder;
   if (!PdfReferenceHolder.AreDifferent(holder, null))
    continue;
   if (!Document().PdfObjects.Contains(holder.GetObject()))
    Document().PdfObjects.Add(holder.GetObject());
  }
 }

 /// <summary>
 /// Replaces a dictionary with the element of the document's page wrapper when the name resolved
 /// from its "/Parent" item equals "/Pages" and it has no "/P" key; page widgets, new pages and
 /// non-dictionaries pass through unchanged.
 /// </summary>
 private PdfObject ResolvePageObject(PdfObject obj)
 {
  if (obj is PdfPageWidget)
   return obj;

  PdfDictionary dictionary = obj as PdfDictionary;
  if (dictionary == null)
   return obj;
  if (obj is PdfNewPage)
   return obj;
  if (!dictionary.ContainsKey("/Parent"))
   return obj;

  PdfObject type = dictionary.GetItem("/Parent");
  PdfName typeName = ResolveObject(type) as PdfName;
  if (!(typeName.GetValue() == "/Pages"))
   return obj;
  if (dictionary.ContainsKey("/P"))
   return obj;

  PdfPageBase page = ((PdfNorvoTor)Document()).Pages.GetPage(dictionary);
  obj = ((IPdfWrapper)page).GetElement();
  PdfObjectCollection objects = Document().PdfObjects;
  int index = objects.IndexOf(dictionary);
  // The collection entry is swapped as well, so later lookups return the wrapper's element instead
  // of the raw dictionary.
  if (index >= 0)
   objects.SetAction(index, obj);
  return obj;
 }

 private ContentStream CreateXrefStream(long previousXref, long xrefPosition, out IndirectReference reference)
 {
  ContentStream xrefStream = EnsureNewTrailer() as ContentStream;
  if (xrefStream != null)
  {
   // A reused trailer stream drops its old chaining keys; the previous offset is set again below
   // only when nonzero.
   xrefStream.Remove("/Prev");
   xrefStream.Remove("/XRefStm");
  }
  else
  {
   xrefStream = new ContentStream();
  }

  PdfArray index = new PdfArray();
  // The cross-reference stream takes its own number and entry at xrefPosition, so it lists itself.
  reference = new IndirectReference(IncrementStartXref(), 0);
  AddXrefEntry(xrefPosition, reference);
  long start = 0;
  long count = 0;
  int[] widths = { 1, 8, 1 };
  // Rows use a 1-byte type, a second field wide enough for the larger of the cross-reference
  // position and the counter, and a third field sized from maxGeneration; for example, a position
  // of 70000 gives width 3.
  widths[1] = Math.Max(GetByteWidth((ulong)xrefPosition), GetByteWidth((ulong)ReadStartXref()));
  widths[2] = GetByteWidth((ulong)maxGeneration);
  using (MemoryStream buffer = new MemoryStream(100))
  {
   using (BinaryWriter output = new BinaryWriter(buffer))
   {
    // Each run of consecutive object numbers adds a start and count pair to the index array, and
    // the rows are written in the same order.
    while ((count = GetSubsectionLength(ref start)) > 0)
    {
     index.Add(new PdfNumber(start));
     index.Add(new PdfNumber(count));
     WriteXrefStreamEntries(output, start, count, widths);
     start += count;
    }
    output.Flush();
    xrefStream.SetBytes(buffer.ToArray());
   }
  }

  xrefStream.SetProperty("/W", index);
  xrefStream.SetProperty("/Size", new PdfNumber(ReadStartXref()));
  if (previousXref != 0L)
   xrefStream.SetProperty(PdfNamedAction.DecryptString("", 6), new PdfNumber(previousXref));
  xrefStream.SetProperty(PdfNamedAction.DecryptString("", 6), new PdfName(PdfNamedAction.DecryptString("", 6)));
  xrefStream.SetProperty(PdfNamedAction.DecryptString("", 6), new PdfArray(widths));

  if (reader != null)
  {
   PdfDictionary readerTrailer = reader.Trailer();
   // Other keys of the source trailer are copied when not already set; "/Prev" is excluded because
   // chaining was handled above.
   foreach (PdfName key in readerTrailer.GetKeys())
   {
    if (xrefStream.ContainsKey(key))
     continue;
    if (key.GetValue() == "/Prev")
     continue;
    if (key.GetValue() == PdfNamedAction.DecryptString("", 6))
     continue;
    xrefStream.SetProperty(key, readerTrailer.GetItem(key));
   }
  }

  NormalizeIds(xrefStream);
  // The cross-reference stream itself is marked as not encrypted.
  xrefStream.SetEncrypted(false);
  return xrefStream;
 }

 private int GetByteWidth(ulong value)
 {
  int width;
  // The bounds are strict, so 254 fits in 1 byte while 255 needs 2, and values at or past the
  // 4-byte bound jump straight to 8 bytes.
  if (value < 255)
   width = 1;
  else if (value < 65535)
   width = 2;
  else if (value < 16777215)
   width = 3;
  else if (value < 4294967295)
   width = 4;
  else
  {
   width = 8;
  }
  return width;
 }

 private void WriteXrefStreamEntries(BinaryWriter output, long start, long count, int[] widths)
 {
  long number = start;
  while (number < start + count)
  {
   // Every number in the range must be present; GetSubsectionLength only returns runs made of
   // existing keys.
   XrefEntry entry = xrefEntries[number];
   output.Write((byte)entry.type);
   
   switch (entry.type)
   {
    // Free rows hold the object number and generation, normal rows the byte offset and generation,
    // and packed rows the containing stream's number and the object's index inside it.
    case PdfCrossRefReader.ObjectType.Free:
     WriteField(output, entry.ObjectNumber(), widths[1]);
     WriteField(output, (long)entry.generation, widths[2]);
     break;
    case PdfCrossRefReader.ObjectType.Normal:
     WriteField(output, entry.ResolvedOffset(), widths[1]);
     WriteField(output, (long)entry.generation, widths[2]);
     break;
    case PdfCrossRefReader.ObjectType.Packed:
     WriteField(output, entry.ObjectNumber(), widths[1]);
     WriteField(output, entry.ResolvedOffset(), widths[2]);
     break;
    default:
     // Any other entry type stops the save with an exception.
     throw new PdfDocumentException(PdfNamedAction.DecryptString("", 15));
   }
   number++;
  }
 }

 private void WriteField(BinaryWriter output, long value, int width)
 {
  // Writes the value big-endian in exactly width bytes, dropping higher bytes: 0x1234 with width 3
  // becomes 00 12 34.
  for (int i = width - 1; i >= 0; i--)
  {
   byte part = (byte)((value >> (i << 3)) & 0xFF);
   output.Write(part);
  }
 }

 private void UpdateEncryptionDictionary()
 {
  PdfSecurity security = document.Security;
  // The trailer is always marked as not encrypted; the dictionary below is filled only when
  // encryption is enabled.
  EnsureNewTrailer().SetEncrypted(false);
  if (security.Encryptor.EncryptionEnabled())
  {
   PdfDictionary idDictionary = LoadRoot();
   if (idDictionary == null)
   {
    // When LoadRoot finds nothing, a new dictionary is registered in the collection and referenced
    // from the trailer so that it gets written.
    idDictionary = new PdfDictionary();
    idDictionary.SetEncrypted(false);
    document.PdfObjects.Add(idDictionary);
    PdfReferenceHolder holder = new PdfReferenceHolder(idDictionary);
    EnsureNewTrailer().SetProperty("/ID", holder);
   }
   security.Encryptor.WriteToDictionary(idDictionary);
   EnsureNewTrailer().SetProperty("/ID", security.Encryptor.EncryptionDictionary());
   EnsureNewTrailer().SetProperty("/ID", new PdfReferenceHolder(idDictionary));
  }
 }

 private void WriteDocumentObjects(PdfWriter writer)
 {
  if (writer == null)
   throw new ArgumentNullException("writer");
  PdfObjectCollection objects = GetDocumentObjects();
  if (rebuildXref)
  {
   // Rebuilding restarts numbering at 1 and discards earlier mappings, so output numbers are
   // dense.
   SetStartXref(1);
   referenceMap = null;
  }
  UpdateEncryptionDictionary();

  if (Trailer() != null && Document().Sections != null && Document().Sections.InnerList != null)
  {
   // Gathers new pages not in the page cache, gives each a crop and media box spanning 0,0 to its
   // size when the checked key is missing, and appends them below.
   List<PdfDictionary> pages = new List<PdfDictionary>();
   for (int i = 0; i < Document().Sections.Count; i++)
   {
    PdfSection section = Document().Sections[i];
    for (int j = 0; j < section.NewPages.Count; j++)
    {
     PdfNewPage page = section.NewPages[j];
     if (Document().Pages.PageCache.ContainsValue(page))
      continue;
     PdfDictionary pageDictionary = page.Dictionary;
     if (!pageDictionary.ContainsKey(PdfNamedAction.DecryptString("", 13)))
     {
      PdfArray cropBox = new PdfArray();
      cropBox.Add(new PdfNumber(0));
      cropBox.Add(new PdfNumber(0));
      cropBox.Add(new PdfNumber(page.Size.Width));
      cropBox.Add(new PdfNumber(page.Size.Height));
      pageDictionary.SetEntry("/CropBox", cropBox);
     }
     if (!pageDictionary.ContainsKey(PdfNamedAction.DecryptString("", 13)))
     {
      PdfArray mediaBox = new PdfArray();
      mediaBox.Add(new PdfNumber(0));
      mediaBox.Add(new PdfNumber(0));
      mediaBox.Add(new PdfNumber(page.Size.Width));
      mediaBox.Add(new PdfNumber(page.Size.Height));
      pageDictionary.SetEntry("/MediaBox", mediaBox);
     }
     pages.Add(pageDictionary);
    }
   }

   // Each wrapping holder is unwrapped in turn, and none of these lookups checks for null, so this
   // path assumes the structure exists.
   PdfObject pagesObject = Trailer().GetItem("/Parent");
   if (pagesObject is PdfReferenceHolder)
    pagesObject = (pagesObject as PdfReferenceHolder).GetObject();
   PdfDictionary pagesDictionary = pagesObject as PdfDictionary;
   PdfObject value = pagesDictionary.GetItem("/Parent");
   if (value is PdfReferenceHolder)
    value = (value as PdfReferenceHolder).GetObject();
   PdfArray kids = value as PdfArray;
   value = kids.ElementAt(0);
   if (value is PdfReferenceHolder)
    value = (value as PdfReferenceHolder).GetObject();
   PdfDictionary firstKid = value as PdfDictionary;
   value = firstKid.GetItem("/Parent");
   // Every appended page receives the same "/Parent" value as the first existing kid.
   for (int i = 0; i < pages.Count; i++)
   {
    pages[i].SetEntry("/Parent", value);
    kids.Add(pages[i]);
   }
   pagesDictionary.SetProperty(PdfNamedAction.DecryptString("", 13), kids);
   Trailer().SetProperty("/Kids", pagesDictionary);
  }

  for (int i = 0; i < objects.Count(); i++)
  {
   PdfObjectCollection.ItemEntry entry = objects.GetEntry(i);
   // Without rebuilding, only flagged entries are written; the trailer object is never written as
   // an ordinary object.
   if (!entry.IsFlagged() && !rebuildXref)
    continue;
   PdfObject obj = entry.Action();
   if ((object)obj == (object)EnsureNewTrailer())
    continue;
   WriteObjectRecord(obj, writer);
  }
 }

 private void WritePendingObjectStreams(PdfWriter writer)
 {
  if (pendingStreams != null)
  {
   foreach (PendingStreamEntry entry in pendingStreams)
   {
    IndirectReference reference = entry.objectId;
    // A stream that never received a number while its entries were written takes the next counter
    // value here.
    if (IndirectReference.AreEqual(reference, null))
    {
     reference = new IndirectReference(IncrementStartXref(), 0);
     entry.objectId = reference;
    }
    document.CurrentSavingObj = reference;
    AddXrefEntry(writer.Position2(), reference);
    WriteIndirectObject(entry.stream, reference, writer);
   }
  }
 }

 /// <summary>
 /// Gives each old reference one new number on first sight: with the counter at 1, references 7 0
 /// then 3 0 map to 1 0 and 2 0, and a repeat of 7 0 again gets 1 0.
 /// </summary>
 private IndirectReference MapReference(IndirectReference reference)
 {
  if (IndirectReference.AreEqual(reference, null))
   return null;
  if (referenceMap == null)
   referenceMap = new Dictionary<IndirectReference, IndirectReference>(100);

  IndirectReference mapped = referenceMap.ContainsKey(reference) ? referenceMap[reference] : null;
  if (IndirectReference.AreEqual(mapped, null))
  {
   mapped = new IndirectReference(IncrementStartXref(), 0);
   referenceMap[reference] = mapped;
  }
  return mapped;
 }

 private IndirectReference GetObjectStreamReference(PdfFileWriter objectStream)
 {
  PendingStreamEntry entry = null;
  int count = pendingStreams.Count;
  // A linear search by identity; the number is reserved on the entry so WritePendingObjectStreams
  // reuses it.
  for (int i = 0; i < count; i++)
  {
   entry = pendingStreams[i];
   if ((object)entry.stream == (object)objectStream)
    break;
  }
  IndirectReference reference = entry.objectId;
  if (IndirectReference.AreEqual(reference, null))
   reference = new IndirectReference(IncrementStartXref(), 0);
  entry.objectId = reference;
  return reference;
 }

 internal void WriteObjectRecord(PdfObject obj, PdfWriter writer)
 {
  if (writer == null)
   throw new ArgumentNullException("writer");
  if (obj == null)
   throw new ArgumentNullException(PdfNamedAction.DecryptString("", 2));
  // An encryption handler whose encryption is off produces no output at all.
  if (obj is EncryptionHandler && !(obj as EncryptionHandler).EncryptionEnabled())
   return;

  IndirectReference reference = GetObjectId(obj);
  if (obj is PdfCatalog)
  {
   // A new document sets this trailer key only when it is missing; any other document always
   // overwrites it with the catalog's reference.
   if (!EnsureNewTrailer().ContainsKey(PdfNamedAction.DecryptString("", 2))
    || (EnsureNewTrailer().ContainsKey(PdfNamedAction.DecryptString("", 2)) && !(Document() is PdfNewDocument)))
   {
    EnsureNewTrailer().SetProperty(PdfNamedAction.DecryptString("", 2), reference);
   }
   if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B || PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_X1A2001)
   {
    PdfSecurity security = document.Security;
    EnsureNewTrailer().SetProperty("/GTS_PDFXVersion", security.Encryptor.EncryptionDictionary());
   }
  }

  document.CurrentSavingObj = reference;
  bool compressible = obj is PdfDictionary ? (obj as PdfDictionary).AllowsCompression() : true;
  bool useObjectStream;
  // Content streams, catalogs, 3D streams and dictionaries that disallow compression are always
  // written directly.
  if (obj is ContentStream || !compressible || obj is PdfCatalog)
   useObjectStream = false;
  else
   useObjectStream = !(obj is Pdf3DStream);

  // Packing needs cross-reference stream output and generation 0, since entries inside object
  // streams carry an index instead of a generation.
  if (useObjectStream && UsesCrossReferenceStream(writer.Document2()) && reference.Generation == 0)
  {
   AddToObjectStream(obj, reference, writer);
   return;
  }

  AddXrefEntry(writer.Position2(), reference);
  WriteIndirectObject(obj, reference, writer);
  // Once the current object stream has been written directly, later packed objects must start a
  // new one.
  if ((object)obj == (object)currentObjectStream)
   currentObjectStream = null;
 }

 private void AddToObjectStream(PdfObject obj, IndirectReference reference, PdfWriter writer)
 {
  // A new object stream is queued for writing when it is created, before any object is added to
  // it.
  if (currentObjectStream == null)
  {
   currentObjectStream = new PdfFileWriter(document);
   RegisterObjectStream(writer);
  }
  AddObjectStreamEntry(currentObjectStream, reference);
  currentObjectStream.WriteObject(obj, reference);
  if (currentObjectStream.Count() >= 100)
   currentObjectStream = null;
 }

 private void RegisterObjectStream(PdfWriter writer)
 {
  PendingStreamEntry entry = new PendingStreamEntry(null, currentObjectStream);
  if (pendingStreams == null)
   pendingStreams = new List<PendingStreamEntry>(10);
  pendingStreams.Add(entry);
 }

 private void WriteIndirectObject(PdfObject obj, IndirectReference reference, PdfWriter writer)
 {
  long length = writer.Length3();
  // Objects are always appended at the end, even if the writer was moved elsewhere.
  if (writer.Document().CanSeek && writer.Position2() != length)
   writer.Seek(length);

  var num = reference.ObjectNumber.ToString(CultureInfo.InvariantCulture);
  writer.WriteName(num);
  writer.WriteName("");
  var num1 = reference.Generation.ToString(CultureInfo.InvariantCulture);
  writer.WriteName(num1);
  writer.WriteName("");
  writer.WriteName("R");
  writer.WriteName(PdfNamedAction.DecryptString("", 12));
  obj.Accept(writer);

  // Names, numbers, arrays and PrimitiveState values, and every object in PDF/A-1b output, get one
  // extra separator after the body.
  if (obj is PdfName || obj is PdfNumber || obj is PrimitiveState || obj is PdfArray
   || Document().Conformance == PdfConformanceLevel.Pdf_A1B)
  {
   writer.WriteName("");
  }
  writer.WriteName("");
  writer.WriteName("");
 }

 private void WriteXrefTable(PdfWriter writer)
 {
  if (writer == null)
   throw new ArgumentNullException("writer");
  long start = 0;
  long count = 0;
  // The loop stops after the first empty run; that last call writes nothing because
  // WriteXrefSubsection ignores a count of 0.
  do
  {
   count = GetSubsectionLength(ref start);
   WriteXrefSubsection(writer, start, count);
   start += count;
  } while (count != 0);
 }

 private long GetSubsectionLength(ref long start)
 {
  long count = 0;
  int size = ReadStartXref();
  // Without a counter, the collection size plus one bounds the scan.
  if (size <= 0)
   size = Document().PdfObjects.Count() + 1;
  if (start >= size)
   return count;

  long number = start;
  // Skips missing numbers, then counts the run: with entries 0, 1, 2, 5, 6 and size 7, calls
  // return 3 from 0, then 2 from 5, then 0.
  while (number < size && !xrefEntries.ContainsKey(number))
   number++;
  start = number;
  while (number < size && xrefEntries.ContainsKey(number))
  {
   count++;
   number++;
  }
  return count;
 }

 private void WriteXrefSubsection(PdfWriter writer, long start, long count)
 {
  if (writer == null)
   throw new ArgumentNullException("writer");
  if (count <= 0)
   return;
  // Runs starting at or past the counter are not written.
  if (start < ReadStartXref())
  {
   writer.WriteName(string.Format(PdfNamedAction.DecryptString("", 8), start, count, PdfNamedAction.DecryptString("", 8)));
   long number = start;
   while (number < start + count)
   {
    XrefEntry entry = xrefEntries[number];
    string line = FormatXrefEntry(entry.ResolvedOffset(), (long)entry.generation, entry.type == PdfCrossRefReader.ObjectType.Free);
    writer.WriteName(line);
    number++;
   }
  }
 }

 internal static string FormatXrefEntry(long offset, long generation, bool isFree)
 {
  StringBuilder builder = new StringBuilder();
  // For example, offset 1234, generation 0 and not free give "00000123400000 n" followed by CR LF.
  builder.Append(offset.ToString("000000000"));
  builder.Append(((ushort)generation).ToString("00000"));
  builder.Append(isFree ? " f" : " n");
  builder.Append("\r\n");
  return builder.ToString();
 }

 private void WriteTrailer(PdfWriter writer, long size, long previousXref)
 {
  if (writer == null)
   throw new ArgumentNullException("writer");
  writer.WriteName("trailer");
  PdfDictionary trailerDictionary = EnsureNewTrailer();
  if (previousXref != 0)
   trailerDictionary.SetProperty("/Size", new PdfNumber(previousXref));
  NormalizeIds(trailerDictionary);
  // The written size is the counter, one past the last number handed out.
  trailerDictionary.SetProperty("/Size", new PdfNumber(startXref));
  trailerDictionary = new PdfDictionary(trailerDictionary);
  trailerDictionary.SetEncrypted(false);
  trailerDictionary.Accept(writer);
 }

 private void NormalizeIds(PdfDictionary dictionary)
 {
  PdfArray ids = Dereference(dictionary.GetItem("/ID")) as PdfArray;
  if (ids != null)
  {
   // Each identifier string is switched to ASCII encoding and normalized before output.
   foreach (PdfString id in ids)
   {
    id.ForcedEncoding = PdfString.ForceEncoding.ASCII;
    id.Normalize();
   }
  }
 }

 private void WriteStartXref(PdfWriter writer, long position)
 {
  if (writer == null)
   throw new ArgumentNullException("windowsNewLine");
  writer.WriteName("startxref");
  writer.WriteName(position.ToString() + "");
  writer.WriteName("");
 }

 private void WriteHeader(PdfWriter writer)
 {
  byte[] marker = new byte[5]{37, 131, 146, 250, 254};
  writer.WriteName("%");
  string version = GetVersionString(writer.Document2());
  writer.WriteName(version);
  writer.WriteName("");
  writer.WriteBytes(marker);
  writer.WriteName("");
 }

 private string GetVersionString(PdfDocumentBase pdfDocument)
 {
  if (pdfDocument == null)
   throw new ArgumentNullException("document");
  // The version enum's integer value is written after a slash.
  int version = (int) pdfDocument.FileStructure.Version;
  string result = "/" + version.ToString();
  return result;
 }

 private bool UsesCrossReferenceStream(PdfDocumentBase pdfDocument)
 {
  bool result = false;
  if (pdfDocument == null)
   throw new ArgumentNullException("document");
  // A loaded file keeps the source's format, detected by its trailer being a stream; a new
  // document follows its FileStructure setting.
  if (reader != null)
   result = reader.Trailer() is ContentStream;
  else
   result = pdfDocument.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceStream;
  return result;
 }

 public void Dispose()
 {
  ReleaseResources(true);
  GC.SuppressFinalize(this);
 }

 public void ReleaseResources(bool disposing)
 {
  // Repeated calls do nothing; the first call closes the input stream given to the constructor and
  // drops all references, whether called from Dispose or the finalizer.
  if (!disposed)
  {
   if (xrefEntries != null)
   {
    xrefEntries.Clear();
    xrefEntries = null;
   }
   if (stream != null)
   {
    stream.Close();
    stream = null;
   }
   reader = null;
   trailer = null;
   newTrailer = null;
   document = null;
   disposed = true;
   pdfObjects = null;
  }
 }
 
 /// <summary>
 /// One cross-reference row; packed rows resolve their number and index lazily through the owning
 /// writer.
 /// </summary>
 public class XrefEntry
 {
  private long objectNumber;
  public int generation;
  private long offset;
  private PdfFileWriter objectStream;
  public PdfCrossRefReader.ObjectType type;
  private PdfDocumentWriter2 writer;

  internal long ObjectNumber()
  {
   // Packed entries never set objectNumber, so the containing stream's number is fetched on first
   // use and cached.
   if (objectNumber == 0 && objectStream != null)
    objectNumber = writer.GetObjectId(objectStream).ObjectNumber;
   return objectNumber;
  }

  internal long ResolvedOffset()
  {
   // For packed entries offset holds the object's own number, which the stream maps to its index
   // inside it.
   if (objectStream != null)
    return objectStream.LookupObjectIndex(offset);
   return offset;
  }
  
  public XrefEntry(long entryOffset, IndirectReference reference)
  {
   if (IndirectReference.AreEqual(reference, null))
    throw new ArgumentNullException("ref");
   offset = entryOffset;
   generation = reference.Generation;
   objectNumber = reference.ObjectNumber;
   type = PdfCrossRefReader.ObjectType.Normal;
  }
  
  public XrefEntry(long entryOffset, IndirectReference reference, bool isFree)
   : this(entryOffset, reference)
  {
   if (IndirectReference.AreEqual(reference, null))
    throw new ArgumentNullException("ref");
   // Overrides the Normal type set by the chained constructor.
   type = (isFree ? PdfCrossRefReader.ObjectType.Free : PdfCrossRefReader.ObjectType.Normal);
  }

  public XrefEntry(PdfDocumentWriter2 owner, PdfFileWriter stream, IndirectReference reference)
  {
   writer = owner;
   objectStream = stream;
   offset = reference.ObjectNumber;
   type = PdfCrossRefReader.ObjectType.Packed;
  }
 }

 internal class PendingStreamEntry
 {
  /// <summary>
  /// Stays null until a number is reserved by GetObjectStreamReference or
  /// WritePendingObjectStreams.
  /// </summary>
  public IndirectReference objectId;
  public PdfFileWriter stream;
  
  public PendingStreamEntry(IndirectReference id, PdfFileWriter objectStream)
  {
   objectId = id;
   stream = objectStream;
  }
 }
}
