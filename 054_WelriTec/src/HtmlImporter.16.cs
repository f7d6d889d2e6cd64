/*
 * Helpers for HTML table import that walk XML siblings, read a cell element's attributes into a
 * TableCell's format, and build style text from per-column attribute dictionaries in
 * StyleAttributeStack. ApplyCellAttributes is the full path. It parses the attributes, merges the
 * column style, the node output and the alignment text into one string for ApplyCellAttribute, and
 * then applies borders, horizontal continuation cells and vertical-merge bookkeeping through the
 * shared CellContext. ApplyCellStyle does the same format work without spans or context updates.
 * Both lazily fill a static lookup table on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
  /// <summary>
  /// Walks backward over siblings and returns the first one named "tr" or matching the second
  /// compared name, ignoring letter case. It returns null when none is found, because the loop only
  /// ends with current null.
  /// </summary>
  private XmlNode FindPreviousElement(XmlNode node)
  {
    XmlNode current = node.PreviousSibling;
    while (current != null)
    {
      if (current.LocalName.ToLower() == "tr")
        return current;
      if (current.LocalName.ToLower() == ClipboardData.b("", 13))
        return current;
      current = current.PreviousSibling;
    }
    return current;
  }

  /// <summary>
  /// Walks forward over siblings and returns the first whose lowercased local name matches the
  /// compared text, or null if the list runs out.
  /// </summary>
  private XmlNode FindNextElement(XmlNode node)
  {
    XmlNode current = node.NextSibling;
    while (current != null)
    {
      if (current.LocalName.ToLower() == ClipboardData.b("", 4))
        return current;
      if (current.LocalName.ToLower() == ClipboardData.b("", 4))
        return current;
      current = current.NextSibling;
    }
    return current;
  }

  /// <summary>
  /// Returns the nearest earlier sibling that is not a Whitespace node, or null.
  /// SignificantWhitespace, comments and text nodes all count as non-whitespace here.
  /// </summary>
  private XmlNode FindPreviousNonWhitespace(XmlNode node)
  {
    XmlNode xmlNode = node.PreviousSibling;
    while (xmlNode != null)
    {
      if (xmlNode.NodeType != XmlNodeType.Whitespace)
        return xmlNode;
      xmlNode = xmlNode.PreviousSibling;
    }
    return xmlNode;
  }

  /// <summary>
  /// Forward counterpart of FindPreviousNonWhitespace, with the same null result when only
  /// whitespace follows.
  /// </summary>
  private XmlNode FindNextNonWhitespace(XmlNode node)
  {
    XmlNode xmlNode = node.NextSibling;
    while (xmlNode != null)
    {
      if (xmlNode.NodeType != XmlNodeType.Whitespace)
        return xmlNode;
      xmlNode = xmlNode.NextSibling;
    }
    return xmlNode;
  }

  /// <summary>
  /// Copies the inherited borders so that per-cell changes never alter the caller's
  /// BorderProperties. Each cell starts vertically centered and with a span of one in each
  /// direction until an attribute overrides it.
  /// </summary>
  private void ApplyCellAttributes(XmlNode node, TableCell cell, int rowIndex, HtmlImporter.CellContext context, HtmlImporter.BorderProperties borders)
  {
    HtmlImporter.BorderProperties cellBorders = new HtmlImporter.BorderProperties(borders);
    int rowSpan = 1;
    int colSpan = 1;
    CellFormat cellFormat = cell.CellFormat;
    cellFormat.VerticalAlignment = VerticalAlignment.Middle;
    XmlAttribute xmlAttribute = (XmlAttribute) null;
    string str1 = (string) null;
    IEnumerator enumerator = node.Attributes.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        XmlAttribute current = (XmlAttribute) enumerator.Current;
        string key = current.Name.ToLower();
        // The lookup is built once and then reused by every later call. Attribute names not in it
        // are skipped.
        if (AlignmentLookup.wgb == null)
        {
          Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
          dictionary.Add("valign", 0);
          dictionary.Add("bgcolor", 1);
          dictionary.Add("colspan", 2);
          dictionary.Add("rowspan", 3);
          dictionary.Add("width", 4);
          dictionary.Add("algn", 5);
          dictionary.Add("nowrap", 6);
          AlignmentLookup.wgb = dictionary;
        }
        int by;
        if (!AlignmentLookup.wgb.TryGetValue(key, out by))
          continue;
        switch (by)
        {
          case 0:
            if (current.Value.ToLower() == ClipboardData.b("", 16))
              cell.CellFormat.IsAutoResized = true;
            else
              str1 = current.Value;
            break;
          case 1:
            cellBorders.AllWidth = (float) Convert.ToSingle(ConvertToPoints(current.Value));
            break;
          case 2:
            cellBorders.AllColor = ColorParser.ParseColor(current.Value);
            break;
          case 3:
            this.IsStrikethroughActive = true;
            xmlAttribute = current;
            break;
          case 4:
            // Convert.ToInt32 throws on non-numeric or out-of-range text. The result is capped at
            // 1000, so the continuation loop below adds at most 999 cells.
            colSpan = Math.Min(Convert.ToInt32(current.Value), 1000);
            break;
          case 5:
            // The cap of 65534 bounds how many rows the vertical merge started below can cover.
            rowSpan = Math.Min(Convert.ToInt32(current.Value), 65534);
            break;
          case 6:
            string lower = current.Value.ToLower();
            if (lower == "center")
              this.cellAlignment = HorizontalAlignment.Center;
            else if (lower == "right")
              this.cellAlignment = HorizontalAlignment.Right;
            else if (lower == "justify")
              this.cellAlignment = HorizontalAlignment.Justify;
            else
              this.cellAlignment = HorizontalAlignment.Left;
            break;
        }
      }
    }
    finally
    {
      IDisposable disposable = enumerator as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    // The column style string comes first, then the node's own output and then the alignment text.
    // ApplyCellAttribute receives this combined string along with any saved attribute.
    string innerValue = this.BuildStyleString(cell, colSpan, context);
    innerValue += this.OutputWriter.fcu(node);
    if (!string.IsNullOrEmpty(str1))
      innerValue += string.Format(ClipboardData.b("", 16), (object) str1);
    this.ApplyCellAttribute(xmlAttribute, innerValue, cell, cellBorders);
    // The cell takes the row's back color only when it has none of its own, so an explicit cell
    // color always wins.
    if (cell.OwnerRow != null && cell.CellFormat.BackColor.IsEmpty)
    {
      Color color = cell.OwnerRow.RowFormat.BackColor;
      if (!color.IsEmpty)
        cell.CellFormat.BackColor = cell.OwnerRow.RowFormat.BackColor;
    }
    // Borders are written after ApplyCellAttribute, so values it set on cellBorders are included.
    cellBorders.ApplyCellBorders(cellFormat);
    if (colSpan > 1)
      cell.CellFormat.HorizontalMerge = CellMerge.Start;
    else
      cell.CellFormat.HorizontalMerge = CellMerge.None;
    // Keeps the original span, because the loop below counts colSpan down to 1.
    cell.alg = colSpan;
    int columnIndex = cell.HTMLColIndex;
    // Adds colSpan minus one continuation cells to the same row, each with the next HTML column
    // index and a copy of the start cell's format. For example, colSpan 3 on a cell at column 2
    // adds cells at 3 and 4 and ensures the context has room for the grown row.
    while (colSpan > 1)
    {
      TableCell tableCell = cell.OwnerRow.AddCell(false);
      tableCell.HTMLColIndex = ++columnIndex;
      tableCell.CellFormat.ImportContainer(cell.CellFormat);
      tableCell.CellFormat.HorizontalMerge = CellMerge.Continue;
      context.EnsureColumnCount(cell.OwnerRow.Cells.Count);
      --colSpan;
    }
    // A span above one marks the cell as a merge start and queues the span in the context so that
    // later rows can continue it.
    if (rowSpan > 1)
    {
      cell.CellFormat.VerticalMerge = CellMerge.Start;
      context.EnqueueRowSpan(rowSpan);
    }
    else
      cell.CellFormat.VerticalMerge = CellMerge.None;
    // Marks the block from this row and column using the original row and column spans, then
    // records the width and counts the cell.
    context.SetBitRange(rowIndex, cell.HTMLColIndex, rowSpan, cell.alg);
    context.RecordCellWidth(cell);
    context.IncrementRowCount();
  }

  /// <summary>
  /// Same attribute and border handling as ApplyCellAttributes, but it adds no continuation cells,
  /// starts no vertical merge and does not touch a CellContext. Only the node output and alignment
  /// text reach ApplyCellAttribute.
  /// </summary>
  private void ApplyCellStyle(XmlNode node, TableCell cell, HtmlImporter.BorderProperties borders)
  {
    HtmlImporter.BorderProperties cellBorders = new HtmlImporter.BorderProperties(borders);
    CellFormat cellFormat = cell.CellFormat;
    cellFormat.VerticalAlignment = VerticalAlignment.Middle;
    XmlAttribute xmlAttribute = (XmlAttribute) null;
    string str1 = (string) null;
    IEnumerator enumerator = node.Attributes.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        XmlAttribute current = (XmlAttribute) enumerator.Current;
        string key = current.Name.ToLower();
        if (AlignmentLookup.wgc == null)
        {
          Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
          dictionary.Add("valign", 0);
          dictionary.Add("bgcolor", 1);
          dictionary.Add("colspan", 2);
          dictionary.Add("rowspan", 3);
          dictionary.Add("width", 4);
          dictionary.Add("algn", 5);
          dictionary.Add("nowrap", 6);
          AlignmentLookup.wgc = dictionary;
        }
        int num1;
        if (!AlignmentLookup.wgc.TryGetValue(key, out num1))
          continue;
        switch (num1)
        {
          case 0:
            if (current.Value.ToLower() == ClipboardData.b("", 15))
              cell.CellFormat.IsAutoResized = true;
            else
              str1 = current.Value;
            break;
          case 1:
            cellBorders.AllWidth = (float) Convert.ToSingle(ConvertToPoints(current.Value));
            break;
          case 2:
            cellBorders.AllColor = ColorParser.ParseColor(current.Value);
            break;
          case 3:
            this.IsStrikethroughActive = true;
            xmlAttribute = current;
            break;
          case 4:
            Convert.ToInt32(current.Value);
            break;
          case 5:
            Convert.ToInt32(current.Value);
            break;
          case 6:
            string lower = current.Value.ToLower();
            if (lower == "center")
              this.cellAlignment = HorizontalAlignment.Center;
            else if (lower == "right")
              this.cellAlignment = HorizontalAlignment.Right;
            else if (lower == "justify")
              this.cellAlignment = HorizontalAlignment.Justify;
            else
              this.cellAlignment = HorizontalAlignment.Left;
            break;
        }
      }
    }
    finally
    {
      IDisposable d = enumerator as IDisposable;
      if (d != null)
        d.Dispose();
    }
    string str2 = this.OutputWriter.fcu(node);
    if (!string.IsNullOrEmpty(str1))
      str2 += string.Format(ClipboardData.b("", 15), (object) str1);
    this.ApplyCellAttribute(xmlAttribute, str2, cell, cellBorders);
    if (cell.OwnerRow != null && cell.CellFormat.BackColor.IsEmpty)
    {
      Color backColor = cell.OwnerRow.RowFormat.BackColor;
      if (!backColor.IsEmpty)
        cell.CellFormat.BackColor = cell.OwnerRow.RowFormat.BackColor;
    }
    cellBorders.ApplyCellBorders(cellFormat);
  }

  /// <summary>
  /// Returns null when the stack is missing, the index is past its end, the expected key is absent
  /// or the regex does not match. Otherwise it formats the first capture group of the stored value.
  /// </summary>
  private string ResolveRowTemplate(int index)
  {
    if (this.StyleAttributeStack == null || index >= this.StyleAttributeStack.Count)
      return (string) null;
    Dictionary<string, string> attributes = this.StyleAttributeStack[index];
    if (!attributes.ContainsKey(ClipboardData.b("", 10)))
      return (string) null;
    string input = attributes[ClipboardData.b("", 10)];
    Match match = this.AttributeRegex.Match(input);
    if (!match.Success)
      return (string) null;
    return string.Format(ClipboardData.b("", 10), (object) match.Groups[1].Value);
  }

  /// <summary>
  /// Reads the attribute dictionary stored for the cell's HTML column and appends one formatted
  /// piece per key. The key checked in the loop is formatted with its value only, and every other
  /// key with both key and value. Returns null when no dictionary exists for that column.
  /// </summary>
  private string BuildStyleString(TableCell cell, int colSpan, HtmlImporter.CellContext context)
  {
    string str1 = (string) null;
    if (this.StyleAttributeStack == null || cell.HTMLColIndex >= this.StyleAttributeStack.Count)
      return str1;
    Dictionary<string, string> dictionary = this.StyleAttributeStack[cell.HTMLColIndex];
    foreach (string key in dictionary.Keys)
    {
      string value = dictionary[key];
      if (key == ClipboardData.b("", 15))
        str1 += string.Format(ClipboardData.b("", 15), (object) value);
      else
        str1 += string.Format(ClipboardData.b("", 15), (object) key, (object) value);
    }
    return str1;
  }
}
