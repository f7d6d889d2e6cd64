internal partial class BorderStyleParser : ConverterBase, System.IDisposable
{
    /// <summary>
    /// Builds a caption row on the current table. It adds a row, passes the table's format to the
    /// row format, flags the row as an HTML caption and gives it one cell. Because bodyRegions
    /// points at that cell's items during ConvertNode2, the caption's content is written inside the
    /// cell.
    /// </summary>
    private void ConvertCaption(System.Xml.XmlNode node, BorderStyleParser.BorderSet borders)
    {
        WelriTec.TableRow tableRow = this.currentTable.AddRow(true, false);
        tableRow.RowFormat.fv(this.currentTable.TableFormat);
        tableRow.IsHtmlCaption = true;
        WelriTec.TableCell tableCell = tableRow.AddCell();
        this.ApplyCellAttributes(node, tableCell, borders);
        this.bodyRegions = tableCell.Items;
        // Cleared so the caption content starts its own paragraph instead of continuing one from
        // the previous container.
        this.currentParagraph = null;
        this.ConvertNode2(node);
    }

    /// <summary>
    /// The row counter starts at -1 and is passed by reference so ConvertTableNode can advance it.
    /// The value it ends with is discarded when this method returns.
    /// </summary>
    private void ConvertTableSection(System.Xml.XmlNode node, BorderStyleParser.ColumnLayout layout, BorderStyleParser.BorderSet borders)
    {
        int num = -1;
        this.ConvertTableNode(node, ref num, layout, borders, true);
    }

    /// <summary>
    /// Copies every attribute into the dictionary under its lower-cased name and returns the
    /// colspan, which defaults to 1. Example: colspan="3" returns 3. A later attribute whose name
    /// differs only in case overwrites the earlier entry. A non-numeric colspan makes int.Parse
    /// throw.
    /// </summary>
    private int ReadCellAttributes(System.Xml.XmlNode node, System.Collections.Generic.Dictionary<string, string> attributes)
    {
        int result = 1;
        foreach (System.Xml.XmlAttribute xmlAttribute in node.Attributes)
        {
            string text = xmlAttribute.Name.ToLower();
            if (text == "colspan")
            {
                result = int.Parse(xmlAttribute.Value);
            }
            attributes[text] = xmlAttribute.Value;
        }
        return result;
    }

    /// <summary>
    /// Converts the children of a row element into cells of row. Nested rows and stray text
    /// elements are also handled here, by recursing or by moving the text into a neighbouring cell.
    /// Any other child, including comment and raw text nodes, ends conversion with
    /// NotSupportedException.
    /// </summary>
    private void ConvertRowCells(System.Xml.XmlNode node, WelriTec.TableRow row, int rowIndex, BorderStyleParser.ColumnLayout layout, BorderStyleParser.BorderSet borders)
    {
        foreach (System.Xml.XmlNode xmlNode in node.ChildNodes)
        {
            if (xmlNode.NodeType == System.Xml.XmlNodeType.Whitespace)
            {
                continue;
            }
            string name = xmlNode.Name.ToLower();
            if (name == "td" || name == "th")
            {
                // The cell's HTML column index comes from the layout for this row; ResetRowCounter
                // is called before each nested row is converted.
                int num = layout.GetBitValue(rowIndex);
                WelriTec.TableCell tableCell = row.AddCell(false);
                tableCell.HTMLColIndex = num;
                this.IsInsideCell = false;
                // Redirecting bodyRegions to the new cell makes everything converted below land in
                // that cell until another container takes over.
                this.bodyRegions = tableCell.Items;
                tableCell.CellFormat.IsAutoResized = true;
                this.currentParagraph = null;
                this.ConvertCell(xmlNode, tableCell, rowIndex, layout, borders);
                bool isHeader = xmlNode.Name.ToLower() == "th";
                // A header cell converts its children inside an extra context with centred
                // alignment and bold. That context is closed by the second ExitScope, which is
                // only called with true when it was entered.
                if (isHeader)
                {
                    BorderStyleParser.ElementContext context = this.EnterContext();
                    context.SetAlignment(WelriTec.Documents.HorizontalAlignment.Center);
                    this.PendingAlignment = WelriTec.Documents.HorizontalAlignment.Center;
                    context.Bold = true;
                }
                this.ConvertNodes(xmlNode.ChildNodes);
                this.ExitScope(this.IsInsideCell);
                this.ApplySpacingRules(node);
                this.ExitScope(isHeader);
                // Alignment returns to Left so the header centring does not leak into the next
                // cell.
                this.PendingAlignment = WelriTec.Documents.HorizontalAlignment.Left;
            }
            else if (name == "tr" && xmlNode.ParentNode.Name.ToLower() == "tr")
            {
                System.Xml.XmlNode previous = this.FindPreviousNonWhitespace(xmlNode);
                System.Xml.XmlNode next = this.FindNextNonWhitespace(xmlNode);
                // A row that would otherwise stay empty gets a placeholder cell before the nested
                // row is added after it.
                if (row.Cells.Count == 0)
                {
                    row.AddCell(false);
                }
                // When the nested row has siblings, everything from the nested row to the end of
                // the parent is re-parsed and regrouped into rows. Empty <text/> elements are
                // stripped from both strings so IndexOf can match them.
                if (previous != null || next != null)
                {
                    System.Xml.XmlNode rowsNode = xmlNode.CloneNode(false);
                    string parentXml = node.InnerXml.Replace("<text/>", string.Empty).Replace("<text />", string.Empty);
                    string nodeXml = xmlNode.OuterXml.Replace("<text/>", string.Empty).Replace("<text />", string.Empty);
                    int index = parentXml.IndexOf(nodeXml);
                    rowsNode.InnerXml = parentXml.Substring(index);
                    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                    // Regrouping keeps existing rows as they are and wraps each run of consecutive
                    // td or th cells in a new row. Example: <tr>X</tr><td>b</td><td>c</td> becomes
                    // <tr>X</tr><tr><td>b</td><td>c</td></tr>.
                    foreach (System.Xml.XmlNode child in rowsNode.ChildNodes)
                    {
                        if (child.NodeType == System.Xml.XmlNodeType.Whitespace)
                        {
                            continue;
                        }
                        string childName = child.LocalName.ToLower();
                        if (childName == "tr")
                        {
                            stringBuilder.Append(child.OuterXml);
                            continue;
                        }
                        if (childName != "td" && childName != "th")
                        {
                            continue;
                        }
                        System.Xml.XmlNode previousCell = this.FindPreviousNonWhitespace(child);
                        System.Xml.XmlNode nextCell = this.FindNextNonWhitespace(child);
                        if (previousCell.LocalName.ToLower() != "td" && previousCell.LocalName.ToLower() != "th")
                        {
                            stringBuilder.Append("<tr>");
                        }
                        stringBuilder.Append(child.OuterXml);
                        if (nextCell == null)
                        {
                            if (childName == "td" || childName == "th")
                            {
                                stringBuilder.Append("</tr>");
                            }
                        }
                        else if (nextCell.LocalName.ToLower() != "td" && nextCell.LocalName.ToLower() != "th")
                        {
                            stringBuilder.Append("</tr>");
                        }
                    }
                    rowsNode.InnerXml = stringBuilder.ToString();
                    foreach (System.Xml.XmlNode rowNode in rowsNode.ChildNodes)
                    {
                        // Before each regrouped row, the top of the merge stack is popped. It gets
                        // the current column widths under the next free integer key and is pushed
                        // back, so the nested row sees them.
                        layout.NestedColumnWidths = this.CurrentStyleContext.MergeStack.Pop();
                        layout.NestedColumnWidths.Add(layout.NestedColumnWidths.Count, layout.ColumnWidths);
                        this.CurrentStyleContext.MergeStack.Push(layout.NestedColumnWidths);
                        WelriTec.TableRow nestedRow = this.currentTable.AddRow(true, false);
                        // Each regrouped row becomes a new table row with the next row index, and
                        // its cells are converted recursively.
                        rowIndex++;
                        this.ApplyRowNode(rowNode, nestedRow);
                        layout.ResetRowCounter();
                        this.ConvertRowCells(rowNode, nestedRow, rowIndex, layout, borders);
                    }
                }
                else
                {
                    layout.NestedColumnWidths = this.CurrentStyleContext.MergeStack.Pop();
                    layout.NestedColumnWidths.Add(layout.NestedColumnWidths.Count, layout.ColumnWidths);
                    this.CurrentStyleContext.MergeStack.Push(layout.NestedColumnWidths);
                    WelriTec.TableRow nestedRow = this.currentTable.AddRow(true, false);
                    rowIndex++;
                    this.ApplyRowNode(xmlNode, nestedRow);
                    layout.ResetRowCounter();
                    this.ConvertRowCells(xmlNode, nestedRow, rowIndex, layout, borders);
                }
                // Stops the loop because the siblings after the nested row were already converted
                // as part of the regrouped rows.
                break;
            }
            else if (name == "text" && xmlNode.ParentNode.Name.ToLower() == "tr")
            {
                System.Xml.XmlNode previous = this.FindPreviousNonWhitespace(xmlNode);
                System.Xml.XmlNode next = this.FindNextNonWhitespace(xmlNode);
                // A text element that is the only non-whitespace child of the row becomes its own
                // cell. A temporary collection on the same document brackets the conversion: arm
                // is called with it before bodyRegions is cleared and called on it again
                // afterward. The output of ConvertNode2 is copied into the new cell's items.
                if (previous == null && next == null)
                {
                    WelriTec.Collections.BodyRegionCollection items = new WelriTec.Collections.BodyRegionCollection(this.bodyRegions.Document);
                    this.bodyRegions.arm(items);
                    this.bodyRegions.Clear();
                    WelriTec.TableCell tableCell = row.AddCell(false);
                    this.ConvertNode2(xmlNode);
                    this.bodyRegions.CloneToImpl(tableCell.Items);
                    this.bodyRegions.Clear();
                    items.arm(this.bodyRegions);
                }
                else if (previous == null || (previous.LocalName.ToLower() == "text" && this.FindPreviousCellNode(xmlNode) == null && next != null))
                {
                    string nodeXml = xmlNode.OuterXml.Replace("<text/>", string.Empty).Replace("<text />", string.Empty);
                    string nextName = next.LocalName.ToLower();
                    System.Xml.XmlNode target = null;
                    if (nextName == "td" || nextName == "th")
                    {
                        target = next;
                    }
                    else if (nextName == "tr")
                    {
                        System.Xml.XmlNode cell = next.NextSibling;
                        while (cell != null && cell.LocalName.ToLower() != "td" && cell.LocalName.ToLower() != "th")
                        {
                            cell = cell.NextSibling;
                        }
                        if (cell != null && (cell.LocalName.ToLower() == "td" || cell.LocalName.ToLower() == "th"))
                        {
                            target = cell;
                        }
                    }
                    if (target != null)
                    {
                        string targetXml = target.InnerXml.Replace("<text/>", string.Empty).Replace("<text />", string.Empty);
                        // The moved text is placed right after the preceding text's XML if that
                        // XML occurs in the target's content, otherwise at position 0.
                        if (previous != null)
                        {
                            string previousXml = previous.OuterXml.Replace("<text/>", string.Empty).Replace("<text />", string.Empty);
                            int position = targetXml.IndexOf(previousXml, 0);
                            target.InnerXml = targetXml.Insert(position + previousXml.Length, nodeXml);
                        }
                        else
                        {
                            target.InnerXml = targetXml.Insert(0, nodeXml);
                        }
                    }
                }
                else
                {
                    this.ConvertNode2(xmlNode);
                }
            }
            else
            {
                throw new System.NotSupportedException("A <table> not supports this kind of child node.");
            }
        }
        // Cleared so content after the row starts a new paragraph.
        this.currentParagraph = null;
    }

    /// <summary>
    /// Returns true only for an element named exactly "table" whose first element child is named
    /// exactly "td". A leading "th" or any other element gives false, and non-element children are
    /// skipped.
    /// </summary>
    private bool StartsWithCell(System.Xml.XmlNode node)
    {
        if (node.LocalName == "table")
        {
            foreach (System.Xml.XmlNode xmlNode in node.ChildNodes)
            {
                if (xmlNode.NodeType == System.Xml.XmlNodeType.Element)
                {
                    return xmlNode.LocalName == "td";
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Lifts rows nested one level down inside a row's children up to the row itself. Each found
    /// grandchild row is moved to sit directly before the child that held it. The scan restarts
    /// after every move and stops once a full pass moves nothing. Example:
    /// &lt;tr&gt;&lt;td&gt;a&lt;tr&gt;b&lt;/tr&gt;&lt;/td&gt;&lt;/tr&gt; becomes
    /// &lt;tr&gt;&lt;tr&gt;b&lt;/tr&gt;&lt;td&gt;a&lt;/td&gt;&lt;/tr&gt;. Nodes not named tr are
    /// returned unchanged.
    /// </summary>
    private System.Xml.XmlNode HoistNestedRows(System.Xml.XmlNode node)
    {
        bool moved = true;
        while (moved && node.LocalName.ToLower() == "tr")
        {
            moved = false;
            int count = node.ChildNodes.Count;
            for (int i = 0; i < count && !moved; i++)
            {
                System.Xml.XmlNode child = node.ChildNodes[i];
                if (child.NodeType == System.Xml.XmlNodeType.Whitespace)
                {
                    continue;
                }
                int childCount = child.ChildNodes.Count;
                for (int j = 0; j < childCount; j++)
                {
                    System.Xml.XmlNode grandChild = child.ChildNodes[j];
                    if (grandChild.NodeType == System.Xml.XmlNodeType.Whitespace)
                    {
                        continue;
                    }
                    if (grandChild.LocalName.ToLower() == "tr")
                    {
                        this.FindPreviousNonWhitespace(grandChild);
                        // InsertBefore takes the grandchild out of its current parent, which is
                        // why the child lists are re-read after each move.
                        node.InsertBefore(grandChild, child);
                        moved = true;
                        break;
                    }
                }
            }
        }
        return node;
    }
}
