using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetPackageWriter
{
   private Workbook2 workbook;
   private Stream outputStream;
   private ArchiveWriter archiveWriter;
   private PackageWriter5 package;
   private RecordTable6 sourceEntries;
   private bool option = true;

   internal SpreadsheetPackageWriter(Workbook2 workbook, bool option)
   {
      this.workbook = workbook;
      this.option = option;
   }

    /// <summary>
    /// Saves the workbook to a file.
    /// </summary>
    /// <param name="fileName">The file to which you want to save.</param>
   internal void SaveToFile(string fileName)
   {
      try
      {
         FileStream fileStream;

         fileStream = File.Create(fileName);
         SaveToStream(fileStream);
      }
      catch (Exception exception)
      {
         throw new CriteriaException(StatusCode.SaveFailed, exception.Message);
      }
      finally
      {
         if (outputStream != null)
            outputStream.Close();
      }
   }

    /// <summary>
    /// Saves the workbook to a stream.
    /// </summary>
    /// <param name="stream">The stream to which you want to save.</param>
   internal void SaveToStream(Stream stream)
   {
      outputStream = stream;
      try
      {
         WritePackage();
      }
      finally
      {
         if (workbook.Original != null)
         {
            if (workbook.Original.Reader != null)
               workbook.Original.Reader.Release();
         }
      }
   }

   private void WritePackage()
   {
      int recordString = 0;

      Initialize();

      CopySourceParts();

      WriteRecordTable();

      WriteWorksheetXml();

      WriteDocumentProperties();

      WriteWorksheetList();

      WriteImageParts();

      WriteHyperlinks(archiveWriter);

      string str1;
      str1 = RecordTableEnumerator.b("",recordString);

      ArchiveExporter exporter;
      exporter = new ArchiveExporter(this, package);
      exporter.SaveTo(str1, archiveWriter);

      string str5;
      str5 = RecordTableEnumerator.b("",recordString);

      ArchiveSerializer serializer;
      serializer = new ArchiveSerializer(this, package);
      serializer.WriteArchive(str5, archiveWriter);

      if (workbook.Sheets().rdt.Count != 0)
      {
         string str;
         str = RecordTableEnumerator.b("",recordString);

         SheetStreamWriter sheetStreamWriter;
         sheetStreamWriter = new SheetStreamWriter(this, workbook);
         sheetStreamWriter.WriteFile(str, archiveWriter);
      }

      WriteContentParts();

      WriteLinks();

      WriteParts();

      WriteCompoundStorage();

      WriteProperties();

      // Mark end of Zip
      archiveWriter.Finish();
   }

   private void CopyProjectEntries()
   {
      string projectPath;
      projectPath = workbook.Original.ProjectPath;

      CopyEntry(projectPath, RecordTableEnumerator.b("",18));
      CopyEntry(RecordTableEnumerator.b("",18) + Path.GetFileName(projectPath) + RecordTableEnumerator.b("",18), RecordTableEnumerator.b("",18));

      LinkInfo link;
      link = workbook.Original.FindLink(RecordTableEnumerator.b("",18));

      if (link != null)
      {
         string name;
         name = link.Id;
         if (name[0] == '/')
            name = name.Substring(1);

         CopyEntry(name, name);
      }
   }

   private void WriteCompoundStorage()
   {
      if (!workbook.UsesCompoundStorage())
         return;

      if (workbook.Original != null && workbook.Original.ProjectPath != null)
      {
         CopyProjectEntries();
         return;
      }

      Stream fs;
      int arrLength;
      byte[] buffer;

      fs = workbook.Sheets().OpenStream();
      arrLength = (int)fs.Length;
      buffer = new byte[arrLength];
      fs.Read(buffer, 0, arrLength);
      fs.Close();

      string entryName;
      entryName = RecordTableEnumerator.b("",8);

      ArchiveEntry entry;
      entry = archiveWriter.CreateEntry(entryName);
      entry.SetDateTime(DateTime.Now);

      archiveWriter.Write(buffer, 0, buffer.Length);
      archiveWriter.Flush();
   }

   private void CopySourceParts()
   {
      if (workbook.Original == null)
         return;

      CopyEntries(RecordTableEnumerator.b("",17));
      CopyEntries(RecordTableEnumerator.b("",17));
      CopyEntries(RecordTableEnumerator.b("",17));
      CopyEntries(RecordTableEnumerator.b("",17));

#if MELLARIO_UNSETTLED_OPTIONS_HASCONTENT // .xlsx save path: the options flag that lets this source part be copied (WorkbookOptions2.HasContent; xht() in the out twins OoxmlPackageWriter/PackageWriter.2) is held nowhere
      if (workbook.Document().HasContent())
         CopyEntries(RecordTableEnumerator.b("",17));
#endif

      CopyEntries(RecordTableEnumerator.b("",17));

      if (workbook.HasExternalLinks)
         CopyEntries(RecordTableEnumerator.b("",17));

      CopyEntries(RecordTableEnumerator.b("",17));
      CopyEntries(RecordTableEnumerator.b("",17));
      CopyEntries(RecordTableEnumerator.b("",17));
      CopyEntry(RecordTableEnumerator.b("",17), RecordTableEnumerator.b("",17));
      CopyEntry(RecordTableEnumerator.b("",17), RecordTableEnumerator.b("",17));
      CopyEntries(RecordTableEnumerator.b("",17));

      CopyMatchingEntries();
      CopyFilePairs();
   }

   private void CopyMatchingEntries()
   {
      string prefix;
      IEnumerator entryEnum;

      prefix = RecordTableEnumerator.b("",13);
      entryEnum = sourceEntries.GetEnumerator();

      while (entryEnum.MoveNext())
      {
         ArchiveEntry entry;
         entry = (ArchiveEntry) entryEnum.Current;

         if (!entry.GetName().StartsWith(prefix))
            continue;

         if (workbook.Original.IsGenerated(Path.GetFileName(entry.GetName())))
            continue;

         CopyEntry(entry, entry.GetName());
      }
   }

   private void CopyFilePairs()
   {
      if (workbook.Original == null)
         return;

      if (workbook.Original.FilePairs.Count == 0)
         return;

      ArrayList pairs;
      pairs = workbook.Original.FilePairs;

      for (int i = 0; i < pairs.Count; i++)
      {
         FilePair pair;
         pair = (FilePair) pairs[i];

         if (pair.Third.StartsWith(RecordTableEnumerator.b("",19)))
            continue;

         CopyEntry(pair.Second, pair.Third);

         string sourceName;
         sourceName = EnumTextConverter2.WrapLastSegment(pair.Second);
         string targetName;
         targetName = EnumTextConverter2.WrapLastSegment(pair.Third);

         RewriteXmlEntry(sourceName, targetName);
      }
   }

   private void RewriteXmlEntry(string fname, string fp)
   {
      if (sourceEntries.IndexOf(fname, true) == -1)
         return;

      XmlTextReader reader;
      reader = PackageLoader.OpenXmlReader(sourceEntries, fname);

      ArrayList list;
      list = XmlEntryReader.ReadList(reader);

      reader.Close();

      workbook.Original.AddEntries(list);

      XmlTextWriter writer;
      writer = CreateXmlEntry(fp, archiveWriter);
      RecordTableXmlWriter.WriteRecordList(writer, list);
      writer.Flush();
   }

   private void WriteHyperlinks(ArchiveWriter writer)
   {
      NameCollection links;
      Hyperlink3 link;
      RecordKind2 kind;
      int number;
      string address;
      string partName = null;
      string relationsName = null;
      string target = null;
      string relationType = null;
      string prefix;
      string subAddress;

      links = workbook.Sheets().GetHyperlinks();
      number = 0;

      for (int i = 0; i < links.Count; i++)
      {
         link = links.GetItem(i);
         address = link.BaseAddress();

         if (address == null || address.Trim().Length == 0)
            continue;

         kind = link.Kind();
         if (kind != RecordKind2.Workbook && kind != RecordKind2.Url && kind != RecordKind2.File)
            continue;

         number++;
         partName = string.Concat(RecordTableEnumerator.b("",9), number, RecordTableEnumerator.b("",9));
         relationsName = string.Concat(RecordTableEnumerator.b("",9), number, RecordTableEnumerator.b("",9));

         if (kind == RecordKind2.Url || kind == RecordKind2.File)
         {
            target = link.FilePath();
            target = target.Replace(RecordTableEnumerator.b("",9), RecordTableEnumerator.b("",9));
            relationType = RecordTableEnumerator.b("",9);

            if (kind == RecordKind2.File)
            {
               link.SplitAddress(out prefix, out subAddress);
               target = subAddress;
               relationType = RecordTableEnumerator.b("",9);
            }

            if (target != null && target != "")
               WriteLinkList(relationsName, relationType, target, RecordTableEnumerator.b("",9));
         }

         SheetPartWriter partWriter;
         partWriter = new SheetPartWriter(this, link);
         partWriter.Save(partName, writer);
      }
   }

   private void WriteImageParts()
   {
      ImagePartWriter imageWriter;
      imageWriter = new ImagePartWriter(package);
      imageWriter.WriteImages(archiveWriter);
   }

   private void WriteImageRelations(PackageWriter4 part)
   {
      string targetFilePath;
      XmlTextWriter writer;
      ImageData2 data;
      int count;
      int j;

      if (part.ImageRelations.Output == null)
         return;

      string s;
      s = RecordTableEnumerator.b("",3) + part.ImageRelations.IdSuffix;

      SheetXmlWriter6 packagePart;
      packagePart = new SheetXmlWriter6(part);
      packagePart.WriteSheet(archiveWriter, s);

      string tempVar;
      tempVar = RecordTableEnumerator.b("",3);
      targetFilePath = tempVar + part.ImageRelations.IdSuffix + RecordTableEnumerator.b("",3);

      if (part.ImageRelations.Relations.Count > 0)
      {
         writer = CreateXmlEntry(targetFilePath, archiveWriter);
         RecordTableXmlWriter.WriteRecordList(writer, part.ImageRelations.Relations);
         writer.Flush();
      }

      count = part.ImageRelations.ImageRecords.Count;
      if (count == 0)
         return;

      j = 0;
      while (j < count)
      {
         data = (ImageData2)part.ImageRelations.ImageRecords[j];

         WriteImage(data);
         package.AddRelationTarget(data.FileName);
         j++;
      }
   }

   private void WriteImage(ImageData2 image)
   {
      string targetPathOrFile;
      ArchiveEntry entry;

      targetPathOrFile = RecordTableEnumerator.b("",0) + image.FileName;
      entry = archiveWriter.CreateEntry(targetPathOrFile);
      entry.SetDateTime(DateTime.Now);
      archiveWriter.Write(image.Bytes, 0, image.Bytes.Length);
      archiveWriter.Flush();
   }

   private void WriteParts()
   {
      int i;
      i = 0;

      while (i < package.Parts.Count)
      {
         PackageWriter4 part;
         part = (PackageWriter4)package.Parts[i];
         WritePart(part);
         i++;
      }
   }

   private void WritePart(PackageWriter4 part)
   {
      if (part.Workbook.PrintMode() == BoundSheetType.Worksheet)
      {
         WriteProjectPart(part);
      }
      else if (part.Workbook.PrintMode() == BoundSheetType.Chart)
      {
         WritePackagePart(part);
      }

      WriteRelationships(part);
      WritePendingItems(part);
      WritePrimaryPart(part);
      WriteImageRelations(part);
      WritePictures(part);
      WriteShapes(part);
      WriteExternalEntries(part);
   }

   private void WriteExternalEntries(PackageWriter4 part)
   {
      if (part.EntryNames.Count == 0)
         return;

      IDictionaryEnumerator extRelGlue;
      extRelGlue = part.EntryNames.GetEnumerator();

      while (extRelGlue.MoveNext())
      {
         SheetRegion region;
         string strMark;

         region = (SheetRegion) extRelGlue.Key;
         strMark = (string) extRelGlue.Value;

         FilePathInfo extCursor;
         extCursor = XmlEntryReader.FindInList(part.Relationships, strMark);

         string targetName;
         targetName = RecordTableEnumerator.b("",2) + extCursor.Path.Substring(2);

         WorkbookSaver saver;
         saver = new WorkbookSaver(this, region);
         saver.Save(targetName, archiveWriter);

         package.AddExternalRelation(RecordTableEnumerator.b("",2) + targetName, RecordTableEnumerator.b("",2));
      }
   }

   private void WriteShapes(PackageWriter4 part)
   {
      ImageRelationsBuilder layoutElement;
      string strPath;
      XmlTextWriter xmlWriter;

      layoutElement = part.DefinedNames;

      if (layoutElement == null)
         return;

      if (layoutElement.Relations == null || layoutElement.Relations.Count == 0)
         return;

      strPath = RecordTableEnumerator.b("",6) + layoutElement.IdSuffix;
      xmlWriter = CreateXmlEntry(strPath, archiveWriter);

      ShapeListWriter shapeWriter;
      shapeWriter = new ShapeListWriter(part);
      shapeWriter.WriteShapes(xmlWriter);

      xmlWriter.Flush();

      if (layoutElement.Relations != null && layoutElement.Relations.Count > 0)
      {
         string targetPath;
         targetPath = RecordTableEnumerator.b("",6) + layoutElement.IdSuffix + RecordTableEnumerator.b("",6);
         xmlWriter = CreateXmlEntry(targetPath, archiveWriter);

         RecordTableXmlWriter.WriteRecordList(xmlWriter, layoutElement.Relations);

         xmlWriter.Flush();
      }
   }

   private void WritePictures(PackageWriter4 part)
   {
      for (int i = 0; i < part.PrimaryPart.Contexts.Count; i++)
      {
         PictureContext picture;
         picture = (PictureContext) part.PrimaryPart.Contexts[i];

         string targetFile;
         targetFile = RecordTableEnumerator.b("",1) + EnumTextConverter2.ToInvariantString(picture.ShapeIndex) + RecordTableEnumerator.b("",1);

         XmlTextWriter targetWriter;
         targetWriter = CreateXmlEntry(targetFile, archiveWriter);

         SheetXmlWriter sheetWriter;
         sheetWriter = new SheetXmlWriter(picture);
         sheetWriter.WriteWorksheet(targetWriter);

         targetWriter.Flush();

         WritePictureImages(picture);

         if (picture.Relations.Count != 0)
            WritePictureRelations(picture);

         if (picture.Cache != null)
            WritePictureCache(picture);
      }
   }

   private void WritePictureImages(PictureContext picture)
   {
      int count;
      count = picture.Images.Count;

      if (count == 0)
         return;

      for (int i = 0; i < count; i++)
      {
         ImageData2 image;
         image = (ImageData2) picture.Images[i];
         WriteImage(image);
         package.AddRelationTarget(image.FileName);
      }
   }

   private void WritePictureRelations(PictureContext picture)
   {
      int shapeIndex;
      shapeIndex = picture.ShapeIndex;

      string targetName;
      targetName = RecordTableEnumerator.b("",4) + EnumTextConverter2.ToInvariantString(shapeIndex) + RecordTableEnumerator.b("",4);

      XmlTextWriter writer;
      writer = CreateXmlEntry(targetName, archiveWriter);
      RecordTableXmlWriter.WriteRecordList(writer, picture.Relations);
      writer.Flush();
   }

   private void WritePictureCache(PictureContext picture)
   {
      string s1;
      s1 = RecordTableEnumerator.b("",9) + picture.Cache.PictureMarkup;

      XmlTextWriter w;
      w = CreateXmlEntry(s1, archiveWriter);

      XmlPartWriter2 partWriter;
      partWriter = new XmlPartWriter2(picture.Cache);
      partWriter.WriteTo(w);
      w.Flush();

      ArrayList list;
      list = picture.Cache.Relations;

      if (list != null && list.Count > 0)
      {
         string s;
         s = RecordTableEnumerator.b("",9) + picture.Cache.PictureMarkup + RecordTableEnumerator.b("",9);
         w = CreateXmlEntry(s, archiveWriter);
         RecordTableXmlWriter.WriteRecordList(w, list);
         w.Flush();
      }

      package.AddExternalRelation(RecordTableEnumerator.b("",9) + s1, RecordTableEnumerator.b("",9));
   }

   private void WritePrimaryPart(PackageWriter4 part)
   {
      string s;
      string q2;
      XmlTextWriter xmlWriter;

      if (part.PrimaryPart.PictureMarkup == null)
         return;

      s = RecordTableEnumerator.b("",6) + part.PrimaryPart.PictureMarkup;
      q2 = RecordTableEnumerator.b("",6) + part.PrimaryPart.PictureMarkup + RecordTableEnumerator.b("",6);

      xmlWriter = CreateXmlEntry(s, archiveWriter);

      XmlPartWriter2 partWriter;
      partWriter = new XmlPartWriter2(part.PrimaryPart);
      partWriter.WriteTo(xmlWriter);
      xmlWriter.Flush();

      if (part.PrimaryPart.Relations == null)
         return;

      if (part.PrimaryPart.Relations.Count <= 0)
         return;

      xmlWriter = CreateXmlEntry(q2, archiveWriter);
      RecordTableXmlWriter.WriteRecordList(xmlWriter, part.PrimaryPart.Relations);
      xmlWriter.Flush();
   }

   private void WritePendingItems(PackageWriter4 part)
   {
      if (!part.HasPendingItems())
      {
         return;
      }

      string fname;
      fname = RecordTableEnumerator.b("",0) + part.SheetPath;

      WorkbookWriter writer;
      writer = new WorkbookWriter(this, part);
      writer.Save(fname, archiveWriter);
   }

   private void WriteRelationships(PackageWriter4 part)
   {
      string s;
      XmlTextWriter writer;

      if (part.Relationships == null)
         return;

      if (part.Relationships.Count == 0)
         return;

      s = string.Concat(RecordTableEnumerator.b("",5), part.OutputIndex, RecordTableEnumerator.b("",5));

      if (part.Workbook.PrintMode() == BoundSheetType.Chart)
      {
         s = string.Concat(RecordTableEnumerator.b("",5), part.OutputIndex, RecordTableEnumerator.b("",5));
      }

      writer = CreateXmlEntry(s, archiveWriter);
      RecordTableXmlWriter.WriteRecordList(writer, part.Relationships);
      writer.Flush();
   }

   private void WritePackagePart(PackageWriter4 part)
   {
      string s;
      s = string.Concat(RecordTableEnumerator.b("",12), part.OutputIndex, RecordTableEnumerator.b("",12));

      PackageWriter writer;
      writer = new PackageWriter(this, package);
      writer.Write(part, s, archiveWriter);
   }

   private void WriteProjectPart(PackageWriter4 part)
   {
      string s;
      s = string.Concat(RecordTableEnumerator.b("",0), part.OutputIndex, RecordTableEnumerator.b("",0));

      ProjectWriter writer;
      writer = new ProjectWriter(this, package);
      writer.Save(part, s, archiveWriter);
   }

   private void WriteLinks()
   {
      string s;
      s = RecordTableEnumerator.b("",7);

      XmlTextWriter writer;
      writer = CreateXmlEntry(s, archiveWriter);
      RecordTableXmlWriter.WriteRecordList(writer, package.Links);
      writer.Flush();
   }

   private void WriteContentParts()
   {
      string s;
      s = RecordTableEnumerator.b("",1);

      XmlTextWriter writer;
      writer = CreateXmlEntry(s, archiveWriter);

      XmlPartWriter partWriter;
      partWriter = new XmlPartWriter(package);
      partWriter.WriteDocument(writer);
      writer.Flush();

      if (workbook.Original == null)
         return;

      string sourceName;
      sourceName = RecordTableEnumerator.b("",1) + Path.GetFileName(workbook.Original.RootPath) + RecordTableEnumerator.b("",1);
      string targetName;
      targetName = RecordTableEnumerator.b("",1);
      CopyEntry(sourceName, targetName);
   }

   private void WriteWorksheetList()
   {
      if (!package.HasWorksheets())
         return;

      string s;
      s = RecordTableEnumerator.b("",8);

      XmlTextWriter writer;
      writer = CreateXmlEntry(s, archiveWriter);

      WorksheetWriter worksheetWriter;
      worksheetWriter = new WorksheetWriter(package);
      worksheetWriter.WriteDocument(writer);
      writer.Flush();
   }

   private void WriteDocumentProperties()
   {
      string s;
      s = RecordTableEnumerator.b("",4);

      XmlTextWriter writer;
      writer = CreateXmlEntry(s, archiveWriter);

      DocumentPropertiesWriter propertiesWriter;
      propertiesWriter = new DocumentPropertiesWriter(package);
      propertiesWriter.WriteDocumentProperties(writer);
      writer.Flush();
   }

   private void WriteWorksheetXml()
   {
      string s;
      s = RecordTableEnumerator.b("",15);

      XmlTextWriter writer;
      writer = CreateXmlEntry(s, archiveWriter);

      WorksheetXmlWriter3 xmlWriter;
      xmlWriter = new WorksheetXmlWriter3(package);
      xmlWriter.WriteXml(writer);
      writer.Flush();
   }

   private void WriteRecordTable()
   {
      string s;
      s = RecordTableEnumerator.b("",18);

      XmlTextWriter writer;
      writer = CreateXmlEntry(s, archiveWriter);
      RecordTableXmlWriter.WriteRecords(package, writer);
      writer.Flush();
   }

   private void WriteProperties()
   {
      XmlTextWriter writer;
      writer = CreateXmlEntry(RecordTableEnumerator.b("",19), archiveWriter);

      PropertiesWriter propertiesWriter;
      propertiesWriter = new PropertiesWriter(package);
      propertiesWriter.WriteDocument(writer);
      writer.Flush();
   }

   private void CopyEntries(string prefix)
   {
      CopyEntries(prefix, prefix, true);
   }

   private void CopyEntry(string sourceName, string targetName)
   {
      CopyEntries(sourceName, targetName, false);
   }

   private void CopyEntries(string sourceName, string targetName, bool byPrefix)
   {
      ArchiveEntry zpt;
      byte[] buffer;
      int i;

      IEnumerator enumerator;
      enumerator = sourceEntries.GetEnumerator();

      while (enumerator.MoveNext())
      {
         ArchiveEntry localEntry;

         localEntry = (ArchiveEntry)enumerator.Current;

         if (byPrefix)
         {
            if (!localEntry.GetName().StartsWith(sourceName))
               continue;

            targetName = localEntry.GetName();
         }
         else if (localEntry.GetName() != sourceName)
         {
            continue;
         }

         zpt = archiveWriter.CreateEntry(targetName);
         zpt.SetDateTime(DateTime.Now);
         buffer = new byte[1024];
         i = 0;
         Stream strm;
         strm = sourceEntries.OpenEntry(localEntry);
         do
         {
            i = strm.Read(buffer, 0, buffer.Length);
            archiveWriter.Write(buffer, 0, i);
         }
         while (i > 0);

         archiveWriter.Flush();
      }
   }

   private void CopyEntry(ArchiveEntry source, string targetName)
   {
      ArchiveEntry target;
      byte[] buffer;
      int j;

      target = archiveWriter.CreateEntry(targetName);
      target.SetDateTime(DateTime.Now);
      buffer = new byte[1024];

      j = 0;

      Stream input;
      input = sourceEntries.OpenEntry(source);
      do
      {
         j = input.Read(buffer, 0, buffer.Length);
         archiveWriter.Write(buffer, 0, j);
      }
      while (j > 0);

      archiveWriter.Flush();
   }

   private void Initialize()
   {
      workbook.WriteCells();

      if (workbook.Original != null)
      {
         workbook.Original.Reader.Reset();
         sourceEntries = workbook.Original.Reader.Records;
      }

      package = new PackageWriter5(workbook, sourceEntries, option, false);

      if (package.Parts.Count == 0)
      {
         throw new CriteriaException(StatusCode.SaveFailed, RecordTableEnumerator.b("", 4));
      }

      archiveWriter = new ArchiveWriter(outputStream);
      archiveWriter.SetLevel(ResolveResult.BestCompression);
   }

   private static XmlTextWriter CreateXmlEntry(string entryName, ArchiveWriter writer)
   {
      ArchiveEntry entry = writer.CreateEntry(entryName);

      entry.SetDateTime(DateTime.Now);

      XmlTextWriter xmlWriter;
      xmlWriter = new XmlTextWriter(writer, Encoding.UTF8);

      xmlWriter.Formatting = Formatting.Indented;

      return xmlWriter;
   }

   internal void WriteLinkList(string entryName, string type, string target, string mode)
   {
      ArrayList l;
      FilePathInfo t;
      XmlTextWriter targ;

      l = new ArrayList();

      t = new FilePathInfo(RecordTableEnumerator.b("",8), type, target, mode);

      l.Add(t);

      targ = CreateXmlEntry(entryName, archiveWriter);

      RecordTableXmlWriter.WriteRecordList(targ, l);
      targ.Flush();
   }

   internal static void WriteStreamEntry(string entryName, MemoryStream data, ArchiveWriter writer)
   {
      ArchiveEntry entry;
      byte[] buffer;
      int count;

      entry = writer.CreateEntry(entryName);
      entry.SetDateTime(DateTime.Now);
      data.Position = 0L;
      buffer = new byte[1024];
      count = 0;

      do
      {
         count = data.Read(buffer, 0, buffer.Length);
         writer.Write(buffer, 0, count);
      }
      while (count > 0);
   }
}
