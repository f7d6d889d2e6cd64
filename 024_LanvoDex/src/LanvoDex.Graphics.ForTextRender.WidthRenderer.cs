/// <summary>
/// Walks its child items and drives a visitor through them. It begins a list, then for each item
/// passes its pixel width and running vertical offset, lets the item write its own content, and
/// sends a notification after it. Finally it ends the list and flushes it.
/// </summary>
internal class WidthRenderer : ListItemBase {
    internal override void Accept(IBlockVisitor visitor) {
        int key = 0;
        float offset = 0f;
        float width = 0f;
        int index = 0;
        if (visitor is PdfTextElement) {
            // For a PdfTextElement visitor, numbering continues from its item count: with 3 items,
            // index starts at 2 and the first child is reported as 3.
            index = visitor.GetItemCount() - 1;
        }
        visitor.BeginList();
        foreach (ListItemBase item in this) {
            index++;
            // The Width attribute is read as text and parsed with float.Parse under the current
            // culture, then converted from points to pixels.
            width = unitConverter.ConvertToPixels(float.Parse(item.GetFormat().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width).ToString()), LanvoDex.Graphics.PdfGraphicsUnit.Point);
            visitor.BeginItem(width.ToString(LanvoDex.Actions.PdfNamedAction.b("", key)), offset.ToString(LanvoDex.Actions.PdfNamedAction.b("", key)));
            item.Accept(visitor);
            visitor.EndItemContent();
            offset += unitConverter.ConvertToPixels(float.Parse(item.GetFormat().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height).ToString()), LanvoDex.Graphics.PdfGraphicsUnit.Point);
            // AfterItem gets the offset after the item's height is added but before the 25 gap.
            // With pixel heights 40 and 60, the items start at 0 and 65, and AfterItem receives
            // 40, then 125.
            visitor.AfterItem(item, offset, index);
            offset += 25f;
        }
        visitor.EndList();
        visitor.Flush();
    }
    private LanvoDex.Graphics.PdfUnitConvertor unitConverter = new LanvoDex.Graphics.PdfUnitConvertor();
    public WidthRenderer() {
    }
}
