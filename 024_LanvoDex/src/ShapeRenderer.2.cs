/*
 * Renders a shape as a group element. When a plot area is set, it is drawn inside the group before
 * the shape's children. Render pushes the source onto the context's state stack and pops it in a
 * finally block, so the stack stays balanced if rendering throws. ShouldScale compares the
 * source's preset name with a decoded string.
 */
using LanvoDex.Actions;
using System.Drawing;

internal partial class ShapeRenderer : ShapeRendererBase
{
    public PlotArea GetContent()
    {
        return this.content;
    }

    public void SetContent(PlotArea value)
    {
        this.content = value;
    }

    public override TreeNode Render(RenderContext2 context)
    {
        context.GetStateStack().Push(this.GetSource());
        try
        {
            ChartLayoutOptions2 layout = this.CreateRenderResult(context);
            LayoutElement2 group = this.get_Source().CreateGroup(layout);
            if (this.GetContent() != null)
            {
                RectangleF sourceBounds = this.GetSource().GetBounds();
                RectangleF area = new RectangleF(0f, 0f, sourceBounds.Width, sourceBounds.Height);
                RectangleF frameBounds = this.GetContent().GetFrame().GetBounds();
                // A non-empty frame is placed relative to the source's origin. For example, a
                // source at (100, 50) with a frame at (120, 60) gives an area at (20, 10).
                // Otherwise the whole source size is used, starting at the origin.
                if (!frameBounds.IsEmpty)
                {
                    area = new RectangleF(frameBounds.X - sourceBounds.X, frameBounds.Y - sourceBounds.Y, frameBounds.Width, frameBounds.Height);
                }
                group.Add3(this.GetContent().RenderArea(context, area, layout, true));
            }
            this.RenderChildren(context.GetStateStack(), group);
            return this.GetNodeFactory().CreateNode(group, context.GetOptions());
        }
        finally
        {
            context.GetStateStack().Pop();
        }
    }

    protected override bool ShouldScale()
    {
        int key = 17;
        return this.get_Source().GetPresetName() == PdfNamedAction.DecodeString("", key);
    }
}
