internal partial class SheetXmlWriter3
{
 /// <summary>
 /// Target of every write in this class. The public constructor leaves it null, so WriteDocument
 /// (which assigns it) or the two-argument constructor must supply it first; otherwise the first
 /// WriteStartElement or WriteAttributeString call throws a NullReferenceException.
 /// </summary>
 private System.Xml.XmlTextWriter writer;
 /// <summary>
 /// Source of everything that gets serialized: ColumnGroups, RowGroups, Merges, Formulas, Pages and
 /// Workbook. Each constructor sets it, and nothing in this class reassigns it afterwards.
 /// </summary>
 private SheetExporter exporter;
 /// <summary>
 /// Leaves writer unset, so an instance built here should be driven through WriteDocument, which
 /// binds the output writer before any helper runs.
 /// </summary>
 public SheetXmlWriter3(SheetExporter exporter)
 {
  this.exporter=exporter;
 }
 /// <summary>
 /// Binds the output writer at once, so the internal methods WriteFilters, WriteFilter and
 /// WriteAttributeValue can be called directly without going through WriteDocument.
 /// </summary>
 internal SheetXmlWriter3(SheetExporter exporter,System.Xml.XmlTextWriter writer)
 {
  this.exporter=exporter;
  this.writer=writer;
 }
 /// <summary>
 /// Emits the whole export in a fixed order. The output argument replaces any writer passed to a
 /// constructor, so every helper writes to it. Each method declares its own local key and passes it
 /// to RecordTableEnumerator.b to obtain the element and attribute names it writes.
 /// </summary>
 internal void WriteDocument(System.Xml.XmlTextWriter output)
 {
  int key=10;
  // Assigned before any helper runs, because the helpers write through the field and never see the
  // parameter.
  writer=output;
  // Runs before the enclosing element is opened on the next line. The column-group container is
  // therefore written and closed as a preceding sibling of that element, not as its child.
  WriteColumnGroups();
  output.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // Everything from here through WritePages lands inside the enclosing element, in this order: row
  // groups, merges, sheets, filter entries, fonts and pages. Reordering these calls reorders the
  // output.
  WriteRowGroups();
  WriteMerges();
  WriteSheets();
  WriteFilters();
  WriteFonts();
  WritePages();
  // WriteEndElement closes whichever element is currently open. Every helper must balance its own
  // start and end calls, or this line would close the wrong element.
  output.WriteEndElement();
 }
 private void WriteColumnGroups()
 {
  int key=6;
  // Wraps all column groups in one container element. The container is written even when
  // ColumnGroups yields nothing, which leaves it empty.
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  foreach(SessionInfo group in exporter.ColumnGroups) WriteColumnGroup(group);
  writer.WriteEndElement();
 }
 private void WriteRowGroups()
 {
  // Unlike column groups, row groups get no container. Each record is written directly into the
  // current parent element.
  foreach(CellRecord2 record in exporter.RowGroups) WriteRowGroup(record);
 }
 private void WriteMerges()
 {
  // Each ColumnSettings entry becomes its own element, with no surrounding container.
  foreach(ColumnSettings column in exporter.Merges) WriteMerge(column);
 }
 private void WriteSheets()
 {
  // Iterates the sheets returned by the workbook's adbc() result, writing one element per sheet in
  // enumeration order.
  foreach(Worksheet2 sheet in exporter.Workbook.adbc()) WriteSheet(sheet);
 }
 internal void WriteFilters()
 {
  // Writes only cursors whose Format.Text() returns null. A cursor with any non-null format text
  // is skipped entirely.
  foreach(RecordCursor cursor in exporter.Formulas) if(null==cursor.Format.Text()) WriteFilter(cursor);
 }
 private void WriteFonts()
 {
  // The ArrayList comes from rht() on the workbook's adbc() result. Each entry is cast to
  // FontInfo2, so an entry of any other type throws InvalidCastException.
  System.Collections.ArrayList fonts=exporter.Workbook.adbc().rht();
  for(int index=0;index<fonts.Count;index++)
  {
   FontInfo2 font=(FontInfo2)fonts[index];
   // Writes the font's own Index(), not the loop position. Gaps or reordering in the list
   // therefore carry through to the output.
   WriteFontEntry(font.Index(),font);
  }
 }
 private void WritePages()
 {
  // A null or empty Pages collection writes nothing. The null test runs first, which keeps the
  // Count access from throwing.
  if(null!=exporter.Pages && exporter.Pages.Count>0)
   foreach(SheetCacheBuilder page in exporter.Pages) WritePage(page);
 }
 private void WriteColumnGroup(SessionInfo group)
 {
  int key=7;
  // Writes one self-contained element per group, with the group's Token in both of its attributes.
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,group.Token);
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,group.Token);
  writer.WriteEndElement();
 }
 private void WriteRowGroup(CellRecord2 record)
 {
  int key=4;
  // Opens an outer element that carries the record's Text and a fixed value. A nested child
  // element then carries the style and the numeric value.
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,record.Text);
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // The style is converted through LookupHelpers.ToText before it is written.
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,LookupHelpers.ToText(record.Style));
  // The number is formatted by FormatDoubleInvariant, and a suffix from RecordTableEnumerator.b is
  // appended. The attribute value is the number immediately followed by that suffix.
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatDoubleInvariant(record.NumericValue)+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  writer.WriteEndElement();
  // The two end calls close the nested child and then the outer element, matching the two starts
  // above.
  writer.WriteEndElement();
 }
 private void WriteMerge(ColumnSettings column)
 {
  int key=14;
  // Same two-level shape as a row group. The outer element holds the column's Name() and a fixed
  // value; the inner element holds width, style and hidden flag.
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,column.Name());
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // The width is formatted by FormatDoubleInvariant and followed by a suffix string, as with
  // row-group values.
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatDoubleInvariant(column.Width())+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,LookupHelpers.ToText(column.Style()));
  // The hidden flag is rendered through FormatBooleanText rather than bool.ToString.
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatBooleanText(column.IsHidden()));
  writer.WriteEndElement();
  writer.WriteEndElement();
 }
 private void WriteSheet(Worksheet2 sheet)
 {
  int rowNumber;
  int key=5;
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // Adds one to RowCount(). A sheet reporting 3 rows yields 4, which the next attribute appends to
  // a prefix string.
  rowNumber=sheet.RowCount()+1;
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key)+rowNumber);
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // The sheet name is likewise appended to a prefix string rather than written on its own.
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key)+sheet.SheetName());
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // CellsEmpty() picks between two fixed values for this attribute. Nothing else in the sheet
  // element depends on the cells.
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,sheet.CellsEmpty()?MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key):MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  writer.WriteEndElement();
  writer.WriteEndElement();
 }
 internal void WriteFilter(RecordCursor cursor)
 {
  int key=4;
  // Writes one element per cursor. It starts with Text and a fixed attribute, then adds the
  // optional Label and Reference attributes, then the optional format and font children, in that
  // order.
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,cursor.Text);
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // Label and Reference are each written only when SpreadsheetHelpers.IsEmpty reports them
  // non-empty. An absent value produces no attribute at all.
  if(!SpreadsheetHelpers.IsEmpty(cursor.Label))
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,cursor.Label);
  if(!SpreadsheetHelpers.IsEmpty(cursor.Reference))
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,cursor.Reference);
  // A format child is written when at least one of the four change flags is set. WriteFormat then
  // checks each flag itself to decide which attributes appear.
  if(cursor.AlignmentChanged || cursor.BorderChanged || cursor.PatternChanged || cursor.DiagonalChanged)
   WriteFormat(cursor,cursor.Format);
  // A non-null Tracker becomes a font child. includeName is true, so the name attributes are
  // written unconditionally.
  if(null!=cursor.Tracker)
   WriteFont(cursor.Tracker,true);
  writer.WriteEndElement();
 }
 private void WriteFontEntry(int index,FontInfo2 font)
 {
  int key=4;
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // Appends the index to a prefix string. For example, index 5 yields that prefix followed by 5.
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key)+index);
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // Wraps the FontInfo2 in a CellFormatSnapshot2 so it can share WriteFont with cursors. Because
  // includeName is false, the name is written only when it is non-empty and the source's
  // ShouldNotify(FontName) returns true.
  WriteFont(new CellFormatSnapshot2(font),false);
  writer.WriteEndElement();
 }
 private void WritePage(SheetCacheBuilder page)
 {
  int key=7;
  // Null pages, and pages whose Drawings collection is null or empty, produce nothing.
  if(null!=page)
   if(null!=page.Drawings && page.Drawings.Count>0)
    foreach(SheetMetrics2 metrics in page.Drawings)
    {
     writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
     // The row number is the sheet's RowCount() plus the drawing's FindIndex() plus one. For
     // example, 10 rows and index 2 give 13.
     int rowNumber=page.Sheet.RowCount()+metrics.Source.FindIndex()+1;
     writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key)+rowNumber);
     writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
     // The shape child is written first and the alignment child second, both inside this element.
     WriteShape(metrics);
     // Alignment comes from the drawing properties' Kind() and a CellFormat7 built from the
     // drawing's column info, not from any cell format.
     WriteAlignment(metrics.Source.GetProps().Kind(),new CellFormat7(metrics.Source.GetColumnInfo()));
     writer.WriteEndElement();
    }
 }
 private void WriteShape(SheetMetrics2 metrics)
 {
  int key=12;
  // A null argument writes nothing at all, not even an empty element.
  if(null==metrics)
   return;
  DrawingObject drawing=metrics.Source;
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  RangeSegmenter props=drawing.GetProps();
  // The visibility attribute is always written. The two attributes after it follow only when
  // visible is true.
  writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatBooleanLabel(props.visible));
  if(props.visible)
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.ToErrorText(props.Alignment()));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.GetErrorName(props.Kind()));
  }
  CellFormat2 image=drawing.Drawing();
  // Image attributes appear only when the fill has raw data. The picture marker additionally
  // requires GetMode() to be FillKind.Picture.
  if(null!=image.GetRawData())
  {
   if(image.GetMode()==FillKind.Picture)
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   // Same formula as in WritePage, RowCount() plus FindIndex() plus one. Here the row count comes
   // from the drawing's own GetSheetLayout() rather than from the page's sheet.
   int rowNumber=drawing.GetSheetLayout().RowCount()+drawing.FindIndex()+1;
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key)+rowNumber);
   // This extra attribute is written only while IsUpdating is false.
   if(!drawing.IsUpdating)
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  }
  ShapeFormat2 borders=drawing.Borders();
  // When the borders are visible, four attributes follow: a fixed marker, the line width,
  // FillColor() through ColorToRgbHex and Opacity() through FormatPercentage.
  if(borders.Visible())
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   // The line width is cast to int and passed with the column info's rii() value, converted to
   // double, as the first argument. The text-frame lengths below use that same rii() value.
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatLengthWithUnit((double)drawing.GetColumnInfo().rii(),(int)borders.LineWidth()));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.ColorToRgbHex(borders.FillColor()));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatPercentage(borders.Opacity()));
  }
  StyleProperties2 frame=drawing.TextFrame();
  // Text-frame attributes are written only when FlagThree() is false. Spacing, padding, width and
  // height go through FormatLengthWithUnit, followed by two fixed values.
  if(!frame.FlagThree())
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatLengthWithUnit((double)drawing.GetColumnInfo().rii(),frame.SpacingRaw()));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatLengthWithUnit((double)drawing.GetColumnInfo().rii(),frame.PaddingRaw()));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatLengthWithUnit((double)drawing.GetColumnInfo().rii(),frame.WidthRaw()));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatLengthWithUnit((double)drawing.GetColumnInfo().rii(),frame.HeightRaw()));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  }
  // One end call closes the shape element, since none of the branches above opens a child element.
  writer.WriteEndElement();
 }
 private void WriteFormat(RecordCursor cursor,CellFormat7 format)
 {
  ItemKind verticalAlignment;
  int key=7;
  // Opens one element and adds attributes chosen by the cursor's change flags: border first, then
  // alignment, background and pattern. After this element closes, a separate alignment element
  // follows if alignment changed.
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  if(cursor.BorderChanged)
  {
   // With an annotation, each of the six edges goes through WriteAttributeValue, which skips edges
   // with the default style. Without an annotation, one fixed attribute is written in place of all
   // edges.
   if(format.HasAnnotation())
   {
    WriteAttributeValue(format.Annotation2().ysb(BorderEdge.Left),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
    WriteAttributeValue(format.Annotation2().ysb(BorderEdge.Right),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
    WriteAttributeValue(format.Annotation2().ysb(BorderEdge.Top),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
    WriteAttributeValue(format.Annotation2().ysb(BorderEdge.Bottom),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
    WriteAttributeValue(format.Annotation2().ysb(BorderEdge.DiagonalUp),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
    WriteAttributeValue(format.Annotation2().ysb(BorderEdge.DiagonalDown),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   }
   else
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  }
  // Read outside the alignment branch because two places need it: the Fill check inside that
  // branch and the WriteAlignment call after the element closes.
  verticalAlignment=format.VerticalAlignment();
  if(cursor.AlignmentChanged)
  {
   int rotation=format.Rotation();
   string rotationText=null;
   // rotationMode starts from a default value and changes only in the 255 case. rotationText stays
   // null until a nonzero rotation is examined.
   string rotationMode=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key);
   // A zero rotation writes none of the three rotation attributes.
   if(rotation!=0)
   {
    // 255 is handled as its own case, with its own mode and text, instead of being written as a
    // number.
    if(rotation==255)
    {
     rotationMode=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key);
     rotationText=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key);
    }
    else if(rotation>=0)
     rotationText=rotation.ToString();
    else
    {
     // Negative angles are shifted by adding 360. For example, -45 becomes 315 and is written as
     // "315".
     rotation=360+rotation;
     rotationText=rotation.ToString();
    }
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,rotationText);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,rotationMode);
   }
   if(format.IsUnderlined())
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   if(format.IsShrunk())
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   string alignmentText=null;
   ItemKind alignment=format.Alignment();
   // Justify writes no horizontal attribute. General, Left and Dispersed each get their own text;
   // any other kind leaves alignmentText null when the attribute is written.
   if(alignment!=ItemKind.Justify)
   {
    switch(alignment)
    {
     case ItemKind.General:
      alignmentText=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key);
      break;
     case ItemKind.Left:
      alignmentText=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key);
      break;
     case ItemKind.Dispersed:
      alignmentText=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key);
      break;
    }
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,alignmentText);
   }
   // Fill as the vertical alignment adds one more fixed attribute.
   if(verticalAlignment==ItemKind.Fill)
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  }
  if(cursor.DiagonalChanged)
  {
   System.Drawing.Color backColor=format.BackColor();
   // A default pattern kind or an empty background color writes a fixed value. Otherwise the color
   // is written through ColorToRgbHex.
   if(format.PatternKind()==default(FillPattern3) || backColor.IsEmpty)
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   else
   {
    string colorText=SpreadsheetHelpers.ColorToRgbHex(backColor);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,colorText);
   }
  }
  if(cursor.PatternChanged)
  {
   // A null format text counts as having content; otherwise HasPattern() decides. Without content,
   // no pattern attribute is written.
   bool hasContent=null==format.Text() ? true : format.HasPattern();
   if(hasContent)
   {
    // The locked and italic flags together select one of four fixed values, and each case writes
    // exactly one attribute.
    if(format.IsLocked())
    {
     if(format.IsItalic())
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
     else
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
    }
    else
    {
     if(format.IsItalic())
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
     else
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
    }
   }
  }
  writer.WriteEndElement();
  // The alignment element is written after the format element has closed. It becomes a sibling
  // inside the caller's element, not a child of the format element.
  if(cursor.AlignmentChanged)
   WriteAlignment(verticalAlignment,format);
 }
 internal void WriteAttributeValue(BorderFormat border,string prefix,string localName)
 {
  // A default border style writes nothing, so unset edges are left out of the element instead of
  // being written as empty values.
  if(border.Style()==default(ImageLayer))
   return;
  string value=SpreadsheetHelpers.GetModeLabel(border.Style());
  // The color is appended to the style label through ColorToRgbHex unless border.line.fqf()
  // returns true, in which case the label stands alone.
  if(!border.line.fqf())
   value+=SpreadsheetHelpers.ColorToRgbHex(border.Color);
  // The prefix and local name come from the caller, which lets one method serve all six border
  // edges.
  writer.WriteAttributeString(prefix,localName,null,value);
 }
 private void WriteAlignment(ItemKind alignment,CellFormat7 format)
 {
  string indentText,alignmentText;
  double indent;
  int key=10;
  // Maps the alignment kind onto one of four texts, in pairs: Left/Center, Right/CenterAcross,
  // Fill/Distributed, and Spread alone. Distributed also adds an indent.
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  alignmentText=null;
  // Kinds outside the seven listed cases leave alignmentText null.
  switch(alignment)
  {
   case ItemKind.Left:
   case ItemKind.Center:
    alignmentText=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key);
    break;
   case ItemKind.Right:
   case ItemKind.CenterAcross:
    alignmentText=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key);
    break;
   case ItemKind.Fill:
   case ItemKind.Distributed:
    alignmentText=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key);
    break;
   case ItemKind.Spread:
    alignmentText=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key);
    break;
  }
  indentText=null;
  if(alignment==ItemKind.Distributed)
  {
   // The indent is Indent() times 0.353. An Indent() of 2 gives 0.706, which FormatDoubleInvariant
   // formats before a suffix is appended.
   indent=format.Indent()*0.353;
   indentText=SpreadsheetHelpers.FormatDoubleInvariant(indent)+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key);
  }
  // With neither text set, the element is written with no attributes. With only an alignment text,
  // it gets one attribute; with both, alignment comes first and indent second.
  if(indentText==null)
  {
   if(alignmentText!=null)
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,alignmentText);
  }
  else if(alignmentText==null)
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,indentText);
  else
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,alignmentText);
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,indentText);
  }
  writer.WriteEndElement();
 }
 private void WriteFont(CellFormatSnapshot2 font,bool includeName)
 {
  MellaRio.FontUnderlineType underline;
  string colorText;
  int key=10;
  // Read before any output, because it drives the underline attributes near the end of the
  // element.
  underline=font.Border();
  // Writes one font element. The lock set, wrap set, italic, color and underline attributes appear
  // in every case; name, size, bold and the underline flag are added conditionally.
  writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // includeName forces the name. Otherwise the name needs a non-empty FontName() and
  // ShouldNotify(FontName) returning true on the source. The same name fills two attributes.
  if(includeName || (!SpreadsheetHelpers.IsEmpty(font.FontName()) && font.Source.ShouldNotify(RecordKind4.FontName)))
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,font.FontName());
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,font.FontName());
  }
  // Both branches write three attributes, so the lock state changes the values but not the count.
  // The IsWrapped block below follows the same pattern.
  if(font.IsLocked())
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  }
  else
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  }
  if(font.IsWrapped())
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  }
  else
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  }
  if(font.IsItalic())
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  else
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // A zero size skips all three size attributes. A nonzero size writes the same FormatDouble
  // result three times, each followed by a suffix string.
  if(font.FontSize()!=0d)
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatDouble(font.FontSize())+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatDouble(font.FontSize())+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,SpreadsheetHelpers.FormatDouble(font.FontSize())+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  }
  // UseDefaults writes a fixed color value. Otherwise FillColor() is rendered through
  // ColorToRgbHex.
  if(font.UseDefaults)
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  else
  {
   colorText=SpreadsheetHelpers.ColorToRgbHex(font.FillColor());
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,colorText);
  }
  // Double and DoubleAccounting share one pair of attributes, and Single and SingleAccounting
  // share another. Every other underline type writes one fallback attribute.
  if(underline==MellaRio.FontUnderlineType.Double || underline==MellaRio.FontUnderlineType.DoubleAccounting)
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  }
  else if(underline==MellaRio.FontUnderlineType.Single || underline==MellaRio.FontUnderlineType.SingleAccounting)
  {
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  }
  else
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // Bold and IsUnderlined each add an attribute only when true. IsUnderlined is checked separately
  // from the underline type handled above.
  if(font.IsBold())
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  if(font.IsUnderlined())
   writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key),null,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key));
  // Closes only the font element. WriteFontEntry and WriteFilter close their own enclosing element
  // after this returns.
  writer.WriteEndElement();
 }
}
