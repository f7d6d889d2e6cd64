/*
 * Keeps per-font lookup tables and metrics, with virtual members that return fixed defaults: a new
 * empty cache, zero advance and kerning, the stored ascent and an empty family name. BuildGlyph
 * gets a glyph store from entry 0 of the static SharedCache and asks it for the character first.
 * On a miss it builds the glyph from the layout item's raw path and segment bounds, then hands the
 * result back to the store. When SharedCache has no entry 0, the store is null and a glyph is
 * rebuilt on every call.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GlyphCache : CacheBase
{
	public virtual CacheBase CloneScaled(float scale)
	{
		return new GlyphCache();
	}

	public virtual float MeasureAdvance(int first, int second)
	{
		return 0f;
	}

	public virtual float GetKerning(int first, int second)
	{
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual float GetAscent()
	{
		return this.Ascent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string FamilyName()
	{
		return "";
	}

	public static GlyphStore.Glyph BuildGlyph(GlyphCache cache, char character, SegmentPathLayout layout, int index, PointF origin)
	{
		GlyphStore glyphStore = (GlyphStore)GlyphCache.SharedCache[0];
		GlyphStore.Glyph glyph = null;
		GraphicsPath graphicsPath;
		GlyphMetrics2 glyphMetrics;
		RectangleF rectangleF;
		if (glyphStore != null)
		{
			glyph = glyphStore.__n5feceb66ffc86f38d952786c(character);
		}
		if (glyph == null)
		{
			// Returns null without building anything when the layout has no segment for this
			// index.
			graphicsPath = layout.GetItemRawPath(index);
			glyphMetrics = layout.GetItemSegment(index);
			if (glyphMetrics != null)
			{
				rectangleF = glyphMetrics.__n8527a891e224136950ff32ca();
				// Moves the path so that origin becomes (0,0). For example, origin (10,20) turns a
				// point at (12,25) into (2,5). The Matrix wraps a GDI+ resource, so it is disposed
				// right after use.
				if (Platform2.amab())
				{
					Matrix matrix = new Matrix();
					matrix.Translate(-origin.X, -origin.Y);
					graphicsPath.Transform(matrix);
					matrix.Dispose();
				}
				glyph = new GlyphStore.Glyph(graphicsPath, rectangleF);
				if (glyphStore != null)
				{
					// The two-argument overload receives the new glyph, so the next call for this
					// character can find it in the store.
					glyphStore.__n5feceb66ffc86f38d952786c(character, glyph);
				}
			}
		}
		return glyph;
	}

	static GlyphCache()
	{
		GlyphCache.SharedCache = new Hashtable();
	}

	public Hashtable ByCharacter = new Hashtable();

	public Hashtable ByIndex = new Hashtable();

	internal Hashtable Outlines = new Hashtable();

	internal Hashtable Metrics = new Hashtable();

	public const float DefaultFontSize = 8f;

	internal float Ascent = -1f;

	internal static readonly IDictionary SharedCache;

	internal float Descent = -1f;

	public string FontFamily = "";

	public string FontStyle = "";
}
