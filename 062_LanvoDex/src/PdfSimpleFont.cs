/// <summary>
/// Font whose bounding box, matrix and units per em are read from its font dictionary on first use
/// </summary>
internal class PdfSimpleFont : PdfFontBase
{
	#region Fields

	private FontSource m_source;

	private uint m_unitsPerEm;

	private BoundingBox m_boundingBox;

	private FontMatrix m_matrix;

	private string m_fontName;

	private string m_fontFamily;

	private string m_fontStretch;

	private double m_fontWeight;

	private double m_italicAngle;

	private double m_capHeight;

	private double m_xHeight;

	private double m_stemV;

	private double m_stemH;

	private double m_leading;

	/// <summary>
	/// Guards the lazy creation of m_boundingBox and m_unitsPerEm.
	/// </summary>
	private object m_lock = new object();

	/// <summary>
	/// Separate lock used only for the lazy creation of m_matrix.
	/// </summary>
	private object m_matrixLock = new object();

	/// <summary>
	/// double.MinValue marks the ascent as not yet computed; Ascent fills it from BoundingBox.Top
	/// on first read.
	/// </summary>
	internal double m_ascent = double.MinValue;

	/// <summary>
	/// Uses the same sentinel as m_ascent and is filled from BoundingBox.Bottom.
	/// </summary>
	internal double m_descent = double.MinValue;

	#endregion

	#region Constructors

	/// <summary>
	/// The source decides every lazily read metric: a StandardFontSource gets defaults, and any
	/// other source is read from its font dictionary.
	/// </summary>
	public PdfSimpleFont(FontSource source)
	{
		m_source = source;
	}

	#endregion

	#region Properties

	public string FontName
	{
		get
		{
			return m_fontName;
		}
		set
		{
			m_fontName = value;
		}
	}

	public string FontFamily
	{
		get
		{
			return m_fontFamily;
		}
		set
		{
			m_fontFamily = value;
		}
	}

	public string FontStretch
	{
		get
		{
			return m_fontStretch;
		}
		set
		{
			m_fontStretch = value;
		}
	}

	public double FontWeight
	{
		get
		{
			return m_fontWeight;
		}
		set
		{
			m_fontWeight = value;
		}
	}

	public double ItalicAngle
	{
		get
		{
			return m_italicAngle;
		}
		set
		{
			m_italicAngle = value;
		}
	}

	public double CapHeight
	{
		get
		{
			return m_capHeight;
		}
		set
		{
			m_capHeight = value;
		}
	}

	public double XHeight
	{
		get
		{
			return m_xHeight;
		}
		set
		{
			m_xHeight = value;
		}
	}

	public double StemV
	{
		get
		{
			return m_stemV;
		}
		set
		{
			m_stemV = value;
		}
	}

	public override double Ascent
	{
		get
		{
			if (m_ascent == double.MinValue)
			{
				// Cached once, so replacing BoundingBox through its setter afterwards does not
				// change the ascent already returned.
				m_ascent = BoundingBox.Top;
			}
			return m_ascent;
		}
	}

	public override double Descent
	{
		get
		{
			if (m_descent == double.MinValue)
			{
				m_descent = BoundingBox.Bottom;
			}
			return m_descent;
		}
	}

	public double StemH
	{
		get
		{
			return m_stemH;
		}
		set
		{
			m_stemH = value;
		}
	}

	public double Leading
	{
		get
		{
			return m_leading;
		}
		set
		{
			m_leading = value;
		}
	}

	public override BoundingBox BoundingBox
	{
		get
		{
			if (m_boundingBox == null)
			{
				lock (m_lock)
				{
					// Checked again inside the lock so concurrent first reads build the box only
					// once; a standard font source gets a default-constructed box instead.
					if (m_boundingBox == null)
					{
						if (m_source is StandardFontSource)
						{
							m_boundingBox = new BoundingBox();
						}
						else
						{
							// The four font bounding box values are passed in order, and the
							// dictionary and its bounding box are looked up again for each one.
							m_boundingBox = new BoundingBox(
								m_source.GetFontDictionary().GetFontBBox().GetValues()[0],
								m_source.GetFontDictionary().GetFontBBox().GetValues()[1],
								m_source.GetFontDictionary().GetFontBBox().GetValues()[2],
								m_source.GetFontDictionary().GetFontBBox().GetValues()[3]);
						}
					}
				}
			}
			return m_boundingBox;
		}
		set
		{
			m_boundingBox = value;
		}
	}

	public override FontMatrix Matrix
	{
		get
		{
			if (m_matrix == null)
			{
				lock (m_matrixLock)
				{
					if (m_matrix == null)
					{
						// A standard font source gets a default FontMatrix; other sources copy the
						// values from their dictionary's font matrix.
						if (m_source is StandardFontSource)
						{
							m_matrix = new FontMatrix();
						}
						else
						{
							m_matrix = new FontMatrix(m_source.GetFontDictionary().GetFontMatrix().GetValues());
						}
					}
				}
			}
			return m_matrix;
		}
		set
		{
			m_matrix = value;
		}
	}

	public override uint UnitsPerEm
	{
		get
		{
			// Zero means not yet computed, so setting 0 makes the next read derive the value
			// again.
			if (m_unitsPerEm == 0u)
			{
				lock (m_lock)
				{
					if (m_unitsPerEm == 0u)
					{
						if (m_source is StandardFontSource)
						{
							m_unitsPerEm = 1000u;
						}
						else
						{
							// Derived from the first matrix entry and truncated by the cast:
							// 0.00048828125 gives 2048, while 0.0003 gives about 3333.33, which
							// becomes 3333.
							m_unitsPerEm = (uint)(1d / m_source.GetFontDictionary().GetFontMatrix().GetValues()[0]);
						}
					}
				}
			}
			return m_unitsPerEm;
		}
		set
		{
			m_unitsPerEm = value;
		}
	}

	#endregion

	#region Methods

	public override int GetGlyphHash(Glyph glyph)
	{
		// CharGlyph instances hash by their code, so two instances with the same code share a
		// hash; other glyphs use their own GetHashCode.
		CharGlyph charGlyph = glyph as CharGlyph;
		if (charGlyph != null)
		{
			return charGlyph.GetCode().GetHashCode();
		}
		return glyph.GetHashCode();
	}

	public override double GetGlyphWidth(Glyph glyph)
	{
		// The base width wins when it is non-zero; only for a non-standard source are glyph
		// metrics consulted, and 0 is returned when the source has none.
		double width = base.GetGlyphWidth(glyph);
		if (width != 0d)
		{
			return width;
		}
		if (m_source is StandardFontSource)
		{
			return width;
		}
		GlyphMetrics metrics = m_source.GetMetrics(glyph);
		if (metrics == null)
		{
			return width;
		}
		return metrics.GetWidth();
	}

	#endregion
}
