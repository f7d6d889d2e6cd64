/*
 * Measures text in a given font and size through FontMetrics, and unpacks a three-part binary blob
 * through SectionParser. FontMetrics reads ascent, descent, line spacing and tracking from an
 * ActionContext once, at construction, and caches them. Only Scale keeps that cache in step with
 * the size, while width and kerning queries go back to the ActionContext with the current size on
 * each call. SectionParser checks a header and reads two offsets. It then decompresses the three
 * byte ranges they bound and merges the results.
 */
using System;
using System.Drawing;
using System.IO;

internal class FontMetrics
{
	/// <summary>
	/// 20 degrees expressed in radians.
	/// </summary>
	public const float ItalicSkewAngle = 0.34906587f;

	public FontMetrics(float size, FontStyle style, ActionContext fontFamily)
	{
		// A null font throws. Each metric is converted once through the font's ᜀ with the given
		// size and cached, so later changes to Size leave them as they are.
		if (fontFamily == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ஈஎʖෂ෈ෆහෂව\u0df6\u0df4\u0df2\u0df0\u0dfeώ", 6));
		}
		this.fontFamily = fontFamily;
		this.size = size;
		this.style = style;
		this.ascent = this.fontFamily.ᜀ((float)this.fontFamily.mqk(), this.size);
		this.descent = this.fontFamily.ᜀ((float)this.fontFamily.ᜍ(), this.size);
		this.lineSpacing = this.fontFamily.ᜀ((float)this.fontFamily.mqn(), this.size);
		this.tracking = this.fontFamily.ᜀ((float)this.fontFamily.mql(), this.size);
	}

	public void Scale(float factor)
	{
		// Multiplies the size and all four cached metrics by the same factor so they stay
		// consistent. For example, factor 2 on size 10 with ascent 8 gives size 20 and ascent 16.
		// Repeated calls compound, and IsScaled stays true afterwards.
		this.size *= factor;
		this.ascent *= factor;
		this.descent *= factor;
		this.lineSpacing *= factor;
		this.tracking *= factor;
		this.scaled = true;
	}

	public ActionContext Font
	{
		get
		{
			return this.fontFamily;
		}
	}

	public bool IsScaled
	{
		get
		{
			return this.scaled;
		}
	}

	public FontStyle Style
	{
		get
		{
			return this.style;
		}
	}

	public bool IsBold
	{
		get
		{
			return (this.style & FontStyle.Bold) != (FontStyle)0;
		}
	}

	public bool IsItalic
	{
		get
		{
			return (this.style & FontStyle.Italic) != (FontStyle)0;
		}
	}

	public bool NeedsBoldEmulation
	{
		get
		{
			return this.IsBold && !this.fontFamily.ᜁ();
		}
	}

	public bool NeedsItalicEmulation
	{
		get
		{
			return this.IsItalic && !this.fontFamily.ᜉ();
		}
	}

	public string FamilyName
	{
		get
		{
			return this.fontFamily.mqh();
		}
	}

	public float Size
	{
		get
		{
			return this.size;
		}
		set
		{
			// Unlike Scale, this leaves the cached metrics unchanged, while width and kerning
			// calls pick up the new size.
			this.size = value;
		}
	}

	public float Ascent
	{
		get
		{
			return this.ascent;
		}
	}

	public float Descent
	{
		get
		{
			return this.descent;
		}
	}

	public float Tracking
	{
		get
		{
			return this.tracking;
		}
	}

	public float Height
	{
		get
		{
			return this.ascent + this.descent;
		}
	}

	public int AscentPixels
	{
		get
		{
			// Each metric is converted to pixels on its own through UnitConverter.ᜆ, so
			// HeightPixels and LeadingPixels combine converted parts rather than converting the
			// float sums.
			return UnitConverter.ᜆ((double)this.ascent);
		}
	}

	public int DescentPixels
	{
		get
		{
			return UnitConverter.ᜆ((double)this.descent);
		}
	}

	public int HeightPixels
	{
		get
		{
			return this.AscentPixels + this.DescentPixels;
		}
	}

	public int LeadingPixels
	{
		get
		{
			return this.LineSpacingPixels - this.HeightPixels;
		}
	}

	public int LineSpacingPixels
	{
		get
		{
			return UnitConverter.ᜆ((double)this.lineSpacing);
		}
	}

	public float LineSpacing
	{
		get
		{
			return this.lineSpacing;
		}
	}

	public float GetCharWidth(int code)
	{
		return this.fontFamily.ᜀ(code, this.size);
	}

	public float GetTextWidth(string text)
	{
		return this.fontFamily.ᜀ(text, this.size);
	}

	public SizeF MeasureText(string text)
	{
		return new SizeF(this.GetTextWidth(text), this.Height);
	}

	public int GetCharWidthPixels(int code)
	{
		return UnitConverter.ᜆ((double)this.GetCharWidth(code));
	}

	public int GetTextWidthPixels(string text)
	{
		return UnitConverter.ᜆ((double)this.GetTextWidth(text));
	}

	public static bool IsValidName(string family)
	{
		return sprḬ.ᜀ(family, LanvoDex.Actions.PdfNamedAction.b("ஈஎʖෂ෈ෆහෂව\u0df6\u0df4\u0df2\u0df0\u0dfeώ", 6));
	}

	public float GetKerning(int code, int nextCode)
	{
		return this.fontFamily.ᜀ(code, nextCode, this.size);
	}

	private bool scaled;

	private readonly ActionContext fontFamily;

	private float size;

	private readonly FontStyle style;

	private float ascent;

	private float descent;

	private float lineSpacing;

	private float tracking;
}

internal class SectionParser
{
	public static byte[] ParseSections(byte[] data)
	{
		byte[] result;
		// The stream wraps data, so the stream positions and the offsets are indexes into the same
		// array. The first read must return 3, and one further header value is read and ignored.
		// The two offsets must be in order, and the second must lie inside the array, or
		// InvalidOperationException is thrown.
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			FontDataReader2 reader = new FontDataReader2(memoryStream);
			if (reader.ᜄ() != 3)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ஃಅˍጏቍፃ", 11));
			}
			reader.ᜈ();
			int firstOffset = reader.ᜈ();
			int secondOffset = reader.ᜈ();
			if (firstOffset > secondOffset)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ஃಅˍጏቍፃ", 11));
			}
			if (secondOffset >= data.Length)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ஃಅˍጏቍፃ", 11));
			}
			// Each section runs from the current position up to the next offset, and the last runs
			// to the end of data. With the position at 13, offsets 40 and 70 and a 100-byte array,
			// the sections are 27, 30 and 30 bytes long, provided each ᜁ call leaves the position
			// at the end of what it read. Equal offsets give an empty second section.
			byte[] first = sprᴁ.Decompress(reader.ᜁ(firstOffset - (int)memoryStream.Position));
			byte[] second = sprᴁ.Decompress(reader.ᜁ(secondOffset - (int)memoryStream.Position));
			byte[] third = sprᴁ.Decompress(reader.ᜁ(data.Length - (int)memoryStream.Position));
			result = ByteMerger.ᜀ(first, second, third);
		}
		return result;
	}
}
