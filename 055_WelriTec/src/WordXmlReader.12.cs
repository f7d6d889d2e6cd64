/*
 * Reads a numbering section of an XML stream into the document's list model: list style
 * definitions become ListStyle objects, and list instances become ListOverride objects with
 * per-level override formats. Every element reader here follows one pattern: check the current
 * element's local name, step into its children, dispatch on each child's name, and call Read
 * unless a callee reports that it already advanced, stopping at a node with the parent's name or
 * at EOF. Shared lookups link the steps: Tags maps a style's source id to its generated name,
 * ListStyleNames maps a list id to a style name, and Aliases maps a list id to a ListOverride
 * name.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
  private void ReadNumbering(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException(ColumnCollection.DecryptString("", 3));
    if (reader.IsEmptyElement)
      return;
    // Skips leading non-element nodes, such as whitespace, so the name check below sees the first
    // real element.
    while (reader.NodeType != XmlNodeType.Element)
      reader.Read();
    if (reader.LocalName != ColumnCollection.DecryptString("", 3))
      throw new XmlException(ColumnCollection.DecryptString("", 3) + reader.LocalName);

    string elementName = reader.LocalName;
    // Paired with the PopNamespace call after the loop.
    this.PushNamespace(reader, ColumnCollection.DecryptString("", 3));
    bool positioned = false;
    reader.Read();
    this.SkipToElement(reader);
    while (reader.LocalName != elementName && !reader.EOF)
    {
      positioned = false;
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Read();
      }
      else
      {
        string name = reader.LocalName;
        if (name != null)
        {
          if (name == ColumnCollection.DecryptString("", 3))
          {
            // This child is handed to ReadPicture as a separate reader over a copy of the element,
            // and it counts as already advanced, so no extra Read follows.
            this.ReadPicture(this.CreateElementReader(reader));
            positioned = true;
          }
          else if (name == ColumnCollection.DecryptString("", 3))
          {
            this.ReadListStyle(reader);
          }
          else if (name == ColumnCollection.DecryptString("", 3))
          {
            // The result says whether ReadListOverride left the reader on the next element; if it
            // did, reading again would skip that element.
            positioned = this.ReadListOverride(reader);
          }
        }
        if (!positioned)
          reader.Read();
      }
      this.SkipToElement(reader);
    }
    this.PopNamespace();
  }

  private XmlReader CreateElementReader(XmlReader reader)
  {
    MemoryStream stream = this.CopyNodeToStream(reader);
    // Rewinds the copied fragment so the new reader starts at its first byte and not at the end of
    // the data just written.
    stream.Position = 0L;
    return XmlReaderFactory.Create((Stream) stream);
  }

  private bool ReadListOverride(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentException(ColumnCollection.DecryptString("", 5));
    if (reader.LocalName != ColumnCollection.DecryptString("", 5))
      throw new XmlException(ColumnCollection.DecryptString("", 5) + reader.LocalName);
    if (reader.IsEmptyElement)
      return false;

    string elementName = reader.LocalName;
    string listId = reader.GetAttribute(ColumnCollection.DecryptString("", 5), this.attributeDefaults[ColumnCollection.DecryptString("", 5)]);
    bool positioned = false;
    reader.Read();
    this.SkipToElement(reader);
    while (reader.LocalName != elementName && !reader.EOF)
    {
      positioned = false;
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Read();
        continue;
      }
      string name = reader.LocalName;
      if (name != null)
      {
        if (name == ColumnCollection.DecryptString("", 5))
        {
          string styleId = reader.GetAttribute(ColumnCollection.DecryptString("", 5), this.attributeDefaults[ColumnCollection.DecryptString("", 5)]);
          // A list is mapped to a style only when that style id was already recorded by
          // ReadListStyle, and only its first mapping is kept; ids not yet seen are ignored.
          if (this.Tags().ContainsKey(styleId) && !this.ListStyleNames().ContainsKey(listId))
            this.ListStyleNames().Add(listId, this.Tags()[styleId]);
        }
        else if (name == ColumnCollection.DecryptString("", 5))
        {
          positioned = this.ReadOverrideNumbering(reader, listId);
        }
      }
      if (!positioned)
        reader.Read();
    }
    // Returns true only when the loop stopped on a start element with the same name. For example,
    // if a callee moved past this element's end tag onto the next sibling of that name, true tells
    // ReadNumbering not to Read past it. Stopping on the end tag gives false, so the caller reads
    // past it.
    if (reader.LocalName != ColumnCollection.DecryptString("", 5))
      return false;
    if (reader.NodeType != XmlNodeType.Element)
      return false;
    return true;
  }

  private bool ReadOverrideNumbering(XmlReader reader, string listId)
  {
    if (reader == null)
      throw new ArgumentException(ColumnCollection.DecryptString("", 8));
    if (reader.LocalName != ColumnCollection.DecryptString("", 8))
      throw new XmlException(ColumnCollection.DecryptString("", 8) + reader.LocalName);
    // An empty element that still has attributes is processed, because its level number is carried
    // in an attribute.
    if (reader.IsEmptyElement && reader.AttributeCount == 0)
      return false;

    bool positioned = false;
    ListOverride listOverride = null;
    // A list id seen before reuses its existing ListOverride. Otherwise a new one is created,
    // registered under the id in Aliases and added to the document.
    if (this.Aliases().ContainsKey(listId))
    {
      listOverride = this.document.ListOverrides.FindByName(this.Aliases()[listId]);
    }
    else
    {
      // int.Parse throws a FormatException if the list id is not an integer.
      listOverride = new ListOverride(this.document, int.Parse(listId));
      // The fixed prefix plus a new GUID gives each created override its own name.
      listOverride.Name = ColumnCollection.DecryptString("", 8) + Guid.NewGuid();
      this.Aliases().Add(listId, listOverride.Name);
      this.document.ListOverrides.Add(listOverride);
      // The index is the number of list-to-style mappings at this moment. For example, three
      // mapped lists give index 3.
      listOverride.SetIndex(this.ListStyleNames().Count);
    }

    string levelText = reader.GetAttribute(ColumnCollection.DecryptString("", 8), this.attributeDefaults[ColumnCollection.DecryptString("", 8)]);
    if (levelText == null)
      return positioned;

    // The level format is registered under its level number before its details are read, so an
    // element with no children still leaves an entry with default values.
    int levelNumber = int.Parse(levelText);
    OverrideLevelFormat levelFormat = new OverrideLevelFormat(this.document);
    listOverride.GetOverrideLevels().Add(levelNumber, levelFormat);
    MemoryStream stream = this.CopyNodeToStream(reader);
    // The copied element is re-read for start and formatting details only when it has child nodes.
    if (this.HasNestedChildren(stream))
    {
      stream.Position = 0L;
      XmlReader levelReader = XmlReaderFactory.Create((Stream) stream);
      if (levelReader.LocalName == ColumnCollection.DecryptString("", 8))
        this.ReadLevelOverride(levelReader, levelFormat);
    }
    // The copy has already moved the outer reader along, so the caller must not Read again.
    positioned = true;
    return positioned;
  }

  /// <summary>
  /// Loads the copied fragment into an XmlDocument and returns true when it has exactly one
  /// top-level node and that node has children. For example, a fragment that is just one empty
  /// element gives false; the same element holding one child element gives true.
  /// </summary>
  private bool HasNestedChildren(MemoryStream stream)
  {
    int childCount = 0;
    stream.Position = 0L;
    XmlReader reader = XmlReaderFactory.Create((Stream) stream);
    XmlDocument xmlDocument = new XmlDocument();
    xmlDocument.Load(reader);
    if (xmlDocument.ChildNodes.Count == 1 && xmlDocument.ChildNodes[0].ChildNodes.Count > 0)
      childCount = xmlDocument.ChildNodes[0].ChildNodes.Count;
    return childCount > 0;
  }

  private void ReadLevelOverride(XmlReader reader, OverrideLevelFormat levelFormat)
  {
    if (reader.LocalName != ColumnCollection.DecryptString("", 0))
      throw new XmlException(ColumnCollection.DecryptString("", 0) + reader.LocalName);
    if (reader.IsEmptyElement)
      return;

    string elementName = reader.LocalName;
    bool positioned = false;
    reader.Read();
    this.SkipToElement(reader);
    while (reader.LocalName != elementName && !reader.EOF)
    {
      positioned = false;
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Read();
      }
      else
      {
        string name = reader.LocalName;
        if (name != null)
        {
          if (name == ColumnCollection.DecryptString("", 0))
          {
            string startText = reader.GetAttribute(ColumnCollection.DecryptString("", 0), this.attributeDefaults[ColumnCollection.DecryptString("", 0)]);
            // A missing or empty start attribute leaves both StartAt and OverrideStartAtValue
            // unchanged.
            if (!string.IsNullOrEmpty(startText))
            {
              int startAt = int.Parse(startText);
              levelFormat.StartAt = startAt;
              levelFormat.OverrideStartAtValue = true;
            }
          }
          else if (name == ColumnCollection.DecryptString("", 0))
          {
            // The flag is set before the nested level is read, so formatting overrides count as
            // present even if the level has no properties.
            levelFormat.OverrideFormatting = true;
            this.ReadListLevel(reader, levelFormat.OverrideListLevel);
          }
        }
        if (!positioned)
          reader.Read();
      }
      this.SkipToElement(reader);
    }
  }

  private void ReadListStyle(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException(ColumnCollection.DecryptString("", 8));
    while (reader.NodeType != XmlNodeType.Element)
      reader.Read();
    if (reader.LocalName != ColumnCollection.DecryptString("", 8))
      throw new XmlException(ColumnCollection.DecryptString("", 8) + reader.LocalName);

    string styleId = reader.GetAttribute(ColumnCollection.DecryptString("", 8), this.attributeDefaults[ColumnCollection.DecryptString("", 8)]);
    ListStyle listStyle = new ListStyle(this.document);
    // The order matters: properties and levels are read first, then the style is added to the
    // document, its levels are applied and its name is generated. Only after that can Tags map the
    // source id to the final name.
    this.ReadListStyleProperties(reader, listStyle);
    this.document.ListStyles.Add(listStyle);
    this.ApplyListStyleLevels(listStyle);
    this.GenerateStyleName(listStyle);
    // A style counts as simple only when it has exactly one level.
    listStyle.IsSimple = listStyle.Levels != null && listStyle.Levels.Count == 1;
    this.Tags().Add(styleId, listStyle.Name);
  }

  private void ReadListStyleProperties(XmlReader reader, ListStyle listStyle)
  {
    if (listStyle == null)
      throw new ArgumentException(ColumnCollection.DecryptString("", 5));
    if (reader.LocalName != ColumnCollection.DecryptString("", 5))
      throw new XmlException(ColumnCollection.DecryptString("", 5) + reader.LocalName);
    if (reader.IsEmptyElement)
      return;

    string elementName = reader.LocalName;
    bool positioned = false;
    reader.Read();
    this.SkipToElement(reader);
    while (reader.LocalName != elementName && !reader.EOF)
    {
      positioned = false;
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Read();
      }
      else
      {
        string name = reader.LocalName;
        if (name != null)
        {
          if (name == ColumnCollection.DecryptString("", 5))
          {
            // IsHybrid is set only when the attribute equals one specific value; any other value,
            // including a missing one, leaves it unchanged.
            if (reader.GetAttribute(ColumnCollection.DecryptString("", 5), this.attributeDefaults[ColumnCollection.DecryptString("", 5)]) == ColumnCollection.DecryptString("", 5))
              listStyle.IsHybrid = true;
          }
          else if (name == ColumnCollection.DecryptString("", 5))
          {
            listStyle.BaseListStyleName = reader.GetAttribute(ColumnCollection.DecryptString("", 5), this.attributeDefaults[ColumnCollection.DecryptString("", 5)]);
          }
          else if (name == ColumnCollection.DecryptString("", 5))
          {
            listStyle.StyleLink = reader.GetAttribute(ColumnCollection.DecryptString("", 5), this.attributeDefaults[ColumnCollection.DecryptString("", 5)]);
          }
          else if (name == ColumnCollection.DecryptString("", 5))
          {
            // Each level is appended as it is met, so a level's position in Levels follows its
            // order in the source.
            ListLevel level = new ListLevel(listStyle);
            listStyle.Levels.Add(level);
            this.ReadListLevel(reader, level);
          }
        }
        if (!positioned)
          reader.Read();
      }
      this.SkipToElement(reader);
    }
  }
}
