/*
 * Serializes spreadsheet shapes to XML. It writes an anchor element with cell positions and then
 * copies the shape's stored XML out of its XmlDataStream. Serialize handles absolute shapes: it
 * writes a start position followed by either a size extent or an end position, and sets the name
 * attribute on nodes matched to the shape's ID before copying. Relative shapes go to
 * WriteShapeAnchorData, which copies the stream unchanged. The other helpers write transform,
 * non-visual property, geometry, fill and line elements. WriteNVShapePr advances a last-object-id
 * counter shared through the WorkbookDataHolder, so each call uses up one id.
 */
using System;
using System.Xml;

internal partial class ShapeXmlWriter : ShapeXmlWriter3 {
  /// <summary>
  /// Requires non-null writer, shape and partWriter; relations is not checked and is only passed on
  /// to WriteShapeAnchorData. When the shape has no data stream or an empty one, nothing at all is
  /// written, not even the anchor element.
  /// </summary>
  public override void Serialize(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetPartWriter partWriter, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
    System.IO.Stream dataStream;
    if (writer == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9));
    }
    if (shape == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9));
    }
    if (partWriter == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9));
    }
    // Relative shapes get the two-position anchor with the stream copied as-is; the return keeps
    // the absolute form below from also being written.
    if (shape.IsRelative) {
      this.WriteShapeAnchorData(writer, shape, partWriter, relations);
      return;
    }
    dataStream = shape.XmlDataStream;
    if (dataStream != null && dataStream.Length > 0) {
      ClientAnchor2 anchor;
      anchor = shape.ClientAnchor;
      // anchor.GetUnusedFlag() decides which start element opens the anchor, and the same flag is
      // tested again below to choose the second part, so the two choices stay paired.
      if (anchor.GetUnusedFlag()) {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9));
      } else {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9));
      }
      // The start position always comes from the left column and top row with their offsets.
      WriteCellAnchor(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9));
      // With the flag set, the second part is an extent built from the shape's width and height;
      // otherwise it is an end position from the right column and bottom row.
      if (anchor.GetUnusedFlag()) {
        int size;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9));
        // The (int) cast truncates any fractional part left after UnitConverter.ConvertLength, so
        // a converted width of 12.9 is written as 12.
        size = (int)UnitConverter.ConvertLength(shape.Width, MellaRio.MeasureUnits.EMU);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9), size.ToString());
        size = (int)UnitConverter.ConvertLength(shape.Height, MellaRio.MeasureUnits.EMU);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9), size.ToString());
        writer.WriteEndElement();
      } else {
        WriteCellAnchor(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9), shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9));
      }
      System.Xml.XmlReader reader;
      System.Xml.XmlReader updatedReader;
      System.Xml.XmlDocument document;
      System.Xml.XmlNodeList nodes;
      bool found;
      // The stream is rewound before reading, because it may already have been read; loading from
      // a later position would start mid-stream.
      dataStream.Position = 0L;
      reader = MellaRio.Core.Spreadsheet.UtilityMethods.CreateReader(dataStream);
      updatedReader = null;
      document = new System.Xml.XmlDocument();
      found = false;
      // The whole stream is loaded into an XmlDocument so that attribute values can be changed in
      // memory before anything is copied to the output writer.
      document.Load(reader);
      // Every element with the given tag name is scanned; nodes with no attributes are skipped at
      // once.
      nodes = document.GetElementsByTagName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9));
      for (int nodeIndex = 0; nodeIndex < nodes.Count; nodeIndex++) {
        System.Xml.XmlAttributeCollection attributes = nodes[nodeIndex].Attributes;
        if (attributes.Count <= 0) {
          continue;
        }
        for (int attributeIndex = 0; attributeIndex < attributes.Count; attributeIndex++) {
          // The match is a string comparison against shape.ID.ToString(), so the stored attribute
          // text must equal the ID's default formatting exactly.
          if (attributes[attributeIndex].Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9) && attributes[attributeIndex].Value == shape.ID.ToString()) {
            found = true;
          }
        }
        if (!found) {
          continue;
        }
        // Only the first attribute with the target name is overwritten with shape.Name; the break
        // stops the scan there.
        for (int nameIndex = 0; nameIndex < attributes.Count; nameIndex++) {
          if (attributes[nameIndex].Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9)) {
            attributes[nameIndex].Value = shape.Name;
            break;
          }
        }
      }
      // The edited document is saved into a MemoryStream and re-read, so WriteNode copies the
      // modified tree rather than the original stream contents.
      System.IO.MemoryStream buffer = new System.IO.MemoryStream();
      document.Save(buffer);
      buffer.Position = 0L;
      updatedReader = MellaRio.Core.Spreadsheet.UtilityMethods.CreateReader(buffer);
      // Falls back to the first reader only when no updated reader was created.
      if (updatedReader != null) {
        // Passing false to WriteNode means default attributes are not added to the copied XML.
        writer.WriteNode(updatedReader, false);
      } else {
        writer.WriteNode(reader, false);
      }
      // An empty element follows the copied shape XML inside the anchor, and then the anchor
      // opened above is closed.
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 9), string.Empty);
      writer.WriteEndElement();
    }
  }
  /// <summary>
  /// Writes the relative form of a shape: the anchor, a start and an end cell position, and the
  /// shape XML copied straight from the stream with no name rewriting. It has the same null checks
  /// as Serialize and writes nothing when the stream is null or empty.
  /// </summary>
  public void WriteShapeAnchorData(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetPartWriter partWriter, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
    System.IO.Stream dataStream;
    if (writer == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 13));
    }
    if (shape == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 13));
    }
    if (partWriter == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 13));
    }
    dataStream = shape.XmlDataStream;
    if (dataStream != null && dataStream.Length > 0) {
      string namespaceUri;
      // The same namespace string is used for the anchor and both position elements, so they all
      // share one namespace.
      namespaceUri = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 13);
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 13), namespaceUri);
      WriteCellAnchor(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 13), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, namespaceUri);
      WriteCellAnchor(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 13), shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, namespaceUri);
      System.Xml.XmlReader reader;
      // Rewinds before reading, for the same reason as in Serialize.
      dataStream.Position = 0L;
      reader = MellaRio.Core.Spreadsheet.UtilityMethods.CreateReader(dataStream);
      writer.WriteNode(reader, false);
      // As in Serialize, an empty element closes out the anchor's content before the end tag.
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 13), string.Empty);
      writer.WriteEndElement();
    }
  }
  /// <summary>
  /// Not supported: every call throws System.Exception, so callers must not route reading through
  /// this writer.
  /// </summary>
  public override void Deserialize(System.Xml.XmlWriter writer, System.Type type) {
    throw new System.Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 4));
  }
  /// <summary>
  /// Maps the shape's cell-attachment flags to one of three strings. IsMoveWithCell is tested
  /// first, then IsSizeWithCell. For example, a shape that moves with cells but does not resize
  /// with them gets the second string, and one that does both gets the third. Throws on a null
  /// shape.
  /// </summary>
  public static string GetName(MellaRio.Core.Spreadsheet.Shapes.XlsShape shape) {
    if (shape == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Y\\c", 6));
    }
    if (!shape.IsMoveWithCell) {
      return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("m", 6);
    }
    if (!shape.IsSizeWithCell) {
      return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("_\\sm", 6);
    }
    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("M|cB]l", 6);
  }
  /// <summary>
  /// Checks writer and elementName, then dispatches on the sheet type. Only an XlsWorksheet gets
  /// the offset-aware position. Any other sheet, including null (since null is not XlsWorksheet),
  /// gets the short overload, which receives column and row as its x and y and ignores both
  /// offsets.
  /// </summary>
  internal void WriteCellAnchor(System.Xml.XmlWriter writer, string elementName, int column, int columnOffset, int row, int rowOffset, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, string namespaceUri) {
    if (writer == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 11));
    }
    if (elementName == null || elementName.Length == 0) {
      throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 11));
    }
    if (sheet is MellaRio.Core.Spreadsheet.XlsWorksheet) {
      WriteCellPosition(writer, elementName, column, columnOffset, row, rowOffset, sheet, namespaceUri);
    } else {
      WriteCellPosition(writer, elementName, column, row, namespaceUri);
    }
  }
  /// <summary>
  /// Writes a cell position as four child elements: zero-based column, column offset, zero-based
  /// row and row offset. Each offset is scaled by the cell's pixel size, converted to EMU and
  /// rounded. Throws on a null sheet or writer and on an empty element name.
  /// </summary>
  private void WriteCellPosition(System.Xml.XmlWriter writer, string elementName, int column, int columnOffset, int row, int rowOffset, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, string namespaceUri) {
    MellaRio.Core.Spreadsheet.XlsWorksheet worksheet;
    double columnOffsetEmu;
    double rowOffsetEmu;
    if (sheet == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 3));
    }
    if (writer == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 3));
    }
    if (elementName == null || elementName.Length == 0) {
      throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 3));
    }
    // When the sheet is not an XlsWorksheet, the pixel size falls back to 1, so the offset is only
    // divided by its base.
    worksheet = sheet as MellaRio.Core.Spreadsheet.XlsWorksheet;
    if (worksheet != null) {
      int columnWidth;
      columnWidth = worksheet.GetColumnWidthPixels(column);
      columnOffsetEmu = columnWidth;
    } else {
      columnOffsetEmu = 1;
    }
    // The column offset is treated as a share of 1024 of the column's pixel width. For example,
    // width 64 and offset 512 give 64 * 512 / 1024 = 32 pixels before unit conversion.
    columnOffsetEmu *= columnOffset;
    columnOffsetEmu /= 1024;
    // Math.Round happens before the int cast further down, so the written offset is rounded rather
    // than truncated.
    columnOffsetEmu = System.Math.Round(UnitConverter.ConvertLength(columnOffsetEmu, MellaRio.MeasureUnits.EMU));
    // The width lookup above uses the column as passed in, and only the written value is reduced
    // by one; for example, column 1 is written as 0. Moving this decrement earlier would look up
    // the wrong column.
    column--;
    if (worksheet != null) {
      int rowHeight;
      rowHeight = worksheet.GetRowHeightPixels(row);
      rowOffsetEmu = rowHeight;
    } else {
      rowOffsetEmu = 1;
    }
    // The row offset uses a base of 256 instead of 1024. For example, height 20 and offset 128
    // give 20 * 128 / 256 = 10 pixels.
    rowOffsetEmu *= rowOffset;
    rowOffsetEmu /= 256;
    rowOffsetEmu = System.Math.Round(UnitConverter.ConvertLength(rowOffsetEmu, MellaRio.MeasureUnits.EMU));
    // As with the column, the height lookup uses the row as passed in and only the written row is
    // reduced by one.
    row--;
    writer.WriteStartElement(elementName, namespaceUri);
    // The four children are always written in this fixed order: column, column offset, row, row
    // offset.
    writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 3), namespaceUri, column.ToString());
    writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 3), namespaceUri, ((int)columnOffsetEmu).ToString());
    writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 3), namespaceUri, row.ToString());
    writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 3), namespaceUri, ((int)rowOffsetEmu).ToString());
    writer.WriteEndElement();
  }
  /// <summary>
  /// Writes a position that has only two child values, each passed through PixelToEmu. No worksheet
  /// sizes or offsets are involved.
  /// </summary>
  private void WriteCellPosition(System.Xml.XmlWriter writer, string elementName, int x, int y, string namespaceUri) {
    string value;
    if (writer == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 16));
    }
    if (elementName == null || elementName.Length == 0) {
      throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 16));
    }
    writer.WriteStartElement(elementName, namespaceUri);
    value = PixelToEmu(x);
    writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 16), namespaceUri, value);
    value = PixelToEmu(y);
    writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 16), namespaceUri, value);
    writer.WriteEndElement();
  }
  /// <summary>
  /// Divides in double arithmetic and formats with XmlConvert, which is culture-independent. For
  /// example, 2500 becomes "2.5" and 3 becomes "0.003".
  /// </summary>
  private string PixelToEmu(int value) {
    return System.Xml.XmlConvert.ToString((double)value / 1000);
  }
  /// <summary>
  /// Writes one outer element in outerNamespace holding two inner elements in innerNamespace. The
  /// first carries x and y, the second width and height. The values are written as given with no
  /// unit conversion, so callers must pass final units.
  /// </summary>
  public static void WriteOff(System.Xml.XmlWriter writer, string outerNamespace, string innerNamespace, int x, int y, int width, int height) {
    if (writer == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("`sm", 2));
    }
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("`sm", 2), outerNamespace);
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("`sm", 2), innerNamespace);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("`sm", 2), x.ToString());
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("`sm", 2), y.ToString());
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("`sm", 2), innerNamespace);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("`sm", 2), width.ToString());
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("`sm", 2), height.ToString());
    writer.WriteEndElement();
    writer.WriteEndElement();
    return;
  }
  /// <summary>
  /// Same layout as WriteOff, plus an optional rotation attribute on the outer element and an
  /// optional child offset and extent pair. Only writer is null-checked; shape is dereferenced at
  /// once and must be non-null.
  /// </summary>
  internal static void WriteTransform(System.Xml.XmlWriter writer, string outerNamespace, string innerNamespace, int x, int y, int width, int height, MellaRio.Core.IShape shape) {
    if (writer == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}tO", 15));
    }
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b{~n", 15), outerNamespace);
    // Zero rotation writes no attribute. Any other value is multiplied by 60000; for example,
    // Rotation 90 is written as 5400000.
    if (shape.Rotation != 0) {
      int rotation;
      rotation = shape.Rotation * 60000;
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}kMg", 15), rotation.ToString());
    }
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}tO", 15), innerNamespace);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}tO", 15), x.ToString());
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}tO", 15), y.ToString());
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}tO", 15), innerNamespace);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}tO", 15), width.ToString());
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}tO", 15), height.ToString());
    writer.WriteEndElement();
    // The child pair is written only for an XlsShape whose ChildAnchor is set; other IShape
    // implementations get just the offset and extent.
    MellaRio.Core.Spreadsheet.Shapes.XlsShape xlsShape = shape as MellaRio.Core.Spreadsheet.Shapes.XlsShape;
    if (xlsShape != null && xlsShape.ChildAnchor != null) {
      int childLeft;
      int childTop;
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}tO", 15), innerNamespace);
      childLeft = xlsShape.ChildAnchor.Left;
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}kMg", 15), childLeft.ToString());
      childTop = xlsShape.ChildAnchor.Top;
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}kMg", 15), childTop.ToString());
      writer.WriteEndElement();
      int childWidth;
      int childHeight;
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b{~n", 15), innerNamespace);
      // The child extent is derived from the anchor edges; for example, Left 100 and Right 400
      // give a width of 300, and Top 50 and Bottom 170 give a height of 120.
      childWidth = xlsShape.ChildAnchor.Right - xlsShape.ChildAnchor.Left;
      childHeight = xlsShape.ChildAnchor.Bottom - xlsShape.ChildAnchor.Top;
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}kMg", 15), childWidth.ToString());
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("b}{}kMg", 15), childHeight.ToString());
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }
  /// <summary>
  /// Writes the non-visual properties element: a fresh object id, a name, optional alternative
  /// text, an optional hidden marker and an optional hyperlink child. None of the parameters is
  /// null-checked.
  /// </summary>
  protected void WriteNVShapePr(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetPartWriter partWriter, string namespaceUri) {
    string name;
    string alternativeText;
    string relationId;
    int objectId;
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y\\d", 13), namespaceUri);
    WorkbookDataHolder holder = partWriter.GetContext();
    // Reads the shared last id, adds one and stores it back. For example, a last id of 4 writes 5
    // and leaves 5 in the holder. Every call therefore advances the counter, even when it is
    // repeated for the same shape.
    objectId = holder.GetLastObjectId() + 1;
    holder.SetLastObjectId(objectId);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y\\d", 13), objectId.ToString());
    name = shape.Name;
    // A null or empty shape name is replaced by a fixed prefix followed by the new object id, so
    // each written element still gets a name.
    if (name != null && name.Length > 0) {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y\\d", 13), name);
    } else {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y\\d", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{g", 13) + objectId.ToString());
    }
    alternativeText = shape.AlternativeText;
    if (alternativeText != null && alternativeText.Length > 0) {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y\\d", 13), alternativeText);
    }
    // The hidden attribute is written only for shapes that are not visible; visible shapes omit
    // it.
    if (!shape.Visible) {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y\\d", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y\\d", 13));
    }
    if (shape.IsHyperlink) {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y\\d", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y\\d", 13));
      // For a hyperlink shape, shape.ImageRelation is added to the part writer's shape relations,
      // and the id returned by Add is written as the reference attribute.
      relationId = partWriter.GetShapeRelations().Add(shape.ImageRelation);
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y\\d", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y\\d", 13), relationId);
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }
  /// <summary>
  /// Writes a geometry element whose preset attribute depends on the shape type: Oval gets one
  /// value and every other shape type gets a second value. It always contains one empty child
  /// element.
  /// </summary>
  protected void WriteCNvSpPrPrstGeom(System.Xml.XmlWriter writer, MellaRio.ExcelShapeType shapeType) {
    if (writer == null) {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("}~m{kIb", 9));
    }
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("}~m{kIb", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("}~m{kIb", 9));
    if (shapeType == MellaRio.ExcelShapeType.Oval) {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("}~m{kIb", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("kl", 9));
    } else {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("}~m{kIb", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x}nb", 9));
    }
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("}~m{kIb", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("}~m{kIb", 9));
    writer.WriteEndElement();
    writer.WriteEndElement();
  }
  /// <summary>
  /// Fill is written only when HasFill is set; the cast to FillFormat4 throws InvalidCastException
  /// if Fill is of another type.
  /// </summary>
  protected void WriteShapeProperty(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorkbookDataHolder holder, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations) {
    FillFormat4 fill;
    MellaRio.Core.IShapeLineFormat line;
    if (shape.HasFill) {
      fill = (FillFormat4)shape.Fill;
      ChartTextAreaWriter.WriteFillElement(writer, fill, holder, relations);
    }
    // && binds tighter than ||, so this reads as Line type OR (HasLineFormat AND Line.Visible).
    // Line-type shapes get a line element even when their line is not visible.
    if (shape.ShapeType == MellaRio.ExcelShapeType.Line || shape.HasLineFormat && shape.Line.Visible) {
      line = shape.Line;
      WriteLine(writer, line, holder.GetWorkbook());
    }
  }
  /// <summary>
  /// Writes the line element: the width attribute, an optional style attribute, then optional
  /// color, dash and arrowhead children.
  /// </summary>
  protected void WriteLine(System.Xml.XmlWriter writer, MellaRio.Core.IShapeLineFormat line, MellaRio.Core.IWorkbook workbook) {
    MellaRio.XLSXShapeLineStyle lineStyle;
    int weightEmu;
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10));
    // A non-zero weight is multiplied by 12700 and truncated; for example, 0.75 becomes 9525. A
    // zero weight is written with its own ToString instead, followed by an empty child element.
    if (line.Weight != 0) {
      weightEmu = (int)(line.Weight * 12700);
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), weightEmu.ToString());
    } else {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), line.Weight.ToString());
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10));
      writer.WriteEndElement();
    }
    lineStyle = (MellaRio.XLSXShapeLineStyle)line.Style;
    // The style attribute is left out when the style is sng, so only other styles are written.
    if (lineStyle != MellaRio.XLSXShapeLineStyle.sng) {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), lineStyle.ToString());
    }
    // Color is written only for a positive weight when NoFill is false. This cast requires line to
    // be an XlsShapeLineFormat. The opacity argument is 1 minus Transparency; for example, a
    // transparency of 0.25 passes 0.75.
    if (line.Weight > 0 && !((MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat)line).NoFill) {
      ChartTextAreaWriter.WriteOpacityColorElement(writer, (MellaRio.OColor)line.ForeColor, false, workbook, 1 - line.Transparency);
    }
    // The dash child is written only for non-solid styles; a dash style not listed in the switch
    // gets the element with no attribute.
    if (line.DashStyle != MellaRio.ShapeDashLineStyleType.Solid) {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10));
      switch (line.DashStyle) {
        case MellaRio.ShapeDashLineStyleType.Solid:
          {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10));
            break;
          }
        case MellaRio.ShapeDashLineStyleType.DottedRound:
          {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x}nb", 10));
            break;
          }
        case MellaRio.ShapeDashLineStyleType.Dotted:
          {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("kl", 10));
            break;
          }
        case MellaRio.ShapeDashLineStyleType.Dashed:
          {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x}vxwo", 10));
            break;
          }
        case MellaRio.ShapeDashLineStyleType.MediumDashed:
          {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x}vxwoPxb", 10));
            break;
          }
        case MellaRio.ShapeDashLineStyleType.DashDot:
          {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x}vxwoKt~C", 10));
            break;
          }
        case MellaRio.ShapeDashLineStyleType.MediumDashDot:
          {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x}vxwoPxbKt~C", 10));
            break;
          }
        case MellaRio.ShapeDashLineStyleType.DashDotDot:
          {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x}vxwoKtdxwo", 10));
            break;
          }
      }
      writer.WriteEndElement();
    }
    // Each arrowhead child is written only when its style is not LineNoArrow; the begin and end
    // arrowheads use their own width and length settings.
    if (line.BeginArrowHeadStyle != MellaRio.ShapeArrowStyleType.LineNoArrow) {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10));
      WriteArrowHead(writer, line.BeginArrowHeadStyle, line.BeginArrowheadWidth, line.BeginArrowheadLength);
      writer.WriteEndElement();
    }
    if (line.EndArrowHeadStyle != MellaRio.ShapeArrowStyleType.LineNoArrow) {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10));
      WriteArrowHead(writer, line.EndArrowHeadStyle, line.EndArrowheadWidth, line.EndArrowheadLength);
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }
  /// <summary>
  /// Three independent switches write up to three attributes for style, width and length, one
  /// attribute each. Any enum value without a case writes nothing for that switch. Narrow width and
  /// Short length pass the same string arguments, as do Wide and Long.
  /// </summary>
  private static void WriteArrowHead(System.Xml.XmlWriter writer, MellaRio.ShapeArrowStyleType arrowStyle, MellaRio.ShapeArrowWidthType arrowWidth, MellaRio.ShapeArrowLengthType arrowLength) {
    switch (arrowStyle) {
      case MellaRio.ShapeArrowStyleType.LineNoArrow:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("kl", 10));
          break;
        }
      case MellaRio.ShapeArrowStyleType.LineArrow:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("rns~z", 10));
          break;
        }
      case MellaRio.ShapeArrowStyleType.LineArrowStealth:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("|aqp", 10));
          break;
        }
      case MellaRio.ShapeArrowStyleType.LineArrowDiamond:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x{vxrmw}", 10));
          break;
        }
      case MellaRio.ShapeArrowStyleType.LineArrowOval:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("tc~dd\\", 10));
          break;
        }
      case MellaRio.ShapeArrowStyleType.LineArrowOpen:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ygmk", 10));
          break;
        }
    }
    switch (arrowWidth) {
      case MellaRio.ShapeArrowWidthType.ArrowHeadNarrow:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("|arYiw", 10));
          break;
        }
      case MellaRio.ShapeArrowWidthType.ArrowHeadMedium:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("kl", 10));
          break;
        }
      case MellaRio.ShapeArrowWidthType.ArrowHeadWide:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("rm{wp", 10));
          break;
        }
    }
    switch (arrowLength) {
      case MellaRio.ShapeArrowLengthType.ArrowHeadShort:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("|arYiw", 10));
          break;
        }
      case MellaRio.ShapeArrowLengthType.ArrowHeadMedium:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("kl", 10));
          break;
        }
      case MellaRio.ShapeArrowLengthType.ArrowHeadLong:
        {
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c{wg", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("rm{wp", 10));
          break;
        }
    }
  }
}
