/*
 * Chart element that renders into a content stream and adds the renderer's output when a renderer
 * is attached. The frame is pushed on the context metrics for the whole call and popped in
 * finally, so the stack stays balanced even if rendering throws.
 */
using System.Drawing;

#pragma warning disable 1591


internal class RenderedChartElement : ChartElement
{
    private PageRenderer renderer;

    public PageRenderer Renderer()
    {
        return renderer;
    }

    public void Renderer(PageRenderer value)
    {
        renderer = value;
    }

    public override ContentElement Render(LayoutContext context)
    {
        context.Metrics().Push(Frame());

        try
        {
            LayoutInfo layoutInfo = CreateLayoutInfo(context);
            ContentStream stream = StreamFactory().Create(layoutInfo);
            if (Renderer() != null)
            {
                RectangleF frameBounds = Frame().GetBounds();
                // The default output area is the frame's size at the origin. A non-empty canvas
                // gives frame-relative bounds instead: a frame at (100,50) and a canvas at
                // (120,70,40,30) give (20,20,40,30).
                RectangleF outputBounds = new RectangleF(0f, 0f, frameBounds.Width, frameBounds.Height);
                RectangleF canvasBounds = Renderer().Canvas().GetBounds();
                if (!canvasBounds.IsEmpty)
                {
                    outputBounds = new RectangleF(canvasBounds.X - frameBounds.X, canvasBounds.Y - frameBounds.Y, canvasBounds.Width, canvasBounds.Height);
                }

                stream.Add(Renderer().CreateQuariRiaput(context, outputBounds, layoutInfo));
            }

            // Complete runs whether or not a renderer was attached, while the frame is still
            // pushed.
            Complete(context.Metrics(), stream);
            return stream;
        }
        finally
        {
            context.Metrics().Pop();
        }
    }
}
