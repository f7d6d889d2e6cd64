/*
 * Writes a worksheet's sparkline groups as nested XML elements through an XmlWriter, as a subclass
 * of AttributeWriter. WriteSparklines hands off to WriteSparklineGroups, which opens three wrapper
 * elements and passes each group to WriteSparklineGroup. WriteSparklineGroup turns the group's
 * settings into attributes, then writes color child elements and an optional date range element,
 * then passes each SparklineCollection to WriteSparklineCollection. WriteSparklineCollection
 * passes each Sparkline to WriteSparkline, which writes its data range and reference range
 * addresses as text. The writer keeps no state of its own, and every part writes to the same
 * XmlWriter in document order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet;


internal class SparklineWriter  : AttributeWriter
{
		/// <summary>
		/// Returns ExcelVersion.Version2010 for every instance of this writer.
		/// </summary>
		public override ExcelVersion __n5feceb66ffc86f38d952786c()
		{
			return ExcelVersion.Version2010;
		}

 /// <summary>
 /// The workbook goes to the base class; this class adds no fields.
 /// </summary>
 public SparklineWriter(XlsWorkbook bok) : base(bok)
  {
  }

 /// <summary>
 /// Override hook for the base writer; all the work is done in WriteSparklineGroups.
 /// </summary>
 protected override void WriteSparklines(XmlWriter writer, XlsWorksheet sheet)
  {
   this.WriteSparklineGroups(writer, sheet);
  }

 public void WriteSparklineGroups(XmlWriter writer, XlsWorksheet sheet)
 {
  if (writer == null)
   throw new ArgumentNullException("writer");
  if (sheet == null)
   throw new ArgumentNullException("sheet");
  // An empty collection writes nothing at all, so the output never holds empty wrapper elements.
  if (sheet.SparklineGroups.Count == 0)
   return;
  // The three elements opened here are closed, innermost first, by the three WriteEndElement calls
  // after the loop. Their attributes have to come straight after each start element, because
  // XmlWriter accepts attributes only before any content.
  writer.WriteStartElement(CellsColor.b("", 19), CellsColor.b("", 19));
  writer.WriteStartElement(CellsColor.b("", 19), CellsColor.b("", 19));
  writer.WriteAttributeString(CellsColor.b("", 19), CellsColor.b("", 19));
  writer.WriteAttributeString(CellsColor.b("", 19), CellsColor.b("", 19), (string) null, CellsColor.b("", 19));
  writer.WriteStartElement(CellsColor.b("", 19), CellsColor.b("", 19));
  writer.WriteAttributeString(CellsColor.b("", 19), CellsColor.b("", 19), (string) null, CellsColor.b("", 19));
  // Each group is cast to SparklineGroup, so an ISparklineGroup of any other type throws
  // InvalidCastException partway through and leaves the output incomplete.
  foreach (ISparklineGroup sparklineGroup in sheet.SparklineGroups)
   this.WriteSparklineGroup(writer, sheet, (SparklineGroup) sparklineGroup);
  writer.WriteEndElement();
  writer.WriteEndElement();
  writer.WriteEndElement();
 }

 private void WriteSparklineGroup(XmlWriter writer, XlsWorksheet sheet, SparklineGroup spg)
 {
  if (writer == null)
   throw new ArgumentNullException("writer");
  if (sheet == null)
   throw new ArgumentNullException("sheet");
  if (spg == null)
   throw new ArgumentNullException(CellsColor.b("", 11));
  // Every attribute of the group element has to be written before the first color child element
  // opens, so the order of attributes first and children second must be kept.
  writer.WriteStartElement(CellsColor.b("", 11), CellsColor.b("", 11));
  // A custom axis value is written only when the axis object exists and its type is Custom; a null
  // axis writes nothing.
  if (spg.VerticalAxisMaximum != null && spg.VerticalAxisMaximum.__n6b86b273ff34fce19d6b804e() == SpartlineVerticalAxisType.Custom)
   writer.WriteAttributeString(CellsColor.b("", 11), XmlConvert.ToString(spg.VerticalAxisMaximum.__n5feceb66ffc86f38d952786c()));
  if (spg.VerticalAxisMinimum != null && spg.VerticalAxisMinimum.__n6b86b273ff34fce19d6b804e() == SpartlineVerticalAxisType.Custom)
   writer.WriteAttributeString(CellsColor.b("", 11), XmlConvert.ToString(spg.VerticalAxisMinimum.__n5feceb66ffc86f38d952786c()));
  // Line weight is written only for Line sparklines; Stacked and Column groups leave it out.
  if (spg.SparklineType == SparklineType.Line)
   writer.WriteAttributeString(CellsColor.b("", 11), XmlConvert.ToString(spg.LineWeight));
  // Stacked and Column each write a type attribute, while Line and any other value write none
  // here.
  switch (spg.SparklineType)
  {
   case SparklineType.Stacked:
    writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
    break;
   case SparklineType.Column:
    writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
    break;
  }
  // The date axis attribute needs both the flag and a non-null range; the flag alone writes
  // nothing.
  if (spg.IsHorizontalDateAxis && spg.HorizontalDateAxisRange != null)
   writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  // Gaps writes one value, and Line writes one of two values depending on whether the sparkline
  // type is Line. Any other EmptyCellsType writes no attribute.
  if (spg.EmptyCellsType == SparklineEmptyCells.Gaps)
   writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  else if (spg.EmptyCellsType == SparklineEmptyCells.Line)
  {
   if (spg.SparklineType != SparklineType.Line)
    writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
   else
    writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  }
  // Markers are written only for Line sparklines, even when ShowMarkers is set on a Column group.
  if (spg.ShowMarkers && spg.SparklineType == SparklineType.Line)
   writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  if (spg.ShowHighPoint)
   writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  if (spg.ShowLowPoint)
   writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  if (spg.ShowFirstPoint)
   writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  if (spg.ShowLastPoint)
   writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  if (spg.ShowNegativePoint)
   writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  if (spg.ShowHorizontalAxis)
   writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  if (spg.IsDisplayHidden)
   writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  // Max and min are handled separately. Same or Custom each writes an attribute, any other axis
  // type writes none, and the Custom value itself was already written above.
  if (spg.VerticalAxisMaximum != null)
  {
   switch (spg.VerticalAxisMaximum.__n6b86b273ff34fce19d6b804e())
   {
    case SpartlineVerticalAxisType.Same:
     writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
     break;
    case SpartlineVerticalAxisType.Custom:
     writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
     break;
   }
  }
  if (spg.VerticalAxisMinimum != null)
  {
   switch (spg.VerticalAxisMinimum.__n6b86b273ff34fce19d6b804e())
   {
    case SpartlineVerticalAxisType.Same:
     writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
     break;
    case SpartlineVerticalAxisType.Custom:
     writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
     break;
   }
  }
  if (spg.PlotRightToLeft)
   writer.WriteAttributeString(CellsColor.b("", 11), CellsColor.b("", 11));
  // Each color element builds an OColor from the group's color and writes its integer Value,
  // formatted with a format string, as a single attribute.
  writer.WriteStartElement(CellsColor.b("", 11), CellsColor.b("", 11));
  OColor ocolor = new OColor(spg.SparklineColor);
  int num1 = ocolor.Value;
  writer.WriteAttributeString(CellsColor.b("", 11), num1.ToString(CellsColor.b("", 11)));
  writer.WriteEndElement();
  writer.WriteStartElement(CellsColor.b("", 11), CellsColor.b("", 11));
  ocolor = new OColor(spg.NegativePointColor);
  int num2 = ocolor.Value;
  writer.WriteAttributeString(CellsColor.b("", 11), num2.ToString(CellsColor.b("", 11)));
  writer.WriteEndElement();
  writer.WriteStartElement(CellsColor.b("", 11), CellsColor.b("", 11));
  ocolor = new OColor(spg.HorizontalAxisColor);
  int num3 = ocolor.Value;
  writer.WriteAttributeString(CellsColor.b("", 11), num3.ToString(CellsColor.b("", 11)));
  writer.WriteEndElement();
  // The markers color element appears only for Line sparklines, matching the markers attribute
  // above.
  if (spg.SparklineType == SparklineType.Line)
  {
   writer.WriteStartElement(CellsColor.b("", 11), CellsColor.b("", 11));
   ocolor = new OColor(spg.MarkersColor);
   int markersColor = ocolor.Value;
   writer.WriteAttributeString(CellsColor.b("", 11), markersColor.ToString(CellsColor.b("", 11)));
   writer.WriteEndElement();
  }
  writer.WriteStartElement(CellsColor.b("", 11), CellsColor.b("", 11));
  ocolor = new OColor(spg.FirstPointColor);
  int num4 = ocolor.Value;
  writer.WriteAttributeString(CellsColor.b("", 11), num4.ToString(CellsColor.b("", 11)));
  writer.WriteEndElement();
  writer.WriteStartElement(CellsColor.b("", 11), CellsColor.b("", 11));
  ocolor = new OColor(spg.LastPointColor);
  int num5 = ocolor.Value;
  writer.WriteAttributeString(CellsColor.b("", 11), num5.ToString(CellsColor.b("", 11)));
  writer.WriteEndElement();
  writer.WriteStartElement(CellsColor.b("", 11), CellsColor.b("", 11));
  ocolor = new OColor(spg.HighPointColor);
  int num6 = ocolor.Value;
  writer.WriteAttributeString(CellsColor.b("", 11), num6.ToString(CellsColor.b("", 11)));
  writer.WriteEndElement();
  writer.WriteStartElement(CellsColor.b("", 11), CellsColor.b("", 11));
  ocolor = new OColor(spg.LowPointColor);
  int num7 = ocolor.Value;
  writer.WriteAttributeString(CellsColor.b("", 11), num7.ToString(CellsColor.b("", 11)));
  writer.WriteEndElement();
  // The date range address is written as element text after a substring is removed from
  // RangeAddress, and only when a range exists, whatever IsHorizontalDateAxis says.
  if (spg.HorizontalDateAxisRange != null)
  {
   writer.WriteStartElement(CellsColor.b("", 11), CellsColor.b("", 11));
   writer.WriteString(spg.HorizontalDateAxisRange.RangeAddress.Replace(CellsColor.b("", 11), ""));
   writer.WriteEndElement();
  }
  // The group is treated as a List<ISparklines> and each entry is cast to SparklineCollection, so
  // entries of other types throw.
  foreach (SparklineCollection spl in (List<ISparklines>) spg)
   this.WriteSparklineCollection(writer, sheet, spl);
  writer.WriteEndElement();
 }

 private void WriteSparklineCollection(
  XmlWriter writer,
  XlsWorksheet sheet,
  SparklineCollection spl)
 {
  if (writer == null)
   throw new ArgumentNullException("writer");
  if (sheet == null)
   throw new ArgumentNullException("sheet");
  if (spl == null)
   throw new ArgumentNullException(CellsColor.b("", 12));
  // One element is written per collection, wrapping its sparklines, and it stays empty if the
  // collection holds none.
  writer.WriteStartElement(CellsColor.b("", 12), CellsColor.b("", 12));
  foreach (Sparkline sparklines in (List<ISparkline>) spl)
   this.WriteSparkline(writer, sheet, sparklines);
  writer.WriteEndElement();
 }

 private void WriteSparkline(XmlWriter writer, XlsWorksheet sheet, Sparkline sparkline)
 {
  if (writer == null)
   throw new ArgumentNullException("writer");
  if (sheet == null)
   throw new ArgumentNullException("sheet");
  if (sparkline == null)
   throw new ArgumentNullException("sparkline");
  // Each sparkline element holds two text children: first the global address of the data range,
  // then the local address of the reference range.
  writer.WriteStartElement(CellsColor.b("", 6), CellsColor.b("", 6));
  writer.WriteStartElement(CellsColor.b("", 6), CellsColor.b("", 6));
  writer.WriteString(sparkline.DataRange.RangeGlobalAddress);
  writer.WriteEndElement();
  writer.WriteStartElement(CellsColor.b("", 6), CellsColor.b("", 6));
  writer.WriteString(sparkline.RefRange.RangeAddressLocal);
  writer.WriteEndElement();
  writer.WriteEndElement();
 }

 /// <summary>
 /// Delegates to the static AttributeWriter helper, passing null as its last argument.
 /// </summary>
 protected override void __n5feceb66ffc86f38d952786c(XmlWriter writer)
 {
  AttributeWriter.__n5feceb66ffc86f38d952786c(writer, CellsColor.b("", 5), CellsColor.b("", 5), (string) null);
 }
}
