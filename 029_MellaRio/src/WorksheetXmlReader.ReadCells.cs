/*
 * Reads parts of a worksheet's XML into the in-memory sheet model, one method per element, with
 * each method expecting the reader positioned on its element. ReadCells fills a ValueHolder2 and a
 * PlotLayout from attributes and child elements. ResolveExternalUrl maps a bracketed workbook
 * index to an external workbook URL. Some methods copy a whole element into a MemoryStream and
 * hand the stream to the worksheet or its DataHolder. Others read protection flags and allowed
 * edit ranges. Each method leaves the reader on the node after the element it handled, so calls
 * can run one after another over a single stream.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal partial class WorksheetXmlReader
{
  /// <summary>
  /// An empty element yields a holder with no values set. Otherwise its attributes fill Index and
  /// Label and pass the relation id to the DataHolder, and matching child elements build the
  /// PlotLayout stored in Owner.
  /// </summary>
  public ValueHolder2 ReadCells(XmlReader reader, XlsWorksheet worksheet, OleObject oleObject)
  {
    ValueHolder2 holder = new ValueHolder2();
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return holder;
    }
    if (reader.MoveToAttribute(RecordTableEnumerator.b("\r\u0007\u000f", 7)))
      holder.Index = int.Parse(reader.Value);
    if (reader.MoveToAttribute(RecordTableEnumerator.b("\r\u0007\u000f", 7), RecordTableEnumerator.b("\r\u0007\u000f", 7)))
    {
      string relationId = reader.Value;
      WorksheetPartWriter dataHolder = worksheet.DataHolder;
      dataHolder.WriteShapeImage(worksheet, relationId, oleObject);
      holder.Label = relationId;
    }
    reader.MoveToElement();
    reader.Read();
    // If the first child does not match, the method returns with the reader left on that child,
    // not past it, so the caller must consume the rest of the element.
    if (reader.LocalName != RecordTableEnumerator.b("\r\u0007\u000f", 7))
      return holder;
    PlotLayout layout = new PlotLayout();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      // A text or other non-element node ends the loop after it is skipped, so any layout read so
      // far is still stored in Owner.
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        break;
      }
      if (reader.MoveToAttribute(RecordTableEnumerator.b("\r\u0007\u000f", 7)))
        layout.RowIndex(int.Parse(reader.Value));
      if (reader.MoveToAttribute(RecordTableEnumerator.b("\r\u0007\u000f", 7)))
        layout.ColumnIndex(int.Parse(reader.Value));
      reader.MoveToElement();
      reader.Read();
      if (reader.LocalName == RecordTableEnumerator.b("\r\u0007\u000f", 7))
        layout.OuterBounds(this.ReadBounds(reader));
      if (reader.LocalName == RecordTableEnumerator.b("\r\u0007\u000f", 7))
        layout.InnerBounds(this.ReadBounds(reader));
    }
    holder.Owner = layout;
    return holder;
  }

  /// <summary>
  /// The address must be "[n]" before the first '!', for example "[2]!Name" or "[2]!'Name'". The
  /// text inside the brackets is parsed as a one-based index, so 2 selects ExternWorkbooks[1]. A
  /// missing '!' or missing brackets throws XmlException, and a non-numeric index makes int.Parse
  /// throw FormatException.
  /// </summary>
  private string ResolveExternalUrl(string address, OleObject oleObject)
  {
    int length = address.IndexOf('!');
    if (length < 0)
      throw new XmlException();
    string str2 = address.Substring(0, length);
    string str1 = address.Substring(length + 1, address.Length - length - 1);
    if (str2[0] != '[' || str2[str2.Length - 1] != ']')
      throw new XmlException();
    str2 = str2.Substring(1, str2.Length - 2);
    if (str1[0] == '\'' && str1[str1.Length - 1] == '\'')
      str1 = str1.Substring(1, str1.Length - 2);
    int index = int.Parse(str2);
    str1 = str1.Replace(RecordTableEnumerator.b("01?5", 16), RecordTableEnumerator.b("01?5", 16));
    XlsExternWorkbook externWorkbook = this.aprt.ExternWorkbooks[index - 1];
    return externWorkbook.URL;
  }

  /// <summary>
  /// Hands each matching child element to ReadAttributeValue and skips all other children.
  /// </summary>
  private void ReadWorksheetElement(XmlReader reader, XlsWorksheet worksheet, string partName)
  {
    if (worksheet == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("$\u00109F", 9));
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("$\u00109F", 9));
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("$\u00109F", 9))
          this.ReadAttributeValue(reader, worksheet, partName);
        else
          reader.Skip();
      }
    }
    // This Read moves past either the closing tag or, for an empty element, the element itself, so
    // the reader always ends on the following node.
    reader.Read();
  }

  /// <summary>
  /// Throws XmlException if the element name or the namespaced attribute does not match. The
  /// attribute value goes to DataHolder.ReadRelationXml together with partName and is also
  /// returned.
  /// </summary>
  private string ReadAttributeValue(XmlReader reader, XlsWorksheet worksheet, string partName)
  {
    if (reader == null)
      throw new ArgumentException(RecordTableEnumerator.b("$\u00109F", 7));
    if (worksheet == null)
      throw new ArgumentException(RecordTableEnumerator.b("$\u00109F", 7));
    if (reader.LocalName != RecordTableEnumerator.b("$\u00109F", 7))
      throw new XmlException();
    if (!reader.MoveToAttribute(RecordTableEnumerator.b("$\u00109F", 7), RecordTableEnumerator.b("$\u00109F", 7)))
      throw new XmlException();
    string empty = reader.Value;
    worksheet.DataHolder.ReadRelationXml(worksheet, empty, partName);
    reader.MoveToElement();
    // MoveToElement must come first, because Skip from an attribute node would not skip the whole
    // element.
    reader.Skip();
    return empty;
  }

  /// <summary>
  /// WriteNode copies the current element and its subtree into memory and moves the live reader
  /// past it. The worksheet keeps the copy in ExtLstStream.
  /// </summary>
  private void ReadExtensionList(XmlReader reader, XlsWorksheet worksheet)
  {
    if (worksheet == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("$\u00109F", 17));
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("$\u00109F", 17));
    MemoryStream stream = new MemoryStream();
    XmlWriter xmlWriter = UtilityMethods.CreateWriter(stream, Encoding.UTF8);
    xmlWriter.WriteNode(reader, false);
    xmlWriter.Flush();
    worksheet.ExtLstStream = stream;
    // Rewinds so ReadColumnBreaks parses the copy from the start. The second rewind leaves the
    // stored stream at position zero for its next reader.
    stream.Position = 0L;
    XmlReader extensionReader = UtilityMethods.CreateReader(stream);
    this.ReadColumnBreaks(extensionReader, worksheet);
    stream.Position = 0L;
  }

  /// <summary>
  /// Copies the whole element into a new MemoryStream and gives it to the DataHolder. The stream
  /// position is left at the end of the written data here.
  /// </summary>
  private void ReadDataHolder(XmlReader reader, XlsWorksheet worksheet)
  {
    if (worksheet == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("$\u00109F", 2));
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("$\u00109F", 2));
    if (reader.LocalName != RecordTableEnumerator.b("$\u00109F", 2))
      throw new XmlException();
    WorksheetPartWriter dataHolder = worksheet.DataHolder;
    MemoryStream stream = new MemoryStream();
    XmlWriter xmlWriter = UtilityMethods.CreateWriter(stream, Encoding.UTF8);
    xmlWriter.WriteNode(reader, false);
    xmlWriter.Flush();
    dataHolder.SetExternalStream(stream);
  }

  /// <summary>
  /// Protection is built by starting from None and applying one flag per attribute name. Charts use
  /// their own name list and the inverted rule. The name list, ProtectionFlags and
  /// SheetDefaultValues are read at the same index, so the flag and default arrays must be at least
  /// as long as the name list.
  /// </summary>
  private void ReadSheetProtection(XmlReader reader, XlsWorksheetBase sheet, string contentsAttribute)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("$\u00109F", 1));
    if (sheet == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("$\u00109F", 1));
    if (reader.LocalName != RecordTableEnumerator.b("$\u00109F", 1))
      throw new XmlException();
    SheetProtectionType sheetProtectionType = SheetProtectionType.None;
    ushort passwordHash = 0;
    if (reader.MoveToAttribute(RecordTableEnumerator.b("$\u00109F", 1)))
    {
      string str = reader.Value;
      // The hash is read as hexadecimal, so "CC1A" becomes 0xCC1A, which is 52250. A value over
      // four hex digits overflows a ushort and throws.
      passwordHash = ushort.Parse(str, NumberStyles.AllowHexSpecifier);
    }
    bool isProtected = false;
    if (reader.MoveToAttribute(contentsAttribute))
      isProtected = XmlConvert.ToBoolean(reader.Value);
    string[] protectionValues = ProtectionConstants.SheetAttributeNames;
    FlagReader flagReader = new FlagReader(this.ApplyProtectionFlag);
    if (sheet is XlsChart)
    {
      protectionValues = ProtectionConstants.ChartAttributeNames;
      flagReader = new FlagReader(this.ApplyInvertedProtectionFlag);
    }
    int count = protectionValues.Length;
    for (int index = 0; index < count; index++)
      sheetProtectionType = flagReader(reader, protectionValues[index], ProtectionConstants.ProtectionFlags[index], ProtectionConstants.SheetDefaultValues[index], sheetProtectionType);
    sheet.Protect(passwordHash, sheetProtectionType);
    sheet.ProtectContents = isProtected;
    // After the attributes, Read moves to the next node. If that node is the element's own closing
    // tag, a second Read moves past it.
    reader.Read();
    if (reader.NodeType == XmlNodeType.EndElement)
      reader.Read();
  }

  /// <summary>
  /// Each child is treated as an empty element, and a single Read moves on to the next child. The
  /// loop stops at the first node whose name does not match, and the final Read consumes the
  /// parent's closing node.
  /// </summary>
  private void ReadAllowEditRanges(XmlReader reader, XlsWorksheet worksheet)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
    if (worksheet == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
    if (reader.LocalName != RecordTableEnumerator.b("", 14))
      throw new XmlException();
    reader.Read();
    while (reader.LocalName == RecordTableEnumerator.b("", 14))
    {
      string password = null;
      string sqref = null;
      string name = null;
      if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
        password = reader.Value;
      if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
        sqref = reader.Value;
      if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
        name = reader.Value;
      // A space-separated list such as "A1:B2 D4" becomes one range, A1:B2, with D4 combined into
      // it.
      string[] addresses = sqref.Split(new char[1] { ' ' });
      int count = addresses.Length;
      if (count > 0)
      {
        MellaRio.CellRange range = (MellaRio.CellRange) worksheet.Range[addresses[0]];
        for (int index = 1; index < count; index++)
          range.AddCombinedRange((MellaRio.CellRange) worksheet.Range[addresses[index]]);
        NamedRange editRange = new NamedRange(name, range, password);
        worksheet.AllowEditRanges.Add(editRange.Name, editRange);
      }
      reader.Read();
    }
    reader.Read();
  }

  /// <summary>
  /// A true attribute value clears the flag and a false value sets it. A missing attribute uses
  /// defaultValue. For example, "1" for a flag already set in protection removes it.
  /// </summary>
  private SheetProtectionType ApplyProtectionFlag(XmlReader reader, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
    if (attributeName == null || attributeName.Length == 0)
      throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 3));
    bool value = defaultValue;
    if (reader.MoveToAttribute(attributeName))
      value = XmlConvert.ToBoolean(reader.Value);
    if (value)
      protection &= ~flag;
    else
      protection |= flag;
    return protection;
  }

  /// <summary>
  /// This is the reverse of ApplyProtectionFlag and is used for charts. A true value sets the flag
  /// and a false value clears it, so "1" adds the flag and "0" removes it.
  /// </summary>
  private SheetProtectionType ApplyInvertedProtectionFlag(XmlReader reader, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
    if (attributeName == null || attributeName.Length == 0)
      throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 0));
    bool value = defaultValue;
    if (reader.MoveToAttribute(attributeName))
      value = XmlConvert.ToBoolean(reader.Value);
    if (!value)
      protection &= ~flag;
    else
      protection |= flag;
    return protection;
  }
}
