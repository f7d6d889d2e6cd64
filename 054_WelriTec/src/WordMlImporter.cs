internal partial class WordMlImporter : DocumentImporterBase
{
    /// <summary>
    /// Passes the options and the WordML warning source to both the base class and the
    /// PackageReader, so warnings raised while reading the package reach the caller's callback.
    /// </summary>
    internal WordMlImporter(System.IO.Stream stream, WelriTec.Document document, ImportOptions options) : base(document, options, WelriTec.Documents.Converters.Warning.WarningSource.WordML)
    {
      // Every lookup table starts empty here and in the options-free constructor as well, so a new
      // table must be created in both places or the other constructor leaves it null.
      this.resources = new System.Collections.Generic.Dictionary<string, byte[]>();
      this.oleObjects = new System.Collections.Generic.Dictionary<string, byte[]>();
      this.listStyleNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string>();
      this.listLevelNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string>();
      this.processedKeys = new System.Collections.Generic.Dictionary<string, string>();
      this.source = new PackageReader(stream, options.GetWarningCallback(), WelriTec.Documents.Converters.Warning.WarningSource.WordML);
    }

    internal WordMlImporter(System.IO.Stream stream, WelriTec.Document document, ImportOptions options, bool isNested) : this(stream, document, options)
    {
      // Runs after the chained constructor, so the nested flag is set on a fully built importer.
      this.isNestedDocument = isNested;
    }

    internal WordMlImporter(System.IO.Stream stream, WelriTec.Document document) : base(document)
    {
      this.resources = new System.Collections.Generic.Dictionary<string, byte[]>();
      this.oleObjects = new System.Collections.Generic.Dictionary<string, byte[]>();
      this.listStyleNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string>();
      this.listLevelNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string>();
      this.processedKeys = new System.Collections.Generic.Dictionary<string, string>();
      // This reader gets no warning callback or warning source, unlike the one built by the
      // options constructor.
      this.source = new PackageReader(stream);
    }

    internal void ImportDocument()
    {
      this.GetDocument().IsImportCompleted = false;
      // Link style mode is on only when the current element's style-name attribute is exactly
      // "Internet Link"; a missing attribute yields "" and turns it off.
      this.SetLinkStyleMode(this.source.GetAttribute("style-name", "") == "Internet Link");
      // Visits each child of the root element and dispatches on its local name, comparing it with
      // names returned by ColumnCollection.b; a child that matches no branch is skipped so the
      // reader still moves past it.
      while (this.source.ReadNextChild(WelriTec.Collections.ColumnCollection.b("", 15)))
      {
        string elementName = this.source.GetLocalName();
        if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
          this.ReadProcessedKey();
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
          ShapePostProcessor.ProcessGroups(this);
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
          ShapePostProcessor.Process(this);
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
          StyleSheetImporter.Import(this);
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
        {
        }
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
          DocumentPostProcessor.ProcessProperties(this);
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
        {
          // Settings are imported before DocumentPostProcessor.Process runs, so that processing
          // sees the settings already applied.
          SettingsImporter.Import(this);
          DocumentPostProcessor.Process(this);
        }
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
          this.ReadOleObjects();
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
          this.ReadVbaProject();
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
          this.source.Skip();
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
          ContentTypeRegistry.Register((DocumentWriter) this);
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
          PartPostProcessor.Process(this);
        else if (elementName == WelriTec.Collections.ColumnCollection.b("", 15))
          ListPostProcessor.Process(this);
        else
          this.source.Skip();
      }
      // The completed flag is set before deferred work and final completion run, so both see the
      // document as fully imported.
      this.GetDocument().IsImportCompleted = true;
      this.ProcessDeferred();
      this.CompleteImport();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsAtEnd()
    {
      // While the current element matches a recorded processed key, reading never counts as
      // finished, even if the source reports nothing left to read.
      if (this.HasProcessedKey())
        return false;
      return !this.source.CanRead();
    }

    private void ReadProcessedKey()
    {
      string keyName = "";
      string keyValue = "";
      while (this.source.MoveToNextAttribute())
      {
        string attributeName = this.source.GetLocalName();
        if (attributeName == "name")
          keyName = this.source.GetValue();
        else if (attributeName == "value")
          keyValue = this.source.GetValue();
      }
      // The key is the name and value attributes joined with no separator; for name "a" and value
      // "b" it is "ab", which HasProcessedKey later matches against an element's prefix plus local
      // name. A repeated key simply overwrites itself.
      string key = keyName + keyValue;
      this.processedKeys[key] = key;
    }

    private void ReadOleObjects()
    {
      // Binary items are read first, so the "obd0" resource can be looked up next.
      this.ReadBinaryData();
      byte[] data = this.GetResource("obd0");
      // When "obd0" is missing or empty, no OLE objects are registered and later LoadOleObject
      // calls return null.
      if (data != null && data.Length > 0)
      {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data);
        VbaProjectReader reader = new VbaProjectReader(memoryStream);
        foreach (System.Collections.DictionaryEntry entry in reader.ReadStreams())
        {
          byte[] payload = WordMlImporter.ReadOlePayload((System.IO.MemoryStream) entry.Value);
          // Objects are keyed by stream name, so a repeated name keeps only the last payload.
          this.oleObjects[(string) entry.Key] = payload;
        }
      }
    }

    private static byte[] ReadOlePayload(System.IO.Stream stream)
    {
      // Skips the stream's first four bytes; decompression starts from there with the Stored
      // method.
      stream.Position = 4L;
      return ZipCompressor.Decompress(stream, 0, Spire.Compression.Zip.CompressionMethod.Stored);
    }

    private void ReadVbaProject()
    {
      WelriTec.Document document = this.GetDocument();
      this.ReadBinaryData();
      // Needs the "obd0" resource. GetResource returns null when it is missing, and the
      // MemoryStream constructor then throws ArgumentNullException.
      System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(this.GetResource("obd0"));
      System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream);
      // The first ten bytes are skipped before the record loop.
      binaryReader.ReadBytes(10);
      while (memoryStream.Position < memoryStream.Length)
      {
        // Each record starts with a 32-bit type. A type matching no case consumes only those four
        // bytes, and the loop reads the next four as a new type.
        int recordType = binaryReader.ReadInt32();
        switch (recordType)
        {
          case -268369920:
            binaryReader.ReadInt32();
            binaryReader.ReadInt32();
            break;
          case -267976704:
          {
            int projectLength = binaryReader.ReadInt32();
            binaryReader.ReadBytes(8);
            int signatureLength = binaryReader.ReadInt32();
            document.VbaDocumentEvents = (WelriTec.Documents.Converters.VbaDocumentEvents) binaryReader.ReadInt32();
            if (signatureLength > 0)
              document.VbaSignature = WordMlImporter.ReadAvailableBytes(binaryReader, signatureLength);
            int dataOffset = binaryReader.ReadInt32();
            // The macro bytes are the project length less the signature and 20 further bytes; a
            // project length of 120 with a 30-byte signature leaves 70 bytes to decompress.
            int macroLength = projectLength - signatureLength - 20;
            // With a zero or negative remainder, no macros are read and VbaMacros stays unchanged.
            if (macroLength > 0)
            {
              byte[] compressed = WordMlImporter.ReadAvailableBytes(binaryReader, macroLength);
              byte[] macros = ZipCompressor.Decompress(compressed, dataOffset, Spire.Compression.Zip.CompressionMethod.Stored);
              System.IO.MemoryStream macroStream = new System.IO.MemoryStream(macros);
              VbaProjectReader macroReader = new VbaProjectReader(macroStream);
              document.VbaMacros = macroReader.ReadStreams();
            }
            break;
          }
          case -267714560:
            binaryReader.ReadInt32();
            binaryReader.ReadInt32();
            break;
          case -267583488:
          {
            int blockLength = binaryReader.ReadInt32();
            byte[] block = WordMlImporter.ReadAvailableBytes(binaryReader, blockLength);
            this.ReadVbaBlock(block);
            break;
          }
        }
      }
    }

    private static byte[] ReadAvailableBytes(System.IO.BinaryReader reader, int count)
    {
      // Clamps the request to the bytes left in the stream; with length 100, position 90 and a
      // count of 25, only 10 bytes are read.
      long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
      if (count > remaining)
        count = (int) System.Math.Max(0L, remaining);
      return reader.ReadBytes(count);
    }

    private void ReadVbaBlock(byte[] data)
    {
      System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data);
      memoryStream.Position = 16L;
    }

    private void ReadBinaryData()
    {
      // The element reached here supplies the parent name, so the loop reads only that element's
      // children and loads only those named "binaryData".
      this.source.ReadToContent();
      string parentName = this.source.GetLocalName();
      while (this.source.ReadNextChild(parentName))
      {
        if (this.source.GetLocalName() == "binaryData")
          this.ReadBinaryItem();
      }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PackageSource ContentReader()
    {
      return this.source;
    }

    public override WelriTec.Fields.DocOleObject LoadOleObject(string name, WelriTec.Fields.DocOleObject oleObject)
    {
      // Returns null for an unknown name, and the passed object is left untouched.
      if (!this.oleObjects.ContainsKey(name))
        return (WelriTec.Fields.DocOleObject) null;
      byte[] buffer = this.oleObjects[name];
      using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(buffer))
      {
        // NativeDataStream gets its own stream over the original bytes, so it stays usable after
        // the using block disposes memoryStream. Even when the bytes are unpacked below, it still
        // holds the original bytes.
        oleObject.NativeDataStream = new System.IO.MemoryStream(buffer);
        WelriTec.Documents.OleObjectType oleObjectType = oleObject.OleObjectType;
        switch (oleObjectType)
        {
          case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
          case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
          case WelriTec.Documents.OleObjectType.ExcelChart:
          case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
          case WelriTec.Documents.OleObjectType.ExcelWorksheet:
          case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
          case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide:
          case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
          case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
          case WelriTec.Documents.OleObjectType.PowerPointPresentation:
          case WelriTec.Documents.OleObjectType.PowerPointSlide:
          case WelriTec.Documents.OleObjectType.VisioDrawing:
          case WelriTec.Documents.OleObjectType.Word_97_2003_Document:
          case WelriTec.Documents.OleObjectType.WordDocument:
          case WelriTec.Documents.OleObjectType.WordMacroDocument:
          case WelriTec.Documents.OleObjectType.VisioDrawing_2013:
            // For these Office and Visio types the stored bytes are kept as they are.
            break;
          default:
            // Any other type is read as a compound file, from the start of the buffer, and the OLE
            // package's data replaces the buffer.
            memoryStream.Position = 0L;
            CompoundFileReader compoundFile = new CompoundFileReader(memoryStream);
            OlePackage package = new OlePackage();
            package.Load(compoundFile.GetRootStorage());
            buffer = package.GetData();
            // Only the Package type also records the embedded file's name and path.
            if (oleObject.OleObjectType == WelriTec.Documents.OleObjectType.Package)
              oleObject.SetPackageInfo(package.GetFileName(), package.GetFilePath());
            break;
        }
      }
      // Native and object data both receive the final buffer, which is the unpacked package data
      // in the default case.
      oleObject.SetNativeData(buffer);
      oleObject.SetObjectData(buffer, string.Empty);
      return oleObject;
    }

    public override byte[] GetResource(string name)
    {
      // Returns null when no resource with that name has been loaded.
      if (this.resources.ContainsKey(name))
        return this.resources[name];
      return (byte[]) null;
    }

    public override string NormalizeName(string name)
    {
      return name;
    }

    public override bool IsLocalPart(string name)
    {
      // Any part name beginning with "Table" is treated as not local.
      return !name.StartsWith("Table");
    }

    public override void LoadResource()
    {
      string location = this.source.GetAttribute("name", "");
      // With a missing or empty name attribute, the method returns before reading the element's
      // text.
      if (string.IsNullOrEmpty(location))
        return;
      string content = this.source.ReadElementText();
      byte[] numArray = System.Convert.FromBase64String(content);
      // The extension is compared in lower case, so "image1.PNG" yields ".png" and takes the
      // decompression branch.
      string extension = System.IO.Path.GetExtension(location).ToLower();
      if (extension == ".png" || extension == WelriTec.Collections.ColumnCollection.b("", 12))
        numArray = CompressionHelper.Decompress(numArray);
      else if (extension == ".gif")
        numArray = CompressionHelper.Inflate(numArray);
      // Bytes of any other extension are stored after ConvertImageData without decompression. A
      // repeated name overwrites the earlier resource.
      this.resources[location] = this.ConvertImageData(numArray);
    }

    public override void ImportTextbox(WelriTec.Fields.Shape.ShapeBase shape)
    {
      // The shape is flagged as a textbox before its content is imported.
      shape.IsTextbox = true;
      TextboxImporter.Import(this, (WelriTec.DocumentObject) shape);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool HasProcessedKey()
    {
      // Matches the current element's prefix joined to its local name against the keys that
      // ReadProcessedKey recorded.
      return this.processedKeys.ContainsKey(this.source.GetPrefix() + this.source.GetLocalName());
    }

    internal override WelriTec.Fields.Footnote CreateFootnote(WelriTec.FootnoteType type, int index)
    {
      // Footnotes cannot be created through this importer; every call throws.
      throw new System.InvalidOperationException("Not supported in this kind of document.");
    }

    internal override void AddComment(WelriTec.Fields.Comment comment)
    {
      // Comments cannot be added through this importer; every call throws.
      throw new System.InvalidOperationException("Not supported in this kind of document.");
    }

    internal override WelriTec.Fields.Comment GetComment(int index)
    {
      // Comments cannot be read through this importer; every call throws.
      throw new System.InvalidOperationException("Not supported in this kind of document.");
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool SupportsNesting()
    {
      return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string> ListStyleNames()
    {
      // Returns the importer's own dictionary, so changes made by callers are seen by every later
      // user of this importer.
      return this.listStyleNames;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string> ListLevelNames()
    {
      // Returns the importer's own dictionary, so levels named by one caller can be looked up by
      // another.
      return this.listLevelNames;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsNestedDocument()
    {
      // True only when the importer was built through the constructor that takes the nested flag,
      // and that flag was true.
      return this.isNestedDocument;
    }
}
