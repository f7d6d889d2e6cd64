/*
 * Collects a table-properties object, a cell-format object and an untyped list of cells, then
 * turns them into PDF output in two ways. BuildLinks makes one NamedActionItem for each of the two
 * objects and one for each cell. Layout builds a single row container and passes that row to each
 * formatting source and cell in a fixed order. Both methods read the same three fields, so the
 * setters must be called before either method runs.
 */
#pragma warning disable 1591
using System;
using System.Collections;

internal class DocumentPartSet : PropertyBase
{
    private TableProperties primaryLink;

    [System.Runtime.CompilerServices.SpecialName]
    public TableProperties PrimaryLink()
    {
        return primaryLink;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPrimaryLink(TableProperties A_0)
    {
        primaryLink = A_0;
    }
    private CellFormat secondaryLink;

    [System.Runtime.CompilerServices.SpecialName]
    public CellFormat SecondaryLink()
    {
        return secondaryLink;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondaryLink(CellFormat A_0)
    {
        secondaryLink = A_0;
    }
    /// <summary>
    /// Every element must be a CellInfo, because BuildLinks and Layout cast each one; any other
    /// element throws InvalidCastException, and a null list set through SetChildItems throws
    /// NullReferenceException.
    /// </summary>
    private System.Collections.ArrayList childItems = new System.Collections.ArrayList();

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList ChildItems()
    {
        return childItems;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChildItems(System.Collections.ArrayList A_0)
    {
        childItems = A_0;
    }

    public ChildNode[] GetChildNodes()
    {
        // Always returns an empty array and ignores childItems.
        return new ChildNode[0];
    }

    public NamedActionItem[] BuildLinks()
    {
        // Entries go in this order: primary link, secondary link, then each child. Both links are
        // added even when null, so the result length is 2 + childItems.Count. For example, three
        // cells give five entries.
        System.Collections.ArrayList links = new System.Collections.ArrayList();
        int Index = 3;
        links.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("939CDA2E", Index), this.primaryLink));
        links.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("939CDA2E", Index), this.secondaryLink));

        foreach (CellInfo cell in this.childItems)
        {
            links.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("939CDA2E", Index), cell));
        }

        // Passing typeof(NamedActionItem) gives a typed array rather than object[], which makes
        // the cast valid.
        return (NamedActionItem[])links.ToArray(typeof(NamedActionItem));
    }

    internal void Layout(ElementContainer2 container, RenderContext context, AttributeNode attributes, CharacterStyle style)
    {
        int Index = 14;
        ElementContainer2 row = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("7BCADA1F", Index));
        // The row is registered with the container before any content is added to it.
        container.AddParser(ElementContainer2.Parser(row));

        // A height entry is added only when secondaryLink has a row height whose rule is Exact; a
        // null height or any other rule adds nothing.
        if ((this.secondaryLink != null) && (this.secondaryLink.GetRowHeight() != null) && (this.secondaryLink.GetRowHeight().akef() == LanvoDex.General.Paper.Word.Docx.WheightRuleType.Exact))
        {
            row.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("6099CB3D", Index), NumberFormatter.FormatDecimalWithSuffix(this.secondaryLink.GetRowHeight().akee().ygh())));
        }

        if (context.ubm() != null)
        {
            context.ubm().aofr(row, context);
        }

        if (style != null)
        {
            style.aofr(row, context);
        }

        if (this.primaryLink != null)
        {
            this.primaryLink.WriteContent(row);
        }

        if (this.secondaryLink != null)
        {
            this.secondaryLink.AddNamedActions(row);
        }

        // Cells are processed last, after the row-level settings, and each cell receives this set
        // as well as the row.
        foreach (CellInfo cell in this.childItems)
        {
            cell.apvb(row, context, attributes, this, style);
        }
    }
}
