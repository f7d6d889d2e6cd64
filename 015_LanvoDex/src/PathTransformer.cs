using System;

internal class PathTransformer : FontTables2
{        
    public PathTransformer() : base()
    {
    }

    public int Transform(RenderState state, Accumulator2D origin, int scaleX, int scaleY)
    {
        int result = 0;
        BoundingBox2 bounds = new BoundingBox2();
        ParseContext context = new ParseContext();
        GlyphContour contour = state.textState;
        if (origin != null)
        {
            contour.Translate(origin.X, origin.Y);
        }
        contour.ComputeBounds(bounds);
        bounds.MinX = FixedMath.FloorTo64(bounds.MinX);
        bounds.MinY = FixedMath.FloorTo64(bounds.MinY);
        bounds.MaxX = FixedMath.CeilingTo64(bounds.MaxX);
        bounds.MaxY = FixedMath.CeilingTo64(bounds.MaxY);
        uint width = (uint)(bounds.MaxX - bounds.MinX >> 6);
        uint rows = (uint)(bounds.MaxY - bounds.MinY >> 6);
        if ((state.flags & 1u) != 0u)
        {
            state.flags &= ~1u;
        }
        uint pitch = width;
        if (scaleX != 0)
        {
            width = (uint)((long)width * scaleX);
            pitch = FixedMath.AlignUp(width, 4u);
        }
        if (scaleY != 0)
        {
            rows *= (uint)scaleY;
        }
        ParseState bitmap = new ParseState();
        bitmap.mode = '\u0002';
        bitmap.tag = 256;
        bitmap.level = (int)width;
        bitmap.depth = (int)rows;
        bitmap.count = (int)pitch;
        state.flags |= 1u;
        contour.Translate(-bounds.MinX, -bounds.MinY);
        context.Owner = state.font;
        context.Document = bitmap;
        context.Payload = contour;
        context.Flags = 1;
        context.Document.start = (int)(bounds.MinX >> 6);
        context.Document.end = (int)(bounds.MinY >> 6);
        if (scaleX != 0)
        {
            for (int i = 0; i < contour.pointCount; i++)
            {
                contour.points[i].X *= scaleX;
            }
        }
        if (scaleY != 0)
        {
            for (int i = 0; i < contour.pointCount; i++)
            {
                contour.points[i].Y *= scaleY;
            }
        }
        Rasterizer rasterizer = new Rasterizer();
        rasterizer.Outline = contour;
        result = rasterizer.Render(context);
        if (scaleX != 0)
        {
            for (int i = 0; i < contour.pointCount; i++)
            {
                contour.points[i].X /= scaleX;
            }
        }
        if (scaleY != 0)
        {
            for (int i = 0; i < contour.pointCount; i++)
            {
                contour.points[i].Y /= scaleY;
            }
        }
        contour.Translate(bounds.MinX, bounds.MinY);
        if (result == 0)
        {
            state.graphicsState = bitmap;
        }
        if (contour != null && origin != null)
        {
            contour.Translate(-origin.X, -origin.Y);
        }
        return result;
    }
}
