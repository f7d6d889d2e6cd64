/*
 * Computes vertical font metrics by scaling GDI+ FontFamily design-unit values by the font's point
 * size. The result is returned in points or converted to pixels according to the Graphics page
 * unit, and any other unit throws NotSupportedException. Initialize, directly or through a
 * font-taking constructor, must run before any metric is read, since the parameterless constructor
 * leaves font and graphics null. Without a caller Graphics, a lazily built 1x1 bitmap surface is
 * used. IsDirty switches LineSpacing to the adjusted formula that adds leading.
 */
using System;
using System.Drawing;

internal class TextMetrics : IDisposable
{
	private Graphics scratchGraphics;

	private Graphics graphics;

	private Font font;

	private UnitConverter unitConverter;

	private bool isDirty;

	private bool isLocked;

	internal bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}

	internal bool IsLocked
	{
		get
		{
			return isLocked;
		}
		set
		{
			isLocked = value;
		}
	}

	public double Ascent
	{
		get
		{
			return GetAscent();
		}
	}

	public double Descent
	{
		get
		{
			return GetDescent();
		}
	}

	public double LineSpacing
	{
		get
		{
			return GetLineSpacingValue();
		}
	}

	public double FontSize
	{
		get
		{
			int emHeight = font.FontFamily.GetEmHeight(font.Style);
			// The em height cancels, so size equals SizeInPoints before any unit conversion.
			double size = (double)(font.SizeInPoints * emHeight) / (double)emHeight;
			switch (graphics.PageUnit)
			{
				case GraphicsUnit.Pixel:
					return unitConverter.adva(size, MeasureUnit3.Pixel);
				case GraphicsUnit.Point:
					return size;
				default:
					throw new NotSupportedException();
			}
		}
	}

	protected Graphics GetScratchGraphics()
	{
		if (scratchGraphics == null)
		{
			Bitmap image = new Bitmap(1, 1);
			scratchGraphics = Graphics.FromImage(image);
		}
		return scratchGraphics;
	}

	public TextMetrics()
	{
	}

	public TextMetrics(Font font)
	{
		Initialize(null, font);
	}

	public TextMetrics(Font font, Graphics graphics)
	{
		Initialize(graphics, font);
	}

	/// <summary>
	/// Disposes whichever Graphics is held, including one passed in by the caller; the font is only
	/// released, not disposed.
	/// </summary>
	public void Dispose()
	{
		if (scratchGraphics != null)
		{
			scratchGraphics.Dispose();
			scratchGraphics = null;
		}
		if (graphics != null)
		{
			graphics.Dispose();
			graphics = null;
		}
		if (font != null)
		{
			font = null;
		}
		if (unitConverter != null)
		{
			unitConverter.Dispose();
			unitConverter = null;
		}
	}

	public void Initialize(Graphics graphics, Font font)
	{
		if (font == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 16));
		}
		this.font = font;
		SetGraphics(graphics);
	}

	public void SetGraphics(Graphics graphics)
	{
		// A null argument falls back to the scratch surface, which is created once per instance.
		this.graphics = (graphics != null) ? graphics : GetScratchGraphics();
		unitConverter = new UnitConverter(this.graphics);
	}

	public double GetAscent()
	{
		int emHeight = font.FontFamily.GetEmHeight(font.Style);
		int cellAscent = font.FontFamily.GetCellAscent(font.Style);
		// Example: 12 pt with cell ascent 1854 and em height 2048 gives 12*1854/2048 ≈ 10.86
		// points.
		double value = (double)(font.SizeInPoints * cellAscent) / (double)emHeight;
		switch (graphics.PageUnit)
		{
			case GraphicsUnit.Pixel:
				return unitConverter.adva(value, MeasureUnit3.Pixel);
			case GraphicsUnit.Point:
				return value;
			default:
				throw new NotSupportedException();
		}
	}

	public double GetAdjustedAscent()
	{
		int cellAscent = font.FontFamily.GetCellAscent(font.Style);
		int cellDescent = font.FontFamily.GetCellDescent(font.Style);
		int emHeight = font.FontFamily.GetEmHeight(font.Style);
		// Extra is the amount by which ascent plus descent exceeds the em square, and integer
		// division gives the ascent its half. For example, 1854+434-2048 = 240 adds 120.
		int extra = cellAscent + cellDescent - emHeight;
		cellAscent += extra / 2;
		double value = (double)(font.SizeInPoints * cellAscent) / (double)emHeight;
		switch (graphics.PageUnit)
		{
			case GraphicsUnit.Pixel:
				return unitConverter.adva(value, MeasureUnit3.Pixel);
			case GraphicsUnit.Point:
				return value;
			default:
				throw new NotSupportedException();
		}
	}

	public double GetDescent()
	{
		int emHeight = font.FontFamily.GetEmHeight(font.Style);
		int cellDescent = font.FontFamily.GetCellDescent(font.Style);
		double value = (double)(font.SizeInPoints * cellDescent) / (double)emHeight;
		switch (graphics.PageUnit)
		{
			case GraphicsUnit.Pixel:
				return unitConverter.adva(value, MeasureUnit3.Pixel);
			case GraphicsUnit.Point:
				return value;
			default:
				throw new NotSupportedException();
		}
	}

	public double GetAdjustedDescent()
	{
		int cellAscent = font.FontFamily.GetCellAscent(font.Style);
		int cellDescent = font.FontFamily.GetCellDescent(font.Style);
		int emHeight = font.FontFamily.GetEmHeight(font.Style);
		int extra = cellAscent + cellDescent - emHeight;
		int ascentPart = extra / 2;
		// Descent takes the remainder, so an odd extra such as 241 gives 120 to ascent and 121 to
		// descent. The two adjusted values then sum to the full span.
		cellDescent += extra - ascentPart;
		double value = (double)(font.SizeInPoints * cellDescent) / (double)emHeight;
		switch (graphics.PageUnit)
		{
			case GraphicsUnit.Pixel:
				return unitConverter.adva(value, MeasureUnit3.Pixel);
			case GraphicsUnit.Point:
				return value;
			default:
				throw new NotSupportedException();
		}
	}

	public double GetLineSpacingValue()
	{
		// When IsDirty is set, the adjusted spacing replaces the font family's own line spacing.
		if (IsDirty)
		{
			return GetAdjustedLineSpacing();
		}
		int emHeight = font.FontFamily.GetEmHeight(font.Style);
		int lineSpacing = font.FontFamily.GetLineSpacing(font.Style);
		double value = (double)(font.SizeInPoints * lineSpacing) / (double)emHeight;
		switch (graphics.PageUnit)
		{
			case GraphicsUnit.Pixel:
				return unitConverter.adva(value, MeasureUnit3.Pixel);
			case GraphicsUnit.Point:
				return value;
			default:
				throw new NotSupportedException();
		}
	}

	public double GetAdjustedLineSpacing()
	{
		int cellAscent = font.FontFamily.GetCellAscent(font.Style);
		int cellDescent = font.FontFamily.GetCellDescent(font.Style);
		int emHeight = font.FontFamily.GetEmHeight(font.Style);
		int extra = cellAscent + cellDescent - emHeight;
		int ascentPart = extra / 2;
		int descentPart = extra - ascentPart;
		// Leading is 30% of ascent plus descent, minus the extra already distributed, clamped at
		// zero. With 1854, 434 and em 2048 that is 686-240 = 446, so spacing is 2528+446 = 2974
		// units, about 17.43 points at 12 pt.
		int leading = (int)(0.3 * (double)(cellAscent + cellDescent));
		leading -= extra;
		extra = (leading > 0) ? leading : 0;
		cellAscent += ascentPart;
		cellDescent += descentPart;
		int lineSpacing = cellAscent + cellDescent + extra;
		double value = (double)(font.SizeInPoints * lineSpacing) / (double)emHeight;
		switch (graphics.PageUnit)
		{
			case GraphicsUnit.Pixel:
				return unitConverter.adva(value, MeasureUnit3.Pixel);
			case GraphicsUnit.Point:
				return value;
			default:
				throw new NotSupportedException();
		}
	}
}
