/*
 * Paragraph block that, when attached to a container, copies its horizontal alignment onto the
 * target and inserts a left-margin spacer before the base Accept runs. Rendering wraps its
 * children in its own format on the writer.
 */
using System;

internal class ParagraphFormatter : Block
{
    internal override void Accept(Block target)
    {
        var leftMargin = default(float);
        // Only ContainerElement targets are accepted; any other target throws ArgumentException.
        if (!(target is ContainerElement))
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4));
        }
        if (GetFormat().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment))
        {
            target.GetFormat().SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment, GetFormat().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment));
        }
        if (GetFormat().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin))
        {
            leftMargin = (float)GetFormat().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin);
            // A zero left margin adds no spacer.
            if (leftMargin != 0f)
            {
                var spacer = new SpacedContainerNode(leftMargin, false);
                target.Accept(spacer);
            }
        }
        base.Accept(target);
    }
    internal override void Render(DocumentWriter writer)
    {
        // The push before the loop and the pop after it keep this format in effect only while the
        // children render.
        writer.PushFormat(GetFormat());
        foreach (Block child in this)
        {
            child.Render(writer);
        }
        writer.PopFormat();
    }
}
