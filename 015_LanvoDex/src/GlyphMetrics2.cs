/*
 * Holds per-glyph measurements and builds copies of them, either unchanged or scaled by a factor.
 * The copy constructors read the source only through its virtual getters and recompute
 * NegativeAdvance as the negated advance and LastHeight as the height, while the full constructor
 * takes those two values as given.
 */
using System.Runtime.CompilerServices;

internal class GlyphMetrics2
{
	internal float Ratio;

	internal int Code;

	internal float Bearing;

	internal float Advance;

	internal int Flags;

	internal float[] Offsets;

	internal float Ascent;

	internal float Descent;

	internal float Top;

	internal float Bottom;

	internal float Height;

	internal float NegativeAdvance;

	internal float LastHeight;

	public GlyphMetrics2()
	{
	}

	public GlyphMetrics2(GlyphMetrics2 source)
	{
		Advance = source.GetAdvance();
		Flags = source.GetFlags();
		Offsets = source.GetOffsets();
		Ascent = source.GetAscent();
		Descent = source.GetDescent();
		Ratio = source.GetRatio();
		Code = source.GetCode();
		Bearing = source.GetBearing();
		Top = source.GetTop();
		Bottom = source.GetBottom();
		Height = source.GetHeight();
		NegativeAdvance = -Advance;
		LastHeight = Height;
	}

	/// <summary>
	/// Lengths (advance, bearing, ascent, descent, top, bottom, height and each offset) are
	/// multiplied by scale, while Flags, Code and Ratio are copied as is; e.g. advance 500 at scale
	/// 0.01 gives Advance 5 and NegativeAdvance -5. The offsets loop needs GetOffsets to return a
	/// non-null array.
	/// </summary>
	public GlyphMetrics2(GlyphMetrics2 source, float scale)
	{
		Advance = source.GetAdvance() * scale;
		Flags = source.GetFlags();
		Offsets = source.GetOffsets();
		for (int i = 0; i < Offsets.Length; i++)
		{
			Offsets[i] *= scale;
		}
		Ascent = source.GetAscent() * scale;
		Descent = source.GetDescent() * scale;
		Ratio = source.GetRatio();
		Code = source.GetCode();
		Bearing = source.GetBearing() * scale;
		Top = source.GetTop() * scale;
		Bottom = source.GetBottom() * scale;
		Height = source.GetHeight() * scale;
		NegativeAdvance = -Advance;
		LastHeight = Height;
	}

	/// <summary>
	/// Sets every field directly; NegativeAdvance and LastHeight are not derived here, so callers
	/// must keep them consistent with Advance and Height themselves.
	/// </summary>
	public GlyphMetrics2(float advance, int flags, float[] offsets, float ascent, float descent, float ratio, int code, float bearing, float top, float bottom, float height, float negativeAdvance, float lastHeight)
	{
		Advance = advance;
		Flags = flags;
		Offsets = offsets;
		Ascent = ascent;
		Descent = descent;
		Ratio = ratio;
		Code = code;
		Bearing = bearing;
		Top = top;
		Bottom = bottom;
		Height = height;
		NegativeAdvance = negativeAdvance;
		LastHeight = lastHeight;
	}

	/// <summary>
	/// The getters are virtual, so a subclass used as a source can change the values the copy
	/// constructors take.
	/// </summary>
	[SpecialName]
	public virtual float GetAdvance()
	{
		return Advance;
	}

	[SpecialName]
	public virtual int GetFlags()
	{
		return Flags;
	}

	[SpecialName]
	public virtual float[] GetOffsets()
	{
		return Offsets;
	}

	[SpecialName]
	public virtual float GetAscent()
	{
		return Ascent;
	}

	[SpecialName]
	public virtual float GetDescent()
	{
		return Descent;
	}

	[SpecialName]
	public virtual float GetBottom()
	{
		return Bottom;
	}

	[SpecialName]
	public virtual float GetHeight()
	{
		return Height;
	}

	[SpecialName]
	public virtual float GetNegativeAdvance()
	{
		return NegativeAdvance;
	}

	[SpecialName]
	public virtual float GetLastHeight()
	{
		return LastHeight;
	}

	[SpecialName]
	public virtual float GetRatio()
	{
		return Ratio;
	}

	[SpecialName]
	public virtual int GetCode()
	{
		return Code;
	}

	[SpecialName]
	public virtual float GetBearing()
	{
		return Bearing;
	}

	[SpecialName]
	public virtual float GetTop()
	{
		return Top;
	}
}
