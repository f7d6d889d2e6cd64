/*
 * Holds one conditional part of a table style: a ConditionalFormattingCode plus separate
 * paragraph, table, row and cell format containers, each created for the document and owned by
 * this style. Cloning rebuilds all four containers from the originals, and Close releases them
 * after the base style.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.TableStyles;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Visitor;
using WelriTec.Fields;
using Type = System.Type;

internal partial class ConditionalTableStyle : Style, IStyle
{
    internal ParagraphFormat ParagraphProperties
    {
        get
        {
            return paragraphFormat;
        }
    }

    internal TableStyleTableFormat TableProperties
    {
        get
        {
            return tableFormat;
        }
    }

    internal TableStyleRowFormat RowProperties
    {
        get
        {
            return rowFormat;
        }
    }

    internal TableStyleCellFormat CellProperties
    {
        get
        {
            return cellFormat;
        }
    }

    internal ConditionalFormattingCode ConditionCode
    {
        get
        {
            return conditionCode;
        }
    }

    /// <summary>
    /// Always reports TableStyle, whatever the condition code.
    /// </summary>
    public override StyleType StyleType
    {
        get
        {
            return StyleType.TableStyle;
        }
    }

    internal ConditionalTableStyle(ConditionalFormattingCode code, IDocument doc)
        : base((Document)doc)
    {
        // Each container gets SetOwner(this) right after creation, so all four report this style
        // as their owner from the start.
        conditionCode = code;
        paragraphFormat = new ParagraphFormat(Document);
        paragraphFormat.SetOwner(this);
        tableFormat = new TableStyleTableFormat(Document);
        tableFormat.SetOwner(this);
        rowFormat = new TableStyleRowFormat(Document);
        rowFormat.SetOwner(this);
        cellFormat = new TableStyleCellFormat(Document);
        cellFormat.SetOwner(this);
    }

    public override IStyle Clone()
    {
        return (ConditionalTableStyle)CloneImpl();
    }

    /// <summary>
    /// Routes IStyle callers to the public Clone, so both paths return a ConditionalTableStyle.
    /// </summary>
    IStyle IStyle.Clone()
    {
        return Clone();
    }

    protected override object CloneImpl()
    {
        // The base clone supplies the copy; each container field is then replaced by a new
        // container that imports the original's values and is owned by the copy, so the copy and
        // the original never share a format container.
        ConditionalTableStyle copy = (ConditionalTableStyle)base.CloneImpl();

        copy.paragraphFormat = new ParagraphFormat(Document);
        copy.paragraphFormat.ImportContainer(ParagraphProperties);
        copy.paragraphFormat.SetOwner(copy);

        copy.tableFormat = new TableStyleTableFormat(Document);
        copy.tableFormat.ImportContainer(TableProperties);
        copy.tableFormat.SetOwner(copy);

        copy.rowFormat = new TableStyleRowFormat(Document);
        copy.rowFormat.ImportContainer(RowProperties);
        copy.rowFormat.SetOwner(copy);

        copy.cellFormat = new TableStyleCellFormat(Document);
        copy.cellFormat.ImportContainer(CellProperties);
        copy.cellFormat.SetOwner(copy);

        return copy;
    }

    internal override void Close()
    {
        // Base state is closed first; each container is then closed and nulled, and the null
        // checks skip any container already released.
        base.Close();

        if (paragraphFormat != null)
        {
            paragraphFormat.Close();
            paragraphFormat = null;
        }

        if (tableFormat != null)
        {
            tableFormat.Close();
            tableFormat = null;
        }

        if (rowFormat != null)
        {
            rowFormat.Close();
            rowFormat = null;
        }

        if (cellFormat != null)
        {
            cellFormat.Close();
            cellFormat = null;
        }
    }
}
