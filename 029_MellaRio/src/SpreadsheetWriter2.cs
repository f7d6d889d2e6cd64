/*
 * Serializes a workbook into a compound document and writes that document to a caller's stream.
 * The constructor fixes the sheet count and creates one SheetWriter per non-chart sheet.
 * SaveDataToStream drives the save: saveDataToStream renders the sheets, writes the binary
 * workbook stream, and adds side streams for XML, pivot caches, property sets, templates and
 * embedded objects. It then applies at most one encryption pass. After the document is saved,
 * restoreState removes the entries it added and rolls back shape IDs and drawing-group blocks, so
 * the workbook's in-memory document and shapes can be saved again.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;
using System.Text;
using System.Xml;

internal class SpreadsheetWriter2
{
  /// <summary>
  /// Workbook being written; Table is the sheet context obtained from it through Sheets().
  /// </summary>
  private Workbook2 Tables;
  private WorkbookContext Table;
  /// <summary>
  /// Shared by every SheetWriter and the SheetSerializer; its BasePath decides whether the workbook
  /// stream goes to memory or to a file.
  /// </summary>
  private StoragePathBuilder fFormatIndexes;
  /// <summary>
  /// One entry per sheet, indexed like the sheets; chart sheets leave a null slot, and each
  /// non-chart entry is set to null once its sheet is written.
  /// </summary>
  private SheetWriter[] sheetsShapes;
  /// <summary>
  /// Fixed at construction; every loop in the class runs to this count, so sheets added after
  /// construction are not written.
  /// </summary>
  private readonly int wSheetCount;
  /// <summary>
  /// Snapshot of the drawing group's block table taken before prepareShapes grows it, and copied
  /// back by restoreState; it stays null when there is no drawing group.
  /// </summary>
  private BlockTable sheetsGraphicsLen;
  /// <summary>
  /// Per-sheet record of what prepareShapes changed: Offset is the number of shape IDs added, and
  /// Settings is a copy of the sheet's format cursor before changes.
  /// </summary>
  private RecordContext[] shapeElementsStore;

  public SpreadsheetWriter2(Workbook2 table)
  {
    this.Tables = table;
    this.Table = table.Sheets();
    this.Table.rgn();
    this.Table.rgo();
    this.fFormatIndexes = new StoragePathBuilder(table);
    this.wSheetCount = this.Table.Count;
    // Sized to the full sheet count so indexes match rgm(i), even though chart slots stay empty.
    this.sheetsShapes = new SheetWriter[this.wSheetCount];
    for (int i = 0; i < this.wSheetCount; i++)
    {
      Worksheet2 sheet = this.Table.rgm(i);
      if (sheet.PrintMode() == BoundSheetType.Chart)
        continue;
      this.sheetsShapes[i] = new SheetWriter(this.fFormatIndexes, i);
    }
  }

  internal void SaveDataToStream(Stream stream)
  {
    // Without a base path the workbook stream is built in memory; with one it goes to a file,
    // which is deleted after the document is saved.
    if (this.fFormatIndexes.BasePath == null)
    {
      MemoryStream memoryStream = new MemoryStream();
      this.saveDataToStream(memoryStream);
      // The compound document is saved before restoreState, because restoreState removes the
      // entries that this output must still contain.
      this.Table.rfv().Save(stream);
      this.restoreState();
      memoryStream.Close();
      return;
    }
    // File.Create overwrites any file already at this path.
    string filepath = this.fFormatIndexes.BasePath + RecordTableEnumerator.b("", 12);
    using (FileStream fileStream = File.Create(filepath))
    {
      this.saveDataToStream(fileStream);
      this.Table.rfv().Save(stream);
      this.restoreState();
    }
    // Runs after the using block, so the file handle is closed before the file is deleted.
    File.Delete(filepath);
  }

  private void saveDataToStream(Stream stream)
  {
    BinaryStreamWriter writer = new BinaryStreamWriter(stream);
    for (int index = 0; index < this.wSheetCount; ++index)
      this.Table.rgm(index).Render();
    // A compound document is created only when none exists; in that case, a stream from rfw() is
    // parsed and nested as a container, and the HasVbaProject flag is set.
    if (this.Table.rfv() == null)
    {
      this.Table.rfo(new CompoundDocument2(WorkbookContext.rdw));
      Stream source = this.Table.rfw();
      if (source != null)
      {
        CompoundDocument2 document = new CompoundDocument2(source);
        this.Table.SetHasVbaProject(true);
        this.Table.rfv().Root().AddContainer(RecordTableEnumerator.b("", 5), document.Root());
      }
    }
    // The workbook records are written first, and the stream holding them is then added to the
    // document root.
    this.saveContentToStream(writer);
    this.Table.rfv().Root().Add(RecordTableEnumerator.b("", 5), stream);
    // This XML part is generated only when rhy() has entries and the document has no such stream;
    // aqde is cleared before it is written.
    if (this.Table.rhy().Count > 0 && this.Table.rfv().Root().FindStream(RecordTableEnumerator.b("", 5)) == null)
    {
      MemoryStream xmlStream = new MemoryStream();
      XmlTextWriter xmlWriter = new XmlTextWriter(xmlStream, Encoding.UTF8);
      this.Table.rhy().aqde = "";
      SheetXmlWriter11 sheetXmlWriter = new SheetXmlWriter11(this.Table.rgl());
      sheetXmlWriter.WriteWorkbook(xmlWriter);
      xmlWriter.Flush();
      this.Table.rfv().Root().Put(RecordTableEnumerator.b("", 5), xmlStream);
    }
    if (this.Table.riv() != null)
    {
      ReferenceCollection pivotCaches = this.Table.riv();
      if (pivotCaches.Count > 0)
      {
        StreamStore cacheStore = this.Table.rfv().Root().FindContainer(RecordTableEnumerator.b("", 5));
        if (cacheStore == null)
        {
          cacheStore = new StreamStore(new Guid(RecordTableEnumerator.b("", 5)));
          this.Table.rfv().Root().AddContainer(RecordTableEnumerator.b("", 5), cacheStore);
        }
        // Each cache is written to its own memory stream and named by its SourceId; if a name is
        // already present, that entry is kept and the new stream is dropped.
        foreach (PivotCache2 pivotCache in pivotCaches)
        {
          MemoryStream cacheStream = new MemoryStream();
          pivotCache.WriteCacheStream(cacheStream);
          string name = ValueConverter2.IntegerToTrimmedString(pivotCache.SourceId);
          if (!cacheStore.Contains(name))
            cacheStore.Put(name, cacheStream);
        }
      }
    }
    // At most one pass runs, in this order: rgp(), then rgq(), then a non-empty password from
    // xjp(). The rgq() cipher is cleared through rfo once it has been used.
    if (this.Table.rgp() != null)
    {
      this.encryptStreams(stream, this.Table.rfv(), this.Table.rgp());
    }
    else if (this.Table.rgq() != null)
    {
      this.encryptStreams(stream, this.Table.rfv(), this.Table.rgq());
      this.Table.rfo((PasswordCipher) null);
    }
    else if (this.Tables.Document().xjp() != null && this.Tables.Document().xjp() != "")
    {
      XorObfuscator obfuscator = new XorObfuscator(this.Tables.Document().xjp());
      this.encryptStreams(stream, this.Table.rfv(), obfuscator);
    }
    // Property-set streams are written when either rhz() or rib() is present.
    if (this.Table.rhz() != null || this.Table.rib() != null)
    {
      PropertySetWriter propertyWriter = new PropertySetWriter();
      propertyWriter.CreateStreams(this.Table.ria(), this.Table.ric(), this.Table.rfv().Root());
    }
    // When xjs() is false, the stream is removed; when true and the stream is absent, two streams
    // are copied from the bundled template workbook.
    if (!this.Table.rgl().Document().xjs())
    {
      this.Table.rfv().Root().Remove(RecordTableEnumerator.b("", 5));
    }
    else if (this.Table.rfv().Root().FindStream(RecordTableEnumerator.b("", 5)) == null)
    {
      MemoryStream templateStream = new MemoryStream(ResourceLoader.LoadFirstTemplate());
      Workbook2 template = new Workbook2(templateStream);
      MemoryStream part = template.Sheets().rfv().Root().FindStream(RecordTableEnumerator.b("", 5));
      this.Table.rfv().Root()[RecordTableEnumerator.b("", 5)] = part;
      part = template.Sheets().rfv().Root().FindStream(RecordTableEnumerator.b("", 5));
      this.Table.rfv().Root()[RecordTableEnumerator.b("", 5)] = part;
    }
    for (int sheetIndex = 0; sheetIndex < this.wSheetCount; ++sheetIndex)
    {
      Worksheet2 sheet = this.Table.rgm(sheetIndex);
      // Only sheets with jwm() set, a jwl() list that is not fully valid and at least one item go
      // on to write embedded-object storages.
      if (sheet.jwm() == null || sheet.jwl().AllItemsValid() || sheet.jwl().Count <= 0)
        continue;
      if (this.Table.rfv().Root().FindStream(RecordTableEnumerator.b("", 5)) == null)
      {
        byte[] templateBytes = ResourceLoader.LoadThirdTemplate();
        MemoryStream templatePart = new MemoryStream();
        templatePart.Write(templateBytes, 0, templateBytes.Length);
        this.Table.rfv().Root().Put(RecordTableEnumerator.b("", 5), templatePart);
      }
      for (int objectIndex = 0; objectIndex < sheet.jwl().Count; ++objectIndex)
      {
        EmbeddedObject embedded = sheet.jwl().GetItem(objectIndex);
        // Objects reporting IsModified() are skipped here, and restoreState applies the same test
        // when it removes storages.
        if (embedded.IsModified())
          continue;
        // Each storage is named by a fixed prefix plus the object ID, and restoreState rebuilds
        // the same name to remove it.
        string storageName = RecordTableEnumerator.b("", 5) + ValueConverter2.IntegerToWideString(embedded.GetObjectId());
        if (embedded.IsSupportedExtension())
        {
          StreamStore store = new StreamStore(embedded.GetClassId());
          MemoryStream payload = new MemoryStream(embedded.Payload());
          store.Put(RecordTableEnumerator.b("", 5), payload);
          this.Table.rfv().Root().AddContainer(storageName, store);
        }
        else if (embedded.IsLinked())
        {
          Guid classId = embedded.GetClassId();
          // Linked objects with no class ID take one mapped from their state.
          if (classId == Guid.Empty)
            classId = EmbeddedObject.GetClassIdForState(embedded.GetState());
          StreamStore store = new StreamStore(classId);
          MemoryStream packageStream = new MemoryStream(embedded.BuildPackageBytes());
          store.Put(RecordTableEnumerator.b("", 5), packageStream);
          this.Table.rfv().Root().AddContainer(storageName, store);
        }
        else if (!SpreadsheetUtilities.IsOleCompoundFile(embedded.Payload()))
        {
          StreamStore store = new StreamStore(embedded.GetClassId());
          MemoryStream payload = new MemoryStream(embedded.Payload());
          store.Put(RecordTableEnumerator.b("", 5), payload);
          this.Table.rfv().Root().AddContainer(storageName, store);
        }
        else
        {
          MemoryStream payload = new MemoryStream(embedded.Payload());
          CompoundDocument2 document = new CompoundDocument2(payload);
          StreamStore store = document.Root();
          // For a compound-file payload with no root class ID, the state is resolved from the
          // document if it is unknown, a class ID is derived from the state if none is set, and
          // the root takes that class ID.
          if (store.ContainerId == Guid.Empty)
          {
            if (embedded.GetState() == EmbedState.Unknown)
              embedded.SetState(SpreadsheetUtilities.ResolvePropertyKind(document));
            if (embedded.GetState() != EmbedState.Unknown && embedded.GetClassId() == Guid.Empty)
              embedded.SetClassId(SpreadsheetUtilities.GetGuidForKind(embedded.GetState()));
            store.ContainerId = embedded.GetClassId();
          }
          // A Package payload that lacks the expected inner container is nested one level down
          // inside a new storage.
          if (embedded.GetState() == EmbedState.Package && store.FindContainer(RecordTableEnumerator.b("", 5)) == null)
          {
            StreamStore wrapper = new StreamStore(embedded.GetClassId());
            wrapper.AddContainer(RecordTableEnumerator.b("", 5), store);
            store = wrapper;
          }
          this.Table.rfv().Root().AddContainer(storageName, store);
        }
      }
    }
  }

  private void saveContentToStream(BinaryStreamWriter writer)
  {
    // Both preparation steps must run before the records are serialized, because prepareShapes
    // changes shape IDs and cursor ranges that the writers read.
    this.prepareFormulas();
    this.prepareShapes();
    writer.GetPosition();
    int[] offsets = new int[this.wSheetCount];
    // WriteSheetRecords fills offsets with the position of each sheet's placeholder field; the
    // loop below patches those fields.
    new SheetSerializer(this.Tables, this.fFormatIndexes).WriteSheetRecords(writer, offsets);
    // An index from rgt() at or past the sheet count triggers rfj(0) before the sheet is looked
    // up.
    if (this.Table.rgt() >= this.wSheetCount)
      this.Table.rfj(0);
    Worksheet2 activeSheet = this.Table.rgm(this.Table.rgt());
    activeSheet.SetMerged(true);
    for (int index = 0; index < this.wSheetCount; ++index)
    {
      this.fFormatIndexes.Resolver.Source.CheckEncryption();
      // Writes each sheet's start position as a 32-bit value into its placeholder, then returns to
      // the end to write the sheet. For example, a sheet starting at 5000 with its placeholder at
      // 120 writes 5000 at 120.
      long position = writer.GetPosition();
      writer.SetPosition(offsets[index]);
      writer.Write((uint) position);
      writer.SetPosition(position);
      Worksheet2 sheet = this.Table.rgm(index);
      if (sheet.PrintMode() != BoundSheetType.Chart)
      {
        CacheWriter cacheWriter = new CacheWriter(sheet, this.sheetsShapes[index]);
        cacheWriter.WriteFile(writer);
        // Releases the writer once its sheet is written; this slot is not used again in this save.
        this.sheetsShapes[index] = null;
      }
      else
      {
        SheetRecordWriter2 recordWriter = new SheetRecordWriter2(this.Table, index, sheet.Children(), writer);
        recordWriter.WriteWorksheet(sheet.Children().ajws(0));
      }
    }
  }

  private void prepareFormulas()
  {
    for (int index = 0; index < this.wSheetCount; ++index)
    {
      Worksheet2 sheet = this.Table.rgm(index);
      if (sheet.Rows2() == null || sheet.Rows2().Count == 0)
        continue;
      // Each shared formula's range bounds are read through GetRangeBounds.
      foreach (SharedFormula formula in sheet.Rows2())
      {
        int first;
        int last;
        formula.GetRangeBounds(out first, out last);
      }
    }
  }

  private void prepareShapes()
  {
    if (this.Table.FindSheetDrawingGroup() != null)
    {
      // Snapshots the drawing group's block table so restoreState can undo ExtendBlock and
      // ResizeBlock.
      this.sheetsGraphicsLen = new BlockTable(this.Table.SheetDrawingGroup());
      this.sheetsGraphicsLen.CopyFrom(this.Table.SheetDrawingGroup().Resolver());
    }
    this.shapeElementsStore = new RecordContext[this.wSheetCount];
    for (int index = 0; index < this.wSheetCount; ++index)
    {
      Worksheet2 sheet = this.Table.rgm(index);
      this.shapeElementsStore[index] = new RecordContext();
      if (sheet.CurrentSorting() != null)
      {
        this.shapeElementsStore[index].Settings = new ColumnCursor(0);
        this.shapeElementsStore[index].Settings.CopyFrom(sheet.Sorting().Writer.FormatInfo());
      }
      int filterCount = sheet.FilterCount();
      // total counts the extra shape IDs this sheet needs. For example, 3 filters, an overlap and
      // scanners with 2 and 0 names give 3 + 1 + 2 = 6.
      int rowCount = sheet.Rows2().HasOverlap ? 1 : 0;
      int nameCount = 0;
      if (sheet.Colors != null && sheet.Colors.Count > 0)
      {
        foreach (CellRangeScanner scanner in sheet.Colors)
        {
          RecordList2 names = scanner.Names();
          nameCount += names.Count();
        }
      }
      int total = filterCount + rowCount + nameCount;
      // Sheets needing no extra shapes keep an empty context with Offset 0, which leaves NextId
      // unchanged when it is rolled back.
      if (total == 0)
        continue;
      this.shapeElementsStore[index].Offset = total;
      if (sheet.CurrentSorting() != null)
      {
        int end = this.Table.SheetDrawingGroup().Resolver().ExtendBlock(sheet.Sorting().Writer.FormatInfo().Column, total);
        if (end != -1)
          sheet.Sorting().Writer.FormatInfo().End = end;
      }
      if (sheet.FilterCount() != 0)
      {
        SharedString filterShape = new SharedString(sheet.Sorting(), sheet.Filters());
        sheet.Sorting().trq(filterShape);
        int filters = sheet.FilterCount();
        ShapeCollection shapes = sheet.Sorting();
        // One filter shape is added through trq, and NextId, both cursor bounds and the block are
        // advanced by the other filters − 1. With 3 filters, each is advanced by 2.
        shapes.NextId = shapes.NextId + (filters - 1);
        ColumnCursor endCursor = sheet.Sorting().Writer.FormatInfo();
        endCursor.End = endCursor.End + (filters - 1);
        ColumnCursor startCursor = sheet.Sorting().Writer.FormatInfo();
        startCursor.Start = startCursor.Start + (filters - 1);
        this.Table.SheetDrawingGroup().Resolver().ResizeBlock(sheet.Sorting().Writer.FormatInfo().Column, filters - 1);
      }
      if (sheet.Rows2().HasOverlap)
      {
        SharedString rowsShape = new SharedString(sheet.Sorting(), sheet.Rows2());
        sheet.Sorting().trq(rowsShape);
        // The new shape's ZOrder is stored on the rows so that later writing can refer to it.
        sheet.Rows2().CachedIndex = rowsShape.ZOrder;
      }
      if (sheet.Colors != null && sheet.Colors.Count > 0)
      {
        foreach (CellRangeScanner scanner in sheet.Colors)
        {
          RecordList2 names = scanner.Names();
          // Scanners without names add no shape; the others are advanced by names − 1, like
          // filters.
          if (names.Count() == 0)
            continue;
          SharedString scannerShape = new SharedString(sheet.Sorting(), scanner);
          sheet.Sorting().trq(scannerShape);
          names.tag = scannerShape.ZOrder;
          ShapeCollection shapes = sheet.Sorting();
          shapes.NextId = shapes.NextId + (names.Count() - 1);
          ColumnCursor endCursor = sheet.Sorting().Writer.FormatInfo();
          endCursor.End = endCursor.End + (names.Count() - 1);
          ColumnCursor startCursor = sheet.Sorting().Writer.FormatInfo();
          startCursor.Start = startCursor.Start + (names.Count() - 1);
          this.Table.SheetDrawingGroup().Resolver().ResizeBlock(sheet.Sorting().Writer.FormatInfo().Column, names.Count() - 1);
        }
      }
    }
  }

  private void restoreState()
  {
    // Removes the entries saveDataToStream added, so the document holds only what it held before
    // the save.
    this.Table.rfv().Root().Remove(RecordTableEnumerator.b("", 18));
    if (this.Table.rhz() != null)
    {
      this.Table.rfv().Root().Remove(RecordTableEnumerator.b("", 18));
      this.Table.rfv().Root().Remove(RecordTableEnumerator.b("", 18));
    }
    if (this.Table.riv() != null)
    {
      ReferenceCollection pivotCaches = this.Table.riv();
      if (pivotCaches.Count > 0)
      {
        StreamStore cacheStore = this.Table.rfv().Root().FindContainer(RecordTableEnumerator.b("", 18));
        foreach (PivotCache2 pivotCache in pivotCaches)
        {
          string name = ValueConverter2.IntegerToTrimmedString(pivotCache.SourceId);
          cacheStore.Remove(name);
        }
      }
    }
    for (int index = 0; index < this.wSheetCount; ++index)
    {
      Worksheet2 sheet = this.Table.rgm(index);
      ShapeCollection shapes = sheet.CurrentSorting();
      if (shapes == null)
        continue;
      // NextId is reduced by the Offset set in prepareShapes; the cursor is restored from its
      // copy, or the sorting is cleared when no copy was taken.
      RecordContext context = this.shapeElementsStore[index];
      if (context != null)
      {
        shapes.NextId = shapes.NextId - context.Offset;
        if (context.Settings != null)
          shapes.Writer.FormatInfo().CopyFrom(context.Settings);
        else
          sheet.SetSorting(null);
      }
      for (int shapeIndex = 0; shapeIndex < shapes.Count; ++shapeIndex)
      {
        if (shapes.trj(shapeIndex).Mode() != ShapeKind.OleObject)
          continue;
        EmbeddedObject embedded = (EmbeddedObject) (object) shapes.trj(shapeIndex);
        if (embedded.IsModified())
          continue;
        this.Table.rfv().Root().Remove(RecordTableEnumerator.b("", 18) + ValueConverter2.IntegerToWideString(embedded.GetObjectId()));
      }
    }
    // With a snapshot, the block table is copied back and the method returns; without one, rfo is
    // called with a null ChunkSet.
    if (this.sheetsGraphicsLen != null)
    {
      this.Table.SheetDrawingGroup().Resolver().CopyFrom(this.sheetsGraphicsLen);
      return;
    }
    this.Table.rfo((ChunkSet) null);
  }

  private void encryptStreams(Stream stream, CompoundDocument2 document, XorObfuscator obfuscator)
  {
    FilePatcher patcher = new FilePatcher();
    // The stream position is saved and restored around the patch, so callers see the stream where
    // it was.
    long position = stream.Position;
    patcher.PatchSections(stream, obfuscator);
    stream.Position = position;
    StreamStore store = document.Root().FindContainer(RecordTableEnumerator.b("", 9));
    if (store == null)
      return;
    for (int index = 0; index < store.Count; ++index)
    {
      // Every entry in this container must be a MemoryStream for the cast; each one is patched and
      // rewound to 0.
      MemoryStream part = (MemoryStream) store.GetByIndex(index);
      patcher.PatchSections(part, obfuscator);
      part.Position = 0L;
    }
  }

  private void encryptStreams(Stream stream, CompoundDocument2 document, RecordCipher cipher)
  {
    FilePatcher patcher = new FilePatcher();
    long position = stream.Position;
    patcher.PatchCipherSections(stream, cipher);
    stream.Position = position;
    StreamStore store = document.Root().FindContainer(RecordTableEnumerator.b("", 14));
    if (store == null)
      return;
    for (int index = 0; index < store.Count; ++index)
    {
      MemoryStream part = (MemoryStream) store.GetByIndex(index);
      patcher.PatchCipherSections(part, cipher);
      part.Position = 0L;
    }
  }

  /// <summary>
  /// Unlike the other overloads, this one calls ResetOffsets before each part so that every part is
  /// patched from its own start.
  /// </summary>
  private void encryptStreams(Stream stream, CompoundDocument2 document, PasswordCipher cipher)
  {
    FilePatcher patcher = new FilePatcher();
    long position = stream.Position;
    patcher.PatchChunks(stream, cipher);
    stream.Position = position;
    StreamStore store = document.Root().FindContainer(RecordTableEnumerator.b("", 2));
    if (store == null)
      return;
    for (int index = 0; index < store.Count; ++index)
    {
      MemoryStream part = (MemoryStream) store.GetByIndex(index);
      cipher.ResetOffsets();
      patcher.PatchChunks(part, cipher);
      part.Position = 0L;
    }
  }
}
