/*
 * Reads font metrics from a FontCore. Bounds, coordinates and the default matrix come from the
 * fallback glyph's primary table, and ResolveMatrix picks a per-glyph table through the
 * character-table selector and combines its matrix with the fallback's. It also caches an inverse
 * scale under a lock, falls back to glyph width when the base value is zero, and hashes glyph
 * indices by their index value.
 */
using System;

internal class ValueResolver : SettingsBase
{
	public ValueResolver(FontCore font)
	{
		this.syncRoot = new object();
		this.font = font;
	}

	public override double GetCoordinateX()
	{
		// Takes the fourth and second components of the fallback bounds as the X and Y
		// coordinates.
		return this.GetQuad().Fourth;
	}

	public override double GetCoordinateY()
	{
		return this.GetQuad().Second;
	}

	public override Quad GetQuad()
	{
		return this.font.FallbackGlyph().PrimaryTable().Bounds;
	}

	public override TransformMatrix GetMatrix()
	{
		if (this.font.FallbackGlyph().PrimaryTable().Matrix != null)
		{
			return this.font.FallbackGlyph().PrimaryTable().Matrix;
		}
		return FilterOptions.DefaultMatrix;
	}

	/// <summary>
	/// Any argument other than GlyphIndex2 is cast to GlyphName, so another type throws
	/// InvalidCastException.
	/// </summary>
	public TransformMatrix ResolveMatrix(ComparableValue A_0)
	{
		int index;
		if (A_0 is GlyphIndex2)
		{
			index = ((GlyphIndex2)A_0).Index();
		}
		else
		{
			index = this.font.GetGlyphIndex(((GlyphName)A_0).Name());
		}
		FontTableSet tableSet = this.font.FallbackGlyph();
		if (this.font.Glyphs() != null && this.font.Glyphs().Length != 0)
		{
			byte b = this.font.CharTable().Selector().FontIndex(index);
			// A selector index that is past the end of the glyph array keeps the fallback table.
			if ((int)b < this.font.Glyphs().Length)
			{
				tableSet = this.font.Glyphs()[(int)b];
			}
		}
		if (tableSet != this.font.FallbackGlyph() && tableSet.PrimaryTable().Matrix != null)
		{
			if (this.font.FallbackGlyph().PrimaryTable().Matrix == null)
			{
				return tableSet.PrimaryTable().Matrix;
			}
			// The per-glyph matrix is multiplied by the fallback matrix when both exist. Otherwise
			// the first non-null of the two is used, then the default matrix.
			return tableSet.PrimaryTable().Matrix.Multiply(this.font.FallbackGlyph().PrimaryTable().Matrix);
		}
		if (this.font.FallbackGlyph().PrimaryTable().Matrix != null)
		{
			return this.font.FallbackGlyph().PrimaryTable().Matrix;
		}
		return FilterOptions.DefaultMatrix;
	}

	public override uint ComputeInverseScale()
	{
		// Zero marks "not yet computed", so the value is checked again inside the lock. For
		// example, a ScaleX of 0.3 gives 3.33, which is truncated to 3. A result of 0 is never
		// cached and is computed again on each call.
		if (this.inverseScale == 0u)
		{
			bool flag = false;
			object obj = this.syncRoot;
			try
			{
				System.Threading.Monitor.Enter(obj = this.syncRoot, ref flag);
				if (this.inverseScale == 0u)
				{
					this.inverseScale = (uint)(1.0 / this.GetMatrix().ScaleX());
				}
			}
			finally
			{
				if (flag)
				{
					System.Threading.Monitor.Exit(obj);
				}
			}
		}
		return this.inverseScale;
	}

	public override double EvaluateValue(ComparableValue A_0)
	{
		double num = base.EvaluateValue(A_0);
		// Only an exact zero from the base triggers the glyph-width lookup, and if no glyph is
		// found the zero is returned.
		if (num == 0.0)
		{
			Canvas2 canvas = this.font.FindGlyph(A_0);
			if (canvas != null)
			{
				return canvas.Width();
			}
		}
		return num;
	}

	public override int ComputeHash(ComparableValue A_0)
	{
		GlyphIndex2 glyphIndex = A_0 as GlyphIndex2;
		if (glyphIndex != null)
		{
			// Hashing by the index value gives equal indices the same hash even when they come
			// from different GlyphIndex2 objects.
			return glyphIndex.Index().GetHashCode();
		}
		return A_0.GetHashCode();
	}

	private uint inverseScale;

	private object syncRoot;
}
