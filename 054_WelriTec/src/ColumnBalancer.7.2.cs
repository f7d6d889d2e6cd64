/*
 * Lays out htm's current item: when it is a Section with ReLayout set, or a slice whose parent is
 * one, eie.skf gets a zero-size rectangle at htm.sli()'s location. htm is then added to eie.slk()
 * before the object is laid out and the frame arranged. NeedsTextBoxLayout returns false only for
 * non-inline text-box tables.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class ColumnBalancer : LayoutBase
{
    private void LayoutSelection(LayoutBase A_0)
    {
        if (htm.skh() is Section && ((Section)htm.skh()).ReLayout)
        {
            eie.skf(new RectangleF(htm.sli().Location, new SizeF(0, 0)));
        }
        else if (htm.skh() is LayoutSlice)
        {
            LayoutSlice slice = (LayoutSlice)htm.skh();
            if (slice.Parent is Section && ((Section)slice.Parent).ReLayout)
            {
                eie.skf(new RectangleF(htm.sli().Location, new SizeF(0, 0)));
            }
        }
        eie.slk().Add(htm);
        if (htm.skh() is Break)
        {
            Break pageBreak = htm.skh() as Break;
            // Only a page break whose owner paragraph is in a table cell sets htm.skb(true); other
            // break types leave it unchanged.
            if (pageBreak.BreakType == BreakType.PageBreak
                && pageBreak.OwnerParagraph != null
                && pageBreak.OwnerParagraph.IsInCell)
            {
                htm.skb(true);
            }
        }
        eie.skb(htm.skr());
        LayoutCurrentObject();
        ArrangeFrame(A_0);
    }

    private Boolean NeedsTextBoxLayout()
    {
        Table t = htm.skh() as Table;
        if (t != null)
        {
            if (t.IsTextBox)
            {
                TextBoxFormat fmt = t.TextBoxFormat;
                // Non-table items and inline text boxes fall through to true.
                if (fmt.TextWrappingStyle != TextWrappingStyle.Inline)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
