/*
 * Renders a frame by fetching a scene node for a per-context cache key and, when a Canvas surface
 * is set, attaching that surface's output for a rectangle measured from this layer's own bounds.
 */
using System.Drawing;

internal class CanvasRenderer : LayerBase
{
    public Surface Canvas
    {
        get
        {
            return aqnk;
        }
        set
        {
            aqnk = value;
        }
    }

    public override Shape RenderFrame(RenderContext context)
    {
        CacheKey cacheKey;
        SceneNode node;
        System.Drawing.RectangleF bounds;
        System.Drawing.RectangleF rect;
        System.Drawing.RectangleF clip;
        Shape result;
        // This call is paired with nnu in the finally block, so the pair runs even if rendering
        // throws.
        context.zdf().nnt(igx());
        try
        {
            cacheKey = __n19581e27de7ced00ff1ce50b(context);
            node = thp().thk((PageKey)cacheKey);
            if ((Canvas != null))
            {
                bounds = igx().akvm();
                // By default the rectangle covers the layer's full size from the origin, dropping
                // the layer's offset.
                rect = new System.Drawing.RectangleF(0, 0, bounds.Width, bounds.Height);
                clip = Canvas.aqmb().akvm();
                if ((clip.IsEmpty == false))
                {
                    // A non-empty canvas clip is shifted into layer-local coordinates; bounds at
                    // (10,20) with clip (15,25,30,40) give (5,5,30,40).
                    rect = new System.Drawing.RectangleF(clip.X - bounds.X, clip.Y - bounds.Y, clip.Width, clip.Height);
                }
                node.icy(Canvas.aqmb(context, rect, cacheKey));
            }
            thq(context.zdf(), node);
            result = node;
        }
        finally
        {
            context.zdf().nnu();
        }
        return result;
    }
}
