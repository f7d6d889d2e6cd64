/*
 * Reshapes HTML table markup held in an XmlNode tree and copies HTML cell attributes onto document
 * table cells. HoistChildNodes moves thead elements found one level below a table up to be direct
 * children of it, and the sibling finders walk to neighbouring table nodes or past row-level
 * nodes. ApplyCellAttributes maps a cell element's attributes through a lazily built static lookup
 * table onto CellFormat, builds a style string for ApplyCellStyle, then expands column spans into
 * continuation cells and records span data in the shared CellStyleContext. ApplyRowCellAttributes
 * does the same formatting work without any span handling, and ResolveCellStyle turns a stored
 * per-index style entry into a rowspan string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    /// <summary>
    /// Changes the tree in place and returns the same node it was given. Each pass scans the
    /// table's children, skipping whitespace, and looks one level deeper for a thead, comparing
    /// names case-insensitively. The first thead found is moved to sit just before its parent, and
    /// a new pass then starts. The loop ends after a pass that moves nothing, or at once when the
    /// node is not a table.
    /// </summary>
    private XmlNode HoistChildNodes(XmlNode tableNode)
    {
        tableNode.Clone();
        bool moved = true;
        while (moved && tableNode.LocalName.ToLower() == "table")
        {
            moved = false;
            int num = 0;
            // The child count is read once per pass. This holds because the inner break and the
            // !moved test end the pass right after the one insert that changes the child list.
            int count = tableNode.ChildNodes.Count;
            while (num < count && !moved)
            {
                XmlNode xmlNode = tableNode.ChildNodes[num];
                if (xmlNode.NodeType != XmlNodeType.Whitespace)
                {
                    int num2 = 0;
                    int count2 = xmlNode.ChildNodes.Count;
                    while (num2 < count2)
                    {
                        XmlNode child = xmlNode.ChildNodes[num2];
                        if (child.NodeType != XmlNodeType.Whitespace && child.LocalName.ToLower() == "thead")
                        {
                            this.FindPreviousSiblingByPattern(child);
                            // InsertBefore takes the thead out of its old parent, so a later pass
                            // cannot find it again and the loop ends.
                            tableNode.InsertBefore(child, xmlNode);
                            moved = true;
                            break;
                        }
                        num2++;
                    }
                }
                num++;
            }
        }
        return tableNode;
    }
    /// <summary>
    /// Walks backwards to the nearest sibling whose local name is "table", in any case, and returns
    /// null if there is none. Whitespace and text nodes have names such as "#whitespace", so they
    /// are skipped like any other element.
    /// </summary>
    private XmlNode FindPreviousMatchingSibling(XmlNode node)
    {
        XmlNode xmlNode = node.PreviousSibling;
        while (xmlNode != null && xmlNode.LocalName.ToLower() != "table")
        {
            xmlNode = xmlNode.PreviousSibling;
        }
        return xmlNode;
    }
    private XmlNode FindNextMatchingSibling(XmlNode node)
    {
        XmlNode xmlNode = node.NextSibling;
        while (xmlNode != null && xmlNode.LocalName.ToLower() != "table")
        {
            xmlNode = xmlNode.NextSibling;
        }
        return xmlNode;
    }
    /// <summary>
    /// Skips back over whitespace and over any node whose Name contains tbody, tfoot, tr, th or td
    /// anywhere. The regex has no anchors and is case-sensitive, so "thead" matches through "th"
    /// and "strong" through "tr". It returns the first node that matches neither test, or null.
    /// </summary>
    private XmlNode FindPreviousSiblingByPattern(XmlNode node)
    {
        XmlNode xmlNode = node.PreviousSibling;
        Regex regex = new Regex("(tbody|tfoot|tr|th|td)");
        while (xmlNode != null && (xmlNode.NodeType == XmlNodeType.Whitespace || regex.IsMatch(xmlNode.Name)))
        {
            xmlNode = xmlNode.PreviousSibling;
        }
        return xmlNode;
    }
    private XmlNode FindNextSiblingByPattern(XmlNode node)
    {
        XmlNode xmlNode = node.NextSibling;
        Regex regex = new Regex("(tbody|tfoot|tr|th|td)");
        while (xmlNode != null && (xmlNode.NodeType == XmlNodeType.Whitespace || regex.IsMatch(xmlNode.Name)))
        {
            xmlNode = xmlNode.NextSibling;
        }
        return xmlNode;
    }
    /// <summary>
    /// The borders object is shared, and a BorderFormat is built from it to hold per-cell width and
    /// colour overrides. num is the column span and num2 is the row span, and both start at 1.
    /// </summary>
    private void ApplyCellAttributes(XmlNode node, TableCell cell, int columnIndex, HtmlTableConverter.CellStyleContext context, HtmlTableConverter.BorderFormat borders)
    {
        HtmlTableConverter.BorderFormat borderFormat = new HtmlTableConverter.BorderFormat(borders);
        int num = 1;
        int num2 = 1;
        CellFormat cellFormat = cell.CellFormat;
        cellFormat.VerticalAlignment = this.cellVerticalAlignment;
        XmlAttribute xmlAttribute = null;
        string text = null;
        foreach (XmlAttribute xmlAttribute2 in node.Attributes)
        {
            // The static table is built on the first call and then reused by every later call and
            // every instance. Attribute names are lowercased before lookup, and names not in the
            // table are ignored.
            if (LookupTables.ahwp == null)
            {
                Dictionary<string, int> value = new Dictionary<string, int>(9)
                {
                    {
                        "color",
                        0
                    },
                    {
                        "background-color",
                        1
                    },
                    {
                        "vertical-align",
                        2
                    },
                    {
                        "border",
                        3
                    },
                    {
                        "border-bottom",
                        4
                    },
                    {
                        "border-left",
                        5
                    },
                    {
                        "border-right",
                        6
                    },
                    {
                        "border-top",
                        7
                    },
                    {
                        "padding",
                        8
                    }
                };
                LookupTables.ahwp = value;
            }
            int num3;
            if (!LookupTables.ahwp.TryGetValue(xmlAttribute2.Name.ToLower(), out num3))
            {
                continue;
            }
            switch (num3)
            {
                case 0:
                    // The value "nowrap" turns on auto-resize. Any other value is kept and later
                    // appended to the style string as ";value".
                    if (xmlAttribute2.Value.ToLower() == "nowrap")
                    {
                        cell.CellFormat.IsAutoResized = true;
                    }
                    else
                    {
                        text = xmlAttribute2.Value;
                    }
                    continue;
                case 1:
                    // The value goes through NormalizeLength and then Convert.ToSingle, so text
                    // that cannot be parsed as a number throws.
                    borderFormat.DefaultWidth = Convert.ToSingle(this.NormalizeLength(xmlAttribute2.Value));
                    continue;
                case 2:
                    borderFormat.Color = ColorParser.acic(xmlAttribute2.Value);
                    continue;
                case 3:
                    // This attribute is kept and passed to ApplyCellStyle, and the outer-body flag
                    // is set for the whole converter.
                    this.hasOuterBodyRegion = true;
                    xmlAttribute = xmlAttribute2;
                    continue;
                case 4:
                    // HTML clamps colspan values above 1000 to 1000.
                    num = Math.Min(Convert.ToInt32(xmlAttribute2.Value), 1000);
                    continue;
                case 5:
                    // The row span has no upper clamp, unlike the column span. A value of 0 or
                    // less leaves the cell unmerged because of the num2 > 1 test below.
                    num2 = Convert.ToInt32(xmlAttribute2.Value);
                    continue;
                case 6:
                    this.sgv().SetAlignment(this.sid(xmlAttribute2.Value));
                    continue;
                case 7:
                    cell.CellFormat.BackColor = ColorParser.acic(xmlAttribute2.Value);
                    continue;
                case 8:
                    {
                        string value2 = xmlAttribute2.Value.ToLower();
                        // Only top, center and bottom change the alignment. Any other value keeps
                        // the default taken from cellVerticalAlignment.
                        if (value2 == "top")
                        {
                            cell.CellFormat.VerticalAlignment = VerticalAlignment.Top;
                        }
                        else if (value2 == "center")
                        {
                            cell.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
                        }
                        else if (value2 == "bottom")
                        {
                            cell.CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
                        }
                        continue;
                    }
                default:
                    continue;
            }
        }
        // The style string is put together in three parts: the column text, then the node's own
        // converted style, then the saved value. For example, "abc" becomes the text plus ";abc".
        string text2 = this.GetColumnText(cell, num, context);
        text2 += this.nodeConverter.ftz(node);
        if (!string.IsNullOrEmpty(text))
        {
            text2 += string.Format(";{0}", text);
        }
        this.ApplyCellStyle(xmlAttribute, text2, cell, borders);
        // A cell with no background colour of its own takes its row's background colour.
        if (cell.OwnerRow != null && cell.CellFormat.BackColor.IsEmpty && !cell.OwnerRow.RowFormat.BackColor.IsEmpty)
        {
            cell.CellFormat.BackColor = cell.OwnerRow.RowFormat.BackColor;
        }
        borders.ApplyCellBorders(cellFormat);
        // The shared borders are applied first, and the per-cell width and colour then override
        // them only when they were set.
        if (borderFormat.DefaultWidth != -1f)
        {
            cellFormat.Borders.LineWidth = borderFormat.DefaultWidth;
        }
        if (borderFormat.Color != Color.Empty)
        {
            cellFormat.Borders.Color = borderFormat.Color;
        }
        if (num > 1)
        {
            cell.CellFormat.HorizontalMerge = CellMerge.Start;
        }
        else
        {
            cell.CellFormat.HorizontalMerge = CellMerge.None;
        }
        // axg must be set before the loop below, because the loop counts num down to 1.
        cell.axg = num;
        int num4 = cell.HTMLColIndex;
        // For a colspan of 3 with HTMLColIndex 4, two cells are added with indexes 5 and 6. Each
        // copies the finished format, including the Start merge, and then changes its merge to
        // Continue. Because of this, all formatting has to be done before this loop runs.
        while (num > 1)
        {
            TableCell tableCell = cell.OwnerRow.AddCell(false);
            tableCell.HTMLColIndex = ++num4;
            tableCell.CellFormat.ImportContainer(cell.CellFormat);
            tableCell.CellFormat.HorizontalMerge = CellMerge.Continue;
            context.EnsureColumnCount(cell.OwnerRow.Cells.Count);
            num--;
        }
        if (num2 > 1)
        {
            cell.CellFormat.VerticalMerge = CellMerge.Start;
            context.sit(num2);
        }
        else
        {
            cell.CellFormat.VerticalMerge = CellMerge.None;
        }
        // The span is recorded with the cell's original HTML index and its stored column span, not
        // with the counted-down num.
        context.SetSpanRange(columnIndex, cell.HTMLColIndex, num2, cell.axg);
        context.siv(cell);
        context.sit();
    }
    /// <summary>
    /// Formats a cell with the same attribute mapping as ApplyCellAttributes, but the default
    /// alignment is Middle and no column or row spans are made. The table here has seven entries,
    /// so "padding" is ignored. The per-cell BorderFormat is used for both the style call and the
    /// border step, so its width and colour overrides reach ApplyCellStyle and are not set on
    /// CellFormat here.
    /// </summary>
    private void ApplyRowCellAttributes(XmlNode node, TableCell cell, HtmlTableConverter.BorderFormat borders)
    {
        HtmlTableConverter.BorderFormat borderFormat = new HtmlTableConverter.BorderFormat(borders);
        CellFormat cellFormat = cell.CellFormat;
        cellFormat.VerticalAlignment = VerticalAlignment.Middle;
        XmlAttribute xmlAttribute = null;
        string text = null;
        foreach (XmlAttribute xmlAttribute2 in node.Attributes)
        {
            if (LookupTables.ahwq == null)
            {
                Dictionary<string, int> value = new Dictionary<string, int>(7)
                {
                    {
                        "background-color",
                        0
                    },
                    {
                        "vertical-align",
                        1
                    },
                    {
                        "border",
                        2
                    },
                    {
                        "border-bottom",
                        3
                    },
                    {
                        "border-left",
                        4
                    },
                    {
                        "border-right",
                        5
                    },
                    {
                        "border-top",
                        6
                    }
                };
                LookupTables.ahwq = value;
            }
            int num;
            if (!LookupTables.ahwq.TryGetValue(xmlAttribute2.Name.ToLower(), out num))
            {
                continue;
            }
            switch (num)
            {
                case 0:
                    if (xmlAttribute2.Value.ToLower() == "nowrap")
                    {
                        cell.CellFormat.IsAutoResized = true;
                    }
                    else
                    {
                        text = xmlAttribute2.Value;
                    }
                    continue;
                case 1:
                    borderFormat.DefaultWidth = Convert.ToSingle(this.NormalizeLength(xmlAttribute2.Value));
                    continue;
                case 2:
                    borderFormat.Color = ColorParser.acic(xmlAttribute2.Value);
                    continue;
                case 3:
                    this.hasOuterBodyRegion = true;
                    xmlAttribute = xmlAttribute2;
                    continue;
                case 4:
                    Convert.ToInt32(xmlAttribute2.Value);
                    continue;
                case 5:
                    Convert.ToInt32(xmlAttribute2.Value);
                    continue;
                case 6:
                    this.sgv().SetAlignment(this.sid(xmlAttribute2.Value));
                    continue;
                default:
                    continue;
            }
        }
        // Unlike the cell path, no column text goes before the node's converted style.
        string text2 = this.nodeConverter.ftz(node);
        if (!string.IsNullOrEmpty(text))
        {
            text2 += string.Format(";{0}", text);
        }
        this.ApplyCellStyle(xmlAttribute, text2, cell, borderFormat);
        if (cell.OwnerRow != null && cell.CellFormat.BackColor.IsEmpty && !cell.OwnerRow.RowFormat.BackColor.IsEmpty)
        {
            cell.CellFormat.BackColor = cell.OwnerRow.RowFormat.BackColor;
        }
        borderFormat.ApplyCellBorders(cellFormat);
    }
    /// <summary>
    /// Returns null when there is no list, the index is past its end, the entry has no "style1"
    /// key, or valuePattern does not match. Otherwise it returns "rowspan:" followed by the first
    /// capture group, so a captured "2" gives "rowspan:2".
    /// </summary>
    private string ResolveCellStyle(int index)
    {
        if (this.attributeList == null || index >= this.attributeList.Count)
        {
            return null;
        }
        Dictionary<string, string> dictionary = this.attributeList[index];
        if (!dictionary.ContainsKey("style1"))
        {
            return null;
        }
        string value = dictionary["style1"];
        Match match = this.valuePattern.Match(value);
        if (match.Success)
        {
            return string.Format("rowspan:{0}", match.Groups[1].Value);
        }
        return null;
    }
}
