/*
 * Keeps a font's glyph tables and builds cached glyph outlines. BuildGlyphPath first tries the
 * PathCache stored under key 0 of the static SharedCache. On a miss it takes the outline and
 * layout item at an index of a PathGroup, may shift the outline by the origin, and stores the
 * result under the character.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal class GlyphPathCache : IVector
{
    public const float DefaultFontSize = 8.0f;

	public Hashtable GlyphPaths = new Hashtable();
	public Hashtable Advances = new Hashtable();

	internal Hashtable Kernings = new Hashtable();
	internal Hashtable Widths = new Hashtable();
	internal float LineSpacing = -1;
	internal float Ascent = -1;
	public string FontFamily = "";
	public string FontName = "";

    internal readonly static IDictionary SharedCache = new Hashtable();

	public GlyphPathCache()
	{
	}

	// Accessors
	[System.Runtime.CompilerServices.SpecialName]
    public virtual string Label() 
	{
		return "";
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual float GetLineSpacing() 
	{
		return LineSpacing;
	}

	// Methods
	public virtual float GetExtent(int pathId, int renderingType) 
	{
		return 0;
	}

	public virtual float Get(int pathId, int renderingType) 
	{
		return 0;
	}

	public virtual IVector Scale(float resX)
	{
		return new GlyphPathCache();
	}

	public static PathCache.CachedPath BuildGlyphPath(GlyphPathCache font, char character, PathGroup paths, int index, PointF origin)
	{
		// A missing key makes the Hashtable return null; in that case nothing is looked up or
		// stored, and every call builds a new CachedPath.
		PathCache cache = (PathCache)SharedCache[0];
		PathCache.CachedPath cachedPath = null;
		if (cache != null)
		{
			// The cache key is only the character, so a later call for the same character returns
			// this entry whatever index or origin it passes.
			cachedPath = cache.GetPath(character);
		}
		if (cachedPath != null)
		{
			return cachedPath;
		}

		GraphicsPath path = paths.GetPath(index);
		LayoutItem item = paths.GetItem(index);
		if (item == null)
		{
			return null;
		}

		RectangleF bounds = item.Bounds();
		if (PageOutlineLayout.IsFlagSet())
		{
			Matrix matrix = new Matrix();
			matrix.Translate(-origin.X, -origin.Y);
			path.Transform(matrix);
			matrix.Dispose();
		}

		cachedPath = new PathCache.CachedPath(path, bounds);
		if (cache != null)
		{
			cache.SetPath(character, cachedPath);
		}
		return cachedPath;
	}
}
