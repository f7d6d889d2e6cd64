/*
 * Reads a worksheet XML part from a package in two passes over one stream. The first pass,
 * ReadPageSettings, walks the root's children. The stream is then rewound and a new reader is
 * built for a second pass, which sends children to the named-value, title and table readers. Both
 * passes share the reader field. They also share the lazily built sheetReader and worksheetReader,
 * and sheetReader is cleared at the end of each pass. With quickLoad set, most branches skip their
 * subtree, but dimension elements inside a table still go to WorksheetReader8, which pairs them in
 * order with entries from context.SheetList.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;


internal class SheetXmlParser
{
  private Workbook2 workbook;
  private WorkbookContext2 context;
  /// <summary>
  /// Assigned only in ReadWorksheet, so ReadPageSettings must not run before a reader exists.
  /// </summary>
  private XmlTextReader reader;
  private bool quickLoad;
  /// <summary>
  /// Created on the first dimension element seen without quickLoad and reused for later ones until
  /// a pass ends and resets it.
  /// </summary>
  private SheetReader3 sheetReader;
  /// <summary>
  /// Created on the first dimension element seen with quickLoad; unlike sheetReader it is never
  /// reset here.
  /// </summary>
  private WorksheetReader8 worksheetReader;

  internal SheetXmlParser(Workbook2 workbook, WorkbookContext2 context, bool quickLoad)
  {
    this.workbook = workbook;
    this.context = context;
    this.quickLoad = quickLoad;
  }

  internal void ReadPageSettings()
  {
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    // The first Read moves onto the first node, and the second Read steps to the node after it,
    // where the child loop begins.
    reader.Read();
    if (!XmlElementSerializer.ValidateXmlReader(reader))
      return;
    reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(reader))
    {
      string localName = reader.LocalName.ToLower();
      if (localName == "definedName")
      {
        if (!quickLoad)
        {
          WorkbookPartReader partReader = new WorkbookPartReader(context, false);
          partReader.ReadHeaderElement(reader);
        }
        else
        {
          reader.Skip();
        }
      }
      else
      {
        reader.Skip();
      }
    }
    // Clearing here makes the second pass build a fresh SheetReader3 instead of reusing state from
    // this pass.
    sheetReader = null;
  }

  internal void ReadWorksheet(RecordTable6 package)
  {
    ArchiveEntry entry = package.ffk(RecordTableEnumerator.b("", 7));
    Stream stream = package.fer(entry);
    reader = XmlHelper.CreateXmlReaderFromStream(stream);
    ReadPageSettings();
    // Rewinding lets the second reader parse the same stream from the start, so the stream must
    // support seeking.
    stream.Seek(0L, SeekOrigin.Begin);
    reader = XmlHelper.CreateXmlReaderFromStream(stream);
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    if (!XmlElementSerializer.ValidateXmlReader(reader))
      return;
    reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(reader))
    {
      string localName = reader.LocalName.ToLower();
      if (localName == "definednames")
      {
        // The child list is consumed only when full loading is on; otherwise the whole subtree is
        // skipped.
        if (!quickLoad)
          ReadNamedValues();
        else
          reader.Skip();
      }
      else if (localName == "title")
      {
        if (!quickLoad)
        {
          WorkbookPartReader partReader = new WorkbookPartReader(context, false);
          partReader.ReadRecordElement(reader);
        }
        else
        {
          reader.Skip();
        }
      }
      else if (localName == "definedname")
      {
        ReadTables();
      }
      else
      {
        reader.Skip();
      }
    }
    sheetReader = null;
  }

  private void ReadNamedValues()
  {
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(reader))
    {
      string localName = reader.LocalName;
      if (localName == RecordTableEnumerator.b("", 19))
        ReadNamedValue();
      else
        reader.Skip();
    }
  }

  private void ReadNamedValue()
  {
    string key = null;
    string value = null;
    if (reader.HasAttributes)
    {
      while (reader.MoveToNextAttribute())
      {
        string localName = reader.LocalName;
        if (localName == RecordTableEnumerator.b("", 15))
          key = reader.Value;
        else if (localName == RecordTableEnumerator.b("", 15))
          value = reader.Value;
      }
      // Returns from the attributes to the element so the Skip below consumes the whole element.
      reader.MoveToElement();
    }
    // A value is added only when a key attribute exists and no entry for that key is stored yet,
    // so the first occurrence of a key wins. The value may be null when its attribute is absent.
    if (key != null && context.avwr[key] == null)
      context.avwr.Add((object) key, (object) value);
    reader.Skip();
  }

  private void ReadTables()
  {
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(reader))
    {
      string localName = reader.LocalName.ToLower();
      if (localName == RecordTableEnumerator.b("", 8))
        ReadTable();
      else
        reader.Skip();
    }
  }

  private void ReadTable()
  {
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    int index = 0;
    // Each table sets the IndexTable entry for the current context.Label to 15 before its children
    // are read.
    context.IndexTable[(object) context.Label] = (object) 15;
    reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(reader))
    {
      string localName = reader.LocalName.ToLower();
      if (localName == "dimension")
      {
        if (!quickLoad)
        {
          if (sheetReader == null)
            sheetReader = new SheetReader3(context);
          sheetReader.ReadSheet(reader);
        }
        else
        {
          if (worksheetReader == null)
            worksheetReader = new WorksheetReader8(context);
          // The index advances once per dimension element, so the nth dimension is read against
          // the nth SheetList entry, cast to SegmentTable.
          worksheetReader.ReadWorksheet(reader, (SegmentTable) context.SheetList[index++]);
        }
      }
      else if (localName == "row")
      {
        if (quickLoad)
          reader.Skip();
        else
          ReadRow();
      }
      else if (localName == "cell")
      {
        SkipElement();
      }
      else
      {
        reader.Skip();
      }
    }
  }

  private void SkipElement()
  {
    reader.Skip();
  }

  private void ReadRow()
  {
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(reader))
    {
      string localName = reader.LocalName.ToLower();
      if (localName == RecordTableEnumerator.b("", 9) || localName == RecordTableEnumerator.b("", 9))
        ReadNamedRange();
      else
        reader.Skip();
    }
  }

  private void ReadNamedRange()
  {
    string name = null;
    string formula = null;
    string reference = null;
    if (reader.HasAttributes)
    {
      while (reader.MoveToNextAttribute())
      {
        string localName = reader.LocalName;
        if (localName == RecordTableEnumerator.b("", 18))
          name = reader.Value;
        else if (localName == RecordTableEnumerator.b("", 18))
          formula = reader.Value;
        else if (localName == RecordTableEnumerator.b("", 18))
          reference = reader.Value;
      }
      reader.MoveToElement();
    }
    // All attributes are already captured, so the element is skipped before any early return, and
    // the reader never stalls on it.
    reader.Skip();
    if (name == null)
      return;
    if (name.StartsWith(RecordTableEnumerator.b("", 18)))
      return;
    // A non-empty formula wins: its record is added and the method returns, so the reference is
    // used only when the formula is null or empty.
    if (formula != null && formula != "")
    {
      CellRecord cellRecord = new CellRecord(workbook.Sheets(), name);
      // The formula is passed to ExpandSheetReference with a null second argument before being
      // stored.
      cellRecord.Formula2 = WorksheetReader8.ExpandSheetReference(formula, null);
      workbook.Sheets().rft().ouo(cellRecord, false);
      return;
    }
    if (reference != null && reference != "")
    {
      CellRecord cellRecord = new CellRecord(workbook.Sheets(), name);
      string normalized = SpreadsheetHelpers.NormalizeCellReference(reference);
      // The normalized reference gets an '=' prefix, so it is stored as a formula string just like
      // the formula branch.
      cellRecord.Formula2 = '=' + normalized;
      workbook.Sheets().rft().ouo(cellRecord, false);
    }
  }
}
