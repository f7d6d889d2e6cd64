/*
 * Writes a workbook into an archive package as a series of entries: raw byte entries from the
 * workbook, a root XML entry holding sheet content and defined names, XML entries produced by
 * helper writers, and image, chart and embedded-object entries taken from each sheet's shapes.
 * Each entry that is written also gets a TextPair added to Parts, and WriteRelationships then
 * writes every collected pair into one final XML listing. The methods share the package, the Parts
 * list and the root XmlTextWriter as instance state. WriteToStream fixes the order: anything that
 * adds to Parts must run before WriteRelationships, or its entry is left out of the listing.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class SpreadsheetWriter
{
  /// <summary>
  /// Collects one TextPair per entry written, in write order; WriteRelationships emits them in this
  /// same order.
  /// </summary>
  internal System.Collections.ArrayList Parts;
  /// <summary>
  /// Archive being written; created per call of WriteToStream, so the write methods that use it
  /// must only run from inside that call.
  /// </summary>
  private ArchiveWriter package;
  private Workbook2 workbook;
  /// <summary>
  /// Export context built from the workbook; it supplies the pages, the shared data for the helper
  /// writers and the workbook used by WriteDrawingEntries.
  /// </summary>
  internal SheetExporter Context;
  /// <summary>
  /// Writer for the root XML entry; WriteRootPart, WriteSheets, WriteSheetEntries and
  /// WriteDefinedNames all write through it, so they only work while that entry is open.
  /// </summary>
  private XmlTextWriter writer;

  public SpreadsheetWriter(Workbook2 A_0)
  {
    this.workbook = A_0;
    this.Context = new SheetExporter(this.workbook);
    this.Parts = new ArrayList();
  }

  /// <summary>
  /// Builds the whole package on the given stream. Custom entries are written first, then the
  /// context is built before anything reads from it. A pair is added by hand here, and the root,
  /// the two helper-written XML entries and the drawing entries are written. The listing comes last
  /// because it needs the full Parts list. After that ausv is called on the package and the context
  /// writes its named ranges.
  /// </summary>
  internal void WriteToStream(Stream A_0)
  {
    int num = 4;
    this.package = new ArchiveWriter(A_0);
    this.package.ausa(ResolveResult.Normal);
    this.package.ausa(TrendType2.None);
    this.WriteCustomParts();
    this.Context.Build();
    TextPair textPair = new TextPair(RecordTableEnumerator.b(";CC=<@z,E8", num), RecordTableEnumerator.b(";CC=<@z,E8", num));
    this.Parts.Add(textPair);
    this.WriteRootPart();
    SpreadsheetXmlWriter spreadsheetXmlWriter = new SpreadsheetXmlWriter(this.Context);
    spreadsheetXmlWriter.WriteDocument(this.Parts, this.package);
    FormatXmlWriter formatXmlWriter = new FormatXmlWriter(this.Context);
    formatXmlWriter.WriteDocument(this.Parts, this.package);
    this.WriteDrawingEntries();
    this.WriteRelationships();
    this.package.ausv();
    this.Context.WriteNamedRanges();
  }

  /// <summary>
  /// Creates or overwrites the file at the given path, writes the package into it, then closes the
  /// stream.
  /// </summary>
  internal void WriteToFile(string A_0)
  {
    FileStream fileStream = File.Create(A_0);
    this.WriteToStream(fileStream);
    fileStream.Close();
  }

  /// <summary>
  /// Opens the root XML entry and registers it in Parts. It then writes the root element with its
  /// attributes, lets SheetXmlWriter3 add its content, and nests the sheet block before closing the
  /// element. The final Flush pushes the buffered XML into the archive before another entry is
  /// opened.
  /// </summary>
  internal void WriteRootPart()
  {
    int num = 8;
    this.writer = SpreadsheetWriter.CreateXmlPart(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), this.package);
    TextPair textPair = new TextPair(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.Parts.Add(textPair);
    this.writer.WriteStartDocument();
    this.writer.WriteStartElement(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    this.writer.WriteAttributeString(RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num), (string) null, RecordTableEnumerator.b(", M>ABJL$AV...)i}|VyWuo", num));
    // The helper writes into the same root element, so its output comes before the sheet block in
    // document order.
    SheetXmlWriter3 sheetXmlWriter = new SheetXmlWriter3(this.Context);
    sheetXmlWriter.WriteDocument(this.writer);
    this.WriteSheets();
    this.writer.WriteEndElement();
    this.writer.WriteEndDocument();
    this.writer.Flush();
  }

  /// <summary>
  /// Wraps the sheet entries and defined names in one enclosing element of the root entry.
  /// </summary>
  private void WriteSheets()
  {
    int num = 18;
    this.writer.WriteStartElement(RecordTableEnumerator.b("\u0010\u001396\u001026\u001104\u0010/", num));
    this.WriteSheetEntries();
    this.writer.WriteEndElement();
  }

  /// <summary>
  /// Writes one child per page of the context, in page order, and then the defined names inside the
  /// same element.
  /// </summary>
  private void WriteSheetEntries()
  {
    int num = 5;
    this.writer.WriteStartElement(RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num));
    for (int index = 0; index < this.Context.Pages.Count; ++index)
    {
      // Runs before each page is written, so the check is repeated once per page rather than once
      // for the workbook.
      this.workbook.CheckEncryption();
      SheetXmlWriter5 sheetXmlWriter = new SheetXmlWriter5((SheetCacheBuilder) this.Context.Pages[index]);
      sheetXmlWriter.WriteWorksheetXml(this.writer);
    }
    this.WriteDefinedNames();
    this.writer.WriteEndElement();
  }

  /// <summary>
  /// Writes one element per defined name, each with three attributes: the display text, a quoted
  /// sheet name and the formula. With no names it returns before the wrapper element is started, so
  /// no empty element appears in the output.
  /// </summary>
  private void WriteDefinedNames()
  {
    int num = 2;
    NamedRangeCollection names = this.workbook.Sheets().rft();
    if (names.Count == 0)
      return;
    this.writer.WriteStartElement(RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num));
    for (int index = 0; index < names.Count; ++index)
    {
      CellRecord name = names.GetItem(index);
      this.writer.WriteStartElement(RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num));
      string nameText = name.Text();
      byte kind = name.Kind;
      // For kinds 6, 7 and 13 the name's own text is replaced by a fixed prefix followed by its
      // Index() value. For example, kind 6 with Index() 2 gives that prefix plus "2". Any other
      // kind keeps Text().
      switch (kind)
      {
        case 6:
          nameText = RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num) + name.Index();
          break;
        case 7:
          nameText = RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num) + name.Index();
          break;
        case 13:
          nameText = RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num) + name.Index();
          break;
      }
      this.writer.WriteAttributeString(RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num), RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num), (string) null, nameText);
      // Index() is taken as one-based, so 1 selects sheet 0. A value of 0 or below falls back to
      // ResolveCellIndex. That fallback is clamped to 0 when it lies outside the sheet range: with
      // 3 sheets, a ResolveCellIndex of 5 or -1 gives sheet 0.
      int sheetIndex = name.Index() - 1;
      if (sheetIndex < 0)
      {
        sheetIndex = name.ResolveCellIndex;
        if (sheetIndex < 0 || sheetIndex >= this.workbook.Sheets().Count)
          sheetIndex = 0;
      }
      this.writer.WriteAttributeString(RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num), RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num), (string) null, RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num) + this.workbook.Sheets().rgm(sheetIndex).SheetName() + RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num));
      string formula = SpreadsheetHelpers.ConvertBytesToString(this.workbook.Sheets(), name);
      // A leading '=' is removed, so "=A1:B2" is written as "A1:B2". Null or empty formulas are
      // written unchanged.
      if (formula != null && formula != "" && formula[0] == '=')
        formula = formula.Substring(1);
      this.writer.WriteAttributeString(RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num), RecordTableEnumerator.b("Q$+(+`+#++~./\u007F\u0015", num), (string) null, formula);
      this.writer.WriteEndElement();
    }
    this.writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the final XML listing, with one child element per Parts entry. Each child carries
  /// FirstText and SecondText as two attributes. The Formatting setting is assigned only after the
  /// end of the document has been written.
  /// </summary>
  internal void WriteRelationships()
  {
    int num = 17;
    XmlTextWriter xmlTextWriter = SpreadsheetWriter.CreateXmlPart(RecordTableEnumerator.b("\x00164F\x001215A6\u0019130040Q25\u001304472-/*+\"+", num), this.package);
    xmlTextWriter.WriteStartDocument();
    xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("\x00164F\x001215A6\u0019130040Q25\u001304472-/*+\"+", num));
    xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("\x00164F\x001215A6\u0019130040Q25\u001304472-/*+\"+", num), RecordTableEnumerator.b("\x00164F\x001215A6\u0019130040Q25\u001304472-/*+\"+", num), (string) null, RecordTableEnumerator.b("\x00164F\x001215A6\u0019130040Q25\u001304472-/*+\"+", num));
    for (int index = 0; index < this.Parts.Count; ++index)
    {
      TextPair textPair = (TextPair) this.Parts[index];
      xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("\x00164F\x001215A6\u0019130040Q25\u001304472-/*+\"+", num));
      xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("\x00164F\x001215A6\u0019130040Q25\u001304472-/*+\"+", num), RecordTableEnumerator.b("\x00164F\x001215A6\u0019130040Q25\u001304472-/*+\"+", num), (string) null, textPair.FirstText());
      xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("\x00164F\x001215A6\u0019130040Q25\u001304472-/*+\"+", num), RecordTableEnumerator.b("\x00164F\x001215A6\u0019130040Q25\u001304472-/*+\"+", num), (string) null, textPair.SecondText());
      xmlTextWriter.WriteEndElement();
    }
    xmlTextWriter.WriteEndElement();
    xmlTextWriter.WriteEndDocument();
    xmlTextWriter.Formatting = Formatting.Indented;
    xmlTextWriter.Flush();
  }

  /// <summary>
  /// Walks every shape on every sheet and writes the entries each shape needs, adding a Parts pair
  /// for each. It returns early when there are no sheets. Sheets whose Sorting() collection is null
  /// or empty are skipped. The written table is shared across all sheets, so a picture PartCount or
  /// an embedded entry index is written only the first time it occurs.
  /// </summary>
  internal void WriteDrawingEntries()
  {
    Hashtable written = new Hashtable();
    if (this.Context.Workbook.Sheets() == null)
      return;
    if (this.Context.Workbook.Sheets().Count <= 0)
      return;
    int num = 0;
    IEnumerator sheets = this.Context.Workbook.Sheets().GetEnumerator();
    try
    {
      while (sheets.MoveNext())
      {
        Worksheet2 sheet = (Worksheet2) sheets.Current;
        if (sheet.Sorting() == null || sheet.Sorting().Count <= 0)
          continue;
        IEnumerator shapes = sheet.Sorting().GetEnumerator();
        try
        {
          while (shapes.MoveNext())
          {
            DrawingObject shape = (DrawingObject) shapes.Current;
            ShapeKind kind = shape.Mode();
            switch (kind)
            {
              // A chart adds four pairs, three of them built from its path plus a suffix, and then
              // SheetXmlWriter10 saves the chart content itself.
              case ShapeKind.Chart:
              {
                string chartName = SpreadsheetHelpers.FormatVersionNumber((StyledCell) (object) shape);
                string chartPath = RecordTableEnumerator.b("\u013787;8~8\u00159,", num) + chartName;
                this.Parts.Add((object) new TextPair(RecordTableEnumerator.b("\u013787;8~8\u00159,", num), chartPath + RecordTableEnumerator.b("\u013787;8~8\u00159,", num)));
                this.Parts.Add((object) new TextPair(RecordTableEnumerator.b("\u013787;8~8\u00159,", num), chartPath + RecordTableEnumerator.b("\u013787;8~8\u00159,", num)));
                this.Parts.Add((object) new TextPair(RecordTableEnumerator.b("\u013787;8~8\u00159,", num), chartPath + RecordTableEnumerator.b("\u013787;8~8\u00159,", num)));
                this.Parts.Add((object) new TextPair(RecordTableEnumerator.b("\u013787;8~8\u00159,", num), chartPath));
                SheetXmlWriter10 chartWriter = new SheetXmlWriter10(this.package, (StyledCell) (object) shape, chartName);
                chartWriter.Save();
                break;
              }
              case ShapeKind.AutoShape:
              {
                FillFormat3 fill = shape.Fill();
                // Image bytes are written only when present, but the pair for the image path is
                // added either way.
                if (fill.ImageBytes() != null)
                  this.WriteBinaryPart(fill.ImagePath(), fill.ImageBytes());
                this.Parts.Add((object) new TextPair(RecordTableEnumerator.b("\u013787;8~8\u00159,", num), fill.ImagePath()));
                break;
              }
              case ShapeKind.Picture:
              {
                PictureShape picture = (PictureShape) (object) shape;
                // Pictures that share a PartCount share one entry: the first one writes the data
                // and the others are skipped.
                if (written[picture.PartCount()] != null)
                  break;
                this.WriteBinaryPart(string.Concat(RecordTableEnumerator.b("\u013787;8~8\u00159,", num), picture.PartCount(), RecordTableEnumerator.b("\u013787;8~8\u00159,", num), picture.ImageFormat()), picture.ImageData());
                this.Parts.Add((object) new TextPair(RecordTableEnumerator.b("\u013787;8~8\u00159,", num), string.Concat(RecordTableEnumerator.b("\u013787;8~8\u00159,", num), picture.PartCount(), RecordTableEnumerator.b("\u013787;8~8\u00159,", num), picture.ImageFormat())));
                written.Add((object) picture.PartCount(), (object) true);
                break;
              }
              case ShapeKind.OleObject:
              {
                EmbeddedObject embedded = (EmbeddedObject) (object) shape;
                string objectPath = RecordTableEnumerator.b("\u013787;8~8\u00159,", num) + ValueConverter2.IntegerToWideString(embedded.GetObjectId());
                // Payloads that are themselves zip archives are unpacked entry by entry under
                // objectPath. Any other payload is stored as a single binary entry at objectPath.
                // Both branches add the same pair.
                if (this.WriteEmbeddedPackage(objectPath, embedded.Payload()))
                {
                  this.Parts.Add((object) new TextPair(RecordTableEnumerator.b("\u013787;8~8\u00159,", num), objectPath));
                }
                else
                {
                  this.WriteBinaryPart(objectPath, embedded.Payload());
                  this.Parts.Add((object) new TextPair(RecordTableEnumerator.b("\u013787;8~8\u00159,", num), objectPath));
                }
                // The per-object entry at GetEntryIndex is written once, no matter how many
                // embedded objects refer to it.
                if (written[embedded.GetEntryIndex()] != null)
                  break;
                this.WriteBinaryPart(string.Concat((object) RecordTableEnumerator.b("\u013787;8~8\u00159,", num), (object) embedded.GetEntryIndex()), embedded.GetEntryBytes());
                this.Parts.Add((object) new TextPair(RecordTableEnumerator.b("\u013787;8~8\u00159,", num), string.Concat((object) RecordTableEnumerator.b("\u013787;8~8\u00159,", num), (object) embedded.GetEntryIndex())));
                written.Add((object) embedded.GetEntryIndex(), (object) true);
                break;
              }
            }
          }
        }
        finally
        {
          IDisposable disposable = shapes as IDisposable;
          if (disposable != null)
            disposable.Dispose();
        }
      }
    }
    finally
    {
      IDisposable disposable = sheets as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
  }

  /// <summary>
  /// Copies each entry of a zip payload into the package under the given prefix. It returns false,
  /// having written nothing, when the payload is null or does not start with a zip signature.
  /// Otherwise it returns true. Entries for which fkd() is true, or whose name equals the fixed
  /// string, are skipped. Each copied entry is read into a buffer of fjb() bytes and gets its own
  /// Parts pair.
  /// </summary>
  private bool WriteEmbeddedPackage(string A_0, byte[] A_1)
  {
    int num = 16;
    if (A_1 == null)
      return false;
    MemoryStream memoryStream = new MemoryStream(A_1);
    if (!SpreadsheetUtilities.IsZipSignature(memoryStream))
      return false;
    RecordTable6 recordTable = RecordTable6.fdk(memoryStream);
    IEnumerator enumerator = recordTable.GetEnumerator();
    while (enumerator.MoveNext())
    {
      ArchiveEntry entry = (ArchiveEntry) enumerator.Current;
      if (entry.fkd())
        continue;
      if (entry.fjn() == RecordTableEnumerator.b("\u000F)\u0001#", num))
        continue;
      Stream stream = recordTable.fer(entry);
      byte[] buffer = new byte[(int) entry.fjb()];
      stream.Read(buffer, 0, (int) entry.fjb());
      stream.Close();
      ArchiveEntry target = this.package.ause(A_0 + RecordTableEnumerator.b("\u000F)\u0001#", num) + entry.fjn());
      target.fja(DateTime.Now);
      this.package.Write(buffer, 0, buffer.Length);
      this.package.Flush();
      this.Parts.Add((object) new TextPair(RecordTableEnumerator.b("\u000F)\u0001#", num), A_0 + RecordTableEnumerator.b("\u000F)\u0001#", num) + entry.fjn()));
    }
    memoryStream.Close();
    recordTable.ffj();
    return true;
  }

  /// <summary>
  /// Stores bytes as a new archive entry with the current time. Null data writes nothing, and no
  /// Parts pair is added here, so callers add their own.
  /// </summary>
  private void WriteBinaryPart(string A_0, byte[] A_1)
  {
    if (A_1 == null)
      return;
    ArchiveEntry entry = this.package.ause(A_0);
    entry.fja(DateTime.Now);
    this.package.Write(A_1, 0, A_1.Length);
    this.package.Flush();
  }

  /// <summary>
  /// Opens a new entry at the given path and returns an XML writer over the archive stream, so its
  /// output goes into that entry. The caller must Flush before opening another entry, or buffered
  /// XML may end up in the wrong one.
  /// </summary>
  internal static XmlTextWriter CreateXmlPart(string A_0, ArchiveWriter A_1)
  {
    ArchiveEntry entry = A_1.ause(A_0);
    entry.fja(DateTime.Now);
    return new XmlTextWriter(A_1, Encoding.UTF8);
  }

  /// <summary>
  /// Copies each byte array in the workbook's NameIndex into an entry named by its key and
  /// registers each one in Parts. An empty index writes nothing.
  /// </summary>
  internal void WriteCustomParts()
  {
    int num = 6;
    if (this.workbook.NameIndex().Count <= 0)
      return;
    IDictionaryEnumerator enumerator = this.workbook.NameIndex().GetEnumerator();
    while (enumerator.MoveNext())
    {
      byte[] data = (byte[]) enumerator.Value;
      ArchiveEntry entry = this.package.ause((string) enumerator.Key);
      entry.fja(DateTime.Now);
      this.package.Write(data, 0, data.Length);
      TextPair textPair = new TextPair(RecordTableEnumerator.b(":\u0018\u0012Z\u0012\u0019\u0017\u0013\u00169G-E-)\u0014*)\u001f-", num), (string) enumerator.Key);
      this.Parts.Add(textPair);
    }
  }
}
