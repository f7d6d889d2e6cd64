/*
 * Stacks the child blocks vertically: each is opened as an item at its pixel width and the running
 * top offset, rendered, closed, registered, then followed by a 25-pixel gap.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class PageLayout2 : Block
{
    internal override void Render(LayoutWriter writer)
    {
        float top = 0f;
        float width = 0f;
        int formatKey = 19;
        int index = 0;

        // A Section2 writer continues numbering after its existing items: with 3 items the first
        // block gets index 3, otherwise 1.
        if (writer is Section2)
        {
            index = writer.GetItemCount() - 1;
        }

        writer.Open();
        foreach (Block block in this)
        {
            index++;
            width = unitConvertor.ConvertToPixels(float.Parse(block.GetFormat().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width).ToString()), PdfGraphicsUnit.Point);
            writer.OpenItem(width.ToString(PdfNamedAction.DecodeString("", formatKey)), top.ToString(PdfNamedAction.DecodeString("", formatKey)));
            block.Render(writer);
            writer.CloseItem();
            top += unitConvertor.ConvertToPixels(float.Parse(block.GetFormat().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height).ToString()), PdfGraphicsUnit.Point);
            // Registered with the offset of the block's bottom edge, before the gap is added.
            writer.RegisterItem(block, top, index);
            top += 25;
        }

        writer.Flush();
        writer.Close();
    }
    private PdfUnitConvertor unitConvertor = new PdfUnitConvertor();
}
