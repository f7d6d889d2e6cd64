/*
 * Builds shapes from each element's byte data at a fixed 1000 by 1000 size and caches them by a
 * key hashed from that data. Each call returns a new wrapper around a copy, with a transform that
 * maps the 1000-unit frame onto the element's position and size. With fitToLimit set, a cached
 * shape whose measured extent reaches 32767 has its coordinates scaled down, and a matching
 * enlarging scale is put on its transform.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScaledShapeCache
{
    internal const float MaxCoordinate = 32767f;

    private readonly sprẇ resources;

    private readonly bool fitToLimit;

    private readonly Hashtable cache = new Hashtable();

    public ScaledShapeCache(sprẇ resources, bool fitToLimit)
    {
        this.resources = resources;
        this.fitToLimit = fitToLimit;
    }

    public bfm GetShape(bbl element, sprᬇ context)
    {
        int key = spr័.ᜀ(element.ᜉ(), (spr័)null);
        bfm cached;
        if (cache.ContainsKey(key))
        {
            cached = (bfm)cache[key];
        }
        else
        {
            byte[] data = element.ᜉ();
            SizeF size = new SizeF(1000f, 1000f);
            kv reader = kv.ᜀ(data, context);
            cached = reader.ᜁ(size, resources);
            if (fitToLimit)
            {
                FitToCoordinateLimit(cached);
            }
            // A null parse result is stored as well, so later calls with the same key return null
            // without parsing again.
            cache.Add(key, cached);
        }
        if (cached == null)
        {
            return null;
        }
        bfm copy = (bfm)cached.ᜅ();
        bfm result = new bfm();
        result.ᜁ(copy);
        RectangleF rectangleF = new RectangleF(0f, 0f, 1000f, 1000f);
        // When ᜄ() passes the check, the source frame becomes the rectangle it maps from the
        // 1000-unit square, and that rectangle is also set on the result.
        if (!spr័.ᜀ(element.ᜄ()))
        {
            rectangleF = element.ᜄ().ᜀ(rectangleF);
            result.ᜀ(sprᩐ.ᜂ(rectangleF));
        }
        result.ᜀ(new TransformMatrix2());
        result.ᜀ().ᜀ(element.ᜁ().X, element.ᜁ().Y, MatrixOrder.Prepend);
        result.ᜀ().ᜁ(element.ᜊ().Width / rectangleF.Width, element.ᜊ().Height / rectangleF.Height, MatrixOrder.Prepend);
        // Each step is prepended, so a point is first shifted by the frame's negative origin, then
        // scaled to the element's size, then moved to ᜁ(). For example, a 1000 by 1000 frame on a
        // 200 by 100 element scales by 0.2 and 0.1.
        result.ᜀ().ᜀ(0f - rectangleF.X, 0f - rectangleF.Y, MatrixOrder.Prepend);
        result.ᜀ(element.ᜃ());
        return result;
    }

    private static void FitToCoordinateLimit(bfm shape)
    {
        if (shape == null)
        {
            return;
        }
        float scale = GetFitScale(shape);
        if (scale >= 1f)
        {
            return;
        }
        sprὦ scaler = new sprὦ();
        scaler.ᜀ(true);
        scaler.ᜀ(shape, (double)scale);
        if (TransformMatrix2.ᜁ(shape.ᜀ(), (TransformMatrix2)null))
        {
            shape.ᜀ(new TransformMatrix2());
        }
        // The 1/scale factor puts back the size lost when the coordinates were shrunk.
        shape.ᜀ().ᜁ(1f / scale, 1f / scale, MatrixOrder.Prepend);
    }

    private static float GetFitScale(bfm shape)
    {
        ake measure = new ake();
        measure.ᜁ(shape);
        float extent = measure.ᜂ();
        if (extent < MaxCoordinate)
        {
            return 1f;
        }
        // Using 32766 keeps the fitted extent below the limit. For example, an extent of 65532
        // gives a scale of 0.5.
        return 32766f / extent;
    }
}
