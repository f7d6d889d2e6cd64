/*
 * Holds per-layout tables and metrics and builds glyph outline entries in the static
 * BuildGlyphPath. That method asks a GlyphPathCache stored under key 0 in GlyphTable for the
 * glyph; on a miss it takes the clip path and geometry for the segment index from the
 * SegmentPathCache, wraps them in a GlyphEntry and stores it under the glyph.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextLayout : IFloatProvider
{
    public const float DefaultSpacing = 8f;

    internal static readonly IDictionary GlyphTable;

    public Hashtable Properties = new Hashtable();

    public Hashtable Attributes = new Hashtable();

    internal Hashtable Cache = new Hashtable();

    internal Hashtable Listeners = new Hashtable();

    internal float LineAscent = -1f;

    internal float LineDescent = -1f;

    public string Title = "";

    public string Description = "";

    public TextLayout()
    {
    }

    public virtual IFloatProvider WithScale(float scale)
    {
        return new TextLayout();
    }

    public virtual string GetLabel()
    {
        return "";
    }

    public virtual float GetLineAscent()
    {
        return LineAscent;
    }

    public virtual float GetKerning(int first, int second)
    {
        return 0f;
    }

    public virtual float MeasureAdvance(int first, int second)
    {
        return 0f;
    }

    public static GlyphPathCache.GlyphEntry BuildGlyphPath(TextLayout layout, char glyph, SegmentPathCache segments, int index, PointF origin)
    {
        // A missing key gives null from the Hashtable and the cast keeps it null, so lookup and
        // store are skipped and a new entry is built on each call.
        GlyphPathCache cache = (GlyphPathCache)GlyphTable[0];
        GlyphPathCache.GlyphEntry entry = null;
        if (cache != null)
        {
            entry = cache.__n5feceb66ffc86f38d952786c(glyph);
        }
        if (entry == null)
        {
            GraphicsPath path = segments.GetSegmentClip(index);
            PaddedBox box = segments.BuildSegmentGeometry(index);
            // When the segment has no geometry the method returns null and caches nothing.
            if (box != null)
            {
                RectangleF bounds = box.Bounds();
                if (TextOutlineLayout.IsLegacyMode())
                {
                    Matrix matrix = new Matrix();
                    // Moves the path in place so the origin becomes (0, 0): with origin (5, 3), a
                    // point at (12, 10) ends up at (7, 7).
                    matrix.Translate(-origin.X, -origin.Y);
                    path.Transform(matrix);
                    matrix.Dispose();
                }
                entry = new GlyphPathCache.GlyphEntry(path, bounds);
                if (cache != null)
                {
                    // Entries are keyed by glyph alone, so a later call for the same glyph gets
                    // this entry whatever index or origin it passes.
                    cache.__n5feceb66ffc86f38d952786c(glyph, entry);
                }
            }
        }
        return entry;
    }

    static TextLayout()
    {
        GlyphTable = new Hashtable();
    }
}
