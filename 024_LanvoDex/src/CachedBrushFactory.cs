/*
 * Renders each distinct pattern once into a 1000×1000 ShapeGroup2 and caches it in a Hashtable by
 * an int key. Each BuildBrush call takes the cached group through ᜆ() and wraps the result in a
 * new group that carries the pattern's clip, placement transform and ᜃ() value. When
 * normalizeScale is set, new content whose BoundsCalculator extent reaches 32767 goes through
 * NormalizeScale before it is cached.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CachedBrushFactory
{
    /// <summary>
    /// Same value as the 32767 threshold written as a literal in ComputeScale.
    /// </summary>
    internal const float MaxDimension = 32767.0f;

    private readonly LayoutArgs layoutArgs;

    private readonly bool normalizeScale;

    private readonly Hashtable cache = new Hashtable();

    public CachedBrushFactory(LayoutArgs args, bool normalize)
    {
        layoutArgs = args;
        normalizeScale = normalize;
    }

    public ShapeGroup2 BuildBrush(sprὐ pattern, PageTextState state)
    {
        // The key comes only from pattern.ᜊ(). The state is not part of it, so a later call with
        // the same bytes reuses content rendered under the first call's state.
        int key = sprᤥ.ᜀ(pattern.ᜊ(), null);
        if (!cache.ContainsKey(key))
        {
            byte[] data = pattern.ᜊ();
            SizeF sizeF = new SizeF(1000.0f, 1000.0f);
            spr᤺ renderer = spr᤺.ᜀ(data, state);
            ShapeGroup2 content = renderer.ᜁ(sizeF, layoutArgs);
            if (normalizeScale)
            {
                NormalizeScale(content);
            }
            // A null render result is cached as well, so later calls with the same key return null
            // without rendering again.
            cache.Add(key, content);
        }
        ShapeGroup2 cached = (ShapeGroup2)cache[key];
        if (cached == null)
        {
            return null;
        }
        cached = (ShapeGroup2)cached.ᜆ();
        ShapeGroup2 group = new ShapeGroup2();
        group.ᜁ((ContentElement)cached);
        RectangleF bounds = new RectangleF(0f, 0f, 1000f, 1000f);
        if (!sprᤥ.ᜀ(pattern.ᜄ()))
        {
            bounds = pattern.ᜄ().ᜀ(bounds);
            group.ᜀ(PdfPath2.ᜂ(bounds));
        }
        // With Prepend order, the step added last acts first on points. A point is shifted by the
        // negative bounds origin, then scaled by pattern size over bounds size, then moved to
        // pattern.ᜁ(). For example, 50×20 over 1000×1000 gives scale factors 0.05 and 0.02.
        group.ᜀ(new TransformMatrix3());
        TransformMatrix3 transform = group.ᜀ();
        PointF pointF = pattern.ᜁ();
        float x = pointF.X;
        pointF = pattern.ᜁ();
        transform.ᜀ(x, pointF.Y, MatrixOrder.Prepend);
        TransformMatrix3 scaleTransform = group.ᜀ();
        SizeF sizeF2 = pattern.ᜋ();
        float x2 = sizeF2.Width / bounds.Width;
        sizeF2 = pattern.ᜋ();
        scaleTransform.ᜁ(x2, sizeF2.Height / bounds.Height, MatrixOrder.Prepend);
        group.ᜀ().ᜀ(-bounds.X, -bounds.Y, MatrixOrder.Prepend);
        group.ᜀ(pattern.ᜃ());
        return group;
    }

    private static void NormalizeScale(ShapeGroup2 group)
    {
        if (group == null)
        {
            return;
        }
        float factor = ComputeScale(group);
        if (factor >= 1f)
        {
            return;
        }
        ClipCommand clip = new ClipCommand();
        clip.ᜀ(true);
        clip.ᜀ(group, factor);
        if (TransformMatrix3.ᜁ(group.ᜀ(), (TransformMatrix3)null))
        {
            group.ᜀ(new TransformMatrix3());
        }
        group.ᜀ().ᜁ(1f / factor, 1f / factor, MatrixOrder.Prepend);
    }

    private static float ComputeScale(ShapeGroup2 group)
    {
        BoundsCalculator calculator = new BoundsCalculator();
        calculator.ᜁ(group);
        float num = calculator.ᜂ();
        if (num < 32767f)
        {
            return 1f;
        }
        // An extent of 65532 gives 32766/65532 = 0.5, and NormalizeScale then prepends a scale of
        // 1/0.5 = 2.
        return 32766f / num;
    }
}
