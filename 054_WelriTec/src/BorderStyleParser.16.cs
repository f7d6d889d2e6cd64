/*
 * Turns HTML table-cell elements into TableCell formatting: it reads each cell's attributes,
 * builds one combined style string and passes it, together with a per-cell BorderSet, to
 * ApplyCellAttribute. ConvertCell is the full path. It also expands colspan into extra merged
 * cells and records rowspan and occupied grid slots in the shared ColumnLayout.
 * ApplyCellAttributes runs the same attribute and style steps but leaves merging and layout alone.
 * Per-column attribute dictionaries in AttributeScopes add text to the style string. The sibling
 * helpers walk an XmlNode's neighbours for the previous or next cell, or for the nearest node that
 * is not whitespace.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class BorderStyleParser : ConverterBase, IDisposable {
    /// <summary>
    /// Walks backwards through earlier siblings, comparing each local name case-insensitively with
    /// a fixed name. It returns the first match, or null once the siblings run out.
    /// </summary>
    XmlNode FindPreviousCellNode(XmlNode node)
    {
        XmlNode xmlNode = node.PreviousSibling;
        while (xmlNode != null)
        {
            if (xmlNode.LocalName.ToLower() == ClipboardData.b("", 7))
            {
                return xmlNode;
            }
            xmlNode = xmlNode.PreviousSibling;
        }

        return xmlNode;
    }

    /// <summary>
    /// Mirrors FindPreviousCellNode but walks forward, returning the first following sibling whose
    /// lowercased local name matches, or null.
    /// </summary>
    XmlNode FindNextCellNode(XmlNode node)
    {
        XmlNode xmlNode = node.NextSibling;
        while (xmlNode != null)
        {
            if (xmlNode.LocalName.ToLower() == ClipboardData.b("", 17))
            {
                return xmlNode;
            }
            xmlNode = xmlNode.NextSibling;
        }

        return xmlNode;
    }

    /// <summary>
    /// Skips only nodes of type Whitespace; comments, text and SignificantWhitespace nodes stop the
    /// walk and are returned. The result is null if nothing else precedes the node.
    /// </summary>
    XmlNode FindPreviousNonWhitespace(XmlNode node)
    {
        XmlNode xmlNode = node.PreviousSibling;
        while (xmlNode != null && xmlNode.NodeType == XmlNodeType.Whitespace)
        {
            xmlNode = xmlNode.PreviousSibling;
        }

        return xmlNode;
    }

    XmlNode FindNextNonWhitespace(XmlNode node)
    {
        XmlNode xmlNode = node.NextSibling;
        while (xmlNode != null && xmlNode.NodeType == XmlNodeType.Whitespace)
        {
            xmlNode = xmlNode.NextSibling;
        }

        return xmlNode;
    }

    /// <summary>
    /// Converts one cell element into cell and updates layout, where rowIndex is the cell's row in
    /// the table grid. Attribute values are gathered first and applied after the loop, so the
    /// attribute order in the markup does not matter except for repeated keys.
    /// </summary>
    void ConvertCell(XmlNode node, TableCell cell, int rowIndex, BorderStyleParser.ColumnLayout layout, BorderStyleParser.BorderSet borders)
    {
        // Width and colour attributes are written to this new BorderSet, never to borders, so they
        // apply to this cell only.
        BorderStyleParser.BorderSet cellBorders = new BorderStyleParser.BorderSet(borders);
        int rowSpan = 1;
        int colSpan = 1;
        CellFormat cellFormat = cell.CellFormat;
        // Set before any attribute is read, so that a style applied later by ApplyCellAttribute
        // can override it.
        cellFormat.VerticalAlignment = VerticalAlignment.Middle;
        XmlAttribute styleAttribute = null;
        string backgroundValue = null;
        foreach (XmlAttribute xmlAttribute in node.Attributes)
        {
            string name = xmlAttribute.Name.ToLower();
            if (name == null)
            {
                continue;
            }

            // The key table is built on first use and reused for every later cell; names not in it
            // are ignored.
            if (LookupTables.CellAttributeKeys == null)
            {
                LookupTables.CellAttributeKeys = new Dictionary<string, int>(7)
                {
                    {ClipboardData.b("", 7), 0},
                    {ClipboardData.b("", 7), 1},
                    {ClipboardData.b("", 7), 2},
                    {ClipboardData.b("", 7), 3},
                    {ClipboardData.b("", 7), 4},
                    {ClipboardData.b("", 7), 5},
                    {ClipboardData.b("", 7), 6}
                };
            }

            int index;
            if (!LookupTables.CellAttributeKeys.TryGetValue(name, out index))
            {
                continue;
            }

            switch (index)
            {
                case 0:
                    // One specific value switches the cell to auto-resize. Any other value is kept
                    // and added to the style text after the loop.
                    if (xmlAttribute.Value.ToLower() == ClipboardData.b("", 7))
                    {
                        cell.CellFormat.IsAutoResized = true;
                    }
                    else
                    {
                        backgroundValue = xmlAttribute.Value;
                    }
                    break;
                case 1:
                    // The measurement is converted and then narrowed to float, and it sets the
                    // width of all sides at once.
                    cellBorders.AllWidth = Convert.ToSingle(ConvertMeasurement(xmlAttribute.Value));
                    break;
                case 2:
                    cellBorders.AllColor = ColorParser.ParseColor(xmlAttribute.Value);
                    break;
                case 3:
                    // The style attribute is only remembered here and handed to ApplyCellAttribute
                    // once the full style text is built.
                    IsInsideCell = true;
                    styleAttribute = xmlAttribute;
                    break;
                case 4:
                    // HTML clamps colspan to 1000 and rowspan to 65534.
                    colSpan = Math.Min(Convert.ToInt32(xmlAttribute.Value), 1000);
                    break;
                case 5:
                    rowSpan = Math.Min(Convert.ToInt32(xmlAttribute.Value), 65534);
                    break;
                case 6:
                    {
                        string value = xmlAttribute.Value.ToLower();
                        if (value == null)
                        {
                            // Unrecognised values fall back to Left; the chosen alignment goes to
                            // PendingAlignment rather than to the cell.
                            PendingAlignment = HorizontalAlignment.Left;
                        }
                        else if (value == ClipboardData.b("", 7))
                        {
                            PendingAlignment = HorizontalAlignment.Center;
                        }
                        else if (value == ClipboardData.b("", 7))
                        {
                            PendingAlignment = HorizontalAlignment.Right;
                        }
                        else if (value == ClipboardData.b("", 7))
                        {
                            PendingAlignment = HorizontalAlignment.Justify;
                        }
                        else
                        {
                            PendingAlignment = HorizontalAlignment.Left;
                        }
                        break;
                    }
            }
        }

        // The style text is assembled in a fixed order: column-scope text, then the element's own
        // style, then the background value. A null from BuildRowAttributeText concatenates as
        // empty.
        string text = BuildRowAttributeText(cell, colSpan, layout);
        text += FragmentWriter.GetStyleText(node);
        if (!string.IsNullOrEmpty(backgroundValue))
        {
            text += string.Format(ClipboardData.b("", 7), backgroundValue);
        }

        ApplyCellAttribute(styleAttribute, text, cell, cellBorders);
        // The row's back colour is used only when neither the attributes nor the style gave the
        // cell a colour of its own.
        if (cell.OwnerRow != null)
        {
            Color backColor = cell.CellFormat.BackColor;
            if (backColor.IsEmpty)
            {
                Color rowBackColor = cell.OwnerRow.RowFormat.BackColor;
                if (!rowBackColor.IsEmpty)
                {
                    cell.CellFormat.BackColor = cell.OwnerRow.RowFormat.BackColor;
                }
            }
        }

        // Runs after ApplyCellAttribute, which receives cellBorders, so whatever that call sets on
        // it is included.
        cellBorders.ApplyCellBorders(cellFormat);
        if (colSpan > 1)
        {
            cell.CellFormat.HorizontalMerge = CellMerge.Start;
        }
        else
        {
            cell.CellFormat.HorizontalMerge = CellMerge.None;
        }

        cell.HTMLColSpan = colSpan;
        int columnIndex = cell.HTMLColIndex;
        // For example, a colspan of 3 at HTMLColIndex 2 adds two cells at indexes 3 and 4. Each
        // one copies the first cell's format and is then marked Continue, and the layout grows to
        // the row's new cell count each time.
        while (colSpan > 1)
        {
            TableCell tableCell = cell.OwnerRow.AddCell(false);
            tableCell.HTMLColIndex = ++columnIndex;
            tableCell.CellFormat.ImportContainer(cell.CellFormat);
            tableCell.CellFormat.HorizontalMerge = CellMerge.Continue;
            layout.EnsureColumnCount(cell.OwnerRow.Cells.Count);
            colSpan--;
        }

        // A vertical span is only started here and its length queued; the layout is expected to
        // mark the covered cells in later rows.
        if (rowSpan > 1)
        {
            cell.CellFormat.VerticalMerge = CellMerge.Start;
            layout.EnqueueSpan(rowSpan);
        }
        else
        {
            cell.CellFormat.VerticalMerge = CellMerge.None;
        }

        // The loop above has counted colSpan down to 1, so the original span is read back from
        // cell.HTMLColSpan.
        layout.SetBitRange(rowIndex, cell.HTMLColIndex, rowSpan, cell.HTMLColSpan);
        layout.MeasureCell(cell);
        layout.IncrementRowCounter();
    }

    /// <summary>
    /// Applies the same attribute, style-text, background-fallback and border steps as ConvertCell.
    /// It adds no column-scope text, creates no merged cells and does not touch any ColumnLayout.
    /// </summary>
    void ApplyCellAttributes(XmlNode node, TableCell cell, BorderStyleParser.BorderSet borders)
    {
        BorderStyleParser.BorderSet cellBorders = new BorderStyleParser.BorderSet(borders);
        CellFormat cellFormat = cell.CellFormat;
        cellFormat.VerticalAlignment = VerticalAlignment.Middle;
        XmlAttribute styleAttribute = null;
        string backgroundValue = null;
        foreach (XmlAttribute xmlAttribute in node.Attributes)
        {
            string name = xmlAttribute.Name.ToLower();
            if (name == null)
            {
                continue;
            }

            if (LookupTables.CellStyleKeys == null)
            {
                LookupTables.CellStyleKeys = new Dictionary<string, int>(7)
                {
                    {ClipboardData.b("", 17), 0},
                    {ClipboardData.b("", 17), 1},
                    {ClipboardData.b("", 17), 2},
                    {ClipboardData.b("", 17), 3},
                    {ClipboardData.b("", 17), 4},
                    {ClipboardData.b("", 17), 5},
                    {ClipboardData.b("", 17), 6}
                };
            }

            int index;
            if (!LookupTables.CellStyleKeys.TryGetValue(name, out index))
            {
                continue;
            }

            switch (index)
            {
                case 0:
                    if (xmlAttribute.Value.ToLower() == ClipboardData.b("", 17))
                    {
                        cell.CellFormat.IsAutoResized = true;
                    }
                    else
                    {
                        backgroundValue = xmlAttribute.Value;
                    }
                    break;
                case 1:
                    cellBorders.AllWidth = Convert.ToSingle(ConvertMeasurement(xmlAttribute.Value));
                    break;
                case 2:
                    cellBorders.AllColor = ColorParser.ParseColor(xmlAttribute.Value);
                    break;
                case 3:
                    IsInsideCell = true;
                    styleAttribute = xmlAttribute;
                    break;
                case 4:
                    Convert.ToInt32(xmlAttribute.Value);
                    break;
                case 5:
                    Convert.ToInt32(xmlAttribute.Value);
                    break;
                case 6:
                    {
                        string value = xmlAttribute.Value.ToLower();
                        if (value == null)
                        {
                            PendingAlignment = HorizontalAlignment.Left;
                        }
                        else if (value == ClipboardData.b("", 17))
                        {
                            PendingAlignment = HorizontalAlignment.Center;
                        }
                        else if (value == ClipboardData.b("", 17))
                        {
                            PendingAlignment = HorizontalAlignment.Right;
                        }
                        else if (value == ClipboardData.b("", 17))
                        {
                            PendingAlignment = HorizontalAlignment.Justify;
                        }
                        else
                        {
                            PendingAlignment = HorizontalAlignment.Left;
                        }
                        break;
                    }
            }
        }

        // Unlike ConvertCell, the text starts from the element's own style only.
        string text = FragmentWriter.GetStyleText(node);
        if (!string.IsNullOrEmpty(backgroundValue))
        {
            text += string.Format(ClipboardData.b("", 17), backgroundValue);
        }

        ApplyCellAttribute(styleAttribute, text, cell, cellBorders);
        if (cell.OwnerRow != null)
        {
            Color backColor = cell.CellFormat.BackColor;
            if (backColor.IsEmpty)
            {
                Color rowBackColor = cell.OwnerRow.RowFormat.BackColor;
                if (!rowBackColor.IsEmpty)
                {
                    cell.CellFormat.BackColor = cell.OwnerRow.RowFormat.BackColor;
                }
            }
        }

        cellBorders.ApplyCellBorders(cellFormat);
    }

    /// <summary>
    /// Returns null when there are no scopes, when index is past the end, when the scope lacks the
    /// key, or when AttributePattern does not match. Otherwise it formats the pattern's first
    /// capture group.
    /// </summary>
    string LookupRowAttribute(int index)
    {
        Dictionary<string, string> dictionary = null;

        if (this.AttributeScopes == null || index >= this.AttributeScopes.Count)
        {
            return null;
        }
        dictionary = this.AttributeScopes[index];
        if (dictionary.ContainsKey(ClipboardData.b("", 3)))
        {
            string b = dictionary[ClipboardData.b("", 3)];
            Match match = this.AttributePattern.Match(b);
            if (match.Success)
            {
                return string.Format(ClipboardData.b("", 3), match.Groups[1].Value);
            }
        }
        return null;
    }

    /// <summary>
    /// Selects the scope dictionary by the cell's HTMLColIndex, so each entry applies per column.
    /// It returns null when there is no scope for that column.
    /// </summary>
    string BuildRowAttributeText(TableCell cell, int colSpan, BorderStyleParser.ColumnLayout layout)
    {
        Dictionary<string, string> dictionary = null;
        string text = null;
        if (this.AttributeScopes == null || cell.HTMLColIndex >= this.AttributeScopes.Count)
        {
            return text;
        }
        dictionary = this.AttributeScopes[cell.HTMLColIndex];
        foreach (string current in dictionary.Keys)
        {
            string value = dictionary[current];
            // One key is written with a value-only format, and every other key is written with
            // both its name and its value. Entries are appended in the dictionary's enumeration
            // order.
            if (current == ClipboardData.b("", 7))
            {
                text += string.Format(ClipboardData.b("", 7), value);
            }
            else
            {
                text += string.Format(ClipboardData.b("", 7), current, value);
            }
        }

        return text;
    }
}
