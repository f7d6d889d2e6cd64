using System.Xml;

internal partial class WorksheetXmlReader2
{
  private void ReadSheetProperties(XmlTextReader reader, CellFormat3 format)
  {
    bool hasLabel = false;
    bool hasEntry = false;
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
      {
        hasLabel = true;
        string value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        if (value != null)
          format.Label(value);
        value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        if (value != null)
          format.AutoSize2(!(value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)));
        reader.Skip();
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
      {
        hasEntry = true;
        FormulaWriter formulaWriter = ReadItemEntry(reader);
        if (format != null)
          formulaWriter.WriteSegments(format, workbookContext);
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
      {
        FormulaWriter shapeWriter = ReadShapeCollection(reader);
        if (shapeWriter != null && format != null)
          shapeWriter.WriteSegments(format, workbookContext);
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement)
      {
        this.ReadSectionBody(reader, format.GetTransition());
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
      {
        ChartAnchorRecord anchorRecord = ReadOptionalRecord(reader);
        if (anchorRecord != null)
          anchorRecord.ApplyPosition(relationships, format);
      }
      else
        reader.Skip();
    }
    reader.ReadEndElement();
    if (format == null)
    {
      this.ThrowInvalid(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
      return;
    }
    if (!hasLabel && hasEntry)
      format.SetFlag(true);
  }

  private void ReadSheetPropertiesDetail(XmlTextReader reader, CellFormat3 format, CellEntry entry)
  {
    string value;
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && entry != null)
      {
        this.ReadSheetProperties(reader, entry);
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        if (value != null)
          format.Label(value);
        value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        if (value != null)
          format.AutoSize2(!(value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)));
        reader.Skip();
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && !reader.IsEmptyElement)
      {
        this.ReadSectionBody(reader, format.GetTransition());
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        FormulaWriter formulaWriter = ReadItemEntry(reader);
        formulaWriter.WriteSegments(format, workbookContext);
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        value = ReadStringValue(reader);
        if (value != null)
          format.SetKindInternal(EnumTextConverter2.LookupTokenKind(value));
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        ReadStringValue(reader);
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        value = ReadStringValue(reader);
        if (value != null)
          format.SetHoveredRaw(!(value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)));
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        value = ReadStringValue(reader);
        if (value != null)
          format.ApplyFlag(ShadowType.Outer, !(value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)));
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        value = ReadStringValue(reader);
        if (value != null && format != null)
          format.SetRequired(!(value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)));
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        value = ReadStringValue(reader);
        if (value != null)
          format.ApplyFlag(ShadowType.Inner, !(value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)));
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        value = ReadStringValue(reader);
        if (value != null)
          format.ApplyFlag(ShadowType.Perspective, !(value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)));
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        value = ReadStringValue(reader);
        if (value != null)
          format.ApplyFlag(ShadowType.Offset, !(value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)));
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        reader.WhitespaceHandling = WhitespaceHandling.All;
        value = reader.ReadElementString();
        if (value != null)
          format.Border(EnumTextConverter2.ParseFlag(value));
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && entry != null)
      {
        if (ReadStringValue(reader) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
          entry.IsFrozen = true;
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        // .xlsx chart read into SheetContext (charts drawn to PDF/image): the chart group's format this element fills is held in no file: it is skipped
#if MELLARIO_UNSETTLED_GROUP_NESTED_FORMAT
        ReadNestedContent(reader, entry.CurrentRecord().aieu());
#else
        reader.Skip();
#endif
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
      {
        ReadDataRegion(reader, entry);
      }
      else
        reader.Skip();
    }
    reader.ReadEndElement();
  }
}
