/*
 * Serializes a sheet's rows and cells to XML and writes the sheet's default formatting element.
 * WriteSheetData walks a ChainEnumerator over sheetContext, calling NextParent for each row and
 * NextChild for that row's cells. For each cell it settles a style, a value type and text, and any
 * formula element, using WriteCell and ResolveColumnPrefix as helpers. pendingItems is shared
 * across the whole walk: a linked cell that owns its value is added there, and later linked cells
 * look up their master's position in it. formulaCache keeps column prefixes by column so each is
 * built once.
 */
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter8
{
    private void WriteSheetData(XmlTextWriter writer)
    {
        int key = 17;
        afby.Context.ColumnStyles.Lookup(sheetContext);
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        EnumerableBase items = new ChainEnumerator(sheetContext);
        Track row;
        while ((row = items.NextParent()) != null)
        {
            // Starting at -2 makes previousColumn + 1 equal -1, so the first cell of every row
            // writes its reference attribute unless its column is -1.
            int previousColumn = -2;
            // Rows are numbered from one in the output, so a row whose channel is 0 gets the
            // number "1".
            string rowNumber = CellTokenMapper.ToInvariantString(row.channel + 1);
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), rowNumber);
            // The row's style is read once here and reused below as the fallback for cells that
            // have no style of their own.
            bool hasRowStyle = row.HasTarget();
            int rowStyle = row.ItemIndex();
            if (row.HasItems())
            {
                // When the row has items, its first and last values are passed on; otherwise -1 is
                // passed for both.
                WriteCellElement(row, hasRowStyle ? rowStyle : -1, row.FirstTime(), row.LastTime(), writer);
            }
            else
            {
                WriteCellElement(row, hasRowStyle ? rowStyle : -1, -1, -1, writer);
            }

            Cell3 cell;
            while ((cell = items.NextChild()) != null)
            {
                int styleIndex = cell.StyleIndex();
                // Empty cells are dropped when they have no style at all. They are also dropped
                // when their style is 15, the row has no style and the column style is also 15, so
                // nothing is written for them.
                if (cell.IsEmpty())
                {
                    if (styleIndex == -1)
                    {
                        continue;
                    }
                    if (styleIndex == 15 && !hasRowStyle && afby.Context.ColumnStyles.Lookup(cell.GetColumn()) == 15)
                    {
                        continue;
                    }
                }
                // A cell without its own style inherits the row style when the row has one, and
                // otherwise the style of its column.
                if (styleIndex == -1)
                {
                    if (row.HasTarget())
                    {
                        styleIndex = rowStyle;
                    }
                    else
                    {
                        styleIndex = afby.Context.ColumnStyles.Lookup(cell.GetColumn());
                    }
                }

                writer.WriteStartElement(RecordTableEnumerator.b("", key));
                // The reference attribute is written whenever isFormulaMode is set or the column
                // does not directly follow the previous cell. For columns 0, 1 and 3, references
                // are written for 0 and 3 but skipped for 1.
                if (isFormulaMode || cell.GetColumn() != previousColumn + 1)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), ResolveColumnPrefix(rowNumber, cell));
                }
                // Style indexes -1 and 15 write no style attribute. Any other index is looked up
                // in stringTable.ValueIndexes, and the attribute is written only for a non-null
                // entry that differs from the compared string.
                if (styleIndex != -1 && styleIndex != 15)
                {
                    object styleValue = stringTable.ValueIndexes[styleIndex];
                    if (styleValue != null)
                    {
                        string styleText = (string)styleValue;
                        if (styleText != RecordTableEnumerator.b("", key))
                        {
                            writer.WriteAttributeString(RecordTableEnumerator.b("", key), styleText);
                        }
                    }
                }

                string type = null;
                string value = null;
                bool hasFormula = cell.HasFormula();
                switch (cell.ComputeValueType())
                {
                    case CellType2.Boolean:
                        type = RecordTableEnumerator.b("", key);
                        value = cell.ResolveBool() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
                        break;
                    case CellType2.Number:
                    case CellType2.DateTime:
                        type = RecordTableEnumerator.b("", key);
                        // Numbers and dates are both written as doubles in invariant culture, so
                        // 1.5 becomes "1.5" whatever the current locale.
                        double number = cell.ConvertToDouble();
                        value = number.ToString(CultureInfo.InvariantCulture);
                        break;
                    case CellType2.Error:
                        type = RecordTableEnumerator.b("", key);
                        // The error text comes from Value2 unless Value2 is null or its text
                        // equals the compared string, in which case the fixed fallback text is
                        // used.
                        if (cell.Value2() != null && RecordTableEnumerator.b("", key) != cell.Value2().ToString())
                        {
                            value = cell.Value2().ToString();
                        }
                        else
                        {
                            value = RecordTableEnumerator.b("", key);
                        }
                        break;
                    case CellType2.Blank:
                        break;
                    case CellType2.String:
                        object content = cell.GetValue2();
                        // An AnchorTag content is written as its Flags integer, while plain string
                        // content goes through CellTokenMapper.EncodeName. Any other content
                        // leaves type and value null.
                        if (content is AnchorTag)
                        {
                            type = RecordTableEnumerator.b("", key);
                            int index = ((AnchorTag)content).Flags;
                            value = CellTokenMapper.ToInvariantString(index);
                        }
                        else if (content is string)
                        {
                            type = RecordTableEnumerator.b("", key);
                            value = CellTokenMapper.EncodeName((string)content);
                        }
                        break;
                }

                // Blank cells leave type null and write no type attribute. A type equal to the
                // compared string is also left off.
                if (type != null && type != RecordTableEnumerator.b("", key))
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), type);
                }

                if (hasFormula)
                {
                    if (cell.IsFormula())
                    {
                        // A formula cell writes a formula element only when it has a shared
                        // formula, and WriteCell is told it is not shared.
                        if (cell.HasSharedFormula())
                        {
                            WriteCell(writer, cell, false, -1);
                        }
                    }
                    else if (cell.IsLinked())
                    {
                        if (cell.HasOwnValue())
                        {
                            // A linked cell that owns its value registers itself in pendingItems,
                            // and the index returned by Add becomes the shared index written by
                            // WriteCell.
                            int sharedIndex = pendingItems.Add(cell);
                            WriteCell(writer, cell, true, sharedIndex);
                        }
                        else
                        {
                            Cell3 master = cell.ResolveCell();
                            // A dependent linked cell only refers to its master's index. If the
                            // master was never added to pendingItems, IndexOf returns -1 and no
                            // formula element is written.
                            int masterIndex = pendingItems.IndexOf(master);
                            if (masterIndex != -1)
                            {
                                writer.WriteStartElement(RecordTableEnumerator.b("", key));
                                if (cell.MatchesCell(master))
                                {
                                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                                }
                                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                                writer.WriteAttributeString(RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(masterIndex));
                                writer.WriteEndElement();
                            }
                        }
                    }
                    else if (cell.IsDirty())
                    {
                        // A dirty cell writes an element built from its CellFormatRecord2, and
                        // nothing when Info is null.
                        CellFormatRecord2 table = cell.Info;
                        if (table != null)
                        {
                            writer.WriteStartElement(RecordTableEnumerator.b("", key));
                            string area = CellTokenMapper.FormatAreaCore(table.Owner);
                            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                            writer.WriteAttributeString(RecordTableEnumerator.b("", key), area);
                            writer.WriteAttributeString(RecordTableEnumerator.b("", key), table.IsBold ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
                            writer.WriteAttributeString(RecordTableEnumerator.b("", key), table.IsEmphasized ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
                            // When IsBold is set, both Address and EndAddress are written. When
                            // only IsEmphasized is set, just Address is written. When neither is
                            // set, just EndAddress is written.
                            if (table.IsBold)
                            {
                                writer.WriteAttributeString(RecordTableEnumerator.b("", key), table.Address);
                                writer.WriteAttributeString(RecordTableEnumerator.b("", key), table.EndAddress);
                            }
                            else if (table.IsEmphasized)
                            {
                                writer.WriteAttributeString(RecordTableEnumerator.b("", key), table.Address);
                            }
                            else
                            {
                                writer.WriteAttributeString(RecordTableEnumerator.b("", key), table.EndAddress);
                            }
                            if (table.IsWrapped)
                            {
                                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                            }
                            if (table.IsShaded)
                            {
                                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                            }
                            writer.WriteEndElement();
                        }
                    }
                    else
                    {
                        string formula = cell.GetValue();
                        // For the remaining formula cells, the formula text is written only when
                        // it is non-null and non-empty, after CellTokenMapper.NormalizeFormula.
                        if (formula != null && formula.Length > 0)
                        {
                            writer.WriteStartElement(RecordTableEnumerator.b("", key));
                            if (cell.MatchesCell((Cell3)null))
                            {
                                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                            }
                            string normalized = CellTokenMapper.NormalizeFormula(formula);
                            writer.WriteString(normalized);
                            writer.WriteEndElement();
                        }
                    }
                }

                if (value != null)
                {
                    // A non-empty value is written as element text. An empty string still produces
                    // the element, written with null content.
                    if (value.Length > 0)
                    {
                        writer.WriteStartElement(RecordTableEnumerator.b("", key));
                        writer.WriteString(value);
                        writer.WriteEndElement();
                    }
                    else
                    {
                        writer.WriteElementString(RecordTableEnumerator.b("", key), (string)null);
                    }
                }

                writer.WriteEndElement();
                // The column is recorded only after the cell's element is written, so skipped
                // empty cells never count as the previous column.
                previousColumn = cell.GetColumn();
            }

            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one formula element for a cell. With shared set, it writes an attribute pair that
    /// includes sharedIndex; otherwise it writes a single fixed attribute. In both cases the range
    /// from cell.Data().GetRange() is written as an area attribute and the normalized formula as
    /// text.
    /// </summary>
    private void WriteCell(XmlTextWriter writer, Cell3 cell, bool shared, int sharedIndex)
    {
        int key = 2;
        string formula = cell.GetValue();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        // The extra attribute is added only when MatchesCell(null) is true for this cell, as it is
        // for the formula element in WriteSheetData.
        if (cell.MatchesCell((Cell3)null))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (shared)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(sharedIndex));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        string area = CellTokenMapper.FormatAreaCore(cell.Data().GetRange());
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), area);
        string normalized = CellTokenMapper.NormalizeFormula(formula);
        writer.WriteString(normalized);
        writer.WriteEndElement();
    }

    private bool IsAdjacentTo(Cell3 cell, Cell3 previous)
    {
        if (previous == null)
        {
            return true;
        }
        if (cell.GetColumn() != previous.GetColumn() + 1)
        {
            return true;
        }
        return false;
    }

    private string ResolveColumnPrefix(string rowNumber, Cell3 cell)
    {
        string prefix;
        // formulaCache is indexed by column. The first lookup for a column stores the result of
        // DateConverter.ColumnToLetters, and later cells in any row reuse it.
        object cached = formulaCache[cell.GetColumn()];
        if (cached == null)
        {
            prefix = DateConverter.ColumnToLetters(cell.GetColumn());
            formulaCache[cell.GetColumn()] = prefix;
        }
        else
        {
            prefix = (string)cached;
        }
        // The reference is the cached column prefix followed directly by the row number string
        // from WriteSheetData.
        return prefix + rowNumber;
    }

    private void WriteSheetFormatProperties(XmlTextWriter writer)
    {
        int key = 3;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        double width = 0d;
        // The width stays 0 when the default column width is 0. Otherwise it is the default width
        // plus 5 divided by the default font's character width, so a width of 8 with a character
        // width of 5 gives 9.
        if (sheetContext.GetFormat().GetDefaultColumn().GetWidth() != 0d)
        {
            width = sheetContext.GetFormat().GetDefaultColumn().GetWidth() + 5d / context.GetDefaultFont().GetCharWidth();
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(width));
        // The default row height is always written, while the flag attributes that follow are
        // written only when their condition holds.
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(sheetContext.GetFormat().GetDefaultRowHeight()));
        if (!sheetContext.GetFormat().IsDefaultHeight())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (sheetContext.GetFormat().IsZeroHeight())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        // Outline levels are written only when they are non-zero, so a sheet without grouping
        // writes neither attribute.
        if (sheetContext.GetFormat().GetRowOutlineLevel() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(sheetContext.GetFormat().GetRowOutlineLevel()));
        }
        if (sheetContext.GetFormat().GetColumnOutlineLevel() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(sheetContext.GetFormat().GetColumnOutlineLevel()));
        }
        writer.WriteEndElement();
    }
}
