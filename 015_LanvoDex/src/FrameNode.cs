/*
 * Draws a rectangular frame node. The constructor fixes its bounds from the X, Y, Width and Height
 * format attributes. Drawing hands those bounds to the commands, lets every child draw, and then
 * calls Fill.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
/// <summary>
/// 用户绘制文档元素
/// </summary>
internal class FrameNode : LayoutNode2
{
    private RectangleF frameBounds;
    internal FrameNode(AttributeSet attributes)
        : base(attributes)
    {
        this.frameBounds = new RectangleF((float)attributes[FormatAttributeEnum.X], (float)attributes[FormatAttributeEnum.Y], (float)attributes[FormatAttributeEnum.Width], (float)attributes[FormatAttributeEnum.Height]);
    }

    internal override void __n5feceb66ffc86f38d952786c(IDrawingCommands commands)
    {
        commands.__n5feceb66ffc86f38d952786c(this.frameBounds);

        foreach (LayoutNode2 child in this)
        {
            child.__n5feceb66ffc86f38d952786c(commands);
        }
        // Fill comes after the loop, so every child's drawing calls have already been issued when
        // it runs.
        commands.Fill();
    }
}
