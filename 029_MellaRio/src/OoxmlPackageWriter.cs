/*
 * Saves a workbook as a zip package of XML parts. SaveToFile or SetOutputStream leads to
 * WritePackage, which first calls Prepare to build the export model and the output archive, then
 * calls the part writers in a fixed order, and finishes the archive. When the workbook has an
 * active sheet loaded from an existing package, entries from that source package are copied into
 * the output next to the newly generated parts. Each part is one archive entry opened by
 * CreateWriter or an entry helper and filled through the single shared archive stream.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections;

internal class OoxmlPackageWriter {
   /// <summary>
   /// Workbook being saved; it supplies the sheets, references and the active sheet whose source
   /// package is copied.
   /// </summary>
   private Workbook3 workbook;
   /// <summary>
   /// Destination stream; Prepare wraps it in the archive, and SaveToFile closes it after writing.
   /// </summary>
   private Stream outputStream;
   /// <summary>
   /// Created in Prepare and shared by every writer method, so no method here may run before
   /// Prepare.
   /// </summary>
   private ArchiveWriter archive;
   /// <summary>
   /// Export model built in Prepare from the workbook, the source package and option; its zim list
   /// holds the sheets to write.
   /// </summary>
   private Workbook4 model;
   /// <summary>
   /// Set in Prepare only when the workbook has an active sheet; otherwise it stays null and no
   /// copy method may enumerate it.
   /// </summary>
   private PackageArchive sourcePackage;
   /// <summary>
   /// Passed to the Workbook4 constructor; the constructor always overwrites the initial true.
   /// </summary>
   private bool option = true;
   internal OoxmlPackageWriter(Workbook3 workbook, bool option) {
      this.workbook = workbook;
      this.option = option;
   }

   /// <summary>
   /// Any failure while creating the file or writing the package is rethrown as a RecordException
   /// with WriteFailed, keeping only the original message.
   /// </summary>
   internal void SaveToFile(string fileName) {
      try {
         FileStream stream = File.Create(fileName);
         this.SetOutputStream(stream);
      } catch (Exception ex) {
         throw new RecordException(ErrorCode.WriteFailed, ex.Message);
      } finally {
         // If File.Create itself threw, outputStream is still null and nothing is closed.
         if (outputStream != null) {
            outputStream.Close();
         }
      }
   }

   /// <summary>
   /// The caller keeps ownership of a stream passed here; only SaveToFile closes the stream it
   /// creates.
   /// </summary>
   internal void SetOutputStream(Stream stream) {
      outputStream = stream;

      try {
         this.WritePackage();
      } finally {
         // Runs whether or not writing succeeded, and only when the active sheet and its gix
         // member exist, matching the gix.leg() call made in Prepare.
         if (workbook.ActiveSheet != null && workbook.ActiveSheet.gix != null) {
            workbook.ActiveSheet.gix.lef();
         }
      }
   }

   private void WritePackage() {
      // Prepare must come first: it sets model, archive and sourcePackage, which every later step
      // uses.
      this.Prepare();
      this.CopyRootParts();
      this.WriteContentTypes();
      this.WriteDocumentProperties();
      this.WriteSummary();
      this.WriteConnections();
      this.WriteAppProperties();
      this.WriteHyperlinks(archive);
      string sharedStringsPath = "xl/styles.xml";
      SharedStringsWriter sharedStringsWriter = new SharedStringsWriter(this, model);
      sharedStringsWriter.ngh(sharedStringsPath, archive);
      string pageCachePath = "xl/theme/theme1.xml";
      PageCacheWriter pageCacheWriter = new PageCacheWriter(this, model);
      pageCacheWriter.Save(pageCachePath, archive);
      // The extra part is written only when this count is non-zero.
      if (workbook.acym().rbd.aqbb() != 0) {
         string packagePath = "xl/sharedStrings.xml";
         PackageSaver packageSaver = new PackageSaver(this, workbook);
         packageSaver.Save(packagePath, archive);
      }

      this.WriteWorkbookPart();
      this.WriteCalcChain();
      this.WriteSheets();
      this.WriteThumbnail();
      this.WriteExtensions();
      // Called once, after every entry has been written.
      archive.auqn();
   }

   /// <summary>
   /// Copies the entries tied to the active sheet's gja name, then the entry named by the
   /// descriptor that gjp returns, if any.
   /// </summary>
   private void CopyCustomParts() {
      string sourceName = workbook.ActiveSheet.gja;
      string fileName = Path.GetFileName(sourceName);
      this.CopyEntry(sourceName, "xl/_rels/");
      this.CopyEntry("customUI/" + fileName + "/", "customUI/");

      NameDescriptor descriptor = workbook.ActiveSheet.gjp("xl/_rels/");
      if (descriptor != null) {
         string scopeName = descriptor.scopeName;
         // Descriptor names may begin with a slash while archive entry names do not, so one
         // leading slash is dropped before the exact-name copy.
         if (scopeName[0] == '/') {
            scopeName = scopeName.Substring(1);
         }

         this.CopyEntry(scopeName, scopeName);
      }
   }

   private void WriteThumbnail() {
      // Nothing is written at all when the workbook does not allow export.
      if (!workbook.CanExport()) {
         return;
      }

      // When the active sheet carries a gja name, its custom parts are copied instead of the
      // thumbnail stream, and the method stops there.
      if (workbook.ActiveSheet != null && workbook.ActiveSheet.gja != null) {
         this.CopyCustomParts();
         return;
      }

      Stream source = workbook.acym().rdh();
      // The whole source stream is read into one buffer sized from its Length, so the stream must
      // report a length that fits in an int.
      int length = (int)source.Length;
      byte[] buffer = new byte[length];
      source.Read(buffer, 0, length);
      source.Close();
      string entryName = "docProps/thumbnail.jpeg";
      ZipEntry entry = archive.aupw(entryName);
      entry.fgm(DateTime.Now);
      archive.Write(buffer, 0, buffer.Length);
      archive.Flush();
   }

   private void CopyRootParts() {
      // Without an active sheet sourcePackage is null, so no copying is attempted.
      if (workbook.ActiveSheet == null) {
         return;
      }

      // CopyEntries matches by prefix, so a full file name such as this one also copies any entry
      // whose name starts with it.
      this.CopyEntries("_rels/.rels");
      this.CopyEntries("docProps/");
      this.CopyEntries("customUI/");
      this.CopyEntries("xl/theme/");
      if (workbook.BookModel().xht()) {
         this.CopyEntries("docProps/custom.xml");
      }

      this.CopyEntries("docProps/app.xml");
      if (workbook.ContainsName()) {
         this.CopyEntries("docProps/core.xml");
      }

      this.CopyEntries("xl/printerSettings/");
      this.CopyEntries("xl/activeX/");
      this.CopyEntries("xl/embeddings/");
      this.CopyEntry("xl/vbaProject.bin", "xl/vbaProject.bin");
      this.CopyEntry("xl/vbaData.xml", "xl/vbaData.xml");
      this.CopyEntries("[Content_Types].xml");
      this.CopyMediaEntries();
      this.CopyRelatedParts();
   }

   private void CopyMediaEntries() {
      // Copies every media entry whose file name the active sheet's gjo check rejects; entries it
      // accepts are left out.
      foreach (ZipEntry entry in sourcePackage) {
         if (entry.fgz().StartsWith("xl/media/") && !workbook.ActiveSheet.gjo(Path.GetFileName(entry.fgz()))) {
            this.CopyEntry(entry, entry.fgz());
         }
      }
   }

   private void CopyRelatedParts() {
      // Returns early when there is no active sheet or its gji list is empty.
      if (workbook.ActiveSheet == null || workbook.ActiveSheet.gji.Count == 0) {
         return;
      }

      ArrayList groups = workbook.ActiveSheet.gji;

      for (int index = 0; index < groups.Count; index++) {
         ValueGroup2 group = (ValueGroup2)groups[index];
         // Groups whose target name begins with a slash are skipped; the rest are copied from amuz
         // to amva along with their relationship lists.
         if (group.amva.StartsWith("/")) {
            continue;
         }

         this.CopyEntry(group.amuz, group.amva);
         string sourceRelations = CellTokenMapper.akqm(group.amuz);
         string targetRelations = CellTokenMapper.akqm(group.amva);
         this.CopyRelationshipList(sourceRelations, targetRelations);
      }
   }

   private void CopyRelationshipList(string sourceName, string targetName) {
      // Only runs when the lookup for sourceName does not return -1; otherwise no target entry is
      // created.
      if (sourcePackage.fbb(sourceName, true) != -1) {
         XmlTextReader reader = WorkbookLoader.OpenXmlReader(sourcePackage, sourceName);
         ArrayList records = RecordXmlReader.ReadRecordList(reader);
         reader.Close();
         // The records read from the source are handed to the active sheet's gjl before they are
         // written under the target name.
         workbook.ActiveSheet.gjl(records);
         XmlTextWriter writer = CreateWriter(targetName, archive);
         XmlListWriter.ssx(writer, records);
         writer.Flush();
      }
   }

   private void WriteHyperlinks(ArchiveWriter target) {
      RangeList references = workbook.acym().rds();
      // Counts only the references that pass both filters, so numbering stays gapless: for
      // references [blank name, Url, Local], the Url one gets hyperlink1 and the Local one
      // hyperlink2.
      int linkIndex = 0;

      for (int index = 0; index < references.Count; index++) {
         ExternalReference2 reference = references[index];
         string workbookName = reference.WorkbookName();
         // References with a null or whitespace-only workbook name are skipped and take no number.
         if (workbookName == null || workbookName.Trim().Length == 0) {
            continue;
         }

         // Only Local, Url and File kinds are written; any other kind is skipped.
         if (reference.Kind() != CellValueKind3.Local && reference.Kind() != CellValueKind3.Url && reference.Kind() != CellValueKind3.File) {
            continue;
         }

         linkIndex++;
         string partName = "xl/hyperlinks/hyperlink" + linkIndex + ".xml";
         string relationsName = "../hyperlinks/hyperlink" + linkIndex + ".xml";
         // Only Url and File references get a relationship entry; Local references get just their
         // part.
         if (reference.Kind() == CellValueKind3.Url || reference.Kind() == CellValueKind3.File) {
            string linkTarget = reference.SheetName();
            // Url targets come from SheetName with backslashes turned into forward slashes, so
            // "a\b" becomes "a/b".
            linkTarget = linkTarget.Replace(@"\", "/");
            string relationType = "../";
            // For File references the target is replaced by the sub-address from SplitAddress, and
            // the type argument becomes "#" instead of "../".
            if (reference.Kind() == CellValueKind3.File) {
               string address;
               string subAddress;
               reference.SplitAddress(out address, out subAddress);
               linkTarget = subAddress;
               relationType = "#";
            }

            // The relationship entry is skipped when the target is null or empty, but the part
            // below is still written.
            if (linkTarget != null && linkTarget != "") {
               this.WriteRelationshipEntry(relationsName, relationType, linkTarget, "rId");
            }
         }

         // Every reference that passed the filters gets its numbered part, written straight to the
         // target archive.
         MissingPartReporter reporter = new MissingPartReporter(this, reference);
         reporter.WriteFile(partName, target);
      }
   }

   private void WriteAppProperties() {
      AppPropertiesWriter writer = new AppPropertiesWriter(model);
      writer.aksn(archive);
   }

   private void WriteDrawings(SheetPartWriter sheet) {
      // A drawings object without an ownerName produces no entries.
      if (sheet.Drawings.ownerName == null) {
         return;
      }

      string contentName = "xl/" + sheet.Drawings.sourcePath;
      SheetXmlWriter7 contentWriter = new SheetXmlWriter7(sheet);
      contentWriter.WriteContent(archive, contentName);
      string folder = "xl/";
      string listName = folder + sheet.Drawings.sourcePath + "/";
      // The definedNames list is written under the path with a trailing slash, but only when it is
      // non-empty.
      if (sheet.Drawings.definedNames.Count > 0) {
         XmlTextWriter writer = CreateWriter(listName, archive);
         XmlListWriter.ssx(writer, sheet.Drawings.definedNames);
         writer.Flush();
      }

      int count = sheet.Drawings.pictureEntries.Count;

      for (int index = 0; index < count; index++) {
         ImageEntry image = (ImageEntry)sheet.Drawings.pictureEntries[index];
         this.WriteImage(image);
         // Each image written is also registered in the model by its Extension.
         model.zjz(image.Extension);
      }
   }

   private void WriteImage(ImageEntry image) {
      // The entry name is the fixed folder plus the image's Extension, so two images with the same
      // Extension map to the same entry name.
      string entryName = "xl/chartsheets/_rels/" + image.Extension;
      ZipEntry entry = this.archive.aupw(entryName);
      entry.fgm(DateTime.Now);
      this.archive.Write(image.Data, 0, image.Data.Length);
      this.archive.Flush();
   }

   private void WriteSheets() {
      // Sheets are written in model.zim order; Prepare guarantees the list is not empty.
      for (int index = 0; index < model.zim.Count; index++) {
         SheetPartWriter sheet = (SheetPartWriter)model.zim[index];
         this.WriteSheet(sheet);
      }
   }

   private void WriteSheet(SheetPartWriter sheet) {
      // Chart and picture sheets first get their own part; every sheet then goes through the
      // shared steps below, whatever its kind.
      if (sheet.Source.jsw() == ChartFlag.Chart) {
         this.WriteChartSheet(sheet);
      } else if (sheet.Source.jsw() == ChartFlag.Picture) {
         this.WriteImageSheet(sheet);
      }

      this.WriteSheetRecords(sheet);
      this.WriteExternalLinks(sheet);
      this.WriteQueryTable(sheet);
      this.WriteDrawings(sheet);
      this.WriteTables(sheet);
      this.WritePictures(sheet);
      this.WritePivotTables(sheet);
   }

   private void WritePivotTables(SheetPartWriter sheet) {
      // Each aext pair maps a CellContext key to a record name that must be found in the sheet's
      // aexe list.
      if (sheet.aext.Count != 0) {
         foreach (DictionaryEntry entry in sheet.aext) {
            CellContext context = (CellContext)entry.Key;
            string recordName = (string)entry.Value;
            FileLocation location = RecordXmlReader.FindRecordInList(sheet.aexe, recordName);
            // Substring(2) drops the first two characters of the record's path, so a path
            // "ab/p1.xml" yields "xl/pivotTables//p1.xml"; a path shorter than two characters
            // throws.
            string partName = "xl/pivotTables/" + location.path.Substring(2);
            ChartPartWriter writer = new ChartPartWriter(this, context);
            writer.nhh(partName, archive);
            // The written part is registered in the model with "xl/" added in front of partName.
            model.zkh("xl/" + partName, "xl/pivotTables/");
         }
      }
   }

   private void WritePictures(SheetPartWriter sheet) {
      WorkbookNames names = sheet.Pictures;
      // Nothing is written unless the sheet has pictures with a non-empty definedNames list.
      if (names != null && names.definedNames != null && names.definedNames.Count != 0) {
         string partName = "xl/scenarios/" + names.sourcePath;
         XmlTextWriter writer = CreateWriter(partName, this.archive);
         StylesWriter stylesWriter = new StylesWriter(sheet);
         stylesWriter.aiot(writer);
         writer.Flush();
         if (names.definedNames != null && names.definedNames.Count > 0) {
            string listName = "xl/scenarios/" + names.sourcePath + "/";
            writer = CreateWriter(listName, this.archive);
            XmlListWriter.ssx(writer, names.definedNames);
            writer.Flush();
         }
      }
   }

   private void WriteTables(SheetPartWriter sheet) {
      // Each table part is named by its Index in invariant form, so Index 3 gives
      // "xl/tables/3.xml".
      for (int index = 0; index < sheet.StringTable.aeza.Count; index++) {
         ExportPart part = (ExportPart)sheet.StringTable.aeza[index];
         string partName = "xl/tables/" + CellTokenMapper.ToInvariantString(part.Index) + ".xml";
         XmlTextWriter writer = CreateWriter(partName, this.archive);
         SheetXmlWriter2 tableWriter = new SheetXmlWriter2(part);
         tableWriter.WriteDocument(writer);
         writer.Flush();
         this.WriteTableImages(part);
         // The entry list and the query part are each written only when the part has them.
         if (part.Entries.Count != 0) {
            this.WriteTableEntries(part);
         }

         if (part.Exporter != null) {
            this.WriteTableQuery(part);
         }
      }
   }

   private void WriteTableImages(ExportPart part) {
      if (part.Images.Count != 0) {
         for (int index = 0; index < part.Images.Count; index++) {
            ImageEntry image = (ImageEntry)part.Images[index];
            this.WriteImage(image);
            model.zjz(image.Extension);
         }
      }
   }

   private void WriteTableEntries(ExportPart part) {
      string partName = "xl/tables/" + CellTokenMapper.ToInvariantString(part.Index) + ".xml";
      XmlTextWriter writer = CreateWriter(partName, this.archive);
      XmlListWriter.ssx(writer, part.Entries);
      writer.Flush();
   }

   /// <summary>
   /// Writes the exporter's query part, then its aeyx list when non-empty, and registers the query
   /// part in the model.
   /// </summary>
   private void WriteTableQuery(ExportPart part) {
      string partName = "xl/queryTables/" + part.Exporter.aeyw;
      XmlTextWriter writer = CreateWriter(partName, this.archive);
      WorkbookPartWriter partWriter = new WorkbookPartWriter(part.Exporter);
      partWriter.WriteDocument(writer);
      writer.Flush();
      ArrayList records = part.Exporter.aeyx;
      if (records != null && records.Count > 0) {
         string listName = "xl/queryTables/" + part.Exporter.aeyw + "/";
         writer = CreateWriter(listName, this.archive);
         XmlListWriter.ssx(writer, records);
         writer.Flush();
      }

      this.model.zkh("xl/" + partName, "xl/queryTables/");
   }

   private void WriteQueryTable(SheetPartWriter sheet) {
      // A sheet whose StringTable has a null aeyv gets no query parts.
      if (sheet.StringTable.aeyv != null) {
         string partName = "xl/queryTables/" + sheet.StringTable.aeyw;
         string listName = "xl/queryTables/" + sheet.StringTable.aeyw + "/";
         XmlTextWriter writer = CreateWriter(partName, this.archive);
         WorkbookPartWriter partWriter = new WorkbookPartWriter(sheet.StringTable);
         partWriter.WriteDocument(writer);
         writer.Flush();
         if (sheet.StringTable.aeyx != null) {
            // The record list is written only when aeyx holds at least one record.
            if (!(sheet.StringTable.aeyx.Count <= 0)) {
               writer = CreateWriter(listName, this.archive);
               XmlListWriter.ssx(writer, sheet.StringTable.aeyx);
               writer.Flush();
            }
         }
      }
   }

   private void WriteExternalLinks(SheetPartWriter sheet) {
      if (sheet.HasExternalLinks()) {
         string partName = "xl/drawings/" + sheet.SheetFileName;
         SaveWriter writer = new SaveWriter(this, sheet);
         writer.SaveToFile(partName, archive);
      }
   }

   private void WriteSheetRecords(SheetPartWriter sheet) {
      // Nothing is written unless aexe has records; picture sheets use the drawings folder instead
      // of pivotTables.
      if (sheet.aexe != null && sheet.aexe.Count != 0) {
         string partName = "xl/pivotTables/" + sheet.Variant + ".xml";
         if (sheet.Source.jsw() == ChartFlag.Picture) {
            partName = "xl/drawings/" + sheet.Variant + ".xml";
         }

         XmlTextWriter writer = CreateWriter(partName, this.archive);
         XmlListWriter.ssx(writer, sheet.aexe);
         writer.Flush();
      }
   }

   private void WriteImageSheet(SheetPartWriter sheet) {
      string partName = "xl/pivotTables/" + sheet.Variant + ".xml";
      SheetImageWriter writer = new SheetImageWriter(this, this.model);
      writer.apes(sheet, partName, this.archive);
   }

   /// <summary>
   /// Builds the chart part name from the sheet's Variant, so Variant "s1" gives
   /// "xl/charts/s1.xml".
   /// </summary>
   private void WriteChartSheet(SheetPartWriter sheet) {
      string partName = "xl/charts/" + sheet.Variant + ".xml";
      SheetDrawingWriter writer = new SheetDrawingWriter(this, this.model);
      writer.isx(sheet, partName, this.archive);
   }

   private void WriteCalcChain() {
      string partName = "xl/calcChain.xml";
      XmlTextWriter writer = CreateWriter(partName, this.archive);
      // Writes the model's zio list as the calcChain part.
      XmlListWriter.ssx(writer, this.model.zio);
      writer.Flush();
   }

   private void WriteWorkbookPart() {
      string partName = "_rels/.rels";
      XmlTextWriter writer = CreateWriter(partName, this.archive);
      SpreadsheetXmlWriter workbookWriter = new SpreadsheetXmlWriter(this.model);
      workbookWriter.WriteTo(writer);
      writer.Flush();
      // With an active sheet, the entry named after the file name of gjd plus ".rels" is copied
      // from the source package.
      if (workbook.ActiveSheet != null) {
         string sourceName = "xl/_rels/" + Path.GetFileName(workbook.ActiveSheet.gjd) + ".rels";
         string targetName = "xl/_rels/";
         this.CopyEntry(sourceName, targetName);
      }
   }

   private void WriteConnections() {
      // The connections part is written only when model.zks() returns true.
      if (this.model.zks()) {
         string partName = "xl/pivotCache/_rels/pivotCacheDefinition1.xml.rels";
         XmlTextWriter writer = CreateWriter(partName, this.archive);
         DataConnectionWriter connectionWriter = new DataConnectionWriter(this.model);
         connectionWriter.nmr(writer);
         writer.Flush();
      }
   }

   private void WriteSummary() {
      string partName = "xl/_rels/workbook.xml.rels";
      XmlTextWriter writer = CreateWriter(partName, this.archive);
      SummaryWriter summaryWriter = new SummaryWriter(this.model);
      summaryWriter.WriteStatistics(writer);
      writer.Flush();
   }

   private void WriteDocumentProperties() {
      string partName = "_rels/.rels";
      XmlTextWriter writer = CreateWriter(partName, this.archive);
      DocumentPropertiesWriter propertiesWriter = new DocumentPropertiesWriter(this.model);
      propertiesWriter.WriteDocumentProperties(writer);
      writer.Flush();
   }

   private void WriteContentTypes() {
      string partName = "[Content_Types].xml";
      XmlTextWriter writer = CreateWriter(partName, this.archive);
      // This ssx overload takes the model and the writer, unlike the list overload used elsewhere.
      XmlListWriter.ssx(this.model, writer);
      writer.Flush();
   }

   private void WriteExtensions() {
      string partName = "[Content_Types].xml";
      XmlTextWriter writer = CreateWriter(partName, archive);
      ExtensionWriter extensionWriter = new ExtensionWriter(model);
      extensionWriter.aslw(writer);
      writer.Flush();
   }

   /// <summary>
   /// Prefix copy: every source entry whose name starts with prefix keeps its own name in the
   /// output.
   /// </summary>
   private void CopyEntries(string prefix) {
      this.CopyMatchingEntries(prefix, prefix, true);
   }

   /// <summary>
   /// Exact copy: only a source entry named exactly sourceName is copied, and it is stored as
   /// targetName.
   /// </summary>
   private void CopyEntry(string sourceName, string targetName) {
      this.CopyMatchingEntries(sourceName, targetName, false);
   }

   private void CopyMatchingEntries(string name, string targetName, bool byPrefix) {
      foreach (ZipEntry entry in sourcePackage) {
         if (byPrefix) {
            // In prefix mode targetName is replaced by each matching entry's own name, so the
            // caller's target is ignored.
            if (!entry.fgz().StartsWith(name)) {
               continue;
            }

            targetName = entry.fgz();
         } else if (entry.fgz() != name) {
            continue;
         }

         // Every matching entry is copied; when no entry matches, nothing is written.
         this.CopyEntry(entry, targetName);
      }
   }

   private void CopyEntry(ZipEntry entry, string targetName) {
      // Opens the target entry, then streams the source entry through a 1024-byte buffer until a
      // read returns zero.
      ZipEntry target = this.archive.aupw(targetName);
      target.fgm(DateTime.Now);
      byte[] buffer = new byte[1024];
      int read = 0;
      Stream source = this.sourcePackage.fcd(entry);

      do {
         read = source.Read(buffer, 0, buffer.Length);
         this.archive.Write(buffer, 0, read);
      } while (read > 0);

      this.archive.Flush();
   }

   private void Prepare() {
      // Runs rdu on the workbook's acym() object before the model is built.
      workbook.acym().rdu();
      if (workbook.ActiveSheet != null) {
         workbook.ActiveSheet.gix.leg();
         sourcePackage = workbook.ActiveSheet.gix.lee;
      }

      model = new Workbook4(workbook, sourcePackage, option, false);
      // A model with no sheets cannot be saved, so the write fails before any archive is created.
      if (model.zim.Count == 0) {
         throw new RecordException(ErrorCode.WriteFailed, "XlsDefaultSheetNotFoundMessage");
      }

      archive = new ArchiveWriter(outputStream);
      // The archive is created over outputStream and set to the best compression level before any
      // entry is written.
      archive.aups(CompressionLevel2.Best);
   }

   /// <summary>
   /// Each call opens a new archive entry stamped with the current time and returns a UTF-8,
   /// indented XML writer over the archive stream.
   /// </summary>
   private static XmlTextWriter CreateWriter(string entryName, ArchiveWriter target) {
      ZipEntry entry = target.aupw(entryName);
      entry.fgm(DateTime.Now);
      XmlTextWriter writer = new XmlTextWriter(target, Encoding.UTF8);
      // Callers only Flush these writers; closing one would also close the shared archive stream
      // that later entries still need.
      writer.Formatting = Formatting.Indented;
      return writer;
   }

   /// <summary>
   /// Wraps one FileLocation built from the given type, target and mode in a one-item list and
   /// writes it as its own entry.
   /// </summary>
   internal void WriteRelationshipEntry(string entryName, string type, string target, string mode) {
      FileLocation location = new FileLocation("pivotTable", type, target, mode);
      ArrayList records = new ArrayList();
      records.Add(location);
      XmlTextWriter writer = CreateWriter(entryName, archive);
      XmlListWriter.ssx(writer, records);
      writer.Flush();
   }

   internal static void WriteMemoryEntry(string entryName, MemoryStream stream, ArchiveWriter target) {
      ZipEntry entry = target.aupw(entryName);
      entry.fgm(DateTime.Now);
      // Rewinding to zero copies the whole memory stream, no matter where its position was left.
      stream.Position = 0L;
      byte[] buffer = new byte[1024];
      int read = 0;

      for (read = stream.Read(buffer, 0, buffer.Length); read > 0; read = stream.Read(buffer, 0, buffer.Length)) {
         target.Write(buffer, 0, read);
      }
   }
}
