/*
 * Spacer node that, when drawn, passes its size, the result of hjn() and its flag to the commands,
 * draws each child in order, and ends with Discard.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class SpacerNode : LayoutNode2
{
    private readonly float size;
    private readonly bool flag;
    internal SpacerNode(float size, bool flag)
    {
        this.size = size;
        this.flag = flag;
    }

    internal override void __n5feceb66ffc86f38d952786c(IDrawingCommands commands)
    {
        commands.__n5feceb66ffc86f38d952786c(this.size, this.hjn(), this.flag);
        foreach (LayoutNode2 child in this)
        {
            child.__n5feceb66ffc86f38d952786c(commands);
        }
        commands.Discard();
    }
}
