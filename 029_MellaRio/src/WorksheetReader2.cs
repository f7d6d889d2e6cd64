using System.Xml;
using System ;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorksheetReader2
{
  private WorkbookContext2 context;
  private XmlTextReader reader;

  internal WorksheetReader2(WorkbookContext2 context) => this.context = context;

  internal void ParseElements(RecordTable6 recordTable)
  {
    this.reader = DocumentSaver.OpenXmlReader(recordTable, RecordTableEnumerator.DecodeString("", 12));
    if (this.reader == null)
      throw new Exception(RecordTableEnumerator.DecodeString("", 12));
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    this.reader.Read();
    if (!XmlElementSerializer.ValidateXmlReader(this.reader))
      return;
    this.reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(this.reader))
    {
      string localName = this.reader.LocalName.ToLower();
      if (localName == null)
      {
        this.reader.Skip();
      }
      else if (localName == RecordTableEnumerator.DecodeString("", 12))
      {
        this.ReadEntries();
      }
      else if (localName == RecordTableEnumerator.DecodeString("", 12))
      {
        WorkbookPartReader workbookPartReader = new WorkbookPartReader(this.context, true);
        workbookPartReader.ReadTypedElement(this.reader);
      }
#if MELLARIO_UNSETTLED_WORKBOOKPARTS // SpreadsheetXmlReader.cs / XmlRecordReader.cs (the WorkbookContext2 readers) are out, so these branches do not compile
      else if (localName == RecordTableEnumerator.DecodeString("", 12))
      {
        SpreadsheetXmlReader spreadsheetXmlReader = new SpreadsheetXmlReader(this.context);
        spreadsheetXmlReader.ReadDocument(this.reader);
      }
      else if (localName == RecordTableEnumerator.DecodeString("", 12))
      {
        XmlRecordReader xmlRecordReader = new XmlRecordReader(this.context);
        xmlRecordReader.ReadWorksheet(this.reader);
      }
#endif
      else
      {
        this.reader.Skip();
      }
    }
  }

  private void ReadEntries()
  {
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    this.reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(this.reader))
    {
      string localName = this.reader.LocalName;
      if (localName != null && localName == RecordTableEnumerator.DecodeString("", 8))
        this.ReadEntry();
      else
        this.reader.Skip();
    }
  }

  private void ReadEntry()
  {
    string str1 = null;
    string str2 = null;
    if (this.reader.HasAttributes)
    {
      while (this.reader.MoveToNextAttribute())
      {
        string attributeName = this.reader.LocalName;
        if (attributeName == null)
          continue;
        if (attributeName == RecordTableEnumerator.DecodeString("", 9))
          str1 = this.reader.Value;
        else if (attributeName == RecordTableEnumerator.DecodeString("", 9))
          str2 = this.reader.Value;
      }
    }
    if (str1 != null && this.context.avwr[str1] == null)
      this.context.avwr.Add((object) str1, (object) str2);
    this.reader.Skip();
  }
}
