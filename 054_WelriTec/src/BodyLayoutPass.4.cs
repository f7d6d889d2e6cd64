/*
 * Finds a Section through the first entry of a layout node's iub() list and forwards bounds
 * requests to ComputeWrapRegion with fixed default arguments.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class BodyLayoutPass : LayoutBase2
{
    /// <summary>
    /// Returns null and leaves sectionSource unchanged when no case matches; in the holder case,
    /// sectionSource receives the ParagraphHolder itself rather than the returned Section.
    /// </summary>
    private Section FindSection(LayoutNode node, ref IHasIdentity sectionSource)
    {
        if (node.iua() is Document && node.iub().Count > 0 && node.iub().iuu(0).iua() is Section)
        {
            sectionSource = node.iub().iuu(0).iua();
            return node.iub().iuu(0).iua() as Section;
        }

        if (node.iua() is ParagraphHolder
            && ((ParagraphHolder)node.iua()).cqq() is Document
            && node.iub().Count > 0)
        {
            if (node.iub().iuu(0).iua() is ParagraphHolder
                && ((ParagraphHolder)node.iub().iuu(0).iua()).cqq() is Section)
            {
                sectionSource = node.iub().iuu(0).iua();
                return ((ParagraphHolder)node.iub().iuu(0).iua()).cqq() as Section;
            }

            if (node.iub().iuu(0).iua() is Section)
            {
                sectionSource = node.iub().iuu(0).iua();
                return node.iub().iuu(0).iua() as Section;
            }
        }

        return null;
    }

    internal RectangleF GetParagraphBounds(CellLayout cell, RectangleF bounds, RectangleF clipBounds, Paragraph paragraph, bool flag, float offset)
    {
        // The final ComputeWrapRegion argument is always 0f.
        return this.ComputeWrapRegion(cell, bounds, clipBounds, paragraph, flag, offset, 0f);
    }

    private RectangleF GetLineBounds(CellLayout cell, RectangleF bounds, RectangleF clipBounds, float offset)
    {
        // The caller's offset is not passed on: paragraph is null, flag false and offset 0f.
        return this.GetParagraphBounds(cell, bounds, clipBounds, null, false, 0f);
    }
}
