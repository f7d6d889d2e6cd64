/*
 * Runs PathSegment2.ofz over a glyph outline with a Renderer sized from the outline's bounding box
 * and optional horizontal and vertical scale factors. Transform shifts the outline by the offset,
 * measures and rounds the box, moves the outline to the origin, scales its points, calls ofz, and
 * then undoes each change in reverse order, so the outline ends where it started.
 */
using System.Runtime;


internal class PathTransformer : PathBase
{
    public PathTransformer()
    {
    }
    public int Transform(GlyphContext glyph, Context2 offset, int xScale, int yScale)
    {
        int result = 0;
        ExecutionPolicy box = new ExecutionPolicy();
        RenderState state = new RenderState();
        GlyphOutline outline = glyph.ugs;
        if (offset != null)
        {
            outline.aapc(offset.X, offset.Y);
        }

        outline.aapc(box);
        box.amwq = FixedMath.iya(box.amwq);
        box.amwr = FixedMath.iya(box.amwr);
        box.amws = FixedMath.ixz(box.amws);
        box.amwt = FixedMath.ixz(box.amwt);
        // Box edges are divided by 64 after rounding; for example, edges 128 and 640 give a width
        // of 8, and an xScale of 3 then makes it 24.
        uint width = (uint)(box.amws - box.amwq >> 6);
        uint height = (uint)(box.amwt - box.amwr >> 6);
        if ((glyph.ugt & 1u) != 0u)
        {
            glyph.ugt &= ~1u;
        }

        uint pitch = width;
        if (xScale != 0)
        {
            width = (uint)(width * xScale);
            pitch = FixedMath.ixz(width, 4u);
        }
        if (yScale != 0)
        {
            height *= (uint)yScale;
        }

        Renderer renderer = new Renderer();
        renderer.rfb = '\u0002';
        renderer.rfa = 256;
        renderer.rey = (int)width;
        renderer.rex = (int)height;
        renderer.rez = (int)pitch;
        // Bit 0 of ugt always ends up set here, whatever its earlier value.
        glyph.ugt |= 1u;
        outline.aapc(-box.amwq, -box.amwr);
        state.Owner = glyph.ugo;
        state.Parent = renderer;
        state.Value = outline;
        state.Depth = 1;
        state.Parent.rev = (int)(box.amwq >> 6);
        state.Parent.rew = (int)(box.amwr >> 6);

        if (xScale != 0)
        {
            for (int i = 0; i < outline.aaox; i++)
            {
                outline.aaoy[i].X *= xScale;
            }
        }
        if (yScale != 0)
        {
            for (int i = 0; i < outline.aaox; i++)
            {
                outline.aaoy[i].Y *= yScale;
            }
        }

        PathSegment2 segment = new PathSegment2();
        segment.odu = outline;
        result = segment.ofz(state);

        // Dividing by the same factor restores the multiplied coordinates exactly unless the
        // multiplication overflowed; scaling is undone before the box shift so the shift applies
        // to unscaled points.
        if (xScale != 0)
        {
            for (int i = 0; i < outline.aaox; i++)
            {
                outline.aaoy[i].X /= xScale;
            }
        }
        if (yScale != 0)
        {
            for (int i = 0; i < outline.aaox; i++)
            {
                outline.aaoy[i].Y /= yScale;
            }
        }

        outline.aapc(box.amwq, box.amwr);
        // The renderer is kept on the glyph only when ofz returns 0.
        if (result == 0)
        {
            glyph.ugp = renderer;
        }
        if (outline != null && offset != null)
        {
            outline.aapc(-offset.X, -offset.Y);
        }
        return result;
    }
}
