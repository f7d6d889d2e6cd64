/*
 * Converts a table XML node into a Table appended to the body regions. It builds a border set and
 * a column layout, and pushes the layout's nested column width map onto the style context's merge
 * stack. When a list item is active, its formatting is copied onto the table. The node's table
 * settings and rows are converted while the current element is saved on a stack. The columns are
 * then laid out, and CurrentIndent is set from the table width when the parent is a List.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class BorderStyleParser : ConverterBase, IDisposable
{
    /// <summary>
    /// 正文区单元集合
    /// </summary>
    /// <summary>
    /// 表格
    /// </summary>
    /// <summary>
    /// Table属性集合
    /// </summary>
    private List<Dictionary<string, string>> AttributeScopes;
    /// <summary>
    /// Holds clones of the current element so each table's conversion restores it afterwards.
    /// </summary>
    private Stack<ElementContext> PendingElements;
    /// <summary>
    /// 表格宽度
    /// </summary>
    internal float CurrentIndent;
    /// <summary>
    /// -1 means no row is pending; any other value is the index of a row that is appended again
    /// once the table is converted.
    /// </summary>
    private int RowIndex = -1;
    /// <summary>
    /// Gates copying of highlight colour, left indent and alignment from the current element onto
    /// the new table.
    /// </summary>
    private bool HasListItem = false;
    /// <summary>
    /// 临时数据
    /// </summary>

    /// <summary>
    /// 转换表格模型
    /// </summary>
    private void ReadTableNode(XmlNode A_0)
    {
        BodyRegionCollection body;
        HorizontalAlignment horizontalAlignment;
        BorderSet style;
        ColumnLayout tmp;

        AttributeScopes = null;
        style = new BorderSet(null);
        tmp = new ColumnLayout();
        tmp.NestedColumnWidths = new Dictionary<int, ArrayList>();
        CurrentStyleContext.MergeStack.Push(tmp.NestedColumnWidths);
        currentTable = new Table(bodyRegions.Document, false);

        // When the last body item is already a table, a hidden paragraph is placed between it and
        // the new table.
        if (bodyRegions.Count > 0 && bodyRegions.LastItem.DocumentObjectType == DocumentObjectType.Table)
        {
            Paragraph paragraph = new Paragraph(bodyRegions.Document);
            paragraph.BreakCharacterFormat.Hidden = true;
            bodyRegions.Add(paragraph);
        }

        bodyRegions.Add(currentTable);
        currentTable.TableFormat.IsAutoResized = true;
        // Row conversion may replace bodyRegions, so the original collection is kept here and
        // restored afterwards.
        body = bodyRegions;

        if (HasListItem && CurrentElement != null)
        {
            currentTable.TableFormat.BackColor = CurrentElement.HighlightColor;
            currentTable.IndentFromLeft = CurrentElement.GetLeftIndent();
            horizontalAlignment = CurrentElement.GetAlignment();

            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    currentTable.TableFormat.HorizontalAlignment = RowAlignment.Center;
                    break;
                case HorizontalAlignment.Right:
                    currentTable.TableFormat.HorizontalAlignment = RowAlignment.Right;
                    break;
                default:
                    currentTable.TableFormat.HorizontalAlignment = RowAlignment.Left;
                    break;
            }
        }

        // Any changes made to the current element while converting cells are discarded when it is
        // popped.
        this.PendingElements.Push(this.GetCurrentElement().Clone());
        this.ApplyTableNode(A_0, tmp, style);
        this.ConvertTableRows(A_0, tmp, style);
        this.SetCurrentElement(this.PendingElements.Pop());

        bodyRegions = body;

        tmp.LayoutTable(bodyRegions.LastItem as Table, CurrentStyleContext.MergeStack);

        // A table under a List node records its width. Any other parent resets CurrentIndent to
        // zero.
        if (A_0.ParentNode.Name == "List")
        {
            CurrentIndent = currentTable.Width;
        }
        else
        {
            CurrentIndent = 0.0f;
        }

        if (RowIndex != -1)
        {
            currentTable.Rows.Add(currentTable.Rows[RowIndex]);
            RowIndex = -1;
        }

        // Cleared at both entry and exit so no scopes carry over between tables.
        AttributeScopes = null;
    }
}
