/*
 * Reads table formatting from an XmlReader into the document model: paddings of cells, rows and
 * tables, row alignment, and the positioning and overlap settings of floating tables. The two
 * padding readers walk the child elements of the current element until the reader comes back to a
 * node with the same local name, copying each parsed value onto a Paddings object.
 * ReadObjectPaddings first chooses that object through ResolvePaddings, using the parent's type
 * and the isListItem, isInTable and isHidden fields. The positioning readers look only at
 * attributes of the current element and never move the reader. Each attribute's namespace URI
 * comes from attributeDefaults, keyed by the attribute name.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordDocument : IDisposable
{
  #region Paddings
  /// <summary>
  /// Fills the given Paddings from the child elements of the current element, leaving any side that
  /// is absent unchanged.
  /// </summary>
  private void ReadPaddings(XmlReader source, Paddings paddings)
  {
    float twips = float.MaxValue;
    // Precondition: the reader must sit on the expected start element, otherwise an XmlException
    // is thrown before anything is read.
    if (source.LocalName != ColumnCollection.b("", 12) && source.LocalName != ColumnCollection.b("", 12))
      throw new XmlException(ColumnCollection.b("", 12));

    string rootLocalName = source.LocalName;
    // An empty element has no children, so the paddings keep their existing values and the reader
    // is not advanced.
    if (source.IsEmptyElement)
      return;

    // Moves past the start tag and onto the first child element, so the loop below begins on
    // content rather than on the parent.
    source.Read();
    SkipToElement(source);

    // The loop stops when the reader reaches a node whose local name equals the parent's, which is
    // normally its end tag, or at end of input.
    while (source.LocalName != rootLocalName && !source.EOF)
    {
      // Text, whitespace and end tags of children are stepped over one node at a time.
      if (source.NodeType != XmlNodeType.Element)
      {
        source.Read();
        continue;
      }

      string localName = source.LocalName;
      if (localName == ColumnCollection.b("", 12))
      {
        twips = ReadFloatAttribute(source, ColumnCollection.b("", 12), attributeDefaults[ColumnCollection.b("", 12)]);
        // A side is written only when the read value differs from float.MaxValue, so a result of
        // float.MaxValue leaves the current padding as it was.
        if (twips != float.MaxValue)
          paddings.Top = twips;
      }
      else if (localName == ColumnCollection.b("", 12))
      {
        twips = ReadFloatAttribute(source, ColumnCollection.b("", 12), attributeDefaults[ColumnCollection.b("", 12)]);
        if (twips != float.MaxValue)
          paddings.Left = twips;
      }
      else if (localName == ColumnCollection.b("", 12))
      {
        twips = ReadFloatAttribute(source, ColumnCollection.b("", 12), attributeDefaults[ColumnCollection.b("", 12)]);
        if (twips != float.MaxValue)
          paddings.Bottom = twips;
      }
      else if (localName == ColumnCollection.b("", 12))
      {
        twips = ReadFloatAttribute(source, ColumnCollection.b("", 12), attributeDefaults[ColumnCollection.b("", 12)]);
        if (twips != float.MaxValue)
          paddings.Right = twips;
      }

      // Advances one node, so the child's end tag or any nested content is consumed by the
      // non-element branch on later passes.
      source.Read();
    }
  }

  /// <summary>
  /// Same parsing as ReadPaddings, but it writes into the Paddings chosen by ResolvePaddings for a
  /// cell, row or table, and skips each child with SkipElement2 rather than a single Read.
  /// </summary>
  private void ReadObjectPaddings(XmlReader source, IDocumentObject parent)
  {
    float twips = float.MaxValue;
    // Resolved before the name check, so the parent must be a TableCell, TableRow or Table; for
    // any other parent ResolvePaddings returns null.
    Paddings paddings = ResolvePaddings(parent);
    if (source.LocalName != ColumnCollection.b("", 6) && source.LocalName != ColumnCollection.b("", 6))
      throw new XmlException(ColumnCollection.b("", 6));

    string rootLocalName = source.LocalName;
    if (source.IsEmptyElement)
      return;

    source.Read();
    SkipToElement(source);

    while (source.LocalName != rootLocalName && !source.EOF)
    {
      if (source.NodeType != XmlNodeType.Element)
      {
        source.Read();
        continue;
      }

      string localName = source.LocalName;
      if (localName == ColumnCollection.b("", 6))
      {
        twips = ReadFloatAttribute(source, ColumnCollection.b("", 6), attributeDefaults[ColumnCollection.b("", 6)]);
        if (twips != float.MaxValue)
          paddings.Top = twips;
      }
      else if (localName == ColumnCollection.b("", 6))
      {
        twips = ReadFloatAttribute(source, ColumnCollection.b("", 6), attributeDefaults[ColumnCollection.b("", 6)]);
        if (twips != float.MaxValue)
          paddings.Left = twips;
      }
      else if (localName == ColumnCollection.b("", 6))
      {
        twips = ReadFloatAttribute(source, ColumnCollection.b("", 6), attributeDefaults[ColumnCollection.b("", 6)]);
        if (twips != float.MaxValue)
          paddings.Bottom = twips;
      }
      else if (localName == ColumnCollection.b("", 6))
      {
        twips = ReadFloatAttribute(source, ColumnCollection.b("", 6), attributeDefaults[ColumnCollection.b("", 6)]);
        if (twips != float.MaxValue)
          paddings.Right = twips;
      }

      SkipElement2(source);
    }
  }
  #endregion

  /// <summary>
  /// Chooses the Paddings to update: for a cell, TrackCellFormat when isListItem is true, else
  /// CellFormat; for a row, TrackRowFormat when isInTable is true, else RowFormat; for a table,
  /// TrackTblFormat when isHidden is true, else DocxTableFormat.
  /// </summary>
  private Paddings ResolvePaddings(IDocumentObject parent)
  {
    Paddings paddings = null;
    if ((parent is TableCell) && isListItem)
      paddings = (parent as TableCell).TrackCellFormat.Paddings;
    else if ((parent is TableCell) && !isListItem)
      paddings = (parent as TableCell).CellFormat.Paddings;
    else if ((parent is TableRow) && isInTable)
      paddings = (parent as TableRow).TrackRowFormat.Paddings;
    else if ((parent is TableRow) && !isInTable)
      paddings = (parent as TableRow).RowFormat.Paddings;
    else if ((parent is Table) && isHidden)
      paddings = (parent as Table).TrackTblFormat.Format.Paddings;
    else if ((parent is Table) && !isHidden)
      paddings = (parent as Table).DocxTableFormat.Format.Paddings;
    // Returns null when the parent is none of the three table types.
    return paddings;
  }

  #region Row alignment
  /// <summary>
  /// Maps the alignment attribute of the current element to a RowAlignment.
  /// </summary>
  private RowAlignment ReadRowAlignment(XmlReader source)
  {
    // Left is the result when the attribute is missing or matches none of the three values.
    RowAlignment rowAlignment = RowAlignment.Left;
    string attrValue = source.GetAttribute(ColumnCollection.b("", 19), attributeDefaults[ColumnCollection.b("", 19)]);
    if (attrValue == ColumnCollection.b("", 19))
      rowAlignment = RowAlignment.Left;
    else if (attrValue == ColumnCollection.b("", 19))
      rowAlignment = RowAlignment.Center;
    else if (attrValue == ColumnCollection.b("", 19))
      rowAlignment = RowAlignment.Right;

    return rowAlignment;
  }
  #endregion

  #region Table floating
  /// <summary>
  /// Copies up to ten attributes of the current element onto the table's positioning; an attribute
  /// that is missing or empty leaves its property unchanged.
  /// </summary>
  private void ReadTablePositioning(XmlReader source, Table table)
  {
    RowFormat.TablePositioning positioning = table.DocxTableFormat.Format.Positioning;
    string attrValue;

    attrValue = source.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
    // Numeric values are parsed with the invariant culture and divided by 20, so "1440" becomes
    // 72; a non-numeric value makes float.Parse throw a FormatException.
    if (!string.IsNullOrEmpty(attrValue))
      positioning.DistanceFromLeft = float.Parse(attrValue, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;

    attrValue = source.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
    if (!string.IsNullOrEmpty(attrValue))
      positioning.DistanceFromRight = float.Parse(attrValue, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;

    attrValue = source.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
    if (!string.IsNullOrEmpty(attrValue))
      positioning.DistanceFromTop = float.Parse(attrValue, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;

    attrValue = source.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
    if (!string.IsNullOrEmpty(attrValue))
      positioning.DistanceFromBottom = float.Parse(attrValue, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;

    // The relation and position attributes are text keywords and are handed to the helper setters
    // instead of being parsed as numbers.
    attrValue = source.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
    if (!string.IsNullOrEmpty(attrValue))
      SetVertRelation(positioning, attrValue);

    attrValue = source.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
    if (!string.IsNullOrEmpty(attrValue))
      SetHorizRelation(positioning, attrValue);

    attrValue = source.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
    if (!string.IsNullOrEmpty(attrValue))
      SetHorizPositionAbs(positioning, attrValue);

    attrValue = source.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
    if (!string.IsNullOrEmpty(attrValue))
      ParseVertPosition(positioning, attrValue);

    attrValue = source.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
    if (!string.IsNullOrEmpty(attrValue))
      positioning.HorizPositionEx = float.Parse(attrValue, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;

    attrValue = source.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
    if (!string.IsNullOrEmpty(attrValue))
      positioning.VertPositionEx = float.Parse(attrValue, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
  }

  /// <summary>
  /// Overlap is read only when WrapTextAround is already set on the table format.
  /// </summary>
  private void ReadTableOverlap(XmlReader source, Table table)
  {
    RowFormat.TablePositioning positioning = table.DocxTableFormat.Format.Positioning;
    if (table.DocxTableFormat.Format.WrapTextAround)
    {
      string attrValue = source.GetAttribute(ColumnCollection.b("", 11), attributeDefaults[ColumnCollection.b("", 11)]);
      // Only one attribute value changes anything, and it can only set TableOverlap to false;
      // every other value leaves the property as it was.
      if (!string.IsNullOrEmpty(attrValue) && attrValue == ColumnCollection.b("", 11))
        positioning.TableOverlap = false;
    }
  }

  /// <summary>
  /// Maps a vertical anchor keyword to VerticalRelation; null and any unmatched value give Margin.
  /// </summary>
  private void SetVertRelation(RowFormat.TablePositioning tableposition, string attrValue)
  {
    // ReadTablePositioning only calls this with non-empty values, so the null branch serves other
    // callers.
    if (attrValue == null)
      tableposition.VertRelationTo = VerticalRelation.Margin;
    else if (attrValue == ColumnCollection.b("", 17))
      tableposition.VertRelationTo = VerticalRelation.Page;
    else if (attrValue == ColumnCollection.b("", 17))
      tableposition.VertRelationTo = VerticalRelation.Paragraph;
    else
      tableposition.VertRelationTo = VerticalRelation.Margin;
  }

  /// <summary>
  /// Maps a horizontal anchor keyword to HorizontalRelation; null and any unmatched value give
  /// Column.
  /// </summary>
  private void SetHorizRelation(RowFormat.TablePositioning tableposition, string attrValue)
  {
    if (attrValue == null)
      tableposition.HorizRelationTo = HorizontalRelation.Column;
    else if (attrValue == ColumnCollection.b("", 11))
      tableposition.HorizRelationTo = HorizontalRelation.Page;
    else if (attrValue == ColumnCollection.b("", 11))
      tableposition.HorizRelationTo = HorizontalRelation.Margin;
    else
      tableposition.HorizRelationTo = HorizontalRelation.Column;
  }

  /// <summary>
  /// Maps a horizontal alignment keyword to HorizontalPosition, falling back to None when nothing
  /// matches.
  /// </summary>
  private void SetHorizPositionAbs(RowFormat.TablePositioning tableposition, string attrValue)
  {
    // Lowercasing first makes the match case-insensitive, so upper- or mixed-case input resolves
    // the same as lowercase.
    string value = attrValue.ToLower();
    if (value == ColumnCollection.b("", 6))
      tableposition.HorizPositionAbs = HorizontalPosition.Inside;
    else if (value == ColumnCollection.b("", 6))
      tableposition.HorizPositionAbs = HorizontalPosition.Outside;
    else if (value == ColumnCollection.b("", 6))
      tableposition.HorizPositionAbs = HorizontalPosition.Center;
    else if (value == ColumnCollection.b("", 6))
      tableposition.HorizPositionAbs = HorizontalPosition.Right;
    else if (value == ColumnCollection.b("", 6))
      tableposition.HorizPositionAbs = HorizontalPosition.Left;
    else
      tableposition.HorizPositionAbs = HorizontalPosition.None;
  }
  #endregion
}
