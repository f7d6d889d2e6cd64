/*
 * Reads spreadsheet XML elements into the workbook context: one kind of element becomes a new
 * entry in the Rows2 collection carrying flags, text fields, ranges and two formula strings, and
 * another has its child elements registered as index entries with optional bounds. ReadFormat
 * fills the new entry from attributes first and then from child elements, using ParseValueList to
 * turn space-separated range text into RangeBounds. ReadSheetElement pulls three integers from
 * each child through ReadAddressAttributes and sends them to Calculator or Styles2. Each reader
 * method expects to start on the element's start tag and leaves the reader past that element's
 * end.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class WorksheetReader6
{
  /// <summary>
  /// The entry is appended before any parsing, so even an empty element leaves a new entry holding
  /// the defaults set below. The nested flag chooses whether each formula is the child's own text
  /// or sits one level deeper inside a wrapper child.
  /// </summary>
  private void ReadFormat(XmlTextReader reader, bool nested)
  {
    string firstFormula;
    string secondFormula;
    string rangeText;
    SharedFormula item;
    item = this.Context.Rows2()[this.Context.Rows2().AppendNew()];
    item.IsShared = false;
    item.IsEnabled = false;
    item.IsReadOnly = false;
    item.Mode = default(PhaseKind);
    if (reader.HasAttributes)
    {
      while (reader.MoveToNextAttribute())
      {
        // Only attributes without a namespace are considered; prefixed attributes are ignored.
        if (reader.NamespaceURI != "")
          continue;
        // The branches are tried in order and the first match wins. Where a branch also tests the
        // value, a matching name with a different value falls through to the later branches.
        if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
          item.Mode = EnumTextConverter2.ParseValueKind(reader.Value);
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
          item.ResultMode = ParseErrorStyle(reader.Value);
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName
                 && MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.Value)
          item.IsShared = true;
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName
                 && MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.Value)
          item.IsEnabled = true;
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName
                 && MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.Value)
          item.IsReadOnly = true;
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
          item.Alias = reader.Value;
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
          item.Label = reader.Value;
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("slM", 14) == reader.LocalName)
          item.Note = reader.Value;
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
          item.Description = reader.Value;
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
          item.Style = EnumTextConverter2.ParseNumberFormat(reader.Value);
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
          this.ParseValueList(reader.Value, item.Ranges);
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
          item.ValueKind = EnumTextConverter2.ParseDataKind(reader.Value);
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName
                 && MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.Value)
          item.NeedsRecalculation = false;
      }
      // Returning to the element node lets IsEmptyElement and Read act on the element rather than
      // on its last attribute.
      reader.MoveToElement();
    }
    // An empty element keeps only its attribute values, and SetTextAndFormula is not called for
    // it.
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    firstFormula = null;
    secondFormula = null;
    // The loop stops at this element's own end tag, because the branches inside consume each child
    // fully, including its end tag.
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Comment)
      {
        reader.Read();
        continue;
      }
      // MoveToContent passes over whitespace; any other non-element node, such as text, is
      // skipped.
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
      {
        // In nested form only the inner child with the expected name is read, and others are
        // skipped. If it appears more than once, the last one wins. ReadEndElement then consumes
        // the wrapper's end tag.
        if (nested)
        {
          reader.Read();
          while (reader.NodeType != XmlNodeType.EndElement)
          {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
            {
              firstFormula = reader.ReadElementString();
              // Non-empty text that doesn't start with '=' gets a prefix from
              // RecordTableEnumerator.b, for example "A1+1"; "=A1+1" and "" are left as they are.
              if (firstFormula != null && firstFormula != "" && firstFormula[0] != '=')
                firstFormula = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + firstFormula;
            }
            else
              reader.Skip();
          }
          reader.ReadEndElement();
        }
        else
        {
          firstFormula = reader.ReadElementString();
          if (firstFormula != null && firstFormula != "" && firstFormula[0] != '=')
            firstFormula = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + firstFormula;
        }
      }
      else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
      {
        if (nested)
        {
          reader.Read();
          while (reader.NodeType != XmlNodeType.EndElement)
          {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
            {
              secondFormula = reader.ReadElementString();
              if (secondFormula != null && secondFormula != "" && secondFormula[0] != '=')
                secondFormula = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + secondFormula;
            }
            else
              reader.Skip();
          }
          reader.ReadEndElement();
        }
        else
        {
          secondFormula = reader.ReadElementString();
          if (secondFormula != null && secondFormula != "" && secondFormula[0] != '=')
            secondFormula = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + secondFormula;
        }
      }
      else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) == reader.LocalName)
      {
        // Range text from a child element is appended to the same Ranges list as range text from
        // an attribute, so both sources add up.
        rangeText = reader.ReadElementString();
        if (rangeText != null && rangeText.Length > 0)
          this.ParseValueList(rangeText, item.Ranges);
      }
      else
        reader.Skip();
    }
    // Only formulas that were present are normalized; an absent one reaches SetTextAndFormula as
    // null.
    if (firstFormula != null)
      firstFormula = CellTokenMapper.NormalizeFormula(firstFormula);
    if (secondFormula != null)
      secondFormula = CellTokenMapper.NormalizeFormula(secondFormula);
    item.SetTextAndFormula(firstFormula, secondFormula);
    // This consumes the element's end tag, so the caller resumes after the element.
    reader.ReadEndElement();
  }

  /// <summary>
  /// The text is split only on the space character, and pieces that are empty after Trim are
  /// dropped. For example, "A1:B2  C3" yields two ranges. The text must not be null.
  /// </summary>
  private void ParseValueList(string text, ArrayList ranges)
  {
    string[] strArray = text.Split(' ');
    for (int index = 0; index < strArray.Length; ++index)
    {
      string str = strArray[index].Trim();
      if (str.Length > 0)
      {
        RangeBounds range = EnumTextConverter2.ParseRange(str);
        ranges.Add(range);
      }
    }
  }

  private void ReadSheetElement(XmlTextReader reader, bool limitToColumns)
  {
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    CellTokenMapper.ReadIntAttribute(reader);
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      // The namespace is compared by reference, which only matches when namespaceUri holds the
      // string atomized in the reader's name table.
      if (reader.NodeType != XmlNodeType.Element
          || !object.ReferenceEquals((object) reader.NamespaceURI, (object) this.namespaceUri)
          || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
      {
        reader.Skip();
        continue;
      }
      // -1 marks an attribute that was not given; a child without the first value is ignored.
      int index = -1;
      int from = -1;
      int to = -1;
      this.ReadAddressAttributes(reader, ref index, ref from, ref to);
      // Skip consumes the whole child, including any content, after its attributes have been read.
      reader.Skip();
      if (index == -1)
        continue;
      // Only the upper bound is clamped: to 255 in column mode and to 65535 otherwise. For
      // example, a missing from with to=300 becomes 0..255 here but 0..300 in the other branch. A
      // from value other than -1 is passed on unchanged.
      if (limitToColumns)
      {
        if (from == -1 && to == -1)
        {
          this.Context.Calculator().CreateEntryFrom(index, 0);
        }
        else
        {
          if (from == -1)
            from = 0;
          if (to == -1 || to > byte.MaxValue)
            to = byte.MaxValue;
          this.Context.Calculator().InsertEntry(index, from, to);
        }
      }
      else
      {
        if (from == -1 && to == -1)
        {
          this.Context.Styles2().AddFullSpanIndexed(0, index);
        }
        else
        {
          if (from == -1)
            from = 0;
          if (to == -1 || to > ushort.MaxValue)
            to = ushort.MaxValue;
          this.Context.Styles2().AddRange(from, to, index);
        }
      }
    }
    reader.ReadEndElement();
  }

  /// <summary>
  /// Only the values whose attributes are present are overwritten, so the caller's -1 defaults
  /// survive for missing ones. A repeated attribute overwrites the earlier value.
  /// </summary>
  private void ReadAddressAttributes(XmlTextReader reader, ref int first, ref int second, ref int third)
  {
    if (!reader.HasAttributes)
      return;
    while (reader.MoveToNextAttribute())
    {
      if (reader.NamespaceURI != "")
        continue;
      if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
        first = EnumTextConverter2.ParseInt(reader.Value);
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
        second = EnumTextConverter2.ParseInt(reader.Value);
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
        third = EnumTextConverter2.ParseInt(reader.Value);
    }
    // Returning to the element lets the caller's Skip consume the whole child.
    reader.MoveToElement();
  }
}
