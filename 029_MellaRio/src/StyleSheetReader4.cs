/*
 * Reads parts of a workbook's XML with a forward-only XmlTextReader and stores what it finds in
 * the PrefixResolver's collections and the workbook's lists. Each container reader follows the
 * same pattern: skip an empty element, otherwise step inside, handle known child elements, skip
 * everything else, and consume the closing tag so the caller resumes after the element. Style
 * elements pass down through ReadStyleBlock, ReadNamedBlock and ReadMatchingElements to
 * ReadStyleEntry, and ReadCellEntries calls itself to read nested blocks. ApplyDefaultOptions is
 * separate and only sets fixed flags on a writer.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal partial class StyleSheetReader4
{
#region Methods
  private void ReadNestedSection(System.Xml.XmlTextReader reader)
  {
    // The nested reader receives the shared style sheet and resolver, plus this instance, so
    // everything it reads lands in the same state.
    NestedSectionReader sectionReader = new NestedSectionReader(StyleSheet, PrefixResolver);
    sectionReader.rpw(reader, this);
  }

  private void ReadRawXml(System.Xml.XmlTextReader reader)
  {
    // ReadOuterXml returns the element's whole markup and moves past it, so no Skip is needed
    // here.
    workbook.arcr.xyk = reader.ReadOuterXml();
  }

  private void ReadAttributeMap(System.Xml.XmlTextReader reader)
  {
    int key = 4;
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }

    // Any earlier map is replaced, but an empty element returns above and leaves the old map in
    // place.
    PrefixResolver.anik = new Hashtable();
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType == XmlNodeType.Element)
      {
        if (reader.LocalName == CellsColor.b("", key))
        {
          string name = reader.GetAttribute(CellsColor.b("", key));
          string value = reader.GetAttribute(CellsColor.b("", key), NamespaceUri);
          // A repeated name overwrites the earlier value, so the last one wins. A missing name
          // attribute gives a null key, which Hashtable rejects with an exception.
          PrefixResolver.anik[name] = value;
        }
        reader.Skip();
      }
      else
      {
        reader.Skip();
      }
    }
    // Consumes the closing tag so the caller's loop sees the next sibling rather than this end
    // tag.
    reader.ReadEndElement();
  }

  private void ReadRequiredKey(System.Xml.XmlTextReader reader)
  {
    int key = 0;

    // The namespaced GetAttribute returns null when the attribute is absent, and the check below
    // relies on that.
    PrefixResolver.anih = reader.GetAttribute(CellsColor.b("", key), NamespaceUri);

    // The element is skipped before the check, so the reader has already moved on when the
    // exception is thrown.
    reader.Skip();

    if (PrefixResolver.anih == null)
    {
      throw new FormulaException3(ErrorCode.MissingAttribute, CellsColor.b("", key));
    }
  }

  private void ReadStyleBlock(System.Xml.XmlTextReader reader)
  {
    int key = 14;
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }

    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType == XmlNodeType.Element)
      {
        if (reader.LocalName == CellsColor.b("", key))
        {
          ReadStyleEntry(reader);
        }
        else if (reader.LocalName == CellsColor.b("", key))
        {
          ReadNamedBlock(reader, CellsColor.b("", key));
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
    reader.ReadEndElement();
  }

  private void ReadNamedBlock(System.Xml.XmlTextReader reader, string elementName)
  {
    int key = 5;
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }

    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType == XmlNodeType.Element)
      {
        if (reader.LocalName == CellsColor.b("", key))
        {
          // The element name chosen by ReadStyleBlock is passed down, so only children with that
          // local name are considered.
          ReadMatchingElements(reader, elementName);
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
    reader.ReadEndElement();
  }

  private void ReadMatchingElements(System.Xml.XmlTextReader reader, string elementName)
  {
    int key = 8;
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }

    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType == XmlNodeType.Element)
      {
        if (reader.LocalName == elementName)
        {
          // Matching children become entries only when the passed name equals this fixed name;
          // otherwise they are skipped.
          if (elementName == CellsColor.b("", key))
          {
            ReadStyleEntry(reader);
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
      else
      {
        reader.Skip();
      }
    }
    reader.ReadEndElement();
  }

  private void ReadStyleEntry(System.Xml.XmlTextReader reader)
  {
    int key = 10;
    // An element with no attributes produces no entry and is only skipped.
    if (reader.HasAttributes)
    {
      StyleEntry2 entry = new StyleEntry2();
      while (reader.MoveToNextAttribute())
      {
        if (reader.LocalName == CellsColor.b("", key))
        {
          entry.asmp = reader.Value;
        }
        else if (reader.LocalName == CellsColor.b("", key) && reader.NamespaceURI == NamespaceUri)
        {
          string reference = reader.Value;
          Cell5 cell = PrefixResolver.anip(reference);
          // If the reference does not resolve, asmr and asms keep their default values.
          if (cell != null)
          {
            entry.asmr = cell.lwu;
            entry.asms = cell.lwt;
          }
        }
        else if (reader.LocalName == CellsColor.b("", key))
        {
          entry.asmq = reader.Value;
        }
        else if (reader.LocalName == CellsColor.b("", key))
        {
          entry.asmt = reader.Value;
        }
        else if (reader.LocalName == CellsColor.b("", key))
        {
          entry.asmu = reader.Value;
        }
        else if (reader.LocalName == CellsColor.b("", key))
        {
          entry.asmv = reader.Value;
        }
      }
      // Returns the reader from the last attribute to the element, so the Skip below passes over
      // the whole element.
      reader.MoveToElement();
      PrefixResolver.anil.Add(entry);
    }
    reader.Skip();
  }

  private void ReadCellEntries(System.Xml.XmlTextReader reader)
  {
    int key = 8;
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }

    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }

      // The first test compares string identity, not value. A namespace that is equal but not the
      // same instance must match the second namespace to be read.
      if (!object.ReferenceEquals(reader.NamespaceURI, mainNamespace)
        && reader.NamespaceURI != CellsColor.b("", key))
      {
        reader.Skip();
        continue;
      }

      if (reader.LocalName == CellsColor.b("", key))
      {
        if (reader.HasAttributes)
        {
          CellEntry2 entry = new CellEntry2();
          while (reader.MoveToNextAttribute())
          {
            if (reader.LocalName == CellsColor.b("", key))
            {
              entry.Label = reader.Value;
            }
            else if (reader.LocalName == CellsColor.b("", key) && reader.NamespaceURI == NamespaceUri)
            {
              entry.alld = reader.Value;
              // The raw reference is kept in alld, and its resolved form is stored alongside it.
              entry.allb = PrefixResolver.anio(entry.alld);
            }
            else if (reader.LocalName == CellsColor.b("", key))
            {
              entry.alla = reader.Value;
            }
          }
          reader.MoveToElement();
          workbook.arcr.xyp.Add(entry);
        }
        reader.Skip();
      }
      else if (reader.LocalName == CellsColor.b("", key))
      {
        if (reader.IsEmptyElement)
        {
          reader.Skip();
          continue;
        }

        reader.Read();
        string text = null;
        // Counting the list before and after the nested reads shows how many entries this block
        // added. For example, with Count 3 before and one entry added, lastIndex is 4 and the
        // difference is 1.
        int firstIndex = workbook.arcr.xyp.Count;
        int lastIndex = firstIndex;
        while (ColorParser.aywd(reader))
        {
          string name = reader.LocalName;
          if (name == CellsColor.b("", key))
          {
            text = ColorParser.aywd(reader.ReadInnerXml());
          }
          else if (name == CellsColor.b("", key))
          {
            ReadCellEntries(reader);
            // With several nested blocks, lastIndex ends at the final count.
            lastIndex = workbook.arcr.xyp.Count;
          }
          else
          {
            reader.Skip();
          }
        }

        // Text is attached only when exactly one entry was added; zero or several entries get
        // none.
        if (lastIndex - firstIndex == 1)
        {
          CellEntry2 single = (CellEntry2)workbook.arcr.xyp[firstIndex];
          single.alle = text;
        }

        if (text != null)
        {
          CellRecord7 record = new CellRecord7();
          record.aave = text;
          // A record is added to the list only when this marker is found; otherwise it is dropped.
          int index = text.IndexOf(CellsColor.b("", key));
          if (index != -1)
          {
            StringBuilder builder = new StringBuilder(4);
            // Copying starts nine characters after the match start and stops at the next double
            // quote or the end of the text. A match at index 5 starts copying at index 14.
            index += 9;
            while (index < text.Length && text[index] != '"')
            {
              builder.Append(text[index]);
              index++;
            }
            record.aavd = builder.ToString();
            workbook.arcr.xyq.Add(record);
            // The flag is true when the block added no nested entries.
            record.aavf = lastIndex == firstIndex;
          }
        }
      }
      else
      {
        reader.Skip();
      }
    }
    reader.ReadEndElement();
  }

  private void ApplyDefaultOptions()
  {
    // Every call sets the same fixed flags on the writer that the workbook returns; no flag
    // depends on the input.
    ItemWriter writer = workbook.ardm();
    writer.fse(false);
    writer.fsb(false);
    writer.fsu(true);
    writer.fte(true);
    writer.fsf(true);
    writer.fsl(false);
    writer.fso(false);
    writer.fsr(false);
    writer.fsi(false);
    writer.fsx(false);
    writer.fsw(false);
    writer.fsc(false);
    writer.fst(true);
    writer.fsp(true);
    writer.ftg(false);
    writer.fta(false);
  }
#endregion
}
