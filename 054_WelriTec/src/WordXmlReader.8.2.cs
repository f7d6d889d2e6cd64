/*
 * These methods fill the document's built-in core and extended properties and the list settings of
 * paragraphs and paragraph styles from a forward-only XmlReader. Each property reader checks the
 * root element, pushes a namespace scope and walks the child elements. It maps each name to an
 * index through a lazily built static table, then dispatches on that index. Unknown or non-element
 * nodes are skipped. The paragraph-format reader picks the ListFormat from the format's owner,
 * hands it to ReadListFormat, and for paragraph styles then links the resolved list level back to
 * the style's id.
 */
using Spire.CompoundFile.Doc.Native;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

internal partial class WordXmlReader : IDisposable
{
  /// <summary>
  /// Expects the reader at or before the core-properties root. An empty root leaves the properties
  /// untouched. Any other root name throws XmlException with the found name appended.
  /// </summary>
  private void ReadCoreProperties(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException(BookmarkStart.b("ⴤ", 5));
    // Advances past the declaration, whitespace and comments so the root check sees the first
    // element.
    while (reader.NodeType != XmlNodeType.Element)
      reader.Read();
    if (reader.LocalName != BookmarkStart.b("ⴤ", 5))
      throw new XmlException(BookmarkStart.b("ⴤ", 5) + reader.LocalName);
    // Returns before PushNamespace, so an empty root needs no matching PopNamespace.
    if (reader.IsEmptyElement)
      return;
    string rootName = reader.LocalName;
    // Must be balanced by the PopNamespace after the loop. An exception thrown while reading the
    // children leaves this scope pushed.
    PushNamespace(reader, BookmarkStart.b("ⴤ", 5));
    BuiltinDocumentProperties properties = this.document.BuiltinDocumentProperties;
    reader.Read();
    SkipWhitespace(reader);
    // The loop ends when the reader reaches a node with the root's local name, normally its end
    // tag, or at end of input.
    while (reader.LocalName != rootName && !reader.EOF)
    {
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      string name = reader.LocalName;
      if (name == null)
      {
        reader.Skip();
        continue;
      }
      // The table is static and built on first use, so every reader instance shares it. Its
      // indexes must match the switch cases below.
      if (ElementIndexTable.CorePropertyIndexes == null)
      {
        ElementIndexTable.CorePropertyIndexes = new Dictionary<string, int>(11)
        {
          {
            BookmarkStart.b("ⴤ", 5),
            0
          },
          {
            BookmarkStart.b("Ⴓ", 5),
            1
          },
          {
            BookmarkStart.b("Ⴄ", 5),
            2
          },
          {
            BookmarkStart.b("ⴷ", 5),
            3
          },
          {
            BookmarkStart.b("ⴷⴷ", 5),
            4
          },
          {
            BookmarkStart.b("ⴱ", 5),
            5
          },
          {
            BookmarkStart.b("Ⴔ", 5),
            6
          },
          {
            BookmarkStart.b("ⴰ", 5),
            7
          },
          {
            BookmarkStart.b("Ⴑ", 5),
            8
          },
          {
            BookmarkStart.b("ⴾⴽⴶⴰⴤ", 5),
            9
          },
          {
            BookmarkStart.b("ⴰⴤ", 5),
            10
          }
        };
      }
      int index;
      // Names absent from the table are skipped whole, subtree included, so unrecognised metadata
      // is ignored.
      if (!ElementIndexTable.CorePropertyIndexes.TryGetValue(name, out index))
      {
        reader.Skip();
        continue;
      }
      switch (index)
      {
        case 0:
          properties.Category = ReadElementText(reader);
          break;
        case 1:
          // DateTime.Parse uses the current culture, and text it cannot parse throws
          // FormatException, ending the whole property read.
          properties.CreateDate = DateTime.Parse(ReadElementText(reader));
          break;
        case 2:
          properties.Author = ReadElementText(reader);
          break;
        case 3:
          properties.Comments = ReadElementText(reader);
          break;
        case 4:
          properties.Keywords = ReadElementText(reader);
          break;
        case 5:
          properties.LastAuthor = ReadElementText(reader);
          break;
        case 6:
          properties.LastPrinted = DateTime.Parse(ReadElementText(reader));
          break;
        case 7:
          properties.LastSaveDate = DateTime.Parse(ReadElementText(reader));
          break;
        case 8:
          properties.Subject = ReadElementText(reader);
          break;
        case 9:
          properties.Title = ReadElementText(reader);
          break;
        case 10:
          properties.RevisionNumber = ReadElementText(reader);
          break;
        default:
          reader.Skip();
          break;
      }
    }
    PopNamespace();
  }

  /// <summary>
  /// Mirrors ReadCoreProperties for the extended-properties part. Numeric values are parsed with
  /// the invariant culture, so "1,024" throws rather than being read as 1024.
  /// </summary>
  private void ReadExtendedProperties(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException(BookmarkStart.b("﮲", 13));
    while (reader.NodeType != XmlNodeType.Element)
      reader.Read();
    if (reader.LocalName != BookmarkStart.b("﮲", 13))
      throw new XmlException(BookmarkStart.b("﮲", 13) + reader.LocalName);
    if (reader.IsEmptyElement)
      return;
    string rootName = reader.LocalName;
    PushNamespace(reader, BookmarkStart.b("﮲", 13));
    BuiltinDocumentProperties properties = this.document.BuiltinDocumentProperties;
    reader.Read();
    // Unlike the core reader, this one does not skip whitespace first. Leading non-element nodes
    // are instead skipped inside the loop.
    while (reader.LocalName != rootName && !reader.EOF)
    {
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      string name = reader.LocalName;
      if (name == null)
      {
        reader.Skip();
        continue;
      }
      if (ElementIndexTable.ExtendedPropertyIndexes == null)
      {
        ElementIndexTable.ExtendedPropertyIndexes = new Dictionary<string, int>(12)
        {
          {
            BookmarkStart.b("﮲", 13),
            0
          },
          {
            BookmarkStart.b("בֿ", 13),
            1
          },
          {
            BookmarkStart.b("صٳ", 13),
            2
          },
          {
            BookmarkStart.b("﮲﮲", 13),
            3
          },
          {
            BookmarkStart.b("ٳ﮲﮲", 13),
            4
          },
          {
            BookmarkStart.b("﮲ײײ", 13),
            5
          },
          {
            BookmarkStart.b("װֿ", 13),
            6
          },
          {
            BookmarkStart.b("ڶאۼ", 13),
            7
          },
          {
            BookmarkStart.b("ó ڶ", 13),
            8
          },
          {
            BookmarkStart.b("ت", 13),
            9
          },
          {
            BookmarkStart.b("ખؽۺװֿ", 13),
            10
          },
          {
            BookmarkStart.b("ِװֿ", 13),
            11
          }
        };
      }
      int index;
      if (!ElementIndexTable.ExtendedPropertyIndexes.TryGetValue(name, out index))
      {
        reader.Skip();
        continue;
      }
      string str;
      switch (index)
      {
        case 0:
          properties.Template = ReadElementText(reader);
          break;
        case 1:
          // Removes a marker substring, parses the rest as a float and rounds it to whole minutes.
          // For example "12.6" becomes 13, giving a TimeSpan of 13 minutes.
          str = ReadElementText(reader).Replace(BookmarkStart.b("ﲰ", 13), string.Empty);
          properties.TotalEditingTime = TimeSpan.FromMinutes(Math.Round((double) XmlConvert.ToSingle(str)));
          break;
        case 2:
          str = ReadElementText(reader);
          ((SummaryDocumentProperties) properties).SetPropertyValue(PIDSI.Pagecount, (object) int.Parse(str, NumberStyles.Integer, (IFormatProvider) CultureInfo.InvariantCulture));
          break;
        case 3:
          str = ReadElementText(reader);
          ((SummaryDocumentProperties) properties).SetPropertyValue(PIDSI.Wordcount, (object) int.Parse(str, NumberStyles.Integer, (IFormatProvider) CultureInfo.InvariantCulture));
          break;
        case 4:
          str = ReadElementText(reader);
          ((SummaryDocumentProperties) properties).SetPropertyValue(PIDSI.Charcount, (object) int.Parse(str, NumberStyles.Integer, (IFormatProvider) CultureInfo.InvariantCulture));
          break;
        case 5:
          str = ReadElementText(reader);
          properties.CharCountWithSpace = int.Parse(str, NumberStyles.Integer, (IFormatProvider) CultureInfo.InvariantCulture);
          break;
        case 6:
          properties.ApplicationName = ReadElementText(reader);
          break;
        case 7:
          str = ReadElementText(reader);
          properties.DocSecurity = int.Parse(str, NumberStyles.Integer, (IFormatProvider) CultureInfo.InvariantCulture);
          break;
        case 8:
          str = ReadElementText(reader);
          properties.SetPropertyValue(PIDDSI.LineCount, (object) int.Parse(str, NumberStyles.Integer, (IFormatProvider) CultureInfo.InvariantCulture));
          break;
        case 9:
          str = ReadElementText(reader);
          properties.SetPropertyValue(PIDDSI.ParCount, (object) int.Parse(str, NumberStyles.Integer, (IFormatProvider) CultureInfo.InvariantCulture));
          break;
        case 10:
          properties.Company = ReadElementText(reader);
          break;
        case 11:
          properties.Manager = ReadElementText(reader);
          break;
        default:
          reader.Skip();
          break;
      }
    }
    PopNamespace();
  }

  /// <summary>
  /// Reads the list part of a paragraph format and, when the owner is a paragraph style, records
  /// that style's id on the matching list level. A format with no owner is ignored.
  /// </summary>
  private void ReadParagraphFormat(XmlReader reader, FormatBase format)
  {
    ParagraphFormat paragraphFormat = format as ParagraphFormat;
    if (paragraphFormat.OwnerBase == null)
      return;
    bool isStyle = false;
    ListFormat listFormat = null;
    // For paragraphs and paragraph styles with a changed (revision) format, the list settings are
    // read into the revision's ListFormat instead of the live one.
    if (paragraphFormat.OwnerBase is Paragraph)
    {
      Paragraph paragraph = paragraphFormat.OwnerBase as Paragraph;
      if (paragraph.Format.IsChangedFormat)
        listFormat = paragraph.ListFormat.FormatRevision.GetFormat() as ListFormat;
      else
        listFormat = paragraph.ListFormat;
    }
    else if (paragraphFormat.OwnerBase is ParagraphStyle)
    {
      ParagraphStyle paragraphStyle = paragraphFormat.OwnerBase as ParagraphStyle;
      if (paragraphStyle.ParagraphFormat.IsChangedFormat)
        listFormat = paragraphStyle.ListFormat.FormatRevision.GetFormat() as ListFormat;
      else
        listFormat = paragraphStyle.ListFormat;
      isStyle = true;
    }
    else if (paragraphFormat.OwnerBase is TableStyle2)
    {
      // Table styles supply their own ListFormat. Only paragraph styles set isStyle, so
      // table-style and paragraph owners stop after ReadListFormat.
      listFormat = (paragraphFormat.OwnerBase as TableStyle2).GetListFormat();
    }
    ReadListFormat(reader, listFormat);
    if (!isStyle)
      return;
    string paraStyleName = null;
    // When a current list level exists, paraStyleName stays null unless the style id is a known
    // paragraph style id. That level is updated only if the list format has an owner paragraph.
    if (listFormat.CurrentListLevel != null)
    {
      string styleId = (paragraphFormat.OwnerBase as ParagraphStyle).StyleId;
      foreach (string key in GetParagraphStyleIds().Keys)
      {
        if (key.Equals(styleId))
        {
          paraStyleName = styleId;
          break;
        }
      }
      if (listFormat.OwnerParagraph == null)
        return;
      listFormat.CurrentListLevel.ParaStyleName = paraStyleName;
      return;
    }
    // Without a current level, only a list level number above 0 on a paragraph style leads to
    // linking through an inherited list style.
    if (!(paragraphFormat.OwnerBase is ParagraphStyle) || listFormat.ListLevelNumber <= 0)
      return;
    ListStyle listStyle = GetListStyle(paragraphFormat.OwnerBase as ParagraphStyle);
    // Guards the index below. With 9 levels and level number 8 the link is made, but a list style
    // with 8 levels is left alone.
    if (listStyle == null || listStyle.Levels.Count <= listFormat.ListLevelNumber)
      return;
    // The level receives the style id with a fixed substring removed, not the raw id.
    paraStyleName = (paragraphFormat.OwnerBase as ParagraphStyle).StyleId.Replace(BookmarkStart.b("﮲ٳׂ", 10), string.Empty);
    listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = paraStyleName;
  }

  /// <summary>
  /// Searches only the ancestors, starting at the immediate base style and not the style itself. It
  /// returns the first non-null CurrentListStyle found, or null when no ancestor has one.
  /// </summary>
  private ListStyle GetListStyle(ParagraphStyle style)
  {
    ParagraphStyle baseStyle = style.BaseStyle;
    while (baseStyle != null)
    {
      if (baseStyle.ListFormat.CurrentListStyle != null)
        return baseStyle.ListFormat.CurrentListStyle;
      baseStyle = baseStyle.BaseStyle;
    }
    return (ListStyle) null;
  }

  /// <summary>
  /// Consumes the list-format element's children until a node with the same local name, its end
  /// tag, is reached. The loop has no end-of-input check, so it relies on that end tag being
  /// present.
  /// </summary>
  private void ReadListFormat(XmlReader reader, ListFormat listFormat)
  {
    string elementName = reader.LocalName;
    reader.Read();
    while (reader.LocalName != elementName)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        string localName = reader.LocalName;
        if (localName == BookmarkStart.b("Ⴄ", 14))
        {
          string levelText = reader.GetAttribute(BookmarkStart.b("Ⴄ", 14), this.attributeNames[BookmarkStart.b("Ⴄ", 14)]);
          if (!string.IsNullOrEmpty(levelText))
          {
            // int.Parse throws on non-numeric text. Values above 8 are clamped, so "11" becomes
            // level 8. Negative values pass through unchanged.
            int level = int.Parse(levelText);
            if (level > 8)
              level = 8;
            listFormat.ListLevelNumber = level;
          }
        }
        else if (localName == BookmarkStart.b("﮲ٳׂ", 14))
        {
          string listId = reader.GetAttribute(BookmarkStart.b("﮲ٳׂ", 14), this.attributeNames[BookmarkStart.b("﮲ٳׂ", 14)]);
          if (!string.IsNullOrEmpty(listId))
          {
            // One reserved id marks the list as explicitly empty instead of applying a style.
            if (listId == BookmarkStart.b("ⴤ", 14))
            {
              listFormat.IsEmptyList = true;
            }
            else if (GetListStyleNames().ContainsKey(listId))
            {
              string styleName = GetListStyleNames()[listId];
              ListStyle listStyle = this.document.ListStyles.FindByName(styleName);
              // If the found list style's base name is in listStyleMap, the mapped id is looked up
              // again. When that id has a style name, the base list's style is applied instead.
              if (this.listStyleMap != null && listStyle.BaseListStyleName != null && listStyle.BaseListStyleName != string.Empty && this.listStyleMap.ContainsKey(listStyle.BaseListStyleName))
              {
                string baseName = this.listStyleMap[listStyle.BaseListStyleName];
                if (GetListStyleNames().ContainsKey(baseName))
                  styleName = GetListStyleNames()[baseName];
              }
              // LFOStyleName is assigned only for ids that also have an override entry. Otherwise
              // the previous value is kept.
              if (styleName != null)
                listFormat.ApplyStyle(styleName);
              if (GetListOverrideNames().ContainsKey(listId))
                listFormat.LFOStyleName = GetListOverrideNames()[listId];
            }
          }
        }
      }
      reader.Read();
    }
  }
}
