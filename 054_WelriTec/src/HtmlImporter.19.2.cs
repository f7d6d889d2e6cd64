internal partial class HtmlImporter : ConverterBase, System.IDisposable {
    /// <summary>
    /// Lifts matching elements up one level while the node's lowercased local name matches a
    /// decoded name. Each pass checks the non-whitespace grandchildren of every non-whitespace
    /// child. When one matches the last test, it is moved to sit just before its parent child, and
    /// the scan starts over from the first child. The loop stops after a pass that moves nothing.
    /// The same node is returned, changed in place.
    /// </summary>
    private System.Xml.XmlNode HoistNestedCells(System.Xml.XmlNode node) {
        int key = 7;
        node.Clone();
        while (node.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
            bool moved = false;
            int childCount = node.ChildNodes.Count;
            // The !moved test ends the scan right after a move, so the childCount cached before
            // the change is never used against the changed child list.
            for (int i = 0; i < childCount && !moved; i++) {
                System.Xml.XmlNode child = node.ChildNodes[i];
                if (child.NodeType == System.Xml.XmlNodeType.Whitespace) {
                    continue;
                }
                int grandChildCount = child.ChildNodes.Count;
                // grandChildCount is cached too; the break after a move leaves this loop before
                // the removed grandchild could shift later indexes.
                for (int j = 0; j < grandChildCount; j++) {
                    System.Xml.XmlNode grandChild = child.ChildNodes[j];
                    if (grandChild.NodeType == System.Xml.XmlNodeType.Whitespace) {
                        continue;
                    }
                    if (grandChild.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
                        continue;
                    }
                    if (grandChild.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
                        continue;
                    }
                    if (grandChild.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
                        FindPreviousMatchingSibling(grandChild);
                        // InsertBefore takes grandChild out of child and places it as child's
                        // previous sibling in node, so the outer while re-scans the new child
                        // list.
                        node.InsertBefore(grandChild, child);
                        moved = true;
                        break;
                    }
                }
            }
            // Each move lifts one grandchild one level up, so a pass with no move is where the
            // loop ends.
            if (!moved) {
                break;
            }
        }
        return node;
    }

    /// <summary>
    /// Walks the PreviousSibling chain and returns the first node whose lowercased local name
    /// equals either decoded name. Whitespace and other nodes are passed over, and null comes back
    /// when the chain ends without a match.
    /// </summary>
    private System.Xml.XmlNode FindPreviousSiblingElement(System.Xml.XmlNode node) {
        int key = 0;
        System.Xml.XmlNode sibling = node.PreviousSibling;
        while (sibling != null) {
            if (sibling.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)
                || sibling.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
                return sibling;
            }
            sibling = sibling.PreviousSibling;
        }
        return sibling;
    }

    /// <summary>
    /// Mirror of FindPreviousSiblingElement that walks NextSibling. It returns the first node named
    /// like either decoded name, or null at the end of the chain.
    /// </summary>
    private System.Xml.XmlNode FindNextSiblingElement(System.Xml.XmlNode node) {
        int key = 16;
        System.Xml.XmlNode sibling = node.NextSibling;
        while (sibling != null) {
            if (sibling.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)
                || sibling.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
                return sibling;
            }
            sibling = sibling.NextSibling;
        }
        return sibling;
    }

    /// <summary>
    /// Steps back over whitespace nodes and nodes whose Name matches the decoded pattern, and
    /// returns the first node that is neither, or null. The Regex is built anew on every call.
    /// IsMatch succeeds on a match anywhere in Name unless the pattern anchors itself, and Name
    /// includes any prefix, unlike the LocalName tests elsewhere.
    /// </summary>
    private System.Xml.XmlNode FindPreviousMatchingSibling(System.Xml.XmlNode node) {
        int key = 9;
        System.Xml.XmlNode sibling = node.PreviousSibling;
        System.Text.RegularExpressions.Regex skipPattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.DecodeString("×úםמ.ע؟ط", key));
        while (sibling != null
            && (sibling.NodeType == System.Xml.XmlNodeType.Whitespace || skipPattern.IsMatch(sibling.Name))) {
            sibling = sibling.PreviousSibling;
        }
        return sibling;
    }

    /// <summary>
    /// Forward twin of FindPreviousMatchingSibling: it skips whitespace and pattern-matching
    /// siblings after the node and returns the first other sibling, or null.
    /// </summary>
    private System.Xml.XmlNode FindNextMatchingSibling(System.Xml.XmlNode node) {
        int key = 3;
        System.Xml.XmlNode sibling = node.NextSibling;
        System.Text.RegularExpressions.Regex skipPattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.DecodeString("םןצ.ט\u0601ע", key));
        while (sibling != null
            && (sibling.NodeType == System.Xml.XmlNodeType.Whitespace || skipPattern.IsMatch(sibling.Name))) {
            sibling = sibling.NextSibling;
        }
        return sibling;
    }

    /// <summary>
    /// Maps a cell element's attributes onto the cell, then does the table bookkeeping. Spans are
    /// clamped and read, a style string is built and applied, and back colour and borders are set.
    /// Horizontal continuation cells are added for colspan, a vertical merge is started for
    /// rowspan, and the grid, width and row counters in tables are updated.
    /// </summary>
    private void ApplyCellAttributes(System.Xml.XmlNode node, WelriTec.TableCell cell, int rowIndex, BitTables tables, BorderSettings borders) {
        int key = 1;
        // Changes go to a new BorderSettings built from borders, so the borders passed in are not
        // the ones edited here.
        BorderSettings cellBorders = new BorderSettings(borders);
        int rowSpan = 1;
        int colSpan = 1;
        WelriTec.Formatting.CellFormat format = cell.CellFormat;
        // The importer's cellVerticalAlignment is the default; a matching alignment attribute
        // later in the loop overrides it.
        format.VerticalAlignment = cellVerticalAlignment;
        System.Xml.XmlAttribute styleAttribute = null;
        string widthValue = null;
        // Names are lowercased before comparison, so attribute matching ignores case.
        foreach (System.Xml.XmlAttribute attribute in node.Attributes) {
            string name = attribute.Name.ToLower();
            if (name == WelriTec.Collections.ColumnCollection.DecodeString("×úםמ.ע؟ط", key)) {
                if (attribute.Value.ToLower() == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
                    cell.CellFormat.IsAutoResized = true;
                } else {
                    // One decoded value marks the cell auto-resized; any other width text is kept
                    // and appended to the style after the loop.
                    widthValue = attribute.Value;
                }
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ل؟ڷ.ڴٻآٻ.س؟ٺ.خ؟ٺ.عآٻ", key)) {
                cellBorders.AllWidth = System.Convert.ToSingle(NormalizeMeasure(attribute.Value));
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ض؟ٺ.ع؟ٺ.ذν", key)) {
                cellBorders.AllColor = ColorParser.ParseColor(attribute.Value);
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ٽ؟ق", key)) {
                // Sets the importer-wide IsUnderlineText flag and keeps this attribute so
                // ApplyCellAttribute receives it.
                IsUnderlineText = true;
                styleAttribute = attribute;
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ٿ؟ہڀ.خ؟ہ.ْ؟ق", key)) {
                // HTML clamps colspan to at most 1000.
                colSpan = System.Math.Min(System.Convert.ToInt32(attribute.Value), 1000);
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ٽ؟ق.ٍ؟ق", key)) {
                // HTML clamps rowspan to at most 65534.
                rowSpan = System.Math.Min(System.Convert.ToInt32(attribute.Value), 65534);
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ٽ؟ق.ڑ؟ق", key)) {
                // The alignment goes to the element from GetOrCreateCurrentElement, not to the
                // cell format.
                GetOrCreateCurrentElement().SetAlignment(ParseHorizontalAlignment(attribute.Value));
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ٽ؟ل", key)) {
                cell.CellFormat.BackColor = ColorParser.ParseColor(attribute.Value);
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ٽ؟ق.ہ؟ق.ڗ؟ق", key)) {
                // A value that matches none of the three decoded names leaves the default set from
                // cellVerticalAlignment.
                string alignment = attribute.Value.ToLower();
                if (alignment == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
                    cell.CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Top;
                } else if (alignment == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
                    cell.CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
                } else if (alignment == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
                    cell.CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Bottom;
                }
            }
        }
        // Style pieces are joined in a fixed order: column style for the span, then the node's
        // inline style, then the width text.
        string style = BuildColumnStyle(cell, colSpan, tables);
        style += styleResolver.GetInlineStyle(node);
        if (!string.IsNullOrEmpty(widthValue)) {
            style += string.Format(WelriTec.Collections.ColumnCollection.DecodeString("", key), (object)widthValue);
        }
        // cellBorders is handed to ApplyCellAttribute before ApplyCellBorders writes it onto the
        // format, so style-driven border changes can reach the cell.
        ApplyCellAttribute(styleAttribute, style, cell, cellBorders);
        // The row's back colour is used only when the cell still has none after its own attributes
        // and style.
        if (cell.OwnerRow != null && cell.CellFormat.BackColor.IsEmpty) {
            System.Drawing.Color rowColor = cell.OwnerRow.RowFormat.BackColor;
            if (!rowColor.IsEmpty) {
                cell.CellFormat.BackColor = cell.OwnerRow.RowFormat.BackColor;
            }
        }
        cellBorders.ApplyCellBorders(format);
        // A colspan of zero or below is treated like 1, with no merge.
        if (colSpan <= 1) {
            cell.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.None;
        } else {
            cell.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Start;
        }
        // HTMLColSpan is stored before the loop below counts colSpan down to 1, so the grid call
        // at the end still sees the full span.
        cell.HTMLColSpan = colSpan;
        int columnIndex = cell.HTMLColIndex;
        // Adds colSpan minus one continuation cells. For example, colSpan 3 on a cell at
        // HTMLColIndex 2 adds cells with indexes 3 and 4.
        while (colSpan > 1) {
            WelriTec.TableCell mergedCell = cell.OwnerRow.AddCell(false);
            mergedCell.HTMLColIndex = columnIndex = columnIndex + 1;
            // Each continuation cell copies the start cell's format, already marked Start, and
            // then switches its own merge to Continue.
            mergedCell.CellFormat.ImportContainer(cell.CellFormat);
            mergedCell.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
            // The table's column count is grown to match this row's cell count after each added
            // cell.
            tables.EnsureColumnCount(cell.OwnerRow.Cells.Count);
            colSpan--;
        }
        if (rowSpan <= 1) {
            cell.CellFormat.VerticalMerge = WelriTec.Documents.CellMerge.None;
        } else {
            cell.CellFormat.VerticalMerge = WelriTec.Documents.CellMerge.Start;
            // Rowspans above 1 are queued in tables for the rows that follow.
            tables.EnqueueRow(rowSpan);
        }
        // The grid entry uses the start cell's column index with the full row and column spans.
        tables.SetGridValue(rowIndex, cell.HTMLColIndex, rowSpan, cell.HTMLColSpan);
        tables.RecordCellWidth(cell);
        tables.IncrementRowIndex();
    }

    /// <summary>
    /// A reduced form of ApplyCellAttributes. Vertical alignment is fixed to Middle, the style
    /// starts from the inline style only, and back colour, vertical alignment attributes, merges
    /// and grid, width or row bookkeeping are left out. The width, border, colour and flag handling
    /// and the row back-colour fallback follow the same rules.
    /// </summary>
    private void ApplyCellDefaults(System.Xml.XmlNode node, WelriTec.TableCell cell, BorderSettings borders) {
        int key = 10;
        BorderSettings cellBorders = new BorderSettings(borders);
        WelriTec.Formatting.CellFormat format = cell.CellFormat;
        format.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
        System.Xml.XmlAttribute styleAttribute = null;
        string widthValue = null;
        foreach (System.Xml.XmlAttribute attribute in node.Attributes) {
            string name = attribute.Name.ToLower();
            if (name == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
                if (attribute.Value.ToLower() == WelriTec.Collections.ColumnCollection.DecodeString("םןצ", key)) {
                    cell.CellFormat.IsAutoResized = true;
                } else {
                    widthValue = attribute.Value;
                }
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ع.ؿ.ٹ.آ؟ٹ", key)) {
                // The normalized measure must convert to a single, or Convert.ToSingle throws.
                cellBorders.AllWidth = System.Convert.ToSingle(NormalizeMeasure(attribute.Value));
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ع؟ٹ.ء.ٹ.خ.آ؟ٹ", key)) {
                cellBorders.AllColor = ColorParser.ParseColor(attribute.Value);
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ژ.ن", key)) {
                IsUnderlineText = true;
                styleAttribute = attribute;
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ٿ.س؟ق", key)) {
                System.Convert.ToInt32(attribute.Value);
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ؿڀ.إ.ٸ", key)) {
                System.Convert.ToInt32(attribute.Value);
            } else if (name == WelriTec.Collections.ColumnCollection.DecodeString("ژ.ز؟ق.ٍ؟ق", key)) {
                GetOrCreateCurrentElement().SetAlignment(ParseHorizontalAlignment(attribute.Value));
            }
        }
        // No column style is prepended here, unlike ApplyCellAttributes.
        string style = styleResolver.GetInlineStyle(node);
        if (!string.IsNullOrEmpty(widthValue)) {
            style += string.Format(WelriTec.Collections.ColumnCollection.DecodeString("", key), (object)widthValue);
        }
        ApplyCellAttribute(styleAttribute, style, cell, cellBorders);
        if (cell.OwnerRow != null && cell.CellFormat.BackColor.IsEmpty) {
            System.Drawing.Color rowColor = cell.OwnerRow.RowFormat.BackColor;
            if (!rowColor.IsEmpty) {
                cell.CellFormat.BackColor = cell.OwnerRow.RowFormat.BackColor;
            }
        }
        cellBorders.ApplyCellBorders(format);
    }

    /// <summary>
    /// Looks up the attribute set at index and runs StyleRegex over one of its values. It returns
    /// the first capture group formatted into a decoded template, or null when the sets are
    /// missing, the index is out of range, the entry is missing or the regex fails.
    /// </summary>
    private string ExpandRowPlaceholder(int index) {
        int key = 9;
        // The bounds check returns null instead of letting the list indexer throw on a bad index.
        if (AttributeSets == null || index < 0 || index >= AttributeSets.Count) {
            return null;
        }
        System.Collections.Generic.Dictionary<string, string> attributes = AttributeSets[index];
        if (!attributes.ContainsKey(WelriTec.Collections.ColumnCollection.DecodeString("ؾں؛ؽ.؞ءآ؞ؠ.ضؠ؞ء.ؙؠء", key))) {
            return null;
        }
        string value = attributes[WelriTec.Collections.ColumnCollection.DecodeString("؞ٝء؞.ڊٝ.ؘڊ؞ء", key)];
        System.Text.RegularExpressions.Match match = StyleRegex.Match(value);
        if (!match.Success) {
            return null;
        }
        // Groups[1] is the first capture group of StyleRegex's match.
        return string.Format(WelriTec.Collections.ColumnCollection.DecodeString("", key), (object)match.Groups[1].Value);
    }
}
