/*
 * Writes table and row formatting as XML through the writer in nzz. Element and attribute names
 * come from ColumnCollection.Decrypt, and namespace values are looked up in odc by a decrypted
 * key. SerilizeTable works out conditional-format flags for the cell that holds a paragraph and
 * writes them as one element, but only after IsConditionalStyleApplied agrees. WriteTrPr writes a
 * row's properties in a fixed order. It calls itself with a null table to nest tracked-change
 * copies of a format, and the ocs field stops the table-level copy from nesting again.
 */
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Reporting;
using System;

namespace WelriTec
{
    internal partial class DocxSerializerWorker
    {
        #region Table

        /// <summary>
        /// Expects the paragraph's OwnerTextBody to be a TableCell; the as-cast yields null
        /// otherwise and the lookups below dereference it. Nothing is written when the table style
        /// is missing, has no override styles, or IsConditionalStyleApplied returns false.
        /// </summary>
        void SerilizeTable(Documents.Paragraph para)
        {
            // Every Decrypt call in this method gets this same value as its second argument; each
            // method below uses its own value.
            int length = 0x0c;
            TableCell tableCell = para.OwnerTextBody as TableCell;

            // The table's style is found by the name stored on the table, and only among table
            // styles.
            IStyle tableStyle = this.nzy.Styles.FindByName(tableCell.OwnerRow.OwnerTable.TableStyleName, StyleType.TableStyle);
            if (tableStyle == null)
            {
                return;
            }
            // With no override entries the style has no conditional formatting, so there is
            // nothing to write.
            if ((tableStyle as TableStyle).GetOverrideStyles().Count <= 0)
            {
                return;
            }

            tableCell.GetCellIndex();
            // The row index drives every row condition below; index 0 is the first row.
            int rowIndex = tableCell.OwnerRow.GetRowIndex();
            Table table = tableCell.OwnerRow.OwnerTable;

            // The element below is written only when this returns true. A row match found in the
            // loop does not by itself produce output.
            if (!IsConditionalStyleApplied(tableStyle, rowIndex, table))
            {
                return;
            }

            // All twelve flags start from the same default and are replaced only when their case
            // in the loop matches. Each attribute therefore holds either that default or its set
            // value.
            String firstRow = ColumnCollection.Decrypt("", length), lastRow = ColumnCollection.Decrypt("", length),
                 firstCol = ColumnCollection.Decrypt("", length), lastCol = ColumnCollection.Decrypt("", length),
                 band1Vert = ColumnCollection.Decrypt("", length), band2Vert = ColumnCollection.Decrypt("", length),
                 band1Horz = ColumnCollection.Decrypt("", length), band2Horz = ColumnCollection.Decrypt("", length),
                 neCell = ColumnCollection.Decrypt("", length), nwCell = ColumnCollection.Decrypt("", length),
                 seCell = ColumnCollection.Decrypt("", length), swCell = ColumnCollection.Decrypt("", length);

            // Only the four row codes handled in the switch change a flag; any other key in the
            // override styles is ignored here.
            foreach (ConditionalFormattingCode c in (tableStyle as TableStyle).GetOverrideStyles().Keys)
            {
                switch (c)
                {
                    case ConditionalFormattingCode.FirstRow:
                        {
                            // first row
                            if (rowIndex == 0 && table.ApplyStyleForHeaderRow)
                            {
                                firstRow = ColumnCollection.Decrypt("\x04\t\x01\x12\x17\b\x02\x03\x01\x11\x02\a$$\x00$", length);
                            }
                            break;
                        }
                    case ConditionalFormattingCode.LastRow:
                        {
                            // last row
                            if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && table.ApplyStyleForLastRow)
                            {
                                lastRow = ColumnCollection.Decrypt("\x04\t\x06\x12\r\x02\x01\x11\x00\x02\x0f\x17", length);
                            }
                            break;
                        }
                    case ConditionalFormattingCode.OddRowBanding:
                        {
                            // odd row banding
                            if (rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 1 && table.ApplyStyleForBandedRows)
                            {
                                band1Horz = ColumnCollection.Decrypt("\x04\t\x03\x06\x06", length);
                            }
                            break;
                        }
                    case ConditionalFormattingCode.EvenRowBanding:
                        {
                            // even row banding
                            if (rowIndex != 0 && rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 0 && table.ApplyStyleForBandedRows)
                            {
                                band2Horz = ColumnCollection.Decrypt("", length);
                            }
                            break;
                        }
                }
            }

            // The combined value joins the twelve flags in the fixed order of this array.
            string codeChain = String.Concat(new string[] { firstRow, lastRow, firstCol, lastCol, band1Vert, band2Vert, band1Horz, band2Horz, nwCell, neCell, swCell, seCell });

            // Each write here passes a prefix, a local name and a namespace taken from odc; the
            // attributes also pass a value.
            this.nzz.WriteStartElement(ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)]);
            // The combined string is written first, then each flag as its own attribute.
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("\x02\x05\f\x00\x02", length), this.odc[ColumnCollection.Decrypt("\x02\x05\x18\x12\x02\x03\x02", length)], codeChain);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], firstRow);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], lastRow);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], firstCol);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], lastCol);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], band1Vert);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], band2Vert);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], band1Horz);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], band2Horz);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], neCell);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], nwCell);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], seCell);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], swCell);
            // Closes the element opened above.
            this.nzz.WriteEndElement();
        }

        /// <summary>
        /// Returns true when any column-based override is present and enabled on the table. It also
        /// returns true for two corners: the first row with FirstRowFirstCell, and the last row
        /// with LastRowFirstCell. Both corners also need the first column enabled, plus header-row
        /// or last-row styling.
        /// </summary>
        bool IsConditionalStyleApplied(Interface.IStyle style, int rindex, Table table)
        {
            if ((style as TableStyle).GetOverrideStyles().ContainsKey(ConditionalFormattingCode.FirstColumn) && table.ApplyStyleForFirstColumn)
            {
                return true;
            }
            if ((style as TableStyle).GetOverrideStyles().ContainsKey(ConditionalFormattingCode.LastColumn) && table.ApplyStyleForLastColumn)
            {
                return true;
            }
            if ((style as TableStyle).GetOverrideStyles().ContainsKey(ConditionalFormattingCode.OddColumnBanding) && table.ApplyStyleForBandedColumns)
            {
                return true;
            }
            if ((style as TableStyle).GetOverrideStyles().ContainsKey(ConditionalFormattingCode.EvenColumnBanding) && table.ApplyStyleForBandedColumns)
            {
                return true;
            }
            // First-row corner: row 0, a FirstRowFirstCell override, and both header-row and
            // first-column styling enabled.
            if (rindex == 0
                && (style as TableStyle).GetOverrideStyles().ContainsKey(ConditionalFormattingCode.FirstRowFirstCell)
                && table.ApplyStyleForHeaderRow
                && table.ApplyStyleForFirstColumn)
            {
                return true;
            }
            // From here only the last-row corner can return true. The first row is excluded from
            // it, so a one-row table with only LastRowFirstCell gets false.
            if (rindex == 0)
            {
                return false;
            }
            // Any row other than the last one fails.
            if (rindex != table.Rows.Count - 1)
            {
                return false;
            }
            if (!(style as TableStyle).GetOverrideStyles().ContainsKey(ConditionalFormattingCode.LastRowFirstCell))
            {
                return false;
            }
            if (!table.ApplyStyleForLastRow)
            {
                return false;
            }
            // Reached only for the last row when the LastRowFirstCell override exists and last-row
            // styling is on.
            return table.ApplyStyleForFirstColumn;
        }

        /// <summary>
        /// With a non-null table, the output is wrapped in an outer element and table-level
        /// settings are written first. The recursive calls below pass null, so they write only the
        /// row-level content without that wrapper.
        /// </summary>
        void WriteTrPr(RowFormat rowFormat, Table table)
        {
            int length = 1;

            if (table != null)
            {
                this.nzz.WriteStartElement(ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)]);
                this.WriteTableStyleReference(rowFormat);
                this.WriteTableLevelSettings(table);
                this.WriteTableProperty(table);
                this.WriteTableDescription(table);
                // Row positioning is written only when the row wraps text around.
                if (rowFormat.WrapTextAround)
                {
                    this.SerializerRowPositioning(rowFormat.Positioning);
                }
                this.WriteTableExtraSettings(table);
                this.WriteRowLevelSettings(rowFormat);
            }

            this.WriteRowWidthSettings(rowFormat);
            this.WriteRowAlignment(rowFormat);

            // Borders are written when they differ from the default, or when they are marked as
            // no-border even if they otherwise look default.
            if (!rowFormat.Borders.IsDefault || rowFormat.Borders.NoBorder)
            {
                this.SerilizeBorders(rowFormat);
            }

            this.WriteRowShading(rowFormat);
            this.WriteRowLayout(rowFormat, table);
            this.WriteCellMargins(rowFormat);

            // Stored nodes are copied straight to the underlying XmlWriter. The NodeArray2010 list
            // in the else branch is used only when the first list is empty.
            if (table != null && table.DocxTableFormat.NodeArray.Count > 0)
            {
                int count = table.DocxTableFormat.NodeArray.Count;
                for (int a = 0; a < count; a++)
                {
                    table.DocxTableFormat.NodeArray[a].WriteTo(this.nzz.GetXmlWriter());
                }
            }
            else if (table != null && table.DocxTableFormat.NodeArray2010.Count > 0)
            {
                int count = table.DocxTableFormat.NodeArray2010.Count;
                for (int b = 0; b < count; b++)
                {
                    SerilizeSingleNodeInNode2010(table.DocxTableFormat.NodeArray2010[b]);
                }
            }

            if (table != null && table.DocxTableFormat.NodeArray2010.Count > 0)
            {
                int count = table.DocxTableFormat.NodeArray2010.Count;
                for (int b = 0; b < count; b++)
                {
                    SerilizeSingleNodeInNode2010(table.DocxTableFormat.NodeArray2010[b]);
                }
            }

            SerilizeTableRowInfo(rowFormat);

            // A tracked row format is nested inside its own element, with a null table so that no
            // outer element or table-level settings are repeated.
            if (rowFormat.OwnerRow != null && rowFormat.OwnerRow.trackRowFormat != null)
            {
                this.StartElement(ColumnCollection.Decrypt("", length));
                this.WriteTrPr(rowFormat.OwnerRow.TrackRowFormat, null);
                this.nzz.WriteEndElement();
            }

            // ocs is raised during the nested call. If that nested format's OwnerBase is a table
            // with a tracked format, this block does not run again and the recursion stops after
            // one level; the flag is cleared afterwards.
            if (rowFormat.OwnerBase is Table
                && (rowFormat.OwnerBase as Table).trackTblFormat != null
                && !this.ocs)
            {
                this.ocs = true;
                this.StartElement(ColumnCollection.Decrypt("", length));
                this.WriteTrPr((rowFormat.OwnerBase as Table).TrackTblFormat.Format, null);
                this.nzz.WriteEndElement();
                this.ocs = false;
            }

            // Revision markers are written last, just before the outer element closes.
            this.SerializerRowProperties(rowFormat);

            // Closes the element opened when a table was supplied.
            if (table != null)
            {
                this.nzz.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes an element carrying the table title as an attribute, and only when the title is
        /// neither null nor empty.
        /// </summary>
        void WriteTableProperty(Table table)
        {
            int length = 13;

            if (!String.IsNullOrEmpty(table.Title))
            {
                this.nzz.WriteStartElement(ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)]);
                this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], table.Title);
                this.nzz.WriteEndElement();
            }
        }

        /// <summary>
        /// Same pattern as the title: a null or empty description writes nothing.
        /// </summary>
        void WriteTableDescription(Table table)
        {
            int length = 11;

            if (String.IsNullOrEmpty(table.TableDescription))
            {
                return;
            }
            this.nzz.WriteStartElement(ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)]);
            this.nzz.WriteAttributeString(ColumnCollection.Decrypt("", length), ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)], table.TableDescription);
            this.nzz.WriteEndElement();
        }

        /// <summary>
        /// Writes empty marker elements: first for the owning table's revision state, then for the
        /// row's. In each, delete is checked before insert, so only one of the two is written per
        /// owner. A table marker and a row marker can both appear.
        /// </summary>
        void SerializerRowProperties(RowFormat rowFormat)
        {
            int length = 4;

            if (rowFormat.OwnerRow != null && rowFormat.OwnerRow.OwnerTable != null)
            {
                Table table = rowFormat.OwnerRow.OwnerTable;
                if (table.IsDeleteRevision)
                {
                    this.StartElement(ColumnCollection.Decrypt("", length));
                    this.nzz.WriteEndElement();
                }
                else if (table.IsInsertRevision)
                {
                    this.StartElement(ColumnCollection.Decrypt("", length));
                    this.nzz.WriteEndElement();
                }
            }

            if (rowFormat.OwnerBase is TableRow)
            {
                TableRow row = rowFormat.OwnerBase as TableRow;
                if (row.IsDeleteRevision)
                {
                    this.StartElement(ColumnCollection.Decrypt("", length));
                    this.nzz.WriteEndElement();
                }
                else if (row.IsInsertRevision)
                {
                    this.StartElement(ColumnCollection.Decrypt("", length));
                    this.nzz.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// The paddings element is written when the paddings differ from the default or when
        /// HasValue(3) holds. Default-valued paddings can therefore still be written.
        /// </summary>
        void WriteCellMargins(RowFormat rowFormat)
        {
            int length = 9;

            if (!rowFormat.Paddings.IsDefault || rowFormat.HasValue(3))
            {
                this.nzz.WriteStartElement(ColumnCollection.Decrypt("", length), this.odc[ColumnCollection.Decrypt("", length)]);
                this.SerializerRowPaddings(rowFormat.Paddings);
                this.nzz.WriteEndElement();
            }
        }
        #endregion
    }
}
