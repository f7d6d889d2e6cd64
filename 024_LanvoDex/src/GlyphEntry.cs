/*
 * Caches one drawing path per character in a hashtable, each wrapped with the path's bounds and an
 * area supplied by the caller. Depth counts the distinct characters stored, and Reset clears all
 * of this state.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

    internal class GlyphEntry
	{
		internal class GlyphData
		{
			internal RectangleF Area;
			internal RectangleF Bounds;
			internal GraphicsPath Path;

			[SpecialName]
			public virtual GraphicsPath GetPath()
			{
				return this.Path;
			}

			[SpecialName]
			public virtual RectangleF GetArea()
			{
				return this.Area;
			}

			[SpecialName]
			public virtual RectangleF GetBounds()
			{
				return this.Bounds;
			}

			public GlyphData(GraphicsPath path, RectangleF area)
			{
				this.Path = path;
				// Bounds is computed once from the path here, so later changes to the path do not
				// update it.
				this.Bounds = path.GetBounds();
				this.Area = area;
			}
		}

		internal int Depth;

		internal Stack SavedStates = new Stack();

		internal Hashtable Glyphs = new Hashtable();

		public GlyphEntry()
		{
			this.Glyphs = new Hashtable();
		}

		public GlyphEntry(int capacity)
		{
			this.Glyphs = new Hashtable(capacity);
		}

		public virtual int GetDepth()
		{
			return this.Depth;
		}

		/// <summary>
		/// A character with no entry yields null.
		/// </summary>
		public virtual GlyphEntry.GlyphData GetGlyph(char ch)
		{
			if (this.Glyphs.ContainsKey(ch))
			{
				return (GlyphEntry.GlyphData)this.Glyphs[ch];
			}
			return null;
		}

		/// <summary>
		/// Depth rises only when the character is new, so storing 'a' twice leaves the count at 1.
		/// </summary>
		public virtual GlyphEntry.GlyphData ReplaceGlyph(char ch, GlyphEntry.GlyphData glyph)
		{
			if (!this.Glyphs.ContainsKey(ch))
			{
				this.Depth++;
			}
			this.Glyphs[ch] = glyph;
			return null;
		}

		/// <summary>
		/// Replaces the table and stack with fresh ones and zeroes Depth, so the count again
		/// matches the empty table.
		/// </summary>
		public virtual void Reset()
		{
			this.Glyphs = new Hashtable();
			this.Depth = 0;
			this.SavedStates = new Stack();
		}
	}
