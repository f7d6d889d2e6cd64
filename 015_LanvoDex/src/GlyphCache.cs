/*
 * Stores glyph outlines by character and keeps its own count of the distinct characters added.
 * Glyph holds a path, that path's bounds taken once at construction, and a separate area rectangle
 * supplied by the caller.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GlyphCache
{
	public GlyphCache()
	{
		this.glyphs = new Hashtable();
	}

	public GlyphCache(int capacity)
	{
		this.glyphs = new Hashtable(capacity);
	}

	public virtual int GetCount()
	{
		// This value rises only when SetGlyph adds a new character, and Reset sets it back to
		// zero.
		return this.count;
	}

	public virtual Glyph GetGlyph(char character)
	{
		if (this.glyphs.ContainsKey(character))
		{
			return (Glyph)this.glyphs[character];
		}
		// An unknown character gives null, not an exception.
		return null;
	}

	public virtual Glyph SetGlyph(char character, Glyph glyph)
	{
		// A character already in the table is replaced; an unknown character is added and counted.
		if (this.glyphs.ContainsKey(character))
		{
			this.glyphs[character] = glyph;
		}
		else
		{
			this.glyphs.Add(character, glyph);
			this.count++;
		}
		return null;
	}

	public virtual void Reset()
	{
		// Reset puts new objects in place of the table and the History stack.
		this.glyphs = new Hashtable();
		this.count = 0;
		this.History = new Stack();
	}

	internal int count;

	internal Stack History = new Stack();

	internal Hashtable glyphs = new Hashtable();

	internal class Glyph
	{
		public Glyph(GraphicsPath path, RectangleF area)
		{
			this.path = path;
			// The bounds are captured once here, so later edits to the path do not change what
			// GetPathBounds returns.
			this.pathBounds = path.GetBounds();
			this.Area = area;
		}

		public virtual GraphicsPath GetPath()
		{
			return this.path;
		}

		public virtual RectangleF GetArea()
		{
			return this.Area;
		}

		public virtual RectangleF GetPathBounds()
		{
			return this.pathBounds;
		}

		internal GraphicsPath path;

		internal RectangleF pathBounds;

		internal RectangleF Area;
	}
}
