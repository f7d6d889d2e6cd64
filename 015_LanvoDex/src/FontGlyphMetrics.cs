/*
 * Answers glyph metric and outline queries for one font program, taking advance, height, info and
 * outline from the main table's description. ResolveOutline picks a per-glyph table through the
 * font's selector and merges that table's outline with the main one. ComputeUnitsPerEm derives the
 * unit size from the outline scale and caches it under a lock.
 */
using System.Runtime.CompilerServices;

internal class FontGlyphMetrics : GlyphMetricsBase
{
	private uint unitsPerEm;

	private object syncRoot;

	public FontGlyphMetrics(FontProgram fontProgram)
	{
		syncRoot = new object();
		font = fontProgram;
	}

	[SpecialName]
	public override double Advance()
	{
		return Info().Advance;
	}

	[SpecialName]
	public override double Height()
	{
		return Info().Height;
	}

	[SpecialName]
	public override GlyphInfo Info()
	{
		return this.font.Table().Description().Info;
	}

	[SpecialName]
	public override GlyphOutline Outline()
	{
		if (this.font.Table().Description().Outline != null)
		{
			return this.font.Table().Description().Outline;
		}
		return NullObjects.EmptyOutline;
	}

	/// <summary>
	/// Entries that are not GlyphIndexEntry are cast to GlyphNameEntry and resolved by name, so any
	/// other entry type throws InvalidCastException.
	/// </summary>
	public GlyphOutline ResolveOutline(GlyphEntry entry)
	{
		int glyphIndex;
		if (entry is GlyphIndexEntry)
		{
			glyphIndex = ((GlyphIndexEntry)entry).Index();
		}
		else
		{
			glyphIndex = this.font.LookupGlyphIndex(((GlyphNameEntry)entry).Name());
		}

		FontTable result = this.font.Table();
		if (this.font.GlyphTables() != null && this.font.GlyphTables().Length != 0)
		{
			// The selector's index is used only when it falls inside the glyph table array;
			// otherwise the main table stays selected.
			byte tableIndex = this.font.Tables().Selector().GetTableIndex(glyphIndex);
			if (tableIndex < this.font.GlyphTables().Length)
			{
				result = this.font.GlyphTables()[(int)tableIndex];
			}
		}

		if (!ReferenceEquals(result, this.font.Table()) && result.Description().Outline != null)
		{
			if (this.font.Table().Description().Outline == null)
			{
				return result.Description().Outline;
			}
			return result.Description().Outline.Merge(this.font.Table().Description().Outline);
		}

		if (this.font.Table().Description().Outline == null)
		{
			return NullObjects.EmptyOutline;
		}
		return this.font.Table().Description().Outline;
	}

	[SpecialName]
	public override uint ComputeUnitsPerEm()
	{
		// Double-checked locking where zero means not computed yet; a scale of 1/2048 gives 2048,
		// and a computed result of 0 is not cached, so it is recomputed on later calls.
		if (this.unitsPerEm == 0u)
		{
			lock (this.syncRoot)
			{
				if (this.unitsPerEm == 0u)
				{
					unitsPerEm = (uint)(1.0 / Outline().Scale());
				}
			}
		}
		return unitsPerEm;
	}

	public override double MeasureAdvance(GlyphEntry entry)
	{
		double advance = base.MeasureAdvance(entry);
		// A zero base advance falls back to the width of the font's glyph run for the entry, and
		// stays 0 when no run exists.
		if (advance != 0.0)
		{
			return advance;
		}
		GlyphRun result = this.font.GetGlyphRun(entry);
		if (result == null)
		{
			return advance;
		}
		return result.Width();
	}

	public override int ComputeKeyHash(GlyphEntry entry)
	{
		GlyphIndexEntry t = entry as GlyphIndexEntry;
		if (t != null)
		{
			return t.Index().GetHashCode();
		}
		return entry.GetHashCode();
	}
}
