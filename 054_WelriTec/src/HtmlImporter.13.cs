/*
 * Converts an HTML table node into a document Table appended to the current body regions. It
 * pushes a fresh per-level width map onto the current span's width stack and adds the table. A
 * pending element's colour, indent and alignment are applied to it. ApplyTableNode and
 * ConvertTableBody then share one cell context and border set. Element state and the body region
 * collection are restored before nested tables are laid out.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using System.Xml;
using WelriTec.Documents;
using System.Collections;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
    // Methods
    private void ImportTable(XmlNode A_0)
    {
        BodyRegionCollection collection;
        HorizontalAlignment alignment;
        HtmlImporter.BorderProperties borders;
        HtmlImporter.CellContext cellContext;
        Paragraph paragraph;
        this.StyleAttributeStack = null;
        borders = new HtmlImporter.BorderProperties(null);
        cellContext = new HtmlImporter.CellContext();
        cellContext.SetWidthsByLevel(new Dictionary<int, ArrayList>());
        this.CurrentSpan.WidthStack().Push(cellContext.WidthsByLevel());
        this.currentTable = new Table(this.BodyRegions.Document, false);
        // A hidden paragraph goes between consecutive tables, so two tables never sit directly
        // next to each other.
        if (this.BodyRegions.Count > 0 && this.BodyRegions.LastItem.DocumentObjectType == DocumentObjectType.Table)
        {
            paragraph = new Paragraph(this.BodyRegions.Document);
            paragraph.BreakCharacterFormat.Hidden = true;
            this.BodyRegions.Add(paragraph);
        }
        this.BodyRegions.Add(this.currentTable);
        this.currentTable.TableFormat.IsAutoResized = true;
        // Kept so BodyRegions can be reset after the body is converted.
        collection = this.BodyRegions;
        if (this.HasPendingText && this.PendingElement != null)
        {
            this.currentTable.TableFormat.BackColor = this.PendingElement.BackColor();
            this.currentTable.IndentFromLeft = this.PendingElement.GetSpacing();
            alignment = this.PendingElement.GetAlignment();
            switch (alignment)
            {
                case HorizontalAlignment.Center:
                    this.currentTable.TableFormat.HorizontalAlignment = RowAlignment.Center;
                    break;

                case HorizontalAlignment.Right:
                    this.currentTable.TableFormat.HorizontalAlignment = RowAlignment.Right;
                    break;

                // Any alignment other than Center or Right gives a left-aligned table.
                default:
                    this.currentTable.TableFormat.HorizontalAlignment = RowAlignment.Left;
                    break;
            }
        }
        // A copy is saved so formatting set while converting cells does not carry past the table.
        this.SavedElements.Push(this.GetCurrentElement().Duplicate());
        this.ApplyTableNode(A_0, cellContext, borders);
        this.ConvertTableBody(A_0, cellContext, borders);
        this.SetCurrentElement(this.SavedElements.Pop());
        this.BodyRegions = collection;
        cellContext.LayoutNestedTables((this.BodyRegions.LastItem as Table), this.CurrentSpan.WidthStack());
        // The width is kept only under a parent named spr673.ts; otherwise it is zero.
        if (A_0.ParentNode.Name == spr673.ts)
        {
            this.LastTableWidth = this.currentTable.Width;
        }
        else
        {
            this.LastTableWidth = 0;
        }
        // -1 means no row is marked. Otherwise that row is passed to Rows.Add and the mark is
        // cleared.
        if (this.TableIndex != -1)
        {
            this.currentTable.Rows.Add(this.currentTable.Rows[this.TableIndex]);
            this.TableIndex = -1;
        }
        this.StyleAttributeStack = null;
    }
}
