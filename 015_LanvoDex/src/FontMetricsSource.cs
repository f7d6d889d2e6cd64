/// <summary>
/// Derives font metrics from a CustomEncoding, reading options and transform from its primary
/// font's descriptor and falling back to FontDefaults.DefaultTransform when no transform is set.
/// ResolveFont picks a per-character sub-font through the encoding's char map and composes its
/// transform with the primary one. UnitsPerEm is computed lazily once under a lock, and widths fall
/// back to glyph spacing.
/// </summary>
internal class FontMetricsSource : MetricsSourceBase, IFontMetricsSource
{
	private CustomEncoding encoding;

	private uint unitsPerEm;

	private object syncRoot = new object();

	public FontMetricsSource(CustomEncoding A_0)
	{
		encoding = A_0;
	}

	public override double Ascent
	{
		get
		{
			return GetLineMetrics().Ascent;
		}
	}

	public override double Descent
	{
		get
		{
			return GetLineMetrics().Descent;
		}
	}

	public override GlyphBounds Options
	{
		get
		{
			return encoding.GetPrimaryFont().GetDescriptor().Options;
		}
	}

	public override AffineTransform Font
	{
		get
		{
			if (encoding.GetPrimaryFont().GetDescriptor().Transform == null)
			{
				return FontDefaults.DefaultTransform;
			}
			return encoding.GetPrimaryFont().GetDescriptor().Transform;
		}
	}

	/// <summary>
	/// Takes either a FontKey, whose code is used directly, or a CharCode, whose value the encoding
	/// maps; any other CharComparer fails the cast.
	/// </summary>
	public AffineTransform ResolveFont(CharComparer A_0)
	{
		int code;
		if (A_0 is FontKey)
		{
			code = ((FontKey)A_0).GetCode();
		}
		else
		{
			code = encoding.MapCode(((CharCode)A_0).GetValue());
		}
		FontHolder font = encoding.GetPrimaryFont();
		if (encoding.GetFonts() != null && encoding.GetFonts().Length != 0)
		{
			// An index at or beyond the font array length keeps the primary font.
			byte index = encoding.GetInfo().GetCharMap().GetFontIndex(code);
			if (index < encoding.GetFonts().Length)
			{
				font = encoding.GetFonts()[index];
			}
		}
		// A sub-font transform is multiplied by the primary transform when both exist; a sub-font
		// without one, or the primary itself, uses the primary transform or the default.
		if (!ReferenceEquals(font, encoding.GetPrimaryFont()) && font.GetDescriptor().Transform != null)
		{
			if (encoding.GetPrimaryFont().GetDescriptor().Transform == null)
			{
				return font.GetDescriptor().Transform;
			}
			return font.GetDescriptor().Transform.Multiply(encoding.GetPrimaryFont().GetDescriptor().Transform);
		}
		if (encoding.GetPrimaryFont().GetDescriptor().Transform == null)
		{
			return FontDefaults.DefaultTransform;
		}
		return encoding.GetPrimaryFont().GetDescriptor().Transform;
	}

	public override uint UnitsPerEm
	{
		get
		{
			// Double-checked locking: zero means not yet computed, and the reciprocal of the
			// matrix scale is stored, so a scale of 0.0625 yields 16.
			if (unitsPerEm == 0)
			{
				lock (syncRoot)
				{
					if (unitsPerEm == 0)
					{
						unitsPerEm = (uint)(1.0 / GetFontMatrix().GetScale());
					}
				}
			}
			return unitsPerEm;
		}
	}

	/// <summary>
	/// Only a zero base width falls through to the glyph state's spacing; a missing state returns
	/// that zero.
	/// </summary>
	public override double MeasureWidth(CharComparer A_0)
	{
		double width = base.MeasureWidth(A_0);
		if (width != 0.0)
		{
			return width;
		}
		GlyphState state = encoding.GetGlyphState(A_0);
		if (state == null)
		{
			return width;
		}
		return state.Spacing();
	}

	public override int GetCharHashCode(CharComparer A_0)
	{
		// FontKeys hash by their code, so keys with equal codes match buckets; other comparers use
		// their own hash.
		FontKey key = A_0 as FontKey;
		if (FontKey.NotEqual(key, null))
		{
			return key.GetCode().GetHashCode();
		}
		return A_0.GetHashCode();
	}
}
